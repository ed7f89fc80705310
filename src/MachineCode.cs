/*
 * Builds a hardware fingerprint string by querying WMI for the processor id, the base-board
 * details and a physical-media serial number, and concatenating them in that order. Each query
 * catches its own errors, logs them and returns a fixed string instead, so one failing source does
 * not stop the others. LicenseControl hashes this result together with a random GUID into its
 * stored hardware id.
 */
using MyLog.Log4;
using System.Linq;
using System.Management;
using System.Text;

namespace CommonTools
{
    public static class MachineCode
    {
        #region CPU信息
        /// <summary>
        /// 获取CPU序列号
        /// </summary>
        /// <returns>string</returns>
        private static string GetCpuInfo()
        {
            try
            {
                string cpuInfo = "";//获取CPU序列号代码
                using (ManagementClass cimobject = new ManagementClass("Win32_Processor"))
                {
                    ManagementObjectCollection moc = cimobject.GetInstances();
                    foreach (ManagementObject mo in moc)
                    {
                        // The loop keeps overwriting the value, so on a machine with several
                        // processors the last one's id wins. A null ProcessorId throws and leads
                        // to the fixed return value.
                        cpuInfo = mo.Properties["ProcessorId"].Value.ToString();
                        mo.Dispose();
                    }
                }
                return cpuInfo.ToString();
            }
            catch
            {
                Log.Error(new string[] { "未正确获取第一个函数" });
                return "BFEBFBFF000306C3";
            }
        }
        #endregion

        #region 主板信息
        /// <summary>
        /// 获取主板序列号
        /// </summary>
        /// <returns></returns>
        private static string GetMainBoardInfo()
        {
            try
            {
                using (ManagementObjectSearcher mos = new ManagementObjectSearcher("SELECT * FROM Win32_BaseBoard"))
                {
                    StringBuilder sbInfo = new StringBuilder();
                    ManagementObjectCollection moc = mos.Get();
                    foreach (ManagementObject mo in moc)
                    {
                        // Every board is appended as manufacturer;product;serial, with no
                        // separator between boards; null properties append nothing.
                        sbInfo.Append(mo["Manufacturer"]).Append(";")
                            .Append(mo["Product"]).Append(";")
                            .Append(mo["SerialNumber"]);
                    }
                    return sbInfo.ToString();
                }
            }
            catch
            {
                Log.Error(new string[] { "未正确获取第二个函数" });
                return "Hewlett-Packard;0A54h;CNG7200QDG";
            }
        }
        #endregion

        #region 硬盘序列号
        /// <summary>
        /// 获取硬盘的序列号
        /// </summary>
        /// <returns></returns>
        private static string GetHdInfo()
        {
            try
            {
                ManagementClass mc = new ManagementClass("Win32_PhysicalMedia");
                ManagementObjectCollection moc = mc.GetInstances();
                string serialNo = "";
                foreach (ManagementObject mo in moc)
                {
                    // Only the first media instance is used; a null SerialNumber throws and leads
                    // to the fixed return value.
                    serialNo = mo.Properties["SerialNumber"].Value.ToString();
                    break;
                }
                return serialNo;
            }
            catch
            {
                Log.Error(new string[] { "未正确获取第三个函数" });
                return "BFSHDCKHGKSAH";
            }
        }
        #endregion

        public static string GetMachineCode()
        {
            // The order of the three parts is part of the fingerprint; changing it changes the
            // hash of any machine code computed afterwards.
            string machineCode = GetCpuInfo() + GetMainBoardInfo() + GetHdInfo();
            return machineCode;
        }
    }
}
