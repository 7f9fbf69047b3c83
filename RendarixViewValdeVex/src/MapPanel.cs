/*
 * Lazily builds, on the first GetInstance call, a single map panel that a Windows Phone page
 * hosts. Initialize loads saved AppInfo, sends a startup request, starts a version check that
 * marks cached view data available or invalid, and creates the XNA page framework, screen, map,
 * location, compass and settings services. When the framework raises InitializingComponents, the
 * drawing and interaction components are built, chained with ComponentLinker into a drawing order
 * and a gesture order, and given the saved settings. Handlers route taps to page navigation
 * through NavigationParameter and camera moves through MapAnimationComponent. A host page lends
 * its controls between OnNavigatedTo and OnNavigatedFrom, and state is saved on Closing.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Elnodor.WindowsPhone;
using Elnodor.LBS.View;
using Elnodor.LBS.View.Bubble;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Elnodor.WindowsPhone.Component;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework;
using System.Windows.Navigation;
using Elnodor.WindowsPhone.Device.Location;
using Microsoft.Phone.Controls;
using System.Windows.Threading;
using System.Device.Location;
using Elnodor.LBS;
using Elnodor.LBS.GPS;
using Elnodor.LBS.ExactMatch;
using Microsoft.Phone.Shell;
using Elnodor.LBS.Version;
using Elnodor.LBS.Components.UFODraw;
using Elnodor.LBS.Components;
using Elnodor.LBS.Favorites;
using Elnodor.LBS.FeedBack;
using Elnodor.LBS.History;
using Elnodor.WindowsPhone.Device.Compass;
using Elnodor.LBS.Components.Trace;
using Rendarix.View.Common;
using Elnodor.LBS.Components.GPS;
using Elnodor.WindowsPhone.Debug;
using Rendarix.View.ValdeVex.Components;
using Elnodor.WindowsPhone.Text;
using Elnodor.WindowsPhone.Component.Bubbles;
using Microsoft.Phone.Tasks;
using Elnodor.WindowsPhone.Net;
using Elnodor.LBS.View.IO;
using Point = Microsoft.Xna.Framework.Point;

namespace Rendarix.View.ValdeVex
{
	public sealed class MapPanel
	{
		#region members

		/// <summary>
		/// Contract a host page meets so the shared panel can borrow its layout root, text blocks,
		/// borders and flags. LastXNARunState is written in OnNavigatedFrom and read in
		/// OnNavigatedTo, so the framework restarts only if it was running when the page was left.
		/// </summary>
		public interface IMapPanelPage
		{
			PhoneApplicationPage Page { get; }
			Panel LayoutRoot { get; }
			/// <summary>
			/// When true, OnXNAStarted sets the page's application bar opacity to 0.7 and
			/// OnXNAStopped puts back the value saved in OnNavigatedTo.
			/// </summary>
			bool AutoModifyApplication { get; }
			/// <summary>
			/// When true, the system tray opacity becomes 0 while the framework runs and is
			/// restored to the saved value when it stops.
			/// </summary>
			bool AutoModifySystemtray { get; }
			bool LastXNARunState { get; set; }
			TextBlock ViewTextBlock { get; }
			Border OutsideBorder { get; }
			Border InsideBorder { get; }
			TextBlock BorderTextBlock { get; }
		}

		/// <summary>
		/// Assigned once by GetInstance and never reset in this class, so every caller shares one
		/// panel with its components and subscriptions.
		/// </summary>
		private static MapPanel s_instance = null;
		/// <summary>
		/// Advanced on every framework Updated tick through OnUpdated, carries
		/// MapAnimationComponent's player once it is registered, and is stopped in OnXNAStopped.
		/// </summary>
		TogetherAnimationPlayer m_animationPlayer = new TogetherAnimationPlayer();
		/// <summary>
		/// Combines the view protocol with the file cache; the version-check handlers mark its data
		/// available or invalid, and its background-running flag drives the global progress
		/// indicator.
		/// </summary>
		private ViewDataAccessor m_viewDataAccessor;
		private ViewFileCache m_viewFileCache;

		// 文本生成器
		private TextBlockTextGenerator m_viewText = new TextBlockTextGenerator();
		/// <summary>
		/// Both generators are handed to components at creation, but their TextBlock and borders
		/// are only attached in OnNavigatedTo and set back to null in OnNavigatedFrom.
		/// </summary>
		private BorderTextGenerator m_borderText = new BorderTextGenerator();

		/// <summary>
		/// 本地版本检查代理
		/// </summary>
		public VersionChecker VersionChecker;

		/// <summary>
		/// 输入组件。
		/// </summary>
		public InputProvider InputProvider = new InputProvider();

		public ViewComponent ViewComponent { get; set; }

		/// <summary>
		/// 兴趣点组件
		/// </summary>
		public POIComponent POIComponent { get; set; }

		/// <summary>
		/// 地图控制组件
		/// </summary>
		public MapControlComponent MapControlComponent { get; set; }

		/// <summary>
		/// 地图的后退组件
		/// </summary>
		public BackForwardComponent BackForwardComponent { get; set; }

		/// <summary>
		/// 地图角度组件
		/// </summary>
		public MapAngleComponent MapAngleComponent { get; set; }

		/// <summary>
		/// Created in Initialize with a movement threshold of 5; each position it reports goes
		/// through MarsToEarth before any component sees it.
		/// </summary>
		public LocationService GPSComponent { get; set; }
		public CompassService CompassService { get; set; }

		public DirectionUFOComponent DirectionUFOComponent { get; set; }

		/// <summary>
		/// 跟踪组件。
		/// </summary>
		public LocationTraceComponent LocationTraceComponent { get; set; }

		public Mode5ControlComponent Mode5ControlComponent { get; set; }

		/// <summary>
		/// 跟踪指南针切换组件。
		/// </summary>
		public AngleTraceComponent TraceCompassComponent { get; set; }
		/// <summary>
		/// Component properties below are mostly assigned in OnInitializingComponents, so reading
		/// them before the framework raises InitializingComponents yields null.
		/// </summary>
		public BusComponentEx BusComponentEx { get; set; }
		public BubbleComponent BubbleComponent { get; set; }
		public RGComponent RGComponent { get; set; }
		/// <summary>
		/// Walk and bus routes use the same type but are separate instances, each with its own
		/// drawer, bubble registration and LocatedAndZoomed subscription.
		/// </summary>
		public WalkOrBusComponent WalkRouteComponent { get; set; }
		public WalkOrBusComponent BusRouteComponent { get; set; }
		/// <summary>
		/// Shared by the POI, bus station, bus, route and cusp-select components, which all receive
		/// this instance in their constructors.
		/// </summary>
		BannerComponent BannerComponent { get; set; }
		public BusStationComponent BusStationComponent { get; set; }
		public HoldSearchComponent HoldSearchComponent { get; set; }
		public FavoriteComponent FavoriteComponent { get; set; }
		public FavoriteGroupComponent FavoriteGroupComponent { get; set; }
		public FeedBackComponent FeedBackComponent { get; set; }
		public HistoryComponent HistoryComponent { get; set; }
		public RouteCuspComponent RouteCuspComponent { get; set; }
		public SystemSettingComponent SystemSettingComponent { get; set; }
		public PromptComponent PromptComponent { get; set; }
		public CuspSelectComponent CuspSelectComponent { get; set; }
		public ExactMatchComponent ExactMatchComponent { get; set; }
		public UFOCircleComponent UFOCircleComponent { get; set; }
		public MyLocationBubbleComponent MyLocationBubbleComponent { get; set; }
		public ValdeVexCompassEnabledWrapper ValdeVexCompassEnabledWrapper { get; set; }
		public CityCodeSearcher CityCodeSearcher { get; set; }

		/// <summary>
		/// Created in Initialize; its Updated, OrientationUpdating, InitializingComponents, Started
		/// and Stopped events drive the rest of this class.
		/// </summary>
		public XNAPageFramework XNAPageFramework { get; private set; }

		public Screen Screen { get; private set; }
		public Map Map { get; private set; }

		/// <summary>
		/// Borrowed from the host page in OnNavigatedTo; OnNavigatedFrom sets this, MapPanelPage,
		/// ApplicationBar and NavigationService back to null.
		/// </summary>
		Panel LayoutRoot { get; set; }

		IApplicationBar ApplicationBar { get; set; }

		IMapPanelPage MapPanelPage { get; set; }

		/// <summary>
		/// Passed to every NavigationServiceEx call below; it holds the host page's service only
		/// while a page is attached.
		/// </summary>
		NavigationService NavigationService { get; set; }

		Dispatcher Dispatcher { get; set; }

		// ApplicationBar 的透明度，初始化是得到此值；释放时设定此值，因为 ApplicationBar 与其他程序共享。
		double ApplicationBarOpacity { get; set; }
		/// <summary>
		/// Captured from SystemTray in each OnNavigatedTo, before the framework runs and
		/// OnXNAStarted changes the opacity, so OnXNAStopped can restore it.
		/// </summary>
		double SystemTrayOpacity { get; set; }

		/// <summary>
		/// Every camera move in this class (jump, transplant, zoom, locate, yaw) goes through this
		/// component, which exists only after OnInitializingComponents.
		/// </summary>
		MapAnimationComponent MapAnimationComponent { get; set; }

		#endregion

		/// <summary>
		/// Private so the only way in is GetInstance, which runs Initialize right after
		/// construction.
		/// </summary>
		private MapPanel()
		{
		}

		private void Initialize()
		{
			// AppInfo must be loaded first: the startup request, the screen restore and the city
			// info copied below all read from it.
			AppInfo.LoadAppInfo();
			BackDoorPage.ServerURL = NetSetting.DomainName;
			// 通知服务器：软件启动
			LoginInProtocol protocol = new LoginInProtocol("services.example", 12099);
			// The saved screen center is cast to int for the request, dropping any fraction.
			var args = new LoginInProtocol.Args
			{
				SoftVersion = AppInfo.SOFT_VERSION,
				AppVersion = 5,
				Key = "YOUR_APP_KEY",
				UUID = AppInfo.UUID,
				Longitude = (int)AppInfo.MapInfo.ScreenInfo.CenterLong,
				Latitude = (int)AppInfo.MapInfo.ScreenInfo.CenterLat
			};
			// The startup request is fire-and-forget; its result is ignored.
			protocol.AsyncRequest(args, result => { });
			// 自己获取自己的城市信息
			CityCodeSearcher = new CityCodeSearcher(NetSetting.DomainName, NetSetting.Port);
			// 初始化视野与数据
			ViewProtocol viewProtocol = new ViewProtocol(NetSetting.DomainName, NetSetting.Port);
			m_viewFileCache = new ViewFileCache();

			// View data is fetched through the protocol and kept in the file cache; the
			// version-check handlers switch it between available and invalid.
			m_viewDataAccessor = new ViewDataAccessor(viewProtocol, m_viewFileCache);
			m_viewDataAccessor.DataInvalid += new EventHandler(m_viewDataAccessor_DataInvalid);

			// 检查版本.
			InitializeCheckVersion();


			#region 初始化XNA框架

			// 初始化XNA框架。
			XNAPageFramework = new XNAPageFramework();
			// Handlers are attached before the framework runs, so none of its events are missed.
			XNAPageFramework.Updated += new EventHandler<GameTimerEventArgs>(OnUpdated);
			XNAPageFramework.OrientationUpdating += new EventHandler<OrientationChangedEventArgs>(OnOrientationUpdating);

			XNAPageFramework.InitializingComponents += new EventHandler(OnInitializingComponents);
			XNAPageFramework.LoadingContent += new EventHandler(OnLoadContent);
			XNAPageFramework.Started += new EventHandler(OnXNAStarted);
			XNAPageFramework.Stopped += new EventHandler(OnXNAStopped);

			// 如果第一次启动，AppInfo 中的 Screen 和 Map 的状态是默认值，将保持到地图状态中。

			bool firstRunning;
			// CreateScreen reports through firstRunning whether the screen is new, and CreateMap
			// may update that flag by ref.
			Screen = Screen.CreateScreen("defaultscreen", out firstRunning);
			Map = Map.CreateMap(Screen, ref firstRunning);

			// On a first run the map keeps its default view, which SaveAppInfo later stores;
			// otherwise the center and scale saved in AppInfo are restored.
			if (!firstRunning)
			{
				Screen.ScreenInfo info = AppInfo.MapInfo.ScreenInfo;
				Map.InitializeView(info.CenterLong, info.CenterLat, info.MapScale);
			}

			// The map screen starts at a fixed 480 by 800 size; later orientation changes are
			// applied in OnOrientationUpdating.
			Screen.SetMapScreenSize(480, 800);

			// Each flip of the accessor's background flag increments or decrements the global
			// progress indicator in OnBackgroundRunningFlagChanged.
			m_viewDataAccessor.BackgroundRunningFlagChanged += new EventHandler(OnBackgroundRunningFlagChanged);
			#endregion


			#region 功能性组件

			CompassService = new CompassService();
			// The compass angle arrives in degrees and is converted to radians;
			// TraceCompassComponent is read when each reading arrives, and it is only assigned in
			// OnInitializingComponents.
			CompassService.CompassAngleChanged += (o, e) => TraceCompassComponent.SetCompassRadians(MathHelper.ToRadians(e.Angle));

			GPSComponent = new LocationService { MovementThreshold = 5 };
			// The privacy prompt's answer is written back to the event args: Apply is true only
			// when the user presses OK.
			GPSComponent.LocationServiceApplyAlert +=
				(o, e) => e.Apply = MessageBox.Show(
					LocationServicePrivacy.Instance.Message,
					LocationServicePrivacy.Instance.Title,
					MessageBoxButton.OKCancel) == MessageBoxResult.OK;
			GPSComponent.PermissionDenied += (o, e) =>
				MessageBox.Show(LocationServiceStrings.DisableTitle, LocationServiceStrings.DisableMessage, MessageBoxButton.OK);

			DirectionUFOComponent = new DirectionUFOComponent(Map);

			LocationTraceComponent = new LocationTraceComponent();
			// Long trace jumps animate the map with Jump, while short ones use Transplant in
			// LocationTraceComponent_ShortTraceJump.
			LocationTraceComponent.LongTraceJump += new EventHandler<GeoCoordinateEventArgs<Point>>(LocationTraceComponent_LongTraceJump);
			LocationTraceComponent.ShortTraceJump += new EventHandler<GeoCoordinateEventArgs<Point>>(LocationTraceComponent_ShortTraceJump);

			// Each fix is converted by MarsToEarth, and the converted x and y reach the UFO,
			// trace, accuracy circle and my-location bubble before the city lookup runs.
			GPSComponent.PositionChanged += (o, e) =>
			{
				MarsToEarth.ConvertToEarth(e.Position.Location, (x, y) =>
				{
					DirectionUFOComponent.SetUFOLocationInfo(x, y);
					LocationTraceComponent.SetTracePosition(x, y);
					UFOCircleComponent.SetTraceCenter(x, y);
					MyLocationBubbleComponent.SetLocation(x, y);

					CityCodeSearch(x, y);
				});

				// Course is in degrees from north, NaN when unknown, which is taken as 0; it is
				// negated before conversion, so a course of 90 becomes -π/2 for both the UFO and
				// the compass component.
				float c = (float)e.Position.Location.Course;
				if (float.IsNaN(c)) c = 0;
				DirectionUFOComponent.SetUFOAngleInfo(MathHelper.ToRadians(-c));

				TraceCompassComponent.SetUFORadians(MathHelper.ToRadians(-c));

				var geo = GPSComponent.Position.Location;
				// The larger of the two accuracies sets the circle radius, the horizontal one alone
				// when the vertical is NaN (a fix without altitude). If the result is NaN, 5000 is
				// used instead, so the circle is drawn large rather than not at all.
				var accuracy = (geo.HorizontalAccuracy > geo.VerticalAccuracy || double.IsNaN(geo.VerticalAccuracy)) ?
					geo.HorizontalAccuracy : geo.VerticalAccuracy;
				if (double.IsNaN(accuracy))
				{
					accuracy = 5000;        // 如果精度无效，设置一个很大的值
				}
				// The same radius feeds both the drawn circle and the my-location bubble, so they
				// always show the same accuracy.
				UFOCircleComponent.SetCircleRadii(accuracy);
				MyLocationBubbleComponent.SetAccuracy(accuracy);

				HOUMEN.RecordGPS(e.Position);  //debug record gps
			};
			// When location stops, the UFO, circle and bubble are reset together so no stale
			// position stays on the map.
			GPSComponent.Stopped += (o, e) =>
			{
				DirectionUFOComponent.Reset();
				UFOCircleComponent.Reset();
				MyLocationBubbleComponent.Reset();
			};

			// Other code gets the current position through this function: it calls the action with
			// the converted coordinate and 0 and returns true only while GPS is enabled, and
			// otherwise returns false without calling it.
			GlobalMyLocation.SyncLocationFunction =
				action =>
				{
					if (GPSComponent.GPSEnabled)
					{
						Point location = MarsToEarth.Coordinate;
						action(new Point(location.X, location.Y), 0);
						return true;
					}
					return false;
				};

			SystemSettingComponent = new SystemSettingComponent();
			// Settings are loaded before the change handlers are attached; the loaded values are
			// applied later by direct calls at the end of OnInitializingComponents, once the
			// components exist.
			SystemSettingComponent.Load();

			SystemSettingComponent.MapControlVisiblityChanged
				+= new EventHandler(OnMapControlVisiblityChanged);

			SystemSettingComponent.PresentationModeChanged
				+= new EventHandler(OnPresentationModeChanged);

			SystemSettingComponent.RGTypeChanged
				+= new EventHandler(OnRGTypeChanged);

			SystemSettingComponent.BusRouteTypeChanged
				+= new EventHandler(OnBusRouteTypeChanged);

			SystemSettingComponent.FavoriteVisiblityChanged
				+= new EventHandler(OnFavoriteVisiblityChanged);

			SystemSettingComponent.StyleModeChanged
				+= new EventHandler(OnStyleModeChanged);

			SystemSettingComponent.LocationServiceEnabledChanged +=
				new EventHandler(OnLocationServiceEnabledChanged);

			// City info is copied from AppInfo into NavigationParameter here; SaveAppInfo copies
			// it back the other way.
			NavigationParameter.SearchCityInfo = AppInfo.SearchCityInfo;
			NavigationParameter.BusCityInfo = AppInfo.BusCityInfo;

			// State is saved when the phone application service raises Closing.
			PhoneApplicationService.Current.Closing += Current_Closing;
		}

		/// <summary>
		/// 检查新一版本
		/// </summary>
		private void InitializeCheckVersion()
		{
			// 版本检查
			VersionChecker = new VersionChecker("services.example", 18001, new CheckParams(
				5, AppInfo.SOFT_VERSION, "YOUR_APP_KEY", 10));
			VersionChecker.NewViewIsAvailable +=
				new EventHandler<VersionChecker.VersionEventArgs>(OnNewViewIsAvailable);
			VersionChecker.OldViewIsAvailable +=
				new EventHandler<VersionChecker.VersionEventArgs>(OnOldViewIsAvailable);
			VersionChecker.OldViewIsInvalid +=
				new EventHandler<VersionChecker.VersionEventArgs>(OnOldViewIsInvalid);
			VersionChecker.CheckFailed +=
				new EventHandler(m_versionChecker_CheckFailed);
			VersionChecker.AppUpgrade +=
				new EventHandler<VersionChecker.VersionEventArgs>(m_versionChecker_AppUpgrade);
			VersionChecker.CheckEnd +=
				new EventHandler(OnCheckEnd);
			// CheckVersion runs only after every handler is attached, so no result event is
			// missed.
			VersionChecker.CheckVersion();
		}

		/// <summary>
		/// 0 means no city lookup is in flight and 1 means one is; it is changed only through
		/// Interlocked.CompareExchange.
		/// </summary>
		int m_citySearchingFlags = 0;
		/// <summary>
		/// Counts lookups that returned no city; once it passes 10 the lookup is given up.
		/// </summary>
		int m_tryCitySearchCount = 0;
		/// <summary>
		/// Volatile so the GPS callback sees a stop set from the lookup callback; once true,
		/// CityCodeSearch returns at once for the rest of the session.
		/// </summary>
		volatile bool m_cityFinded = false;
		/// <summary>
		/// Called on every GPS fix until a city is found or the retries run out, and at most one
		/// lookup runs at a time.
		/// </summary>
		private void CityCodeSearch(int longitude, int latitude)
		{
			if (m_cityFinded) return;
			// The flag goes from 0 to 1 only if it was 0, so a fix that arrives while a lookup is
			// in flight is dropped, not queued.
			if (Interlocked.CompareExchange(ref m_citySearchingFlags, 1, 0) == 0)
			{
				CityCodeSearcher.AsyncSearch(longitude, latitude,
					admin =>
					{
						// A found city becomes both the bus and the search city, in
						// NavigationParameter and in AppInfo alike.
						if (admin != null)
						{
							CityInfo cityInfo = new CityInfo(admin);
							NavigationParameter.BusCityInfo = cityInfo;
							NavigationParameter.SearchCityInfo = cityInfo;
							AppInfo.BusCityInfo = cityInfo;
							AppInfo.SearchCityInfo = cityInfo;
							m_cityFinded = true;
						}
						else
						{
							// The count goes up by one on each null answer; on the 11th (11 > 10)
							// the lookup stops for the session.
							m_tryCitySearchCount++;
							if (m_tryCitySearchCount > 10)
							{
								m_cityFinded = true;
							}
						}

						// Resetting 1 to 0 after each answer lets the next GPS fix start another
						// lookup while none has been found yet.
						Interlocked.CompareExchange(ref m_citySearchingFlags, 0, 1);
					});
			}
		}

		private void Current_Closing(object sender, ClosingEventArgs e)
		{
			SaveAppInfo();
		}

		/// <summary>
		/// Lazy creation: the first call constructs and initializes the panel, and later calls
		/// return the same one.
		/// </summary>
		public static MapPanel GetInstance()
		{
			if (s_instance == null)
			{
				s_instance = new MapPanel();
				s_instance.Initialize();
			}
			return s_instance;
		}

		#region 事件

		/// <summary>
		/// 应用升级
		/// </summary>
		void m_versionChecker_AppUpgrade(object sender, VersionChecker.VersionEventArgs e)
		{
			// Without updater details there is nothing to show, so the event is ignored.
			if (e.Version.Updater == null)
			{
				return;
			}
			int level = e.Version.Updater.Level;
			string title = e.Version.Updater.Title;
			string content = e.Version.Updater.Description;
			// Level 2 asks the user before opening the update link, level 7 goes to the update
			// page without asking, and any other level does nothing here.
			switch (level)
			{
				case 2:
					// Both acting levels need a target URL; without one the event is ignored.
					if (e.Version.Target == null)
					{
						return;
					}
					// UI work is posted to the UI thread dispatcher, so no page needs to be
					// attached when this runs.
					Deployment.Current.Dispatcher.BeginInvoke(() =>
					{
						// Only OK opens the target URL in the phone browser; Cancel leaves the app
						// as it is.
						MessageBoxResult messageBoxResult = MessageBox.Show(content, title, MessageBoxButton.OKCancel);
						if (messageBoxResult != MessageBoxResult.OK)
						{
							return;
						}
						WebBrowserTask task = new WebBrowserTask();
						task.Uri = new Uri(e.Version.Target.URL);
						task.Show();
					});
					break;
				case 7:
					if (e.Version.Target == null)
					{
						return;
					}
					// Level 7 goes to the update page without asking, from the page shown then, and
					// ExitApp is set on the event args.
					Dispatcher dispatcher = Deployment.Current.Dispatcher;
					Action method = () =>
					{
						NavigationParameter.UpdateTitle = title;
						NavigationParameter.UpdateContent = content;
						NavigationParameter.UpdateURL = e.Version.Target.URL;
						NavigationServiceEx.NavigatedToUpdatePage(((Page)((App)Application.Current).RootFrame.Content).NavigationService);
					};
					dispatcher.BeginInvoke(method);
					e.ExitApp = true;
					break;
			}
			return;
		}

		/// <summary>
		/// 数据失效
		/// </summary>
		void m_viewDataAccessor_DataInvalid(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// 检查版本出错
		/// </summary>
		void m_versionChecker_CheckFailed(object sender, EventArgs e)
		{
			// A failed version check marks the view data invalid, through the accessor's
			// asynchronous call.
			m_viewDataAccessor.AsyncSetDataInvalid();
		}

		/// <summary>
		/// 旧的视野无效
		/// </summary>
		void OnOldViewIsInvalid(object sender, VersionChecker.VersionEventArgs e)
		{
			// The old view data is deleted, and the accessor is not marked available here.
			e.ViewVersion.DeleteOldVersion();
		}

		/// <summary>
		/// 找到了旧视野
		/// </summary>
		void OnOldViewIsAvailable(object sender, VersionChecker.VersionEventArgs e)
		{
			// The stored old version is kept and its data is marked available.
			e.ViewVersion.SetVersion();
			m_viewDataAccessor.AsyncSetDataAvailable();
		}

		/// <summary>
		/// 更新视野
		/// </summary>
		void OnNewViewIsAvailable(object sender, VersionChecker.VersionEventArgs e)
		{
			// A new version is created before the data is marked available, so the accessor
			// switches over to the new version.
			e.ViewVersion.CreateNewVersion();
			m_viewDataAccessor.AsyncSetDataAvailable();
		}

		void OnCheckEnd(object sender, EventArgs e)
		{
			// Runs after the check ends, whatever its result, and copies the checked version
			// numbers for display.
			BackDoorPage.Version = AppInfo.SOFT_VERSION;
			// 5 is the same app code sent in the startup request and the version check parameters.
			BackDoorPage.AppCode = 5;
			BackDoorPage.View = VersionChecker.ViewVersion;
			BackDoorPage.MM = VersionChecker.MMVersion;
			BackDoorPage.EEye = VersionChecker.EeyeVersion;
		}

		void OnLocationServiceEnabledChanged(object sender, EventArgs e)
		{
			// The settings value is pushed into the location service;
			// GPSComponent_LocationServiceApplid carries changes the other way.
			GPSComponent.LocationServiceEnabled
				= SystemSettingComponent.SystemSettingModel.LocationServiceEnabled;
		}

		private void OnStyleModeChanged(object sender, EventArgs e)
		{
			ViewComponent.SetStyleMode(SystemSettingComponent.SystemSettingModel.StyleMode);
		}

		private void OnFavoriteVisiblityChanged(object sender, EventArgs e)
		{
			// Visibility has only these two values, so FavoriteComponent.Enabled always follows
			// the setting.
			switch (SystemSettingComponent.SystemSettingModel.FavoriteVisiblity)
			{
				case System.Windows.Visibility.Collapsed:
					FavoriteComponent.Enabled = false;
					break;
				case System.Windows.Visibility.Visible:
					FavoriteComponent.Enabled = true;
					break;
			}
		}

		private void OnRGTypeChanged(object sender, EventArgs e)
		{
			RGComponent.RGType = SystemSettingComponent.SystemSettingModel.RGType;
		}

		private void OnBusRouteTypeChanged(object sender, EventArgs e)
		{
			BusRouteComponent.BusRouteType
				= SystemSettingComponent.SystemSettingModel.BusRouteType;
		}

		private void OnPresentationModeChanged(object sender, EventArgs e)
		{
			// Each mode maps to the same screen mode, and any other value leaves the screen as it
			// is.
			switch (SystemSettingComponent.SystemSettingModel.PresentationMode)
			{
				case PresentationMode.Game:
					Screen.PresentationMode = PresentationMode.Game;
					break;
				case PresentationMode.UI:
					Screen.PresentationMode = PresentationMode.UI;
					break;
			}
		}

		private void OnMapControlVisiblityChanged(object sender, EventArgs e)
		{
			// Hides or shows the zoom buttons by switching MapControlComponent.Enabled.
			switch (SystemSettingComponent.SystemSettingModel.MapControlVisiblity)
			{
				case System.Windows.Visibility.Collapsed:
					MapControlComponent.Enabled = false;
					break;
				case System.Windows.Visibility.Visible:
					MapControlComponent.Enabled = true;
					break;
			}
		}

		private void OnUpdated(object sender, GameTimerEventArgs e)
		{
			// One player drives every registered animation on each framework tick.
			m_animationPlayer.Update(e);
		}

		private void OnOrientationUpdating(object sender,
			OrientationChangedEventArgs e)
		{
			SharedGraphicsDeviceManager sgdm
				= SharedGraphicsDeviceManager.Current;

			// Skipped while Map is null; otherwise the map is re-fitted to the new back-buffer
			// width and height.
			if (Map != null)
				Map.OrientateScreen(
					sgdm.PreferredBackBufferWidth,
					sgdm.PreferredBackBufferHeight);
		}

		private void OnInitializingComponents(object sender, EventArgs e)
		{
			// POI textures and the road-number font are loaded into GlobalXNAResource before any
			// component is created.
			POITextureTable.LoadTexture2D(
				GlobalXNAResource.Content);

			GlobalXNAResource.RoadNumFont
				= GlobalXNAResource.Content.Load<SpriteFont>(@"TextFont");

			
		   // The view component gets its own TeleViewCamerist, while the route components share
		   // the single RouteCamerist created below.
		   ViewComponent = new ViewComponent(Map, new TeleViewCamerist(Map), m_viewDataAccessor, m_viewText, m_borderText)
            {
                TapHitEnabled = true,
                BubbleButtonStyle = AroundSearchRCButtonStyle.Instance
            };

			// The animation component reads gestures from the framework's gesture component as
			// well as moving the map.
			MapAnimationComponent = new MapAnimationComponent(Map, ViewComponent, XNAPageFramework.GestureComponent);
			MapAnimationComponent.Playing += new EventHandler(OnJumpStarted);
			// Stopped and Completed both go to OnJumpStopped, so the view gets one stop call
			// whether an animation was cut short or ran to its end.
			MapAnimationComponent.Stopped += new EventHandler(OnJumpStopped);
			MapAnimationComponent.Completed += new EventHandler(OnJumpStopped);
			MapAnimationComponent.MoveAnimationActed += new EventHandler(OnMoveAnimationActed);
			// When a map move comes to rest, return mode first switches the compass to the
			// location angle, and then the angle is released in either case.
			MapAnimationComponent.MapMoveRested += (o, args) =>
			{
				if (Mode5ControlComponent.IsReturnMode)
                {
                    TraceCompassComponent.Mode = TraceCompassMode.LocationAngle;
                }
				TraceCompassComponent.ReleaseAngle();
			};
			// Registering the map animation player lets the framework's Updated tick advance it
			// through m_animationPlayer.
			m_animationPlayer.Register(MapAnimationComponent.AnimationPlayer);

			FPSDebugDrawComponent fpsDraw = new FPSDebugDrawComponent();

			// One camerist is shared by the banner, bus, route guidance, walk and bus route, and
			// cusp-select components.
			RouteCamerist currentCamerist = new RouteCamerist(Map);

			BannerComponent = new BannerComponent(currentCamerist);

			POIComponent = new POIComponent(Map, 
				
                NetSetting.DomainName, NetSetting.Port, m_viewText, BannerComponent)
            {
                BubbleButtonStyle = AroundSearchRCButtonStyle.Instance
            };

			// Search results move the map through OnLocateAndZoom or OnLocate, and each is handled
			// by MapAnimationComponent.
			POIComponent.LocatedAndZoomed += OnLocateAndZoom;
			POIComponent.Located += OnLocate;

			BusStationComponent = new BusStationComponent(Map, NetSetting.DomainName, NetSetting.Port, m_viewText, BannerComponent)
            {
                BubbleButtonStyle = AroundSearchRCButtonStyle.Instance
            };
			BusStationComponent.LocatedAndZoomed += OnLocateAndZoom;
			BusStationComponent.Located += OnLocate;
			
			MapControlComponent = new MapControlComponent(Map)
            {
                ButtonRegion = UILocation.ZoomInOutButtonRegion
            };

			BackForwardComponent = new BackForwardComponent(Map)
            {
                ButtonRegion = UILocation.BackForwardButtonRegion
            };

			MapAngleComponent = new MapAngleComponent(Map);

			BusComponentEx = 
				new BusComponentEx(
				currentCamerist,
                    NetSetting.DomainName, NetSetting.Port, m_viewText, BannerComponent, 0, 0, 1, 1000000)
            {
                BubbleButtonStyle = AroundSearchRCButtonStyle.Instance
            };
			BusComponentEx.LocatedAndZoomed += OnLocateAndZoom;

			BubbleComponent = new BubbleComponent();

			// Feedback uses the same host, port, key, UUID and app code as the startup request.
			FeedBackComponent = new FeedBackComponent("services.example", 12099, "YOUR_APP_KEY", AppInfo.UUID, 5);

			FavoriteComponent
				= new FavoriteComponent(Map, m_viewText)
                {
                    HitEnabled = true,
                    BubbleButtonStyle = AroundSearchRCButtonStyle.Instance
                };
			FavoriteComponent.LocatedAndZoomed
				+= OnLocateAndZoom;

			FavoriteGroupComponent
				= new FavoriteGroupComponent(FavoriteComponent);

			HistoryComponent
				= new HistoryComponent(Map, m_viewText)
                {
                    HitEnabled = true,
                    BubbleButtonStyle = AroundSearchRCButtonStyle.Instance
                };
			HistoryComponent.LocatedAndZoomed
				+= OnLocateAndZoom;

			GlobalXamlTheme theme = new GlobalXamlTheme();
            Microsoft.Xna.Framework.Color accentColor = new Microsoft.Xna.Framework.Color();
            // The phone theme color is copied channel by channel, because the XNA Color and the
            // Silverlight color are different types.
            accentColor.R = theme.PhoneAccentColor.R;
            accentColor.G = theme.PhoneAccentColor.G;
            accentColor.B = theme.PhoneAccentColor.B;
            accentColor.A = theme.PhoneAccentColor.A;
            
			// Bubbles and other XNA drawing share the phone's accent color.
			BubbleComponent.BubbleColor = accentColor;
			GlobalXNAResource.AccentColor = accentColor;
			
			// A bubble asking to be located makes the map jump to its coordinate in
			// OnBubbleComponentBubbleLocation.
			BubbleComponent.BubbleLocation += OnBubbleComponentBubbleLocation;
			
			RouteCuspComponent = new RouteCuspComponent(Map, m_viewText);
			RouteCuspComponent.BubbleButtonStyle = DeleteCalculateButtonStyle.Instance;
			// The cusp component's jump request moves the map to the given location through
			// MapAnimationComponent.
			RouteCuspComponent.JumpToMyLocation +=
				new EventHandler<JumpToMyLocationEventArgs>(RouteCuspComponent_JumpToMyLocation);

			// Route guidance works with RouteCuspComponent, which holds the start and end points
			// that the walk and bus route components also use.
			RGComponent = new RGComponent(
				Map, RouteCuspComponent, currentCamerist,

				NetSetting.DomainName, NetSetting.Port, m_viewText, BannerComponent);
			RGComponent.LocatedAndZoomed += OnLocateAndZoom;
			RGComponent.Located += OnLocate;

			WalkRouteComponent = 
				new WalkOrBusComponent(
				Map, RouteCuspComponent, currentCamerist, NetSetting.DomainName, NetSetting.Port, m_viewText, BannerComponent);
			WalkRouteComponent.LocatedAndZoomed += OnLocateAndZoom;

			BusRouteComponent =
				new WalkOrBusComponent(
				Map, RouteCuspComponent, currentCamerist, NetSetting.DomainName, NetSetting.Port, m_viewText, BannerComponent);
			BusRouteComponent.LocatedAndZoomed += OnLocateAndZoom;

			// One detail color is shared by the hold-search and exact-match components.
			var detailColor = new Microsoft.Xna.Framework.Color()
									{
										R = 0x94,
										G = 0x9A,
										B = 0x94,
										A = 0xFF
									};
			HoldSearchComponent = new HoldSearchComponent(Map, NetSetting.DomainName, NetSetting.Port, m_viewText)
			{
				Enabled = true,
				DetailColor = detailColor,
				BubbleButtonStyle = AroundSearchRCButtonStyle.Instance
			};

			ExactMatchComponent = new ExactMatchComponent(Map, NetSetting.DomainName, NetSetting.Port, m_viewText)
			{
				DetailColor = detailColor,
				BubbleButtonStyle = AroundSearchRCButtonStyle.Instance
			};

			this.PromptComponent = new PromptComponent(this.Map);
			// RouteCuspComponent hands out the start point's prompter first, then the destination's.
			PromptComponent.Register(RouteCuspComponent);
			PromptComponent.Register(RouteCuspComponent);

			// Cusp selection edits the same start and end points through RouteCuspComponent.
			CuspSelectComponent = new CuspSelectComponent(RouteCuspComponent, currentCamerist, m_viewText, BannerComponent);

			this.MyLocationBubbleComponent = new Elnodor.LBS.Components.MyLocationBubbleComponent(Screen, m_viewText)
			{
				BubbleButtonStyle = AroundSearchRCButtonStyle.Instance,
				Enabled = true
			};
			// The my-location bubble's left button opens a nearby search, its right button routes
			// to the current GPS point, and a tap opens the detail page.
			this.MyLocationBubbleComponent.BubbleLeftButtonHitted += new System.EventHandler(MyLocationBubbleComponent_BubbleLeftButtonHitted);
			this.MyLocationBubbleComponent.BubbleRightButtonHitted += new System.EventHandler(MyLocationBubbleComponent_BubbleRightButtonHitted);
			this.MyLocationBubbleComponent.BubbleHitted += new System.EventHandler(MyLocationBubbleComponent_BubbleHitted);

			// Fourteen components are registered with the bubble component, the same list that
			// InitializeBubbleHitEvent and the bubble handlers below respond to.
			BubbleComponent.Register(ViewComponent);
            BubbleComponent.Register(HoldSearchComponent);
            BubbleComponent.Register(FavoriteComponent);
            BubbleComponent.Register(HistoryComponent);
			BubbleComponent.Register(POIComponent);
			BubbleComponent.Register(BusComponentEx);
			BubbleComponent.Register(RouteCuspComponent);
			BubbleComponent.Register(RGComponent);
			BubbleComponent.Register(BusStationComponent);
			BubbleComponent.Register(BusRouteComponent);
			BubbleComponent.Register(WalkRouteComponent);
			BubbleComponent.Register(CuspSelectComponent);
			BubbleComponent.Register(ExactMatchComponent);
			BubbleComponent.Register(MyLocationBubbleComponent);

			TraceCompassComponent = new AngleTraceComponent(Map);
			// A yaw change from the compass component rotates the map through
			// MapAnimationComponent.
			TraceCompassComponent.YawAngleChanged += (o, args) => MapAnimationComponent.RotateYaw((float)args.Yaw);

			// The GPS button component holds the screen, location service, trace component and
			// compass component, so it can switch between trace modes.
			Mode5ControlComponent
				= new Mode5ControlComponent(Map.Screen, GPSComponent,
					this.LocationTraceComponent, this.TraceCompassComponent);
			Mode5ControlComponent.ButtonRegion = UILocation.GPSButtonRegion;
			// The wrapper ties the compass service to the GPS button component and reports when
			// the compass starts or stops running.
			this.ValdeVexCompassEnabledWrapper = new ValdeVexCompassEnabledWrapper(CompassService, Mode5ControlComponent);
			// While the compass runs, heading comes from the compass and the UFO always points
			// north; otherwise heading comes from the GPS course.
			this.ValdeVexCompassEnabledWrapper.CompassRunningChanged += (o, eE) =>
			{
				if (ValdeVexCompassEnabledWrapper.CompassRunning) TraceCompassComponent.SetCompassAngleSource();
				else TraceCompassComponent.SetLocationAngleSource();

				DirectionUFOComponent.AlwaysNorth = ValdeVexCompassEnabledWrapper.CompassRunning;
			};
			// GPS 指南针联动完

			MapControlComponent.ZoomIn += new EventHandler(MapControlComponent_ZoomIn);
			// The zoom buttons only raise events, and the zoom itself is animated by
			// MapAnimationComponent.
			MapControlComponent.ZoomOut += new EventHandler(MapControlComponent_ZoomOut);

			BackForwardComponent.GoneForward
				+= new EventHandler(BackForwardComponent_GoneForward);
			BackForwardComponent.GoneBackward
				+= new EventHandler(BackForwardComponent_GoneBackward);

			// GPS UFO 指南针 事件
			GPSComponent.LocationServiceEnabledChanged += new EventHandler(GPSComponent_LocationServiceApplid);

			// 绘制 LayerAlways
			ComponentLinker.Connect(XNAPageFramework.DrawComponent, ViewComponent);
			// The drawing chain that starts at DrawComponent continues with favorites and history,
			// then the cusp markers, UFO and accuracy circle, POIs, bus stations, bubbles, and the
			// on-screen controls.
			ComponentLinker.Connect(ViewComponent, FavoriteComponent);
			ComponentLinker.Connect(ViewComponent, HistoryComponent);
			// Bus, route guidance, walk and bus route drawers are registered into the view
			// component instead of being linked as chain nodes.
			ViewComponent.RegisterComponentDrawer(BusComponentEx.GetDrawer());
			ViewComponent.RegisterComponentDrawer(RGComponent.GetDrawer());
			ViewComponent.RegisterComponentDrawer(WalkRouteComponent.GetDrawer());
			ViewComponent.RegisterComponentDrawer(BusRouteComponent.GetDrawer());
			// Created here, after GPS handlers were attached in Initialize, and then linked into
			// the drawing chain after the view component.
			UFOCircleComponent = new UFOCircleComponent(Map, 65);
			ComponentLinker.Connect(ViewComponent, RouteCuspComponent);
			ComponentLinker.Connect(ViewComponent, DirectionUFOComponent);
			ComponentLinker.Connect(ViewComponent, UFOCircleComponent);
			ComponentLinker.Connect(UFOCircleComponent, POIComponent);
			ComponentLinker.Connect(POIComponent, BusStationComponent);
			ComponentLinker.Connect(BusStationComponent, BubbleComponent);
			ComponentLinker.Connect(BubbleComponent, PromptComponent);
			ComponentLinker.Connect(BubbleComponent, Mode5ControlComponent);
			ComponentLinker.Connect(BubbleComponent, MapControlComponent);
			ComponentLinker.Connect(BubbleComponent, BackForwardComponent);
			ComponentLinker.Connect(BubbleComponent, MapAngleComponent);
			ComponentLinker.Connect(BackForwardComponent, BannerComponent);
			// The FPS drawer hangs directly off DrawComponent, beside the view chain.
			ComponentLinker.Connect(XNAPageFramework.DrawComponent, fpsDraw);

			// 重要：这个顺序也是有讲究的
			ComponentLinker.Connect(XNAPageFramework.GestureComponent, BannerComponent);
			// The gesture chain runs through the banner, zoom, back/forward, angle and GPS
			// buttons, then prompts, bubbles and hold search, which branches to the four route
			// components, and ends at MapAnimationComponent after BusRouteComponent.
			ComponentLinker.Connect(BannerComponent, MapControlComponent);
			ComponentLinker.Connect(MapControlComponent, BackForwardComponent);
			ComponentLinker.Connect(BackForwardComponent, MapAngleComponent);
			ComponentLinker.Connect(MapAngleComponent, Mode5ControlComponent);
			ComponentLinker.Connect(Mode5ControlComponent, PromptComponent);
			ComponentLinker.Connect(PromptComponent, BubbleComponent);
			ComponentLinker.Connect(BubbleComponent, HoldSearchComponent);
			ComponentLinker.Connect(HoldSearchComponent, RGComponent);
			ComponentLinker.Connect(HoldSearchComponent, BusComponentEx);
			ComponentLinker.Connect(HoldSearchComponent, WalkRouteComponent);
			ComponentLinker.Connect(HoldSearchComponent, BusRouteComponent);
			ComponentLinker.Connect(BusRouteComponent, MapAnimationComponent);

			// Settings were loaded before these components existed, so each change handler is
			// called once here to apply the saved values.
			OnMapControlVisiblityChanged(null, EventArgs.Empty);
			OnPresentationModeChanged(null, EventArgs.Empty);
			OnRGTypeChanged(null, EventArgs.Empty);
			OnBusRouteTypeChanged(null, EventArgs.Empty);
			OnFavoriteVisiblityChanged(null, EventArgs.Empty);
			OnStyleModeChanged(null, EventArgs.Empty);
			OnLocationServiceEnabledChanged(null, EventArgs.Empty);

			// Before each draw the view component gets its BeforeDraw call.
			XNAPageFramework.BeforeDraw +=
				new EventHandler<GameTimerEventArgs>(OnXNAPageFrameworkBeforeDraw);

			InitializeBubbleHitEvent();

			#endregion
		}

		/// <summary>
		/// 初始化气球点击事件
		/// </summary>
		private void InitializeBubbleHitEvent()
		{
			// Taps on map text bubbles open details, the left button starts a nearby search and
			// the right button sets a route destination.
			ViewComponent.BubbleHitted +=
				new EventHandler<ViewBubbleHittedEventArgs>(OnViewComponentBubbleHitted);
			ViewComponent.BubbleLeftButtonHitted +=
				new EventHandler<ViewBubbleHittedEventArgs>(OnViewComponentBubbleLeftButtonHitted);
			ViewComponent.BubbleRightButtonHitted +=
				new EventHandler<ViewBubbleHittedEventArgs>(OnViewComponentBubbleRightButtonHitted);

			// POI bubbles use the same left and right button actions as text bubbles.
			POIComponent.POILeftButtonHitted +=
				new EventHandler<POIHittedEventArgs>(OnPOILeftButtonHitted);
			POIComponent.POIRightButtonHitted +=
				new EventHandler<POIHittedEventArgs>(OnPOIRightButtonHitted);

			// The hold-search handlers read HittedPOI from the component, since their event args
			// carry no data.
			HoldSearchComponent.BubbleHitted +=
				new EventHandler(OnHoldSearchComponentBubbleHitted);
			HoldSearchComponent.LeftBubbleHitted +=
				new EventHandler(OnHoldSearchComponentLeftBubbleHitted);
			HoldSearchComponent.RightBubbleHitted +=
				new EventHandler(OnHoldSearchComponentRightBubbleHitted);

			// A tap on a favorite opens its detail page, and its buttons work like those of other
			// bubbles.
			FavoriteComponent.FavoriteHitted
				+= new EventHandler<FavoriteHittedEventArgs>(OnFavoriteHitted);
			FavoriteComponent.FavoriteLeftButtonHitted
				+= new EventHandler<FavoriteHittedEventArgs>(OnFavoriteComponentFavoriteLeftButtonHitted);
			FavoriteComponent.FavoriteRightButtonHitted
				+= new EventHandler<FavoriteHittedEventArgs>(OnFavoriteComponentFavoriteRightButtonHitted);

			// Route calculation from the cusp bubble opens the route result page.
			RouteCuspComponent.RouteCalculate +=
				new EventHandler(OnRouteCuspComponentRightButtonHitted);
			// The start and end points can be edited on the map from now on.
			RouteCuspComponent.SetEditable(true);
		}

		private void OnXNAPageFrameworkBeforeDraw(object sender, GameTimerEventArgs e)
		{
			ViewComponent.BeforeDraw();
		}

		/// <summary>
		/// Each enabled component steps back, so if several are enabled they all move back
		/// together.
		/// </summary>
		private void BackForwardComponent_GoneBackward(object sender, EventArgs e)
		{
			if (BusComponentEx.Enabled) BusComponentEx.GoBackward();
			if (BusRouteComponent.Enabled) BusRouteComponent.GoBackwardRoute();
			if (WalkRouteComponent.Enabled) WalkRouteComponent.GoBackwardLink();
			if (RGComponent.Enabled) RGComponent.GoBackward();
			if (POIComponent.Enabled) POIComponent.GoBackward();
		}

		/// <summary>
		/// Forward mirrors GoneBackward over the same five components.
		/// </summary>
		private void BackForwardComponent_GoneForward(object sender, EventArgs e)
		{
			if (BusComponentEx.Enabled) BusComponentEx.GoForward();
			if (BusRouteComponent.Enabled) BusRouteComponent.GoForwardRoute();
			if (WalkRouteComponent.Enabled) WalkRouteComponent.GoForwardLink();
			if (RGComponent.Enabled) RGComponent.GoForward();
			if (POIComponent.Enabled) POIComponent.GoForward();
		}

		private void ToAroundSearch(int longitude, int latitude)
		{
			// The coordinate goes through NavigationParameter, which the class search page reads
			// after navigation.
			NavigationParameter.AroundSearchCoordinate = new Point(longitude, latitude);
			NavigationServiceEx.NavigatedToClassSearchPage(this.NavigationService);
		}

		private void OnRouteCuspComponentRightButtonHitted(object sender, EventArgs e)
		{
			NavigationServiceEx.NavigatedToRouteResultPage(this.NavigationService);
		}

		private void OnViewComponentBubbleLeftButtonHitted(object sender,
			ViewBubbleHittedEventArgs e)
		{
			// The left button searches around the bubble's coordinate.
			ToAroundSearch(e.Longitude, e.Latitude);
		}

		private void OnViewComponentBubbleRightButtonHitted(object sender,
			ViewBubbleHittedEventArgs e)
		{
			// The right button turns the bubble into a POI and makes it the route destination.
			SetEndPoint(
				new POI()
				{
					PoiName = e.Content,
					PoiLong = e.Longitude,
					PoiLat = e.Latitude,
					PoiType = e.POIType
				});
		}

		private void OnViewComponentBubbleHitted(object sender, ViewBubbleHittedEventArgs e)
		{
			// The listed POI types open the detail page with HasDetail left at its default; any
			// other type is marked as having no detail.
			switch (e.POIType)
			{
				case "18688":
				case "16896":
				case "17152":
				case "49024":
				case "49025":
				case "49026":
				case "49027":
				case "49028":
				case "49029":
				case "49030":
				case "49031":
				case "49032":
				case "49033":
				case "49040":
					NavigationParameter.POI = new POI()
					{
						PoiName = e.Content,
						PoiLong = e.Longitude,
						PoiLat = e.Latitude,
						PoiType = e.POIType
					};
					NavigationServiceEx.NavigatedToPOIDetailPage(this.NavigationService);
					break;
				default:
					NavigationParameter.POI = new POI()
					{
						PoiName = e.Content,
						PoiLong = e.Longitude,
						PoiLat = e.Latitude,
						PoiType = e.POIType,
						HasDetail = false,  // 气球上的名字
					};
					NavigationServiceEx.NavigatedToPOIDetailPage(this.NavigationService);
					break;
			}
		}

		private void OnPOILeftButtonHitted(object sender,
			POIHittedEventArgs e)
		{
			// The left button on a POI searches around its position.
			Elnodor.LBS.POI p = e.POI;
			ToAroundSearch(p.PoiLong, p.PoiLat);
		}

		private void OnPOIRightButtonHitted(object sender, POIHittedEventArgs e)
		{
			// The right button makes the POI the route destination.
			SetEndPoint(e.POI);
		}

		private void OnFavoriteHitted(object sender, FavoriteHittedEventArgs e)
		{
			// The tapped favorite is handed to the detail page through NavigationParameter.
			NavigationParameter.FavoriteItem = e.FavoriteItem;
			NavigationServiceEx.NavigatedToFavoriteDetailPage(this.NavigationService);
		}

		private void OnFavoriteComponentFavoriteRightButtonHitted(object sender, FavoriteHittedEventArgs e)
		{
			// Routes to the favorite by wrapping it as the route's destination.
			RouteCuspComponent.SetDestination(new FavoriteCuspLocation(e.FavoriteItem));
			NavigationServiceEx.NavigatedToRouteResultPage(this.NavigationService);
		}

		private void OnFavoriteComponentFavoriteLeftButtonHitted(object sender, FavoriteHittedEventArgs e)
		{
			// Searches around the favorite's saved coordinate.
			ToAroundSearch(e.FavoriteItem.Longitude, e.FavoriteItem.Latitude);
		}

		private void OnHoldSearchComponentBubbleHitted(object sender, EventArgs e)
		{
			// The tapped POI and the whole result set are both passed, so the detail page can show
			// the POI among its neighbours.
			NavigationParameter.POI = HoldSearchComponent.HittedPOI;
			NavigationParameter.PoiCollcetion
				= HoldSearchComponent.POICollection;

			NavigationServiceEx.NavigatedToPOIDetailPage(this.NavigationService);
		}

		private void OnHoldSearchComponentRightBubbleHitted(object sender, EventArgs e)
		{
			// Routes to the POI tapped in the hold-search results.
			SetEndPoint(HoldSearchComponent.HittedPOI);
		}

		private void OnHoldSearchComponentLeftBubbleHitted(object sender, EventArgs e)
		{
			// Searches around the POI tapped in the hold-search results.
			var p = HoldSearchComponent.HittedPOI;
			ToAroundSearch(p.PoiLong, p.PoiLat);
		}

		/// <summary>
		/// Sets the route destination first and then opens the route result page, which reads it
		/// from RouteCuspComponent.
		/// </summary>
		private void SetEndPoint(POI poi)
		{
			RouteCuspComponent.SetDestination(new POICuspLocation(poi));
			NavigationServiceEx.NavigatedToRouteResultPage(this.NavigationService);
		}

		private void MyLocationBubbleComponent_BubbleHitted(object sender, EventArgs e)
		{
			// The bubble's own text and location become a POI with ID "-1", the default icon and
			// no detail.
			Point location = MyLocationBubbleComponent.Location;
			NavigationParameter.POI = new POI()
			{
				PoiName = MyLocationBubbleComponent.Text,
				PoiLong = location.X,
				PoiLat = location.Y,
				PoiType = POITextureTable.DefaultIconString,
				HasDetail = false,  // 气球上的名字
				ID = "-1"
			};
			NavigationServiceEx.NavigatedToPOIDetailPage(this.NavigationService);
		}

		private void MyLocationBubbleComponent_BubbleRightButtonHitted(object sender, EventArgs e)
		{
			// The destination is the current converted GPS coordinate from GetICuspLocation.
			RouteCuspComponent.SetDestination(GetICuspLocation());
			NavigationServiceEx.NavigatedToRouteResultPage(this.NavigationService);
		}

		private void MyLocationBubbleComponent_BubbleLeftButtonHitted(object sender, EventArgs e)
		{
			Point location = MyLocationBubbleComponent.Location;
			// Searches around the my-location bubble's current location.
			ToAroundSearch(location.X, location.Y);
		}

		private void OnBubbleComponentBubbleLocation(object sender,
			GeoCoordinateEventArgs<Point> e)
		{
			// The sender is passed on so OnMoveAnimationActed can tell which component started the
			// move.
			MapAnimationComponent.Jump(e.Coordinate.X, e.Coordinate.Y, sender);
		}

		private void GPSComponent_LocationServiceApplid(object sender,
			EventArgs e)
		{
			// The setting is saved only when it differs, so a change that came from
			// OnLocationServiceEnabledChanged does not save again when the two already match.
			SystemSettingModel sm = SystemSettingComponent.SystemSettingModel;
			if (sm.LocationServiceEnabled != GPSComponent.LocationServiceEnabled)
			{
				sm.LocationServiceEnabled = GPSComponent.LocationServiceEnabled;
				SystemSettingComponent.Save();
			}
		}

		private void LocationTraceComponent_ShortTraceJump(object sender,
			GeoCoordinateEventArgs<Point> e)
		{
			// Short jumps use Transplant, and sender is passed on so OnMoveAnimationActed can tell
			// that the trace component moved the map.
			MapAnimationComponent.Transplant(e.Coordinate.X, e.Coordinate.Y, sender);
		}

		private void LocationTraceComponent_LongTraceJump(object sender,
			GeoCoordinateEventArgs<Point> e)
		{
			// Long jumps animate with Jump from the trace component.
			MapAnimationComponent.Jump(e.Coordinate.X, e.Coordinate.Y, sender);
		}

		private void MapControlComponent_ZoomOut(object sender, EventArgs e)
		{
			// The zoom-out button animates through MapAnimationComponent.
			MapAnimationComponent.ZoomOut();
		}

		private void MapControlComponent_ZoomIn(object sender, EventArgs e)
		{
			// The zoom-in button animates through MapAnimationComponent.
			MapAnimationComponent.ZoomIn();
		}

		private void OnBackgroundRunningFlagChanged(object sender, EventArgs e)
		{
			// Each true raises the progress indicator count by one and each false lowers it, so
			// the indicator follows the accessor's background work.
			bool on = m_viewDataAccessor.BackgroundProcessRunning;
			if (on)
				GlobalProgressIndicator.Increment();
			else
				GlobalProgressIndicator.Decrement();
		}

		void RouteCuspComponent_JumpToMyLocation(object sender, JumpToMyLocationEventArgs e)
		{
			// The cusp component's request is turned into a jump to the given location.
			MapAnimationComponent.Jump(e.Location.X, e.Location.Y, sender);
		}

		private void OnLoadContent(object sender, EventArgs e)
		{
		}

		private void OnXNAStopped(object sender, EventArgs e)
		{
			// The application bar is touched only when the page has one and asked for it; the
			// saved opacities are restored before animations stop and bubbles are cleared.
			if (ApplicationBar != null && MapPanelPage.AutoModifyApplication)
			{
				ApplicationBar.Opacity = this.ApplicationBarOpacity;
			}
			if (MapPanelPage.AutoModifySystemtray)
			{
				SystemTray.Opacity = this.SystemTrayOpacity;
			}
			m_animationPlayer.Stop();
			BubbleComponent.RunOut();
		}

		private void OnXNAStarted(object sender, EventArgs e)
		{
			// While the map runs, the application bar is set to 0.7 opacity and the system tray to
			// 0, and OnXNAStopped restores both.
			if (ApplicationBar != null && MapPanelPage.AutoModifyApplication)
			{
				ApplicationBar.Opacity = 0.7;
			}
			if (MapPanelPage.AutoModifySystemtray)
			{
				SystemTray.Opacity = 0;
			}
		}

		private void OnJumpStopped(object sender, EventArgs e)
		{
			// The view component is told each time a map animation stops or completes.
			ViewComponent.OnJumpStopped();
		}

		private void OnJumpStarted(object sender, EventArgs e)
		{
			// The view component is told each time a map animation starts playing.
			ViewComponent.OnJumpStarted();
		}

		private void OnLocateAndZoom(object sender, LocateAndZoomEventArgs e)
		{
			// If Locate is false the map only zooms to the box; otherwise it locates and zooms,
			// using the given center when one is set and the box alone when not.
			if (!e.Locate) MapAnimationComponent.ZoomMap(e.MinLong, e.MinLat, e.MaxLong, e.MaxLat);
			else if (e.HasSetCenter()) MapAnimationComponent.LocateAndZoom(e.MinLong, e.MinLat, e.MaxLong, e.MaxLat,
								e.CenterLong, e.CenterLat, sender);
			else MapAnimationComponent.LocateAndZoom(e.MinLong, e.MinLat, e.MaxLong, e.MaxLat, sender);
		}

		private void OnLocate(object sender, LocateAndZoomEventArgs e)
		{
			// Only the center is used; the bounds in the args are ignored here.
			MapAnimationComponent.Locate(e.CenterLong, e.CenterLat, sender);
		}
		#region control

		/// <summary>
		/// 当 Move 动画开始执行时
		/// </summary>
		private void OnMoveAnimationActed(object sender, EventArgs args)
		{
			// 停止跟方向跟踪对方向角的影响
			if (sender is MyLocationBubbleComponent)
			{
				// A move started by the my-location bubble keeps tracing, one started by the trace
				// component releases the angle, and any other source locks the angle and switches
				// to fixed mode.
				Mode5ControlComponent.TraceMode = Elnodor.LBS.Components.Trace.LocationTraceMode.Trace;
			}
			else if (sender is Elnodor.LBS.Components.Trace.LocationTraceComponent)
			{
				TraceCompassComponent.ReleaseAngle();
			}
			else
			{
				TraceCompassComponent.LockAngle();
				Mode5ControlComponent.TraceMode = Elnodor.LBS.Components.Trace.LocationTraceMode.Fixed;
			}
		}

		#endregion
		#endregion

		public void OnNavigatedTo(IMapPanelPage page, NavigationEventArgs e)
		{
			// Page references are borrowed first, since OnXNAStarted and the text generators need
			// them once the framework runs.
			LayoutRoot = page.LayoutRoot;
			MapPanelPage = page;
			ApplicationBar = page.Page.ApplicationBar;
			NavigationService = page.Page.NavigationService;
			Dispatcher = page.Page.Dispatcher;

			this.m_viewText.TextBlock = page.ViewTextBlock;


			this.m_borderText.TextBlock = page.BorderTextBlock;
			this.m_borderText.OutsideBorder = page.OutsideBorder;
			this.m_borderText.InsideBorder = page.InsideBorder;

			// The application bar's opacity is saved before it is restyled, so OnXNAStopped can
			// restore it.
			if (ApplicationBar != null)
			{
				//保存应该备份程序以前的透明度
				this.ApplicationBarOpacity = ApplicationBar.Opacity;
				ApplicationBar.ForegroundColor = Colors.White;
				ApplicationBar.BackgroundColor = new System.Windows.Media.Color()
				{
					R = 0x21,
					G = 0x21,
					B = 0x21,
					A = 0xFF
				};
			}
			// The tray opacity is saved on every navigation, before OnXNAStarted sets it to 0.
			SystemTrayOpacity = SystemTray.Opacity;

			XNAPageFramework.OnNavigatedTo(page.Page, e);
			// The framework restarts only if it was running when the page was last left.
			if (MapPanelPage.LastXNARunState)
			{
				XNAPageFramework.Run();
			}
		}

		public void OnNavigatedFrom(NavigationEventArgs e)
		{
			// The run state is read before the framework's own OnNavigatedFrom, then every page
			// reference is released.
			MapPanelPage.LastXNARunState = this.XNAPageFramework.IsRunning;
			this.XNAPageFramework.OnNavigatedFrom(e);

			LayoutRoot = null;
			MapPanelPage = null;
			ApplicationBar = null;
			NavigationService = null;

			this.m_viewText.TextBlock = null;

			this.m_borderText.TextBlock = null;
			this.m_borderText.OutsideBorder = null;
			this.m_borderText.InsideBorder = null;
		}

		public void SaveAppInfo()
		{
			// The reverse of the copy in Initialize: city info from NavigationParameter and the
			// current map view go into AppInfo before it is saved.
			AppInfo.SearchCityInfo = NavigationParameter.SearchCityInfo;
			AppInfo.BusCityInfo = NavigationParameter.BusCityInfo;
			AppInfo.MapInfo = Map.GetMapInfo();
			AppInfo.SaveAppInfo();
		}

		public ICuspLocation GetICuspLocation()
		{
			// Wraps the current converted GPS coordinate as a route point.
			Point pX = MarsToEarth.Coordinate;
			return new GPSCuspLocation(pX);
		}

	}
}
