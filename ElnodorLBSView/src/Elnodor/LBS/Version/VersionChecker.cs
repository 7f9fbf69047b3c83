/*
 * Asks a version server, through the protocol object, for the latest versions of the app, the map
 * view, the MM vector tile map and the EEye data, and compares each data version with the one
 * saved in isolated storage settings. CheckVersion starts one asynchronous request, guarded by an
 * interlocked flag. The protocol callback runs AllCheck, clears the flag and raises CheckEnd. For
 * each data kind, a successful reply is compared with the local version, while a failed one falls
 * back to the version in Params. Either path raises invalid or available events and saves the
 * chosen version. The time of the last app upgrade prompt is kept in a file, so prompt throttling
 * carries across app restarts.
 */
using System;
using System.IO.IsolatedStorage;
using System.IO;
using Elnodor.WindowsPhone.Net;
using System.Threading;

namespace Elnodor.LBS.Version
{
	/// <summary>
	/// 地图版本检测器
	/// </summary>
	public sealed class VersionChecker
	{
		/// <summary>
		/// 检测内容位掩码
		/// </summary>
		[Flags]
		private enum CheckContentFlags
		{
			/// <summary>
			/// Chooses which steps AllCheck runs. Params.CheckFlags is tested again inside each
			/// step, so a step only acts when both allow it.
			/// </summary>
			None = 0,
			App = 0x1,
			View = 0x2,
			MM = 0x4,
			EEye = 0x8,
			All = App | View | MM | EEye
		}


		/// <summary>
		/// Holds the time of the last upgrade prompt as DateTimeOffset text. RecordAlertTime writes
		/// it and LoadAlertTime parses it.
		/// </summary>
		private const String ALERT_TIME_FILENAME = "AlertTime.time";

		/// <summary>
		/// Settings keys for the saved data versions. A key that was never written reads back as 0,
		/// which the IsValid methods treat as having no local version.
		/// </summary>
		private const String LOCAL_VIEW_VERSION_KEY = "ViewVersion";
		private const String LOCAL_MM_VERSION_KEY = "MMVersion";
		private const String LOCAL_EEYE_VERSION_KEY = "EeyeVersion";

		//版本协议
		private VersionProtocol m_versionProtocol;

		//只允许一个调用在进行，防止三个版本先后触发和用户多次按键触发调用
		private int m_uniqueCheckFlag;

		#region Public Property


		/// <summary>
		/// 检测参数
		/// </summary>
		public CheckParams Params
		{
			get;
			private set;
		}

		/// <summary>
		/// 最新视图版本
		/// </summary>
		public int ViewVersion
		{
			// Reloaded from settings at the start of ViewCheck and changed by SetLocalViewVersion,
			// so it holds the version chosen by the last check. It is 0 before any check has run.
			get;
			private set;
		}

		/// <summary>
		/// 最新矢量瓦片图版本
		/// </summary>
		public int MMVersion
		{
			// Follows the same load and save cycle as ViewVersion, using the MM key.
			get;
			private set;
		}

		/// <summary>
		/// 最新电子眼版本
		/// </summary>
		public int EeyeVersion
		{
			// Follows the same load and save cycle as ViewVersion, using the EEye key.
			get;
			private set;
		}



		#endregion

		#region Constructor

		/// <summary>
		/// 构造函数
		/// </summary>
		public VersionChecker(string domain, UInt16 port, CheckParams checkParams)
		{
			// Every check step reads Params, so a null value is rejected here and not later inside
			// the network callback.
			if (checkParams == null)
			{
				throw new ArgumentNullException("checkParams");
			}

			this.Params = checkParams;

			//创建版本协议对象
			m_versionProtocol = new VersionProtocol(domain, port);
		}

		#endregion

		#region Check Version

		/// <summary>
		/// 检测版本
		/// </summary>
		public void CheckVersion()
		{
			// Exchange sets the flag to 1 and returns its old value. When a check is already
			// running, this call returns at once: no request is sent and no CheckEnd is raised.
			// The flag goes back to 0 only in VersionCallback.
			if (Interlocked.Exchange(ref m_uniqueCheckFlag, 1) == 1)
			{
				return;
			}

			var args = new VersionProtocol.Args { SoftwareVersion =  Params.SoftVersion, AppKey = Params.AppKey};

			m_versionProtocol.AsyncRequest(args, GenerateCallbackFunc());

			return;
		}

