/*
 * Mirrors the native record of a recording device's capabilities, with fields in declared order,
 * so interop can fill it directly.
 */
using System.Runtime.InteropServices;

namespace CommonTools
{
    /// <summary>
    /// 录音设备的信息，waveInGetDevCaps填写
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct WAVEINCAPS
    {
        public short wMid;
        public short wPid;
        public int vDriverVersion;
        /// <summary>
        /// A 32-character inline name buffer, matching the native layout.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string szPname;
        public int dwFormats;
        public short wChannels;
        public short wReserved1;
    }
}
