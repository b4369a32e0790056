using System.Net.Http;
using System.Threading.Tasks;

namespace MidaTia
{
    class HttpUnity
    {
        static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// GET that returns the body; throws on a failed connection or a non-success status.
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static async Task<string> HttpGet(string url)
        {
            using (var response = await client.GetAsync(url))
            {
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync();
            }
        }
    }
}