		/// <summary>
		/// 检测版本
		/// </summary>
		public void CheckVersion(Action<CheckResult> callback)
		{
			// A call that is ignored because a check is running never invokes the given callback.
			if (Interlocked.Exchange(ref m_uniqueCheckFlag, 1) == 1)
			{
				return;
			}

			var args = new VersionProtocol.Args { SoftwareVersion = Params.SoftVersion, AppKey = Params.AppKey };

			m_versionProtocol.AsyncRequest(args, GenerateCallbackFunc(callback));

			return;
		}

		/// <summary>
		/// 获取检测回调
		/// </summary>
		private NetProtocolCallback<VersionProtocol.Args, VersionProtocol.Result> GenerateCallbackFunc(Action<CheckResult> callback)
		{
			// Runs only the app step, so no view, MM or EEye events are raised. timeUse is false,
			// so the tip frequency does not hold back the prompt. The caller's callback runs after
			// CheckEnd has already been raised.
			return (args, result) =>
			{
				var r = VersionCallback(args, result, false, CheckContentFlags.App);
				callback.Invoke(r);
			};
		}

		/// <summary>
		/// 获取检测回调
		/// </summary>
		private NetProtocolCallback<VersionProtocol.Args, VersionProtocol.Result> GenerateCallbackFunc()
		{
			return (args, result) =>
			{
				// Runs all four steps and lets the tip frequency throttle the app prompt. The
				// CheckResult is dropped.
				VersionCallback(args, result, true, CheckContentFlags.All);
			};
		}

		/// <summary>
		/// 版本检测回调
		/// </summary>
		private CheckResult VersionCallback(VersionProtocol.Args args, VersionProtocol.Result result, bool timeUse, CheckContentFlags content)
		{
			// All version events are raised while the flag is still 1, so a handler that calls
			// CheckVersion during them is ignored.
			var checkResult = AllCheck(result, timeUse, content);

			// The flag is cleared before CheckEnd, so a CheckEnd handler is able to start a new
			// check.
			Interlocked.Exchange(ref m_uniqueCheckFlag, 0);
			RaiseCheckEnd();

			return checkResult;
		}

		//全部检测
		private CheckResult AllCheck(VersionProtocol.Result result, bool timeUse, CheckContentFlags content)
		{
			// Upgrade starts as false and is only set by AppCheck.
			CheckResult r = new CheckResult();

			//不常检测和APP检测
			if ((content & CheckContentFlags.App) == CheckContentFlags.App)
			{
				// When an AppUpgrade handler sets ExitApp, the data checks are skipped and Upgrade
				// is true. Upgrade can also be true without this early return, when a prompt was
				// raised but no handler asked to exit.
				if (AppCheck(result, timeUse, out r.Upgrade))
				{
					return r;
				}
			}

			//常检测项
			if ((content & CheckContentFlags.View) == CheckContentFlags.View)
			{
				ViewCheck(result);
			}
			
			if ((content & CheckContentFlags.MM) == CheckContentFlags.MM)
			{
				MMCheck(result);
			}
			
			if ((content & CheckContentFlags.EEye) == CheckContentFlags.EEye)
			{
				EEyeCheck(result);
			}

			return r;
		}


		//检测APP升级
		private bool AppCheck(VersionProtocol.Result result, bool timeUse, out bool upgrade)
		{
			upgrade = false;

			// Content is only read on Success. Every other result type leaves upgrade false.
			var info = result.Content;

			switch (result.ResultType)
			{
				case ProtocolResultType.Success:
					// There is no prompt when app checking is off in Params, when the server sent
					// no Target or no Updater, or when the target AppVersion equals the local one.
					// Any other value, higher or lower, goes on to the prompt.
					if ((Params.CheckFlags & VersionCheckFlags.App) != VersionCheckFlags.App || 
						info.Target == null || info.Updater == null || info.Target.AppVersion == Params.AppVersion)
					{
						break;
					}
					var alert = true;
					if (timeUse)
					{
						// Only the throttled path looks at the last prompt time. The callback
						// overload always prompts once the checks above pass.
						alert = NeedAlert(info);
					}
					if (!alert)
					{
						break;
					}
					upgrade = true;

					// The time is saved before the event, so the next throttled check measures
					// from this prompt even if a handler exits the app.
					RecordAlertTime();

					// ViewCheck runs after AppCheck, so ViewVersion here is still the value from
					// the previous check, or 0 on the first one.
					if (RaiseAppUpgrade(new VersionEventArgs(ViewVersion, info)))
					{
						return true;
					}
					break;
			}

			return false;
		}


