/*
 * Long-pressing the map runs a two-step lookup and shows the outcome in a bubble at the pressed
 * point. ProcessHold cancels any pending requests, converts the touch point to whole-number geo
 * coordinates and shows a waiting bubble. It then asks the POI service for places within
 * m_matchDistance. Whatever that returns is passed to CitySearch, whose result or failure fills
 * the bubble and the SearchedCity, HittedPOI and POICollection properties before CitySearched is
 * raised. Bubble taps reach the public events only while the bubble is in the ShowContent state.
 */
using System;

using System.Windows.Controls;

using System.Windows.Media.Animation;

using MapView = Elnodor.WindowsPhone.Map;

using Microsoft.Xna.Framework;

using Math = System.Math;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Net;
using Microsoft.Xna.Framework.Graphics;
using Elnodor.WindowsPhone.Component;

using SearchCityProtocol = Elnodor.LBS.View.SearchCityProtocol;
using Elnodor.WindowsPhone.Component.Bubbles;
using Elnodor.WindowsPhone.Component.Bubbles.Advance;
using Elnodor.LBS.View;
using Elnodor.WindowsPhone.Text;


namespace Elnodor.LBS.Components
{
	/// <summary>
	/// 长按搜索组件.
	/// </summary>
	public class HoldSearchComponent : IGesturable, IBubblable
	{
		/// <summary>
		/// Routes hold gestures into the host while enabled. Reading ClientRectangle always throws
		/// NotSupportedException, so nothing may query it.
		/// </summary>
		private class _AbstractGesture : GestureBase
		{
			private HoldSearchComponent m_host;
			private MapView m_map;
			private Screen m_screen;

			public bool Enabled { get; set; }
			public _AbstractGesture(HoldSearchComponent host) 
			{
				m_host = host;
				m_map = m_host.m_map;
				m_screen = m_map.Screen;
			}
			/// <summary>
			/// When disabled the hold goes to the base handling and the host never sees it; when
			/// enabled the base handler is skipped entirely.
			/// </summary>
			protected override void OnHold(object sender, HoldEventArgs e)
			{
				if (!Enabled)
				{
					base.OnHold(sender, e);
					return;
				}
				m_host.ProcessHold(e.Position);
			}

