/*
 * Describes a version response with three deserialized parts: an update prompt, an app download
 * target, and a list of named components that each carry a version code. The ViewCode, MMCode and
 * EEyeCode properties each look up one component by a fixed name through GetComponent and return
 * its Code. They return -1 when the component is missing. TipLevel holds named constants for
 * update prompt levels.
 */
using System;
using System.Runtime.Serialization;

namespace Elnodor.LBS.Version
{
    /// <summary>
    /// 版本信息。
    /// </summary>
    [DataContract]
    public sealed class VersionInfo
    {
        /// <summary>
        /// 获取View数据的版本。
        /// </summary>
        public Int32 ViewCode
        {
            get
            {
                // The lookup uses the exact, case-sensitive name "view", so a component sent as
                // "View" is not found.
                var view = GetComponent("view");
                if (view == null)
                {
                    // -1 is returned both when Components was never filled in and when no entry
                    // has this name, so a caller cannot tell those two cases apart.
                    return -1;
                }
                return view.Code;
            }
        }

        /// <summary>
        /// 获取MM包的版本。
        /// </summary>
        public Int32 MMCode
        {
            get
            {
                // Same lookup as ViewCode, but for the component named "mm".
                var mm = GetComponent("mm");
                if (mm == null)
                {
                    return -1;
                }
                return mm.Code;
            }
        }

        /// <summary>
        /// 获取EnhanceEye数据的版本。
        /// </summary>
        public Int32 EEyeCode
        {
            get
            {
                // Same lookup as ViewCode, but for the component named "eeye".
                var eeye = GetComponent("eeye");
                if (eeye == null)
                {
                    return -1;
                }
                return eeye.Code;
            }
        }

        /// <summary>
        /// 获取更新提示信息。
        /// </summary>
        [DataMember(Name = "updater")]
        public _Updater Updater;
        /// <summary>
        /// 获取应用下载信息。
        /// </summary>
        [DataMember(Name = "target")]
        public _Target Target;
        /// <summary>
        /// 获取所有的版本信息。
        /// </summary>
        [DataMember(Name = "components")]
        public _Component[] Components;

        /// <summary>
        /// 获取指定名称代表的信息。
        /// </summary>
        /// <param name="name">要获取的信息名称。</param>
        /// <returns>获取到指定名称对应的对象。</returns>
        public _Component GetComponent(String name)
        {
            // Components stays null when the payload carries no "components" member.
            if (Components == null)
            {
                return null;
            }

            // This is a linear scan, and the first entry with a matching name wins if names
            // repeat. A null element in the array would throw when its Name is read.
            foreach (var component in Components)
            {
                if (component.Name == name)
                {
                    return component;
                }
            }

            return null;
        }

        /// <summary>
        /// 更新提醒级别。
        /// </summary>
        public static class TipLevel
        {
            /// <summary>
            /// 选择性强制更新。
            /// </summary>
            public const Int32 _2Remind = 2;
            /// <summary>
            /// 强制更新。
            /// </summary>
            public const Int32 _7Forcibly = 7;
        }

        /// <summary>
        /// 应用信息。
        /// </summary>
        [DataContract]
        public class _Updater
        {
            /// <summary>
            /// 获取应用下载后自动安装时弹出的信息。
            /// </summary>
            [DataMember(Name = "description")]
            public String Description;

            /// <summary>
            /// 获取强制提醒级别。
            /// </summary>
            [DataMember(Name = "level")]
            public Int32 Level;

            /// <summary>
            /// 获取强制提醒次数。
            /// </summary>
            [DataMember(Name = "tip_frequency")]
            public Int32 TipFrequency;

            /// <summary>
            /// Filled from the "title" member of the updater object.
            /// </summary>
            [DataMember(Name = "title")]
            public String Title;
        }

        /// <summary>
        /// 应用下载信息。
        /// </summary>
        [DataContract]
        public class _Target
        {
            /// <summary>
            /// 应用下载路径。
            /// </summary>
            [DataMember(Name = "url")]
            public String URL;

            /// <summary>
            /// 应用版本。
            /// </summary>
            [DataMember(Name = "code")]
            public Int32 AppVersion;

            /// <summary>
            /// 应用名称。
            /// </summary>
            [DataMember(Name = "name")]
            public String Name;
        }

        /// <summary>
        /// 内部信息。
        /// </summary>
        [DataContract]
        public class _Component
        {
            /// <summary>
            /// 版本变化代码。
            /// </summary>
            [DataMember(Name = "code")]
            public Int32 Code;

            /// <summary>
            /// 名称。
            /// </summary>
            [DataMember(Name = "name")]
            public String Name;
        }
    }
}