		//视图版本检测
		private void ViewCheck(VersionProtocol.Result result)
		{
			// Reads the saved value each time, so the comparison uses what is stored and not a
			// value from an earlier check.
			ViewVersion = GetLocalViewVersion();	//取数据库中的视图版本

			var version = result.Content;

			// Result types not listed here leave the view version alone: no event is raised and
			// nothing is saved.
			switch (result.ResultType)
			{
				case ProtocolResultType.Success:
					ViewSuccessProcess(version);
					break;
				case ProtocolResultType.NetException:
				case ProtocolResultType.Timeout:
				case ProtocolResultType.RecvDataFailed:
					ViewFailProcess(version);
					break;
			}
		}


		//矢量瓦片图版本检测
		private void MMCheck(VersionProtocol.Result result)
		{
			MMVersion = GetLocalMMVersion();

			var version = result.Content;

			switch (result.ResultType)
			{
				case ProtocolResultType.Success:
					MMSuccessProcess(version);
					break;
				case ProtocolResultType.NetException:
				case ProtocolResultType.Timeout:
				case ProtocolResultType.RecvDataFailed:
					MMFailProcess(version);
					break;
			}
		}


		//电子眼版本检测
		private void EEyeCheck(VersionProtocol.Result result)
		{
			EeyeVersion = GetLocalEeyeVersion();

			var version = result.Content;
			switch (result.ResultType)
			{
				case ProtocolResultType.Success:
					EeyeSuccessProcess(version);
					break;
				case ProtocolResultType.NetException:
				case ProtocolResultType.Timeout:
				case ProtocolResultType.RecvDataFailed:
					EeyeFailProcess(version);
					break;
			}
		}

		#endregion

		#region App Alert

		//是否需要升级提示
		private bool NeedAlert(VersionInfo versionInfo)
		{
			//<0代表不提示
			if (versionInfo.Updater.TipFrequency < 0)
			{
				return false;
			}

			var lastAlertTime = LoadAlertTime();
			var now = DateTimeOffset.Now;

			// Example: TipFrequency 24 with the last prompt 30 hours ago gives 30 >= 24, so the
			// prompt is shown. A frequency of 0 prompts on every throttled check.
			return (now - lastAlertTime).TotalHours >= versionInfo.Updater.TipFrequency;
		}

		//记录升级提示时刻
		private void RecordAlertTime()
		{
			using (var isoFile = IsolatedStorageFile.GetUserStoreForApplication())
			{
				using (var fs = isoFile.CreateFile(ALERT_TIME_FILENAME))
				{
					using (var writer = new StreamWriter(fs))
					{
						// The time is written with the current culture's format, and Parse on the
						// read side expects that same format.
						writer.Write(DateTimeOffset.Now.ToString());
					}
				}
			}
		}

		//取上次提示时刻
		private DateTimeOffset LoadAlertTime()
		{
			using (var isoFile = IsolatedStorageFile.GetUserStoreForApplication())
			{
				if(isoFile.FileExists(ALERT_TIME_FILENAME))
				{
					using (var fs = isoFile.OpenFile(ALERT_TIME_FILENAME, FileMode.Open))
					{
						using (var reader = new StreamReader(fs))
						{
							return DateTimeOffset.Parse(reader.ReadLine());
						}
					}
				}
				else
				{
					// No file means there has been no earlier prompt. The elapsed time from
					// MinValue passes any frequency.
					return DateTimeOffset.MinValue;
				}
			}
		}

		#endregion

		#region 地图视图管理