			public override RectangleF ClientRectangle
			{
				get { throw new NotSupportedException(); }
			}
		}
		public AbstractGesture GetGesturController()
		{
			return m_gesture;
		}
		public IBubbleButtonStyle BubbleButtonStyle
		{
			get { return (m_bubblator).BubbleButtonStyle; }
			set { (m_bubblator).BubbleButtonStyle = value; }
		}
		public AbstractBubbleSelector GetBubblator()
		{
			return m_bubblator;
		}
		/// <summary>
		/// Length cap, in characters, on the detail text before "..." is added; the "附近有" prefix
		/// counts towards it.
		/// </summary>
		private const int DETAIL_MAX_LENGHT = 11;
		private _AbstractGesture m_gesture;
		private _AbstractBubblator m_bubblator;
		private MapView m_map;
		private Screen m_screen;
		private string ResUnknownText
		{
			get { return "未知位置"; }
		}
		/// <summary>
		/// 启用禁用组件
		/// </summary>
		public bool Enabled
		{
			get { return m_gesture.Enabled; }
			// Gesture and bubblator are switched together, so holds and bubble interaction are
			// always enabled or disabled as a pair.
			set 
			{
				m_gesture.Enabled = value;
				(m_bubblator).Enabled = value;
			}
		}
		public SearchCityResult SearchedCity
		{
			get;
			private set;
		}
		/// <summary>
		/// 长按点击的位置
		/// </summary>
		public POI HittedPOI
		{
			get;
			private set;
		}
		/// <summary>
		/// 长按点击的位置附近的POI信息,仅请求成功时返回
		/// </summary>
		public POICollection POICollection
		{
			get;
			private set;
		}
		/// <summary>
		/// 详细气泡的详细信息的文字颜色.
		/// </summary>
		public Microsoft.Xna.Framework.Color DetailColor
		{
			get { return m_bubblator.DetailColor; }
			set { m_bubblator.DetailColor = value; }
		}
		private TextBlockTextGenerator TextGenerator
		{
			get;
			set;
		}
		/// <summary>
		/// 长按搜索钱搜索附近的距离限制 单位:米
		/// </summary>
		private int m_matchDistance = 500;
		/// <summary>
		/// Order matters: m_map must be set before the gesture is built, because its constructor
		/// reads host.m_map. The bubblator must exist before Enabled is assigned, because the
		/// setter writes to both. Both protocols share the same domain name and port.
		/// </summary>
		public HoldSearchComponent(MapView map, string domainName, ushort port, TextBlockTextGenerator textGenerator)
		{
			m_map = map;
			m_screen = map.Screen;
			TextGenerator = textGenerator;
			m_bubblator = new _AbstractBubblator(this);
			m_bubblator.BubbleHitted += OnBubbleHitted;
			m_bubblator.BubbleLeftButtonHitted += OnBubbleLeftButtonHitted;
			m_bubblator.BubbleRightButtonHitted += OnBubbleRightButtonHitted;

			m_gesture = new _AbstractGesture(this);
			Enabled = true;
			m_scProtocol = new SearchCityProtocol(domainName, port);
			m_poiProtocol = new POIProtocol(domainName, port);
		}
		private string GenerateCityContent(SearchCityResult content)
		{
			return content.ToString();
		}
		/// <summary>
		/// Appends POI names from index onward, each followed by ';', until the text reaches 11
		/// characters, then trims it to exactly 11 and adds "...". For example, "公园" and then
		/// "人民医院" give "附近有公园;人民医院;..." at 11+3 characters. "..." is also added when the list runs
		/// out first. A null or empty collection gives null.
		/// </summary>
		private string GenerateDetail(POICollection pois, int index)
		{
			if (pois == null || pois.SearchPoies == null || pois.SearchPoies.Length == 0)
			{
				return null;
			}
			System.Text.StringBuilder detail = new System.Text.StringBuilder("附近有");
			for (int i = index; i < pois.SearchPoies.Length; i++)
			{
				detail.Append(pois[i].PoiName).Append(';');
				if (detail.Length >= DETAIL_MAX_LENGHT)
				{
					detail.Remove(DETAIL_MAX_LENGHT, detail.Length - DETAIL_MAX_LENGHT);
					break;
				}
			}
			return detail.Append("...").ToString();
		}
		/// <summary>
		/// Quotes the name of the POI at index and adds "附近"; a null or empty collection gives the
		/// unknown-position text instead.
		/// </summary>
		private string GenerateCityContent(POICollection pois, int index)
		{
			if (pois == null || pois.SearchPoies == null || pois.SearchPoies.Length == 0)
			{
				return ResUnknownText;
			}
			return "\"" + pois[index].PoiName + "\"附近";
		}
		/// <summary>
		/// Right-button taps are ignored unless the bubble shows content, so taps on a waiting
		/// bubble raise nothing.
		/// </summary>
		private void OnBubbleRightButtonHitted(object sender, EventArgs e)
		{
			var state = m_bubblator.CurrentState;
			switch (state)
			{
				case _AbstractBubblator.State.ShowContent:
					break;
				default:
					return;
			}
			RaiseRightBubbleHitted();
		}
		private void OnBubbleLeftButtonHitted(object sender, EventArgs e)
		{
			var state = m_bubblator.CurrentState;
			switch (state)
			{
				case _AbstractBubblator.State.ShowContent:
					break;
				default:
					return;
			}
			RaiseLeftBubbleHitted();
		}
		private void OnBubbleHitted(object sender, EventArgs e)
		{
			var state = m_bubblator.CurrentState;
			switch (state)
			{
				case _AbstractBubblator.State.ShowContent:
					break;
				default:
					return;
			}
			RaiseBubbleHitted();
		}
		/// <summary>
		/// Fallback for a failed city lookup. The nearest POI name, or the unknown text, becomes
		/// the bubble title, and SearchedCity is cleared to null. HittedPOI is still built at
		/// m_position. CitySearched is raised rather than SearchFailed, so listeners get the same
		/// event with fallback content.
		/// </summary>
		private void OnSearchRequestFailure(SearchCityProtocol.Result result, POICollection pois, int index)
		{
			string content;
			if (pois == null || pois.SearchPoies == null || pois.SearchPoies.Length == 0)
			{
				content = ResUnknownText;
			}
			else
			{
				content = GenerateCityContent(pois, index);
			}
			m_bubblator.ShowContent(content, GenerateDetail(pois, index));
			SearchedCity = null;
			HittedPOI = new POI { PoiName = content, PoiLong = m_position.X, PoiLat = m_position.Y, PoiType = POITextureTable.DefaultIconString };
			POICollection = pois;
			RaiseCitySearched();
		}
		/// <summary>
		/// An empty ProvinceName counts as failure: SearchFailed is raised and the bubble and the
		/// three result properties are left untouched. Otherwise the city text becomes the title,
		/// with POI detail underneath.
		/// </summary>
		private void OnSearchCityRequestSuccess(SearchCityResult content, POICollection pois, int index)
		{
			if (string.IsNullOrEmpty(content.ProvinceName))
			{
				RaiseSearchFailed();
				return;
			}
			string text = GenerateCityContent(content);
			m_bubblator.ShowContent(text, GenerateDetail(pois, index));
			SearchedCity = content;
			HittedPOI = new POI { PoiName = text, PoiLong = m_position.X, PoiLat = m_position.Y, PoiType = POITextureTable.DefaultIconString };
			POICollection = pois;
			RaiseCitySearched();
		}


