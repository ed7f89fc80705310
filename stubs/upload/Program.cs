// Stand-in for the suite's uploader, AsrService\upload.exe, which MediaUploader starts after it
// packs a recording. It reads -memo=, -url= and -zipfile= as MediaUploader writes them and POSTs
// the archive as the multipart field "file", with the memo, to the url.
using System;
using System.IO;
using System.Net.Http;

namespace CommonTools.Stubs.Upload
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string memo = "", url = "", zipFile = "";
            foreach (string arg in args)
            {
                if (arg.StartsWith("-memo="))
                {
                    memo = arg.Substring("-memo=".Length);
                }
                else if (arg.StartsWith("-url="))
                {
                    url = arg.Substring("-url=".Length);
                }
                else if (arg.StartsWith("-zipfile="))
                {
                    zipFile = arg.Substring("-zipfile=".Length);
                }
            }
            try
            {
                using (HttpClient client = new HttpClient())
                using (MultipartFormDataContent content = new MultipartFormDataContent())
                using (FileStream archive = File.OpenRead(zipFile))
                {
                    content.Add(new StreamContent(archive), "file", Path.GetFileName(zipFile));
                    content.Add(new StringContent(memo), "memo");
                    HttpResponseMessage response = client.PostAsync(url, content).Result;
                    Console.WriteLine(response.Content.ReadAsStringAsync().Result);
                    return response.IsSuccessStatusCode ? 0 : 1;
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return 2;
            }
        }
    }
}