		//视图版本检测成功处理
		private void ViewSuccessProcess(VersionInfo version)
		{
			// When view checking is turned off in Params, nothing is raised or saved.
			if ((Params.CheckFlags & VersionCheckFlags.View) != VersionCheckFlags.View)
			{
				return;
			}

			int viewCode = version.ViewCode;

			// Example: local 5 and server 7 gives OldViewIsInvalid(5), NewViewIsAvailable(7) and
			// then saves 7. Only equality is tested, so a server code lower than the local one is
			// also adopted.
			if (IsValidLocalViewVersion(ViewVersion))	//本地视图版本有效
			{
				if (ViewVersion == viewCode)	//本地视图版本就是最新版本
				{
					RaiseOldViewIsAvailable(new VersionEventArgs(ViewVersion, version));
				}
				else
				{
					RaiseOldViewIsInvalid(new VersionEventArgs(ViewVersion, version));	//更新地图，使用新地图
					RaiseNewViewIsAvailable(new VersionEventArgs(viewCode, version));	//发出更新地图视图的事件

					SetLocalViewVersion(viewCode);										//保存新视图版本
				}
			}
			else
			{
				// There is no local version yet (0), so the server code is adopted directly and no
				// invalid event is raised.
				RaiseNewViewIsAvailable(new VersionEventArgs(viewCode, version));		//发出更新地图视图的事件

				SetLocalViewVersion(viewCode);											//保存新视图版本
			}
		}

		//视图版本检测失败处理
		private void ViewFailProcess(VersionInfo version)
		{
			if ((Params.CheckFlags & VersionCheckFlags.View) != VersionCheckFlags.View)
			{
				return;
			}

			// Without a server reply, the version set in Params is the fallback. Example: local 3
			// with Params 4 replaces 3 with 4, while Params 2 keeps 3.
			if (IsValidLocalViewVersion(ViewVersion))			//本地视图版本有效
			{
				var prjSetVersion = Params.ViewVersion;
				if (prjSetVersion > ViewVersion)
				{
					RaiseOldViewIsInvalid(new VersionEventArgs(ViewVersion, version));			//使旧数据失效
					RaiseNewViewIsAvailable(new VersionEventArgs(prjSetVersion, version));		//发出地图视图更新事件

					SetLocalViewVersion(prjSetVersion);											//保存新视图版本
				}
				else
				{
					RaiseOldViewIsAvailable(new VersionEventArgs(ViewVersion, version));		//视图版本偏高，依然可用
				}
			}
			else	//本地视图版本无效
			{
				// With no local version and no reply, version 1 is adopted with a null
				// VersionInfo, so handlers must accept a null Version.
				RaiseNewViewIsAvailable(new VersionEventArgs(1, null));		//发出地图更新事件

				SetLocalViewVersion(1);												//保存新视图版本
			}
		}

		//从持久化存储中取出本地视图版本
		private int GetLocalViewVersion()
		{
			int version;
			// TryGetValue leaves version at its default of 0 when the key is missing.
			IsolatedStorageSettings.ApplicationSettings.TryGetValue<int>(LOCAL_VIEW_VERSION_KEY, out version);

			return version;
		}

		//保存最新视图版本信息
		private void SetLocalViewVersion(int version)
		{
			IsolatedStorageSettings.ApplicationSettings[LOCAL_VIEW_VERSION_KEY] = version;
			// Save writes the settings to storage at once. The property is updated after that, so
			// it matches what was stored.
			IsolatedStorageSettings.ApplicationSettings.Save();

			this.ViewVersion = version;
		}

		//是否有效的视图版本
		private bool IsValidLocalViewVersion(int version)
		{
			// 0 is the value read when nothing has been saved, so it means there is no local
			// version.
			return version != 0;
		}

		/// <summary>
		/// 触发新视图版本可用事件
		/// </summary>
		/// <param name="e">未使用的地图版本号</param>
		private void RaiseNewViewIsAvailable(VersionEventArgs e)
		{
			if (NewViewIsAvailable != null)
			{
				NewViewIsAvailable(this, e);
			}
		}

		/// <summary>
		/// 触发原视图可用事件
		/// </summary>
		/// <param name="e">仍在使用的地图版本号</param>
		private void RaiseOldViewIsAvailable(VersionEventArgs e)
		{
			if (OldViewIsAvailable != null)
			{
				OldViewIsAvailable(this, e);
			}
		}

		/// <summary>
		/// 触发原视图已失效事件
		/// </summary>
		/// <param name="e">本地失效的地图版本号</param>
		private void RaiseOldViewIsInvalid(VersionEventArgs e)
		{
			if (OldViewIsInvalid != null)
			{
				OldViewIsInvalid(this, e);
			}
		}