		/// <summary>
		/// The request arguments take m_position when the call is made; pois and index are captured
		/// for the callback. Canceled results, such as those caused by CancelAllProtocol on a newer
		/// hold, are dropped without changing anything.
		/// </summary>
		private void CitySearch(POICollection pois, int index)
		{
			m_scProtocol.AsyncRequest(
			new SearchCityProtocol.Args
			{ Longitude = m_position.X, Latitude = m_position.Y }, (args, result) =>
			{
				switch (result.ResultType)
				{
					case ProtocolResultType.Success:
						OnSearchCityRequestSuccess(result.Content, pois, index);
						break;
					case ProtocolResultType.NoResult:
					case ProtocolResultType.ServerError:
					case ProtocolResultType.ClientError:
					case ProtocolResultType.NetException:
						OnSearchRequestFailure(result, pois, index);
						break;
					case ProtocolResultType.Canceled:
						break;
					default:
						break;
				}
			});
		}
		/// <summary>
		/// Aborting first keeps a late reply from an earlier hold from overwriting this one. The
		/// casts to int drop the fractional part, so both requests and HittedPOI use the truncated
		/// coordinates.
		/// </summary>
		private void ProcessHold(Vector2 position)
		{
			CancelAllProtocol();
			m_sourceScreenPosition = position;
			double longtitude, latitude;
			m_screen.ConvertScreen2DToGeoCoordinate(position.X, position.Y, out longtitude, out latitude);
			m_bubblator.ShowWait(longtitude, latitude);

			m_position.X = (int)longtitude;
			m_position.Y = (int)latitude;

			RaiseSearchBegin();

			//发送长按搜索请求
			m_poiProtocol.AsyncRequest(
				SearchPoiCondition.GenerateCondition(POISearchType.周边搜索
				, m_position.X, m_position.Y, m_matchDistance, 1, 32)
				, ProcessPOI);
		}
		/// <summary>
		/// On success with a non-empty list, the first POI (index 0) feeds the bubble. An empty
		/// list or any error type still runs the city lookup, with no POIs. A successful reply with
		/// null content starts no city lookup, and the bubble stays in the waiting state.
		/// </summary>
		private void ProcessPOI(SearchPoiCondition condition, POIProtocol.Result result)
		{
			switch (result.ResultType)
			{
				case ProtocolResultType.Success:
					{
						var content = result.Content;
						if (content != null)
						{
							if (content.SearchPoies != null && content.SearchPoies.Length != 0)
							{
								CitySearch(content, 0);
							}
							else
							{
								CitySearch(null, -1);
							}
						}
					}
					break;
				case ProtocolResultType.NoResult:
				case ProtocolResultType.NetException:
				case ProtocolResultType.ClientError:
				case ProtocolResultType.ServerError:
					CitySearch(null, -1);
					break;
				case ProtocolResultType.Canceled:
					break;
				default:
					break;
			}
		}

		private SearchCityProtocol m_scProtocol;
		private POIProtocol m_poiProtocol;
		/// <summary>
		/// 取消所有请求
		/// </summary>
		private void CancelAllProtocol()
		{
			m_scProtocol.Abort();
			m_poiProtocol.Abort();
		}
		/// <summary>
		/// Truncated coordinates of the latest hold, shared by the POI request, the city request
		/// and HittedPOI.
		/// </summary>
		private Point m_position;
		private Vector2 m_sourceScreenPosition;

