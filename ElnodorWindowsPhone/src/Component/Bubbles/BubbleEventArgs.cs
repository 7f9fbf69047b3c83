using System;

namespace Elnodor.WindowsPhone.Component.Bubbles
{
    /// <summary>
    /// 气泡事件参数
    /// </summary>
    public class BubbleEventArgs : EventArgs
    {
    }
}
