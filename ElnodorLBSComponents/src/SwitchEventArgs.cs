/*
 * Event data holding one on/off flag, set at construction and writable later.
 */
namespace Elnodor.LBS.Components
{
    using System;

    public class SwitchEventArgs : EventArgs
    {
        public SwitchEventArgs(bool bSwitch)
        {
            this.SwitchOn = bSwitch;
        }

        public bool SwitchOn { get; set; }
    }
}
