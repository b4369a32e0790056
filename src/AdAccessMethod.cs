/*
 * Fetches the list of ads for one ad type from the access endpoint. The first Request overload
 * fills an AdAccessRequest with the device id, SDK version, OS version, device model and IP, then
 * passes it to the second overload. That overload serializes the request to a key=value string,
 * AES-encrypts it and sends it as the message parameter of a GET. It then AES-decrypts the reply
 * and JSON-parses it into a list. Failures are not thrown to the caller; they come back with
 * RequestOk false and an ErrorType naming the stage that failed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading.Tasks;

namespace MidaTia
{
    /// <summary>
    /// 广告访问 广告访问
    /// </summary>
    internal sealed class AdAccessMethod
    {
        /// <summary>
        /// 请求广告访问  ***
        /// </summary>
        /// <param name="type"></param>
        /// <param name="appkey"></param>
        /// <param name="appsecret"></param>
        /// <returns></returns>
        public static async Task<AdAccessListResponse> Request(AdType type, string appkey, string appsecret)
        {
            var request = new AdAccessRequest();
            request.device = DeviceUnity.Device_ASHWID_Id();
            request.ad_type = (int)type;
            request.appkey = appkey;
            request.appsecret = appsecret;
            request.version = Config.Version;
            request.systemversion = await Config.SystemVersion();
            request.devicemodel = await Config.GetDeviceInfo();
            request.ipaddress = await Config.IP();

            return await Request(request);
        }

        /// <summary>
        /// 请求广告访问  ***
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static async Task<AdAccessListResponse> Request(AdAccessRequest request)
        {
            // 1.参数序列化
            var message_plaintext = request.GetParameterSerialization();
            // 2.AES加密
            var message = AES.Encrypt(message_plaintext);
            // 3.构造请求地址
            var format_url = string.Format(Config.AdAccessHost + "?message={0}", message);
            var response = string.Empty;
            try
            {
                response = await HttpUnity.HttpGet(format_url);
            }
            catch (Exception)
            {
                // Any exception from the HTTP call, not only network ones, is reported as a
                // network or server error.
                return new AdAccessListResponse { RequestOk = false, ErrorType = BannerErrorArgs.NetworkErrorOrServerError };
            }
            if (String.IsNullOrEmpty(response))
            {
                // An empty body is treated as a response error rather than as an empty ad list.
                return new AdAccessListResponse { RequestOk = false, ErrorType = BannerErrorArgs.ResponseError };
            }

            try
            {
                response = AES.Decrypt(response);
                var ms = new MemoryStream(Encoding.UTF8.GetBytes(response));
                var data_convert = new DataContractJsonSerializer(typeof(List<AdAccessResponse>));
                var responselist = (List<AdAccessResponse>)data_convert.ReadObject(ms);
                ms.Dispose();

                var res = new AdAccessListResponse();
                res.RequestOk = true;
                res.list = responselist;
                return res;
            }
            catch (Exception)
            {
                // Any failure in decryption or JSON parsing lands here and is reported as a key or
                // secret error, even when the cause was a malformed reply.
                return new AdAccessListResponse { RequestOk = false, ErrorType = BannerErrorArgs.AppKeyOrAppSecretError };
            }
        }
    }
}
