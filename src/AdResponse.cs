using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MidaTia
{
    /// <summary>
    /// 响应实体
    /// </summary>
    [DataContract]
    internal class ResponseBase
    {
        /// <summary>
        /// RequestOk and ErrorType have no DataMember, so the serializer ignores them; they are set
        /// only in code after parsing.
        /// </summary>
        public bool RequestOk { get; set; }
        public BannerErrorArgs ErrorType { get; set; }
    }

    /// <summary>
    /// 响应实体
    /// </summary>
    internal sealed class AdAccessListResponse : ResponseBase
    {
        /// <summary>
        /// The DataContractJsonSerializer in AdAccessMethod parses a List of AdAccessResponse, not
        /// this wrapper; list is assigned by hand afterwards.
        /// </summary>
        [DataMember]
        public List<AdAccessResponse> list { get; set; }
    }
    /// <summary>
    /// 响应实体
    /// </summary>
    [DataContract]
    internal sealed class AdAccessResponse
    {
        /// <summary>
        /// 广告类型
        /// </summary>
        [DataMember]
        public AdType ad_type { get; set; }
        /// <summary>
        /// 中间标识
        /// </summary>
        [DataMember]
        public string identifier { get; set; }
        /// <summary>
        /// 广告资源
        /// </summary>
        [DataMember]
        public AdResource ad_resource { get; set; }
        /// <summary>
        /// 广告图片或文字描述
        /// </summary>
        [DataMember]
        public string address { get; set; }
        /// <summary>
        /// 广告点击跳转URL
        /// </summary>
        [DataMember]
        public string hyperlink { get; set; }
        /// <summary>
        /// 下一次访问距现在的秒数
        /// </summary>
        [DataMember]
        public int next_time { get; set; }
    }
}
