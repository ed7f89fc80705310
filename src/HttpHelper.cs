/*
 * Static helpers send HTTP requests and return the outcome as an HttpResponse. Form-encoded POST,
 * JSON POST and PUT, GET and DELETE all go through MakeHttpRequest, while multipart file upload
 * builds its own request. Each call creates its own HttpClient from getDefaultHttpClient and
 * disposes it when done, so no state is shared between calls. Every method starts from a response
 * marked as error, passes a received reply to setResponse, and on an exception logs it and puts
 * the text in message instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace CommonTools
{
    /// <summary>
    /// Holds no fields; every member is static, so calls need no instance or setup order.
    /// </summary>
    public class HttpHelper
    {
        /// <summary>
        /// 调用POST方法字典参数
        /// </summary>
        /// <param name="url"></param>
        /// <param name="dictionary"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public async static Task<HttpResponse> PostHttpRequestDictory(string url, Dictionary<string, string> dictionary, int timeout = 7)
        {
            // Starting as error means any exception below still returns an error-typed response
            // with the exception text in message.
            HttpResponse response = new HttpResponse("", HttpResponse.Type.error);
            try
            {
                StringBuilder stringBuilder = new StringBuilder();
                foreach (KeyValuePair<string, string> keyValuePair in dictionary)
                {
                    // Keys and values are URL-encoded. For example, {a:1, b:"x&y"} becomes
                    // "a=1&b=x%26y&" before the trim below.
                    stringBuilder.Append(string.Format("{0}={1}&", WebUtility.UrlEncode(keyValuePair.Key), WebUtility.UrlEncode(keyValuePair.Value)));
                }
                // Drops the trailing '&' left by the loop; an empty dictionary gives an empty body
                // and nothing is removed.
                if (stringBuilder.Length > 0)
                {
                    stringBuilder = stringBuilder.Remove(stringBuilder.Length - 1, 1);
                }
                // The body is sent with the form content type, which MakeHttpRequest overwrites
                // onto the StringContent header.
                response = await MakeHttpRequest(url, HttpType.POST, stringBuilder.ToString(), timeout, "application/x-www-form-urlencoded");
            }
            catch (AggregateException aggregateException)
            {
                // The full exception text, not just the message, is both logged and returned to
                // the caller.
                MyLog.Log4.Log.Error(aggregateException.ToString());
                response.message = aggregateException.ToString();
            }
            catch (Exception e)
            {
                // Unlike the branch above, the URL is logged too, on a separate info line.
                MyLog.Log4.Log.Error(e.ToString());
                MyLog.Log4.Log.Info(url);
                response.message = e.ToString();
            }
            return response;
        }
        
        /// <summary>
        /// 调用POST方法JSON参数
        /// </summary>
        /// <param name="url"></param>
        /// <param name="json"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public async static Task<HttpResponse> PostHttpRequestJson(string url, string json, int timeout = 7)
        {
            return await MakeHttpRequest(url, HttpType.POST, json, timeout, "application/json");
        }

        /// <summary>
        /// 调用PUT方法JSON参数
        /// </summary>
        /// <param name="url"></param>
        /// <param name="json"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public async static Task<HttpResponse> PutHttpRequestJson(string url, string json, int timeout = 7)
        {
            return await MakeHttpRequest(url, HttpType.PUT, json, timeout, "application/json");
        }

        /// <summary>
        /// 通用HTTP请求方法
        /// </summary>
        /// <param name="url"></param>
        /// <param name="httpType"></param>
        /// <param name="data"></param>
        /// <param name="timeout"></param>
        /// <param name="contentType"></param>
        /// <returns></returns>
        public async static Task<HttpResponse> MakeHttpRequest(string url, HttpType httpType = HttpType.POST, string data = "", int timeout = 7, string contentType = "application/json")
        {
            // Returned unchanged except for message if the request or setResponse throws.
            HttpResponse httpResponse = new HttpResponse("", HttpResponse.Type.error);
            try
            {                
                // timeout is in seconds; the client lives only for this request.
                using (HttpClient client = getDefaultHttpClient(timeout))
                {
                    HttpResponseMessage httpResponseMessage = null;

                    // A value outside these four cases leaves httpResponseMessage null when it
                    // reaches setResponse.
                    switch (httpType)
                    {
                        case HttpType.PUT:
                            {
                                HttpContent httpContent = new StringContent(data);
                                // The header is replaced with contentType, and the utf-8 charset
                                // is set on the new header.
                                httpContent.Headers.ContentType = new MediaTypeHeaderValue(contentType);
                                // Sets the charset on the header just replaced, giving for example
                                // "application/json; charset=utf-8".
                                httpContent.Headers.ContentType.CharSet = "utf-8";
                                httpResponseMessage = await client.PutAsync(url, httpContent);
                            }
                            break;
                        case HttpType.DELETE:
                            // DELETE sends no body, so data and contentType are ignored here.
                            httpResponseMessage = await client.DeleteAsync(url);
                            break;
                        case HttpType.GET:
                            // GET likewise ignores data and contentType.
                            httpResponseMessage = await client.GetAsync(url);
                            break;
                        case HttpType.POST:
                            {
                                // Same body handling as PUT: the header is replaced with
                                // contentType plus the utf-8 charset.
                                HttpContent httpContent = new StringContent(data);
                                httpContent.Headers.ContentType = new MediaTypeHeaderValue(contentType);
                                httpContent.Headers.ContentType.CharSet = "utf-8";
                                httpResponseMessage = await client.PostAsync(url, httpContent);
                            }
                            break;
                    }
                    await httpResponse.setResponse(httpResponseMessage);
                }
            }
            catch (Exception e)
            {
                // The URL is logged as the message with the exception text as the second argument,
                // and only e.Message, not the full text, goes back in the response.
                MyLog.Log4.Log.Error(url, e.ToString());
                httpResponse.message = e.Message;
            }
            return httpResponse;

        }

        /// <summary>
        /// 上传文件的方法
        /// </summary>
        /// <param name="url"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        public async static Task<HttpResponse> PostHttpFile(string url, Stream stream, string name = "study.txt")
        {
            // Passing null data sends a multipart body holding only the file part.
            return await PostHttpFile(url, null, stream, name);
        }
        /// <summary>
        /// 上传文件的方法
        /// </summary>
        /// <param name="url"></param>
        /// <param name="data"></param>
        /// <param name="stream"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public async static Task<HttpResponse> PostHttpFile(string url, Dictionary<string, string> data,Stream stream, string name = "study.txt")
        {
            HttpResponse response = new HttpResponse("", HttpResponse.Type.error);
            try
            {                
                // 60 * 60 * 60 = 216000 seconds, that is 60 hours, so large uploads are not cut
                // off by the short default timeout.
                using (HttpClient client = getDefaultHttpClient(60 * 60 * 60))
                {
                    using (MultipartFormDataContent content = new MultipartFormDataContent())
                    {
                        // The caller's stream is read as-is from its current position.
                        StreamContent streamContent = new StreamContent(stream);
                        // The file part goes under the form field "file", with name as its file
                        // name.
                        content.Add(streamContent, "file", name);
                        if (data != null)
                        {
                            foreach (KeyValuePair<string, string> keyValuePair in data)
                            {
                                StringContent stringContent = new StringContent(keyValuePair.Value);
                                // Each dictionary entry becomes a text part named by its key,
                                // added after the file part.
                                content.Add(stringContent, keyValuePair.Key);
                            }
                        }

                        HttpResponseMessage httpResponseMessage = await client.PostAsync(url, content);
                        // The reply is handed to setResponse while the client and content are
                        // still open.
                        await response.setResponse(httpResponseMessage);
                    }
                }
            }
            catch (Exception e)
            {
                MyLog.Log4.Log.Error(e.ToString());
                MyLog.Log4.Log.Info(url);
                response.message = e.ToString();
            }
            return response;
        }

        /// <summary>
        /// 创建HttpClient
        /// </summary>
        /// <returns></returns>
        public static HttpClient getDefaultHttpClient(int timeout = 7)
        {
            // Each call returns a new client that the caller must dispose; timeout is taken as
            // seconds, so the default 7 means 7 seconds.
            return new HttpClient()
            {
                //User-Agent，经常会作为检验是否非法请求的一个参数，最常用的，比如你写一个爬虫，被远程服务器拒绝了，一般就是这个设置不对
                DefaultRequestHeaders = { { "user-agent", "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/36.0.1985.143 Safari/537.36" } },
                Timeout = TimeSpan.FromSeconds(timeout)
            };

        }

        /// <summary>
        /// 调用Delete方法
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public async static Task<HttpResponse> DeleteHttpRequest(string url)
        {
            // Uses the defaults of MakeHttpRequest, a 7-second timeout and no body.
            return await MakeHttpRequest(url, HttpType.DELETE);
        }

        /// <summary>
        /// 调用GET方法
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public async static Task<HttpResponse> GetHttpRequest(string url)
        {
            // Same defaults as DeleteHttpRequest, with GET as the method.
            return await MakeHttpRequest(url, HttpType.GET);
        }
    }
}
