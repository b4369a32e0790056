using Windows.Security.Cryptography;
using Windows.System.Profile;

namespace MidaTia
{
    class DeviceUnity
    {
        /// <summary>
        /// 设备号: the app-specific hardware id (ASHWID) as hex.
        /// </summary>
        /// <returns></returns>
        public static string Device_ASHWID_Id()
        {
            var token = HardwareIdentification.GetPackageSpecificToken(null);
            return CryptographicBuffer.EncodeToHexString(token.Id);
        }
    }
}
