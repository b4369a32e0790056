/*
 * Reports that an ad was shown, following the same path as the click report but sending to the
 * show endpoint. The first overload fills an AdClickRequest with the ad fields, device id, SDK
 * version, platform and the awaited OS, model and IP values. The second overload serializes and
 * AES-encrypts the request and sends it as the GET message parameter.
 */
using System;

namespace MidaTia
{
    class AdShowMethod
    {
        /// <summary>
        /// 广告投放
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

            // Not awaited: the async void overload runs on its own, and the caller cannot observe
            // when it finishes.
            Request(request);
        }

        /// <summary>
        /// 请求广告投放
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
            var format_url = string.Format(Config.AdShowHost + "?message={0}", message);

            // 4.发送请求
            try
            {
                // The reply is ignored and exceptions are swallowed, so show reports never surface
                // errors.
                await HttpUnity.HttpGet(format_url);
            }
            catch (Exception)
            {
            }
        }
    }
}
