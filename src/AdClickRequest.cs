/*
 * Carries the fields of one ad click or ad show report and joins them into a single
 * ampersand-separated key=value string for encryption. AdClickMethod and AdShowMethod both build
 * and send this same type.
 */
namespace MidaTia
{
    /// <summary>
    /// 广告点击请求
    /// </summary>
    internal sealed class AdClickRequest
    {
        /// <summary>
        /// 设备号
        /// </summary>
        public string device { get; set; }
        /// <summary>
        /// 应用秘钥
        /// </summary>
        public string appkey { get; set; }
        /// <summary>
        /// 接口调用秘钥
        /// </summary>
        public string appsecret { get; set; }
        /// <summary>
        /// 组件SDK版本
        /// </summary>
        public string version { get; set; }
        /// <summary>
        /// 广告类型
        /// </summary>
        public int ad_type { get; set; }
        /// <summary>
        /// 设备平台
        /// </summary>
        public string platform { get; set; }
        /// <summary>
        /// Set from the identifier and adresource arguments of the click and show Request
        /// overloads; both are written into the query string unchanged.
        /// </summary>
        public string identifier { get; set; }
        public int adresource { get; set; }
        /// <summary>
        /// 系统版本
        /// </summary>
        public string systemversion { get; set; }
        /// <summary>
        /// 设备型号
        /// </summary>
        public string devicemodel { get; set; }
        /// <summary>
        /// IP地址
        /// </summary>
        public string ipaddress { get; set; }

        /// <summary>
        /// 生成参数序列化
        /// </summary>
        /// <returns></returns>
        public string GetParameterSerialization()
        {
            // Unlike AdAccessRequest, platform comes from the property instead of being fixed in
            // the format, and identifier and adresource are added. A null property formats as an
            // empty value, for example identifier=&adresource=0.
            return string.Format("device={0}&appkey={1}&appsecret={2}&version={3}&ad_type={4}&platform={5}&identifier={6}&adresource={7}&systemversion={8}&devicemodel={9}&ipaddress={10}",
                this.device,
                this.appkey,
                this.appsecret,
                this.version,
                this.ad_type,
                this.platform,
                this.identifier,
                this.adresource,
                this.systemversion,
                this.devicemodel,
                this.ipaddress
                );
        }
    }
}