		#region private event

		private void RaisePOISearched()
		{
			var ev = POISearched;
			if (ev != null)
			{
				ev(this, EventArgs.Empty);
			}
		}
		private void RaiseCitySearched()
		{
			var ev = CitySearched;
			if (ev != null)
			{
				ev(this, EventArgs.Empty);
			}
		}
		private void RaiseSearchFailed()
		{
			var ev = SearchFailed;
			if (ev != null)
			{
				ev(this, EventArgs.Empty);
			}
		}
		private void RaiseSearchBegin()
		{
			var ev = SearchBegin;
			if (ev != null)
			{
				ev(this, EventArgs.Empty);
			}
		}

		private void RaiseBubbleHitted()
		{
			var ev = BubbleHitted;
			if (ev != null)
			{
				ev(this, EventArgs.Empty);
			}
		}
		private void RaiseLeftBubbleHitted()
		{
			var ev = LeftBubbleHitted;
			if (ev != null)
			{
				ev(this, EventArgs.Empty);
			}
		}
		private void RaiseRightBubbleHitted()
		{
			var ev = RightBubbleHitted;
			if (ev != null)
			{
				ev(this, EventArgs.Empty);
			}
		}
		#endregion

		#region public event
		/// <summary>
		/// 开始长按查找.
		/// </summary>
		public event EventHandler SearchBegin;
		/// <summary>
		/// POI数据请求已返回.
		/// </summary>
		public event EventHandler POISearched;
		/// <summary>
		/// 人性化地址已获取
		/// </summary>
		public event EventHandler CitySearched;
		/// <summary>
		/// 请求失败
		/// </summary>
		public event EventHandler SearchFailed;

		public event EventHandler BubbleHitted;
		public event EventHandler LeftBubbleHitted;
		public event EventHandler RightBubbleHitted;
		#endregion
		/// <summary>
		/// Manages the single bubble for the current hold. HitSelect returns false for every
		/// position.
		/// </summary>
		private class _AbstractBubblator : ShadowBubblatorBase
		{
			#region private State enum
			public enum State
			{
				NoPopup,
				ShowWaiting,
				ShowContent,
				ShowUnknown
			}

			#endregion

			/// <summary>
			/// Bubble with a detail line drawn under its title. Drawing in the NoPopup state throws
			/// InvalidOperationException, and unknown states throw NotSupportedException.
			/// </summary>
			private class _Bubble : ShadowBubble
			{
				#region Fields
				private DetailButtonBubble DetailButtonBubble;
				private string Detail
				{
					get;
					set;
				}
				public State CurrentState
				{
					get;
					set;
				}
				TimeSpan m_timeSpan;
				private bool waitingFirst = true;
				private Texture2D DetailTexture;
				#endregion
				#region Constructor

				public _Bubble(double longitude, double latitude, string text, DetailButtonBubble buttonBubble, Screen screen, string detail, State state)
					: base(longitude, latitude, text, buttonBubble, screen)
				{
					DetailButtonBubble = buttonBubble;
					Detail = detail;
					CurrentState = state;
				}

				#endregion

				#region Override
				protected override Vector2 GenerateWidthAndHeight()
				{
					return DetailButtonBubble.CalcTextRange(BubbleText, Detail, ref TextImage, ref DetailTexture);
				}
				protected override void DrawContentCore(RectangleF contentRange, string text, Color fontColor, GameTimerEventArgs e)
				{
					switch (CurrentState)
					{
						case State.ShowContent:
							DrawContent(contentRange, text, fontColor, e);
							break;
						case State.ShowUnknown:
							DrawContent(contentRange, text, fontColor, e);
							break;
						case State.ShowWaiting:
							// While waitingFirst is true, every waiting frame overwrites
							// m_timeSpan; ShowContent clears the flag when its action runs.
							if (waitingFirst)
							{
								m_timeSpan = e.TotalTime;
							}
							DrawContent(contentRange, text, fontColor, e);
							break;
						case State.NoPopup:
							throw new InvalidOperationException();
						default:
							throw new NotSupportedException();
					}
				}

