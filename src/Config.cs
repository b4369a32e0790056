/*
 * Holds static settings shared by the ad code: a key exposed as bytes or as a WinRT buffer, a host
 * from which endpoint URLs are built, and lazily cached strings for public IP, OS version and
 * device info. Each async getter fills its static field on the first call and returns the cached
 * value afterwards.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.System;

namespace MidaTia
{
    class Config
    {
        static byte[] key = Encoding.UTF8.GetBytes("KEY_PLACEHOLDER_");
        static string host = "http://www.adserver.example";
        public static byte[] Key
        {
            get { return key; }
        }

        /// <summary>
        /// Writes the key into a fresh DataWriter and detaches its buffer, so each read produces a
        /// new buffer.
        /// </summary>
        public static IBuffer KeyBufer
        {
            get
            {
                var buffer = new DataWriter();
                buffer.WriteBytes(key);
                return buffer.DetachBuffer();
            }
        }
        
        public static string Host
        {
            get { return host; }
            set { host = value; }
        }

        /// <summary>
        /// These endpoints are rebuilt from host on every read, so setting Host redirects all three
        /// URLs.
        /// </summary>
        public static string AdAccessHost
        {
            get
            {
                return host + "/adaccess.php";
            }
        }
        public static string AdClickHost
        {
            get
            {
                return host + "/adclick.php";
            }
        }
        public static string AdShowHost
        {
            get
            {
                return host + "/adshow.php";
            }
        }
        public static string Version
        {
            get
            {
                return "1.3";
            }
        }

        static string ip=string.Empty;

        public async static Task<string> IP()
        {
            if (string.IsNullOrEmpty(ip))
            {
                try
                {
                    string startString = "<html><head><title>Current IP Check</title></head><body>Current IP Address: ";
                    string html = await HttpUnity.HttpGet("http://checkip.dyndns.org");
                    int endIndex = html.IndexOf("</body>");
                    // With prefix length N and "</body>" at index E, the substring spans indexes
                    // N−1 up to E, taking one character before the prefix end, and the result is
                    // then trimmed.
                    ip = html.Trim().Substring(startString.Length - 1, endIndex - startString.Length + 1).Trim();
                }
                catch (Exception)
                {
                    // The fallback is cached as well, so a failed lookup is not retried on later
                    // calls.
                    ip = "0:0:0:0";
                }
            }
            return ip;
        }

        static string systemVersion = string.Empty;
        public async static Task<string> SystemVersion()
        {
            if (string.IsNullOrEmpty(systemVersion))
            {
                string windowsstring = "Windows NT ";
                var windowcode = await WindowsStoreSystemInfo.GetWindowsVersionAsync();
                // Yields "Windows NT " followed by whatever version text the helper returns.
                systemVersion = windowsstring + windowcode;
            }
            return systemVersion;
        }

        static string deviceInfo = string.Empty;
        
        public async static Task<string> GetDeviceInfo()
        {
            if (string.IsNullOrEmpty(deviceInfo))
            {
                deviceInfo = await WindowsStoreSystemInfo.GetDeviceInfo();
            }
            return deviceInfo;
        }
    }
}
