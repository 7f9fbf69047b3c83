/*
 * A ViewData list kept in ascending order by ViewData's default comparer. Add inserts at the
 * binary-search position, so the list stays sorted. The Intersection overloads merge that list
 * with a sorted list of BlockIds in one pass, comparing each item's BlockId. They therefore rely
 * on the list's order agreeing with ascending BlockId order. Clone gives a shallow copy with its
 * own list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elnodor.WindowsPhone;
using Microsoft.Xna.Framework.Graphics;

namespace Elnodor.LBS.View
{
    /// <summary>
    /// 代表 MapView 数据集合。
    /// </summary>
    public class ViewDataSortedCollection : IEnumerable<ViewData>
    {
        /// <summary>
        /// Items are added only through Add, which keeps them in sorted order.
        /// </summary>
        private List<ViewData> m_viewData;

        /// <summary>
        /// 获取已排序列表的项数。
        /// </summary>
        public Int32 Count
        {
            get
            {
                return m_viewData.Count;
            }
        }

        /// <summary>
        /// 获取指定索引处的索引项。
        /// </summary>
        /// <param name="index">要获取的项的从零开始的索引。</param>
        /// <returns>指定索引处的项。</returns>
        public ViewData this[Int32 index]
        {
            get
            {
                return m_viewData[index];
            }
        }

        /// <summary>
        /// 为 ViewDataSortedCollection 类初始化一个新实例。
        /// </summary>
        public ViewDataSortedCollection()
        {
            m_viewData = new List<ViewData>();
        }


        /// <summary>
        /// 确定两个已排序列表的数据交集。
        /// 将当前列表与另一个指定的列表进行比较，确定未存在的和已存在的数据。
        /// </summary>
        /// <param name="neededList">指定的列表。</param>
        /// <param name="existentList">列表的交集。</param>
        /// <param name="inexistentList">不属于列表的数据。</param>
        public void Intersection(IList<BlockId> neededList, out List<ViewData> existentList, out List<BlockId> inexistentList)
        {
            // Runs the static merge against this collection's own list.
            Intersection(m_viewData, neededList, out existentList, out inexistentList);
        }

        /// <summary>
        /// 确定两个已排序列表的数据交集。
        /// 将当前列表与另一个指定的列表进行比较，确定数据交集。
        /// </summary>
        /// <param name="neededList">指定的列表。</param>
        /// <returns>列表的交集。</returns>
        public List<ViewData> Intersection(IList<BlockId> neededList)
        {
            // Same as the overload above, but only the matches are collected.
            return Intersection(m_viewData, neededList);
        }

        /// <summary>
        /// 将项目从当前列表中移除。
        /// </summary>
        /// <param name="viewData">要移除的数据。</param>
        public void Remove(ViewData viewData)
        {
            // BinarySearch finds an equal item, not necessarily this exact instance. If none
            // exists, it returns a negative index, and RemoveAt throws
            // ArgumentOutOfRangeException.
            var index = m_viewData.BinarySearch(viewData);
            m_viewData.RemoveAt(index);
        }

        /// <summary>
        /// 将当前列表中指定索引处的项数移除。
        /// </summary>
        /// <param name="index">索引。</param>
        public void RemoveAt(Int32 index)
        {
            // Removing by index cannot break the sort order.
            m_viewData.RemoveAt(index);
        }

        /// <summary>
        /// 修改列表的内容，保持列表原有次序前提下添加数据。
        /// </summary>
        /// <param name="viewData">要添加的数据。</param>
        public void Add(ViewData viewData)
        {
            // A negative result is the bitwise complement of the insertion point. For example,
            // adding b to [a,c] gives -2, and -(-2)-1 = 1, so b goes between a and c. When an
            // equal item exists, its index is used, so duplicates are allowed.
            var index = m_viewData.BinarySearch(viewData);
            if (index < 0)
            {
                index = -index - 1;
            }
            m_viewData.Insert(index, viewData);
        }

        /// <summary>
        /// 修改列表的内容，保持列表原有次序前提下添加一组数据。
        /// </summary>
        /// <param name="viewDataList">要添加的一组数据。</param>
        public void AddRange(IList<ViewData> viewDataList)
        {
            // Each item is searched for and inserted on its own, so the input needs no particular
            // order.
            foreach (var model in viewDataList)
            {
                Add(model);
            }
        }

        /// <summary>
        /// 从当前列表中移除所有项目。
        /// </summary>
        public void Clear()
        {
            m_viewData.Clear();
        }

        /// <summary>
        /// 复制当前集合。
        /// </summary>
        /// <returns>复制后的副本。</returns>
        public ViewDataSortedCollection Clone()
        {
            // A shallow copy: the new list holds the same ViewData objects.
            return new ViewDataSortedCollection { m_viewData = m_viewData.ToList() };
        }

        /// <summary>
        /// 确定两个已排序列表的数据交集。
        /// 将当前列表与另一个指定的列表进行比较，确定未存在的和已存在的数据。
        /// </summary>
        /// <param name="originList">原始列表。</param>
        /// <param name="neededList">需求列表。</param>
        /// <param name="existentList">列表的交集。</param>
        /// <param name="inexistentList">不属于列表的数据。</param>
        public static void Intersection(IList<ViewData> originList, IList<BlockId> neededList, out List<ViewData> existentList, out List<BlockId> inexistentList)
        {
            // This is a two-pointer merge over two lists, both sorted ascending by BlockId. For
            // example, origin blocks [1,3,5] and needed [2,3,6] give existent [3] and inexistent
            // [2,6]. Origin items that are not needed, here 1 and 5, appear in neither output.
            existentList = new List<ViewData>();
            inexistentList = new List<BlockId>();

            var i = 0;
            var j = 0;

            while (j < neededList.Count)
            {
                // 已经比较到列表的最后元素，直接添加剩下的数据。
                if (i >= originList.Count)
                {
                    // Nothing in the origin list is left to match, so every remaining needed id is
                    // missing.
                    for (; j < neededList.Count; j++)
                    {
                        inexistentList.Add(neededList[j]);
                    }
                    return;
                }

                var viewData = originList[i];
                var neededBlockId = neededList[j];

                // A positive result means the needed id is smaller than the current origin item,
                // so it cannot appear later in the origin list.
                var compare = viewData.BlockId.CompareTo(neededBlockId);

                if (compare == 0)
                {
                    existentList.Add(viewData);
                    j++;
                    // Both indices advance, so a BlockId repeated in neededList matches at most
                    // one origin item. The repeat falls into inexistentList.
                    i++;
                }
                else if (compare > 0)
                {
                    inexistentList.Add(neededBlockId);
                    j++;
                }
                else
                {
                    // This origin item is smaller than every remaining needed id, so it is
                    // skipped.
                    i++;
                }
            }
        }


        /// <summary>
        /// 确定两个已排序列表的数据交集。
        /// 将当前列表与另一个指定的列表进行比较，确定数据交集。
        /// </summary>
        /// <param name="originList">原始列表。</param>
        /// <param name="neededList">需求列表。</param>
        /// <returns>列表的交集。</returns>
        public static List<ViewData> Intersection(IList<ViewData> originList, IList<BlockId> neededList)
        {
            // The same merge walk as above, but it collects only the matches.
            var existentList = new List<ViewData>();
            var i = 0;
            var j = 0;

            while (j < neededList.Count)
            {
                // 已经比较到列表的最后元素，退出迭代。
                if (i >= originList.Count)
                {
                    // The remaining needed ids cannot match anything, so they are dropped.
                    break;
                }

                var viewData = originList[i];
                var neededBlockId = neededList[j];

                var compare = viewData.BlockId.CompareTo(neededBlockId);

                if (compare == 0)
                {
                    existentList.Add(viewData);
                    j++;
                    i++;
                }
                else if (compare > 0)
                {
                    j++;
                }
                else
                {
                    i++;
                }
            }

            return existentList;
        }

        #region IEnumerable<ViewData> 成员

        /// <summary>
        /// 返回一个循环访问集合的枚举数。
        /// </summary>
        /// <returns>用于循环访问集合的 System.Collections.Generic.IEnumerator 对象。</returns>
        public IEnumerator<ViewData> GetEnumerator()
        {
            // Enumerates the internal list directly, so changing the collection during enumeration
            // makes the enumerator throw InvalidOperationException.
            return m_viewData.GetEnumerator();
        }

        /// <summary>
        /// 返回一个循环访问集合的枚举数。
        /// </summary>
        /// <returns>用于循环访问集合的 System.Collections.IEnumerator 对象。</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return m_viewData.GetEnumerator();
        }

        #endregion
    }
}
