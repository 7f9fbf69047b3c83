/*
 * Bit flags choosing what a version check covers: View, MM and EEye each include bit 16 (1 << 4),
 * and All = 1|2|4|16 = 23.
 */
using System;

namespace Elnodor.LBS.Version
{
    [Flags]
    public enum VersionCheckFlags
    {
        App = 1,

        View = App | (1 << 4),
        MM = 2 | (1 << 4),
        EEye = (1 << 2) | (1 << 4),

        All = View | MM | EEye
    }
}