		/// <summary>
		/// 新视图版本可用事件
		/// </summary>
		public event EventHandler<VersionEventArgs> NewViewIsAvailable;

		/// <summary>
		/// 原视图版本可用事件
		/// </summary>
		public event EventHandler<VersionEventArgs> OldViewIsAvailable;

		/// <summary>
		/// 原视图版本已失效事件
		/// </summary>
		public event EventHandler<VersionEventArgs> OldViewIsInvalid;

		#endregion

		#region 升级管理

		/// <summary>
		/// 触发版本检测失败事件
		/// </summary>
		private void RaiseCheckFailed()
		{
			if (CheckFailed != null)
			{
				CheckFailed(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// 触发应用升级事件
		/// </summary>
		/// <returns>是否退出应用进行升级</returns>
		private bool RaiseAppUpgrade(VersionEventArgs args)
		{
			// ExitApp is read after all handlers have run, so any one of them can ask for an exit.
			// With no subscribers, the result is false.
			if (AppUpgrade != null)
			{
				AppUpgrade(this, args);

				if (args.ExitApp)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// 版本检测失败事件
		/// </summary>
		public event EventHandler CheckFailed;

		/// <summary>
		/// 应用升级事件
		/// </summary>
		public event EventHandler<VersionEventArgs> AppUpgrade;

		#endregion

		#region 矢量瓦片图管理

		/// <summary>
		/// 触发新矢量瓦片图版本可用事件
		/// </summary>
		/// <param name="e">未使用的矢量瓦片图版本号</param>
		private void RaiseNewMMIsAvailable(VersionEventArgs e)
		{
			if (NewMMIsAvailable != null)
			{
				NewMMIsAvailable(this, e);
			}
		}

		/// <summary>
		/// 触发原矢量瓦片图可用事件
		/// </summary>
		/// <param name="e">仍在使用的矢量瓦片图版本号</param>
		private void RaiseOldMMIsAvailable(VersionEventArgs e)
		{
			if (OldMMIsAvailable != null)
			{
				OldMMIsAvailable(this, e);
			}
		}

		/// <summary>
		/// 触发原矢量瓦片图已失效事件
		/// </summary>
		/// <param name="e">本地失效的矢量瓦片图版本号</param>
		private void RaiseOldMMIsInvalid(VersionEventArgs e)
		{
			if (OldMMIsInvalid != null)
			{
				OldMMIsInvalid(this, e);
			}
		}

		/// <summary>
		/// 新矢量瓦片图版本可用事件
		/// </summary>
		public event EventHandler<VersionEventArgs> NewMMIsAvailable;

		/// <summary>
		/// 原矢量瓦片图版本可用事件
		/// </summary>
		public event EventHandler<VersionEventArgs> OldMMIsAvailable;

		/// <summary>
		/// 原矢量瓦片图版本已失效事件
		/// </summary>
		public event EventHandler<VersionEventArgs> OldMMIsInvalid;

		//矢量瓦片图版本检测成功处理
		private void MMSuccessProcess(VersionInfo version)
		{
			// Follows the same rules as ViewSuccessProcess, using MMCode and the MM settings key.
			if ((Params.CheckFlags & VersionCheckFlags.MM) != VersionCheckFlags.MM)
			{
				return;
			}

			var MMCode = version.MMCode;

			// Example: local 2 and server 2 raises only OldMMIsAvailable(2), and nothing is saved.
			if (IsValidLocalMMVersion(MMVersion))	//本地矢量瓦片图版本有效
			{
				if (MMVersion == MMCode)	//本地矢量瓦片图版本就是最新版本
				{
					RaiseOldMMIsAvailable(new VersionEventArgs(MMVersion, version));
				}
				else
				{
					RaiseOldMMIsInvalid(new VersionEventArgs(MMVersion, version));	//更新地图，使用新地图
					RaiseNewMMIsAvailable(new VersionEventArgs(MMCode, version));	//发出更新地图矢量瓦片图的事件

					SetLocalMMVersion(MMCode);										//保存新矢量瓦片图版本

				}
			}
			else
			{
				RaiseNewMMIsAvailable(new VersionEventArgs(MMCode, version));		//发出更新地图矢量瓦片图的事件

				SetLocalMMVersion(MMCode);											//保存新矢量瓦片图版本
			}
		}

		//矢量瓦片图版本检测失败处理
		private void MMFailProcess(VersionInfo version)
		{
			// Follows the same fallback rules as ViewFailProcess, using Params.MMVersion as the
			// fallback.
			if ((Params.CheckFlags & VersionCheckFlags.MM) != VersionCheckFlags.MM)
			{
				return;
			}

			if (IsValidLocalMMVersion(MMVersion))			//本地矢量瓦片图版本有效
			{
				var prjSetVersion = Params.MMVersion;
				if (prjSetVersion > MMVersion)
				{
					RaiseOldMMIsInvalid(new VersionEventArgs(MMVersion, version));			//使旧数据失效
					RaiseNewMMIsAvailable(new VersionEventArgs(prjSetVersion, version));		//发出地图矢量瓦片图更新事件

					SetLocalMMVersion(prjSetVersion);											//保存新矢量瓦片图版本
				}
				else
				{
					RaiseOldMMIsAvailable(new VersionEventArgs(MMVersion, version));		//矢量瓦片图版本偏高，依然可用
				}
			}
			else	//本地矢量瓦片图版本无效
			{
				// Version 1 is adopted with a null VersionInfo, as in the view failure path.
				RaiseNewMMIsAvailable(new VersionEventArgs(1, null));		//发出地图更新事件

				SetLocalMMVersion(1);												//保存新矢量瓦片图版本
			}
		}

		//从持久化存储中取出本地矢量瓦片图版本
		private int GetLocalMMVersion()
		{
			int version;
			// A missing key gives 0, which means no local MM version.
			IsolatedStorageSettings.ApplicationSettings.TryGetValue<int>(LOCAL_MM_VERSION_KEY, out version);

			return version;
		}

		//保存最新矢量瓦片图版本信息
		private void SetLocalMMVersion(int version)
		{
			IsolatedStorageSettings.ApplicationSettings[LOCAL_MM_VERSION_KEY] = version;
			IsolatedStorageSettings.ApplicationSettings.Save();

			this.MMVersion = version;
		}

		//是否有效的矢量瓦片图版本
		private bool IsValidLocalMMVersion(int version)
		{
			return version != 0;
		}

		#endregion

		#region 电子眼

		//电子眼版本检测成功处理
		private void EeyeSuccessProcess(VersionInfo version)
		{
			// Follows the same rules as ViewSuccessProcess, using EEyeCode and the EEye settings
			// key.
			if ((Params.CheckFlags & VersionCheckFlags.EEye) != VersionCheckFlags.EEye)
			{
				return;
			}

			int eeyeCode = version.EEyeCode;

			if (IsValidLocalEeyeVersion(EeyeVersion))	//本地电子眼版本有效
			{
				if (EeyeVersion == eeyeCode)	//本地电子眼版本就是最新版本
				{
					RaiseOldEeyeIsAvailable(new VersionEventArgs(EeyeVersion, version));
				}
				else
				{
					RaiseOldEeyeIsInvalid(new VersionEventArgs(EeyeVersion, version));	//更新电子眼，使用新电子眼
					RaiseNewEeyeIsAvailable(new VersionEventArgs(eeyeCode, version));	//发出更新电子眼事件

					SetLocalEeyeVersion(eeyeCode);										//保存新电子眼版本
				}
			}
			else
			{
				RaiseNewEeyeIsAvailable(new VersionEventArgs(eeyeCode, version));		//发出更新电子眼事件

				SetLocalEeyeVersion(eeyeCode);											//保存新电子眼版本
			}
		}

		//电子眼版本检测失败处理
		private void EeyeFailProcess(VersionInfo version)
		{
			// Follows the same fallback rules as ViewFailProcess, using Params.EEyeVersion.
			if ((Params.CheckFlags & VersionCheckFlags.EEye) != VersionCheckFlags.EEye)
			{
				return;
			}

			if (IsValidLocalEeyeVersion(EeyeVersion))			//本地电子眼版本有效
			{
				var prjSetVersion = Params.EEyeVersion;
				if (prjSetVersion > EeyeVersion)
				{
					RaiseOldEeyeIsInvalid(new VersionEventArgs(EeyeVersion, version));			//使旧数据失效
					RaiseNewEeyeIsAvailable(new VersionEventArgs(prjSetVersion, version));		//发出电子眼更新事件

					SetLocalEeyeVersion(prjSetVersion);											//保存新电子眼版本
				}
				else
				{
					RaiseOldEeyeIsAvailable(new VersionEventArgs(EeyeVersion, version));		//电子眼版本偏高，依然可用
				}
			}
			else	//本地电子眼版本无效
			{
				// Version 1 is adopted with a null VersionInfo, as in the view failure path.
				RaiseNewEeyeIsAvailable(new VersionEventArgs(1, null));		//发出电子眼更新事件

				SetLocalEeyeVersion(1);												//保存新电子眼版本
			}
		}

		//从持久化存储中取出本地电子眼版本
		private int GetLocalEeyeVersion()
		{
			int version;
			// A missing key gives 0, which means no local EEye version.
			IsolatedStorageSettings.ApplicationSettings.TryGetValue<int>(LOCAL_EEYE_VERSION_KEY, out version);

			return version;
		}

		//保存最新电子眼版本信息
		private void SetLocalEeyeVersion(int version)
		{
			IsolatedStorageSettings.ApplicationSettings[LOCAL_EEYE_VERSION_KEY] = version;
			IsolatedStorageSettings.ApplicationSettings.Save();

			this.EeyeVersion = version;
		}

		//是否有效的电子眼版本
		private bool IsValidLocalEeyeVersion(int version)
		{
			return version != 0;
		}

		/// <summary>
		/// 触发新电子眼版本可用事件
		/// </summary>
		/// <param name="e">未使用的电子眼版本号</param>
		private void RaiseNewEeyeIsAvailable(VersionEventArgs e)
		{
			if (NewEeyeIsAvailable != null)
			{
				NewEeyeIsAvailable(this, e);
			}
		}

		/// <summary>
		/// 触发原电子眼可用事件
		/// </summary>
		/// <param name="e">仍在使用的电子眼版本号</param>
		private void RaiseOldEeyeIsAvailable(VersionEventArgs e)
		{
			if (OldEeyeIsAvailable != null)
			{
				OldEeyeIsAvailable(this, e);
			}
		}

		/// <summary>
		/// 触发原电子眼已失效事件
		/// </summary>
		/// <param name="e">本地失效的电子眼版本号</param>
		private void RaiseOldEeyeIsInvalid(VersionEventArgs e)
		{
			if (OldEeyeIsInvalid != null)
			{
				OldEeyeIsInvalid(this, e);
			}
		}

		/// <summary>
		/// 新电子眼版本可用事件
		/// </summary>
		public event EventHandler<VersionEventArgs> NewEeyeIsAvailable;

		/// <summary>
		/// 原电子眼版本可用事件
		/// </summary>
		public event EventHandler<VersionEventArgs> OldEeyeIsAvailable;

		/// <summary>
		/// 原电子眼版本已失效事件
		/// </summary>
		public event EventHandler<VersionEventArgs> OldEeyeIsInvalid;

		#endregion

		/// <summary>
		/// 触发检测完毕事件
		/// </summary>
		private void RaiseCheckEnd()
		{
			// Raised once per finished request, after the flag is cleared and after every version
			// event of that request.
			if (CheckEnd != null)
			{
				CheckEnd(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// 检测结束事件
		/// </summary>
		public event EventHandler CheckEnd;

		#region Public Structure

		/// <summary>
		/// 版本检测事件参数
		/// </summary>
		public sealed class VersionEventArgs : EventArgs
		{
			/// <summary>
			/// 视图版本号
			/// </summary>
			public readonly int ViewVersion;

			/// <summary>
			/// 版本信息
			/// </summary>
			public readonly VersionInfo Version;

			/// <summary>
			/// 退出应用
			/// </summary>
			public bool ExitApp
			{
				// Set by AppUpgrade handlers and read by RaiseAppUpgrade. No other event reads it.
				get;
				set;
			}

			/// <summary>
			/// The number passed is whichever version the event is about, including MM and EEye
			/// versions and the fallback value 1.
			/// </summary>
			public VersionEventArgs(int viewVersion, VersionInfo version)
			{
				this.ViewVersion = viewVersion;
				this.Version = version;
			}
		}

		/// <summary>
		/// 检测结果
		/// </summary>
		public struct CheckResult
		{
			/// <summary>
			/// 客户端是否需要升级
			/// </summary>
			public bool Upgrade;
		}

		#endregion
	}
}
