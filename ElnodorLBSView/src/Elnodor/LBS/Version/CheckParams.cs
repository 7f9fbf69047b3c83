/*
 * Holds the inputs for a version check: the app, software, map-view, multimedia and EEye versions,
 * the app key and the check flags. All of them are readonly and assigned once by the constructor.
 */
using System;
using System.Windows;

namespace Elnodor.LBS.Version
{
    /// <summary>
    /// 检查版本需要的参数
    /// </summary>
    public sealed class CheckParams
    {
        #region fields

        /// <summary>
        /// 应用版本号
        /// </summary>
        public readonly int AppVersion;

        /// <summary>
        /// 软件版本号
        /// </summary>
        public readonly String SoftVersion;

        /// <summary>
        /// 应用的key, 由服务器颁发，用于确定客户端身份.
        /// </summary>
        public readonly String AppKey;

        /// <summary>
        /// 地图渲染库的版本号
        /// </summary>
        public readonly int ViewVersion;

        /// <summary>
        /// 多媒体库的版本号
        /// </summary>
        public readonly int MMVersion;

        /// <summary>
        /// EEye库的版本号
        /// </summary>
        public readonly int EEyeVersion;

        /// <summary>
        /// 检查标记
        /// </summary>
        public readonly VersionCheckFlags CheckFlags;

        #endregion

        #region constructors

        /// <summary>
        /// Only app, soft, appKey and view are required. The multimedia and EEye versions default
        /// to 0 and the flags default to VersionCheckFlags.All. The strings are stored as given,
        /// without checks.
        /// </summary>
        public CheckParams(int app, string soft, string appKey, int view, int mm = 0, int eeye = 0, VersionCheckFlags checkFlags = VersionCheckFlags.All)
        {
            this.AppVersion = app;
            this.SoftVersion = soft;
            this.AppKey = appKey;
            this.ViewVersion = view;
            this.MMVersion = mm;
            this.EEyeVersion = eeye;
            this.CheckFlags = checkFlags;
        }
        #endregion
    }
}