				private void DrawContent(RectangleF contentRange, string text, Color fontColor, GameTimerEventArgs e)
				{
					DrawShadow();
					DetailButtonBubble.DrawContent(contentRange, fontColor,
						TextImage, DetailTexture, ContentPresssing, LeftButtonPresssing, RightButtonPresssing);
				}
				/// <summary>
				/// The update is deferred into TextGenerateAction, flagged by HasAsyncText. The
				/// action recomputes the screen position from the stored geo point, remeasures the
				/// title and detail textures and recalculates both ranges. Only then does it switch
				/// state and request a redraw, so CurrentState reads ShowWaiting until that action
				/// has run.
				/// </summary>
				public void ShowContent(string content, string detail, State state)
				{
					TextGenerateAction = () =>
						{
							waitingFirst = false;

							TextContent = content;
							Detail = detail;
							Screen.ConvertGeoCoordinateToScreen2DXY(Longitude, Latitude, out OriginPosition.X, out OriginPosition.Y,false);
							Vector2 source = DetailButtonBubble.CalcTextRange(BubbleText, Detail, ref TextImage, ref DetailTexture);
							DetailButtonBubble.CalcNormalRange(OriginPosition, source, ref ContentRange, ref BubbleRange);
							CurrentState = state;
							NeedRedrawFlag = true;
						};
					HasAsyncText = true;
				}
				/// <summary>
				/// The detail texture is owned here and released before the base disposes the rest.
				/// </summary>
				protected override void Dispose()
				{
					if (DetailTexture != null)
					{
						DetailTexture.Dispose();
						DetailTexture = null;
					}
					base.Dispose();
				}
				
				#endregion
			}
			#region Fields/Properties
			private HoldSearchComponent m_host;
			private DetailButtonBubble DetailButtonBubble;
			public Color DetailColor
			{
				get { return DetailButtonBubble.DetailColor; }
				set { DetailButtonBubble.DetailColor = value; }
			}
			#endregion

			#region Constructor

			/// <summary>
			/// The base receives a new DetailButtonBubble, which is read back through ButtonBubble
			/// so its detail colour can be set; the default is opaque light grey (220, 220, 220).
			/// </summary>
			public _AbstractBubblator(HoldSearchComponent host)
				: base(new DetailButtonBubble(host.TextGenerator))
			{
				m_host = host;
				Screen = host.m_map.Screen;
				DetailButtonBubble = ButtonBubble as DetailButtonBubble;
				DetailButtonBubble.DetailColor = Microsoft.Xna.Framework.Color.FromNonPremultiplied(220, 220, 220, 255);
			} 
			#endregion
			#region Override
			public override bool HitSelect(Vector2 position)
			{
				return false;
			} 
			#endregion

			private string ResSearchingText
			{
				get { return "数据获取中..."; }
			}
			private string ResUnknownText
			{
				get { return "未知位置"; }
			}
			private _Bubble CurrentBubble;
			/// <summary>
			/// Reads the current bubble, so ShowWait must have run at least once first.
			/// </summary>
			public State CurrentState
			{
				get { return CurrentBubble.CurrentState; }
			}

			/// <summary>
			/// Each hold strips the buttons and replaces CurrentBubble with a new waiting bubble at
			/// the given geo point before popping it up.
			/// </summary>
			public void ShowWait(double longitude, double latitude)
			{
				RemoveButton();

				CurrentBubble = new _Bubble(longitude, latitude, ResSearchingText, DetailButtonBubble, this.Screen, null, State.ShowWaiting);
				Prepare(CurrentBubble);
				Popup(true);
			}

			/// <summary>
			/// Buttons are restored before the content update is queued; ShowUnknown instead
			/// removes them and shows no detail.
			/// </summary>
			public void ShowContent(string content, string detail)
			{
				SetButton();
				CurrentBubble.ShowContent(content, detail, State.ShowContent);
			}
			public void ShowUnknown()
			{
				RemoveButton();
				CurrentBubble.ShowContent(ResUnknownText, null, State.ShowUnknown);
			}

			private void SetButton()
			{
				ButtonBubble.SetButtonStyle();
			}
			private void RemoveButton()
			{
				ButtonBubble.LeftButtonTexture = null;
				ButtonBubble.RightButtonTexture = null;
				ButtonBubble.LeftButtonCenterTexture = null;
				ButtonBubble.RightButtonCenterTexture = null;
			}
		}
	}

}
