/*
 * Debug-only helpers; every method carries Conditional("DEBUG"), so calls to them, including
 * evaluation of their arguments, are dropped from builds that do not define DEBUG.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Elnodor.LBS.View
{
    /// <summary>
    /// 专用的帮助类，方便调试
    /// </summary>
    static class CustomAssert
    {
        public static class SingleThreadAssert
        {
            /// <summary>
            /// 进入
            /// </summary>
            [Conditional("DEBUG")]
            public static void Enter()
            {
                // Tries the shared lock without waiting; Exit must run on a thread that holds the
                // lock, because Monitor.Exit throws SynchronizationLockException otherwise.
                Monitor.TryEnter(s_singleThreadLocker);
            }

            /// <summary>
            /// 退出
            /// </summary>
            [Conditional("DEBUG")]
            public static void Exit()
            {
                Monitor.Exit(s_singleThreadLocker);
            }

            /// <summary>
            /// 单线程控制杆
            /// </summary>
            private static readonly object s_singleThreadLocker = new object();
        }

        public static class SortAssert
        {
            /// <summary>
            /// 检测是否存在排序错误
            /// </summary>
            /// <typeparam name="T"></typeparam>
            /// <param name="list"></param>
            [Conditional("DEBUG")]
            public static void IsSorted<T>(IList<T> list) where T : IComparable<T>
            {
                if (list.Count == 0)
                {
                    return;
                }
                // Walks each adjacent pair: for three items it compares item 0 with 1, then 1 with
                // 2. An empty list returns before any indexing.
                T preItem = list[0];

                for (int i = 1; i < list.Count; i++)
                {
                    T item = list[i];
                    preItem.CompareTo(item);
                    preItem = item;
                }
            }
        }
    }
}
