/*
 * Chooses which of BannerItem.Draw's two passes places an element.
 */
namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// 条目元素在条目项中的位置：排在左边（依加入的顺序）或排在右边（左边各元素之后）
    /// </summary>
    public enum BannerElePosType
    {
        Left,
        Right,
    }
}
