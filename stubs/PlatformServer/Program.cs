// Stand-in for the platform server at 自动更新地址, which cannot be had here.
// Usage: PlatformServer <port> <config.json> <upload folder>
// Listens on 127.0.0.1:<port> and answers what the library asks of it:
//   GET  /asrServer/client/getAllConfig      the config file ({cName, cValue} entries) as it stands
//   POST /asrServer/client/uploadClientFile  stores the multipart "file" part, and its memo beside
//                                             it as <file>.memo, in the upload folder
//   any request under /proxy/license/        a refusal: the licence server always refuses
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;

namespace CommonTools.Stubs.PlatformServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string configFile = args[1], uploadFolder = args[2];
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            Console.WriteLine("listening");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string path = context.Request.Url.AbsolutePath;
                int status = 200;
                string answer;
                if (path.StartsWith("/proxy/license/"))
                {
                    answer = "{\"code\":\"error\",\"msg\":\"license refused\"}";
                }
                else if (path == "/asrServer/client/getAllConfig" && context.Request.HttpMethod == "GET")
                {
                    answer = File.ReadAllText(configFile);
                }
                else if (path == "/asrServer/client/uploadClientFile" && context.Request.HttpMethod == "POST")
                {
                    answer = StoreUpload(context.Request, uploadFolder);
                }
                else
                {
                    status = 404;
                    answer = "{\"code\":\"error\",\"msg\":\"not found\"}";
                }
                byte[] body = Encoding.UTF8.GetBytes(answer);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private static string StoreUpload(HttpListenerRequest request, string uploadFolder)
        {
            StreamContent content = new StreamContent(request.InputStream);
            content.Headers.TryAddWithoutValidation("Content-Type", request.ContentType);
            MultipartMemoryStreamProvider parts = content.ReadAsMultipartAsync().Result;
            string fileName = null, memo = "";
            byte[] file = null;
            foreach (HttpContent part in parts.Contents)
            {
                string name = part.Headers.ContentDisposition.Name.Trim('"');
                if (name == "file")
                {
                    fileName = Path.GetFileName(part.Headers.ContentDisposition.FileName.Trim('"'));
                    file = part.ReadAsByteArrayAsync().Result;
                }
                else if (name == "memo")
                {
                    memo = part.ReadAsStringAsync().Result;
                }
            }
            if (file == null)
            {
                return "{\"code\":\"error\",\"msg\":\"no file\"}";
            }
            Directory.CreateDirectory(uploadFolder);
            File.WriteAllBytes(Path.Combine(uploadFolder, fileName), file);
            File.WriteAllText(Path.Combine(uploadFolder, fileName + ".memo"), memo);
            return "{\"code\":\"success\",\"msg\":\"\"}";
        }
    }
}
