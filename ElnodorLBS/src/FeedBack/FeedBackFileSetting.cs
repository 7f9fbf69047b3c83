/*
 * Keeps the time of the last successful feedback in memory and mirrors it to a JSON file in the
 * application's isolated storage. The static constructor loads the file once, before first use.
 * After that the getter reads only the cached field, and the setter rewrites the file whenever the
 * value changes. Both accessors take the same lock, so Save runs while the lock is held and
 * concurrent writers are serialized.
 */
using System.Runtime.Serialization.Json;
using System.IO;
using System.IO.IsolatedStorage;

namespace Elnodor.LBS.FeedBack
{
    /// <summary>
    /// 反馈的本地状态存放，记录上次反馈成功的时间
    /// </summary>
    public static class FeedBackFileSetting
    {
        const string FILENAME = "FeedBack.setting";
        /// <summary>
        /// Stays 0 when the settings file does not exist yet.
        /// </summary>
        static double s_lastestSaveTime = 0;
        static object s_feedbackLocker = new object();

        static FeedBackFileSetting()
        {
            //只加载一次
            Load();
        }

        public static double LastestFeedBackTime
        {
            get
            {
                lock (s_feedbackLocker)
                {
                    return s_lastestSaveTime;
                }
            }

            set
            {
                lock (s_feedbackLocker)
                {
                    // Assigning the value already held skips the file write.
                    if (s_lastestSaveTime == value)
                    {
                        return;
                    }
                    s_lastestSaveTime = value;
                    // Saving inside the lock keeps two writers from interleaving their file
                    // writes.
                    Save();
                }
            }
        }

        /// <summary>
        /// Called only from the static constructor, so it runs without the lock; a missing file
        /// leaves the field at 0.
        /// </summary>
        private static void Load()
        {
            using (IsolatedStorageFile appStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (appStorage.FileExists(FILENAME))
                {
                    using (IsolatedStorageFileStream stream = appStorage.OpenFile(FILENAME, FileMode.Open))
                    {
                        DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(FeedBackSetting));
                        FeedBackSetting setting = serializer.ReadObject(stream) as FeedBackSetting;
                        s_lastestSaveTime = setting.LastestSaveTime;
                    }
                }
            }
        }

        private static void Save()
        {
            using (IsolatedStorageFile appStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // CreateFile replaces any existing file, so each save leaves exactly one
                // serialized object rather than appending.
                using (IsolatedStorageFileStream stream = appStorage.CreateFile(FILENAME))
                {
                    DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(FeedBackSetting));
                    FeedBackSetting setting = new FeedBackSetting();
                    setting.LastestSaveTime = s_lastestSaveTime;
                    serializer.WriteObject(stream, setting);
                }
            }
        }

        /// <summary>
        /// The stored shape is a single LastestSaveTime number, written by Save and read back by
        /// Load.
        /// </summary>
        public class FeedBackSetting
        {
            public double LastestSaveTime { get; set; }
        }
    }
}
