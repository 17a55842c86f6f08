/*
 * Sends form-encoded requests synchronously. A thrown exception and a non-success status both
 * become an empty string, so callers test the result instead of catching.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UWPAdvance.Tools
{
    public sealed partial class HttpTools
    {
        /// <summary>
        /// Static, so every HttpTools instance shares this client and its 10-second limit. A
        /// request that runs past the limit throws and ends as "" in the catch below.
        /// </summary>
        private static readonly HttpClient client = new HttpClient() { Timeout = TimeSpan.FromSeconds(10) };

        /// <summary>
        /// 同步请求（在工作线程调用）：param 作为表单字段发送到 BaseUri/uri，返回响应内容，失败返回 ""
        /// </summary>
        public string CommonHttpRequest(string data, string uri, string method, Dictionary<string, string> param)
        {
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), BaseUri + "/" + uri);
                // A null param still sends an empty form body.
                request.Content = new FormUrlEncodedContent(param ?? new Dictionary<string, string>());
                // Send blocks the calling thread, so calling this on the UI thread would freeze
                // it.
                using (HttpResponseMessage response = client.Send(request))
                {
                    if (!response.IsSuccessStatusCode)
                        return "";
                    return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("CommonHttpRequest : " + e.Message);
                return "";
            }
        }
    }
}
