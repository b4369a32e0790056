/*
 * Reads the Windows version and the device's maker and model, each wrapped in an already completed
 * task so callers can await them.
 */
using System.Threading.Tasks;
using Windows.Security.ExchangeActiveSyncProvisioning;
using Windows.System.Profile;

namespace MidaTia
{
    class WindowsStoreSystemInfo
    {
        /// <summary>
        /// 系统版本, e.g. 10.0.19045.3803.
        /// </summary>
        /// <returns></returns>
        public static Task<string> GetWindowsVersionAsync()
        {
            // DeviceFamilyVersion is one decimal 64-bit number holding four 16-bit parts, highest
            // first: 10.0.19045.3803 is (10<<48)|(0<<32)|(19045<<16)|3803.
            ulong version = ulong.Parse(AnalyticsInfo.VersionInfo.DeviceFamilyVersion);
            return Task.FromResult(string.Format("{0}.{1}.{2}.{3}",
                version >> 48, (version >> 32) & 0xFFFF, (version >> 16) & 0xFFFF, version & 0xFFFF));
        }

        /// <summary>
        /// 设备型号: the device's maker and model.
        /// </summary>
        /// <returns></returns>
        public static Task<string> GetDeviceInfo()
        {
            var info = new EasClientDeviceInformation();
            return Task.FromResult(info.SystemManufacturer + " " + info.SystemProductName);
        }
    }
}
