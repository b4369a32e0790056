namespace MidaTia
{
    /// <summary>
    /// 广告访问请求
    /// </summary>
    internal sealed class AdAccessRequest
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
            // Values are inserted unescaped, so an '&' or '=' inside any field would change how
            // the plaintext splits into pairs. The platform is fixed to "windows" here, unlike
            // AdClickRequest where it is a property. Example:
            // device=D&appkey=K&appsecret=S&version=V&ad_type=1&platform=windows&...
            return string.Format("device={0}&appkey={1}&appsecret={2}&version={3}&ad_type={4}&platform=windows&systemversion={5}&devicemodel={6}&ipaddress={7}",
                this.device,
                this.appkey,
                this.appsecret,
                this.version,
                this.ad_type,
                this.systemversion,
                this.devicemodel,
                this.ipaddress
                );
        }
    }
}
