/*
 * Reports an ad click to the click endpoint as fire-and-forget. The first overload fills an
 * AdClickRequest with the given ad fields plus device id, SDK version, platform and the awaited
 * OS, model and IP lookups. It then passes the request to the second overload, which serializes
 * it, AES-encrypts it and sends it as a GET message parameter.
 */
using System;

namespace MidaTia
{
    class AdClickMethod
    {
        /// <summary>
        /// 请求广告点击  
        /// </summary>
        /// <param name="appkey"></param>
        /// <param name="appsecret"></param>
        /// <param name="ad_type"></param>
        /// <param name="identifier"></param>
        /// <param name="adresource"></param>
        public static async void Request(string appkey, string appsecret, int ad_type, string identifier, int adresource)
        {
            var request = new AdClickRequest();
            request.device = DeviceUnity.Device_ASHWID_Id();
            request.appkey = appkey;
            request.appsecret = appsecret;
            request.ad_type = ad_type;
            request.identifier = identifier;
            request.adresource = adresource;
            request.version = Config.Version;
            request.platform = "windows";
            request.systemversion = await Config.SystemVersion();
            request.devicemodel = await Config.GetDeviceInfo();
            request.ipaddress = await Config.IP();

            // Both overloads are async void, so this call is not awaited and the caller gets no
            // result or completion signal.
            AdClickMethod.Request(request);
        }

        /// <summary>
        /// 请求广告点击
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static async void Request(AdClickRequest request)
        {
            // 1.参数序列化
            var message_plaintext = request.GetParameterSerialization();
            // 2.AES加密
            var message = AES.Encrypt(message_plaintext);

            // 3.构造请求地址
            var format_url = string.Format(Config.AdClickHost + "?message={0}", message);

            // 4.发送请求
            try
            {
                // The response is discarded and any exception is swallowed, so a failed click
                // report leaves no trace.
                await HttpUnity.HttpGet(format_url);
            }
            catch (Exception)
            {
            }
        }
    }
}
