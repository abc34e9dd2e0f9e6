/*
 * 替身服务器：在本机 80 端口上扮演程序用到的、这里没有的几台服务器。
 *   /service/方法名?cid=  公司服务端（Service.cs，数据 stubs/data/service.xml）
 *   /ranking/文件名       排名查询页面（stubs/ranking）
 *   其他路径              客户网站 http://localhost/（stubs/site，没有的文件为 404）
 *   经 http_proxy 代理发往其他网站的请求：搜索引擎（Search.cs，索引 stubs/data/search.xml）
 * 用法：mono StubServer.exe stubs目录
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace StubServer
{
    class Program
    {
        static void Main(string[] args)
        {
            string root = Path.GetFullPath(args[0]);
            Service service = new Service(root + "/data/service.xml");
            Search search = new Search(root + "/data/search.xml");
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://*:80/");
            listener.Start();
            Console.WriteLine("StubServer: listening on port 80");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                HttpListenerRequest request = context.Request;
                HttpListenerResponse response = context.Response;
                try
                {
                    string path = request.Url.AbsolutePath;
                    byte[] answer;
                    if (request.Url.Host != "localhost" && request.Url.Host != "127.0.0.1")
                    {
                        string raw = request.RawUrl;
                        answer = Encoding.UTF8.GetBytes(search.Answer(raw.Contains("?") ? raw.Substring(raw.IndexOf('?') + 1) : ""));
                    }
                    else if (path.StartsWith("/service/"))
                    {
                        MemoryStream body = new MemoryStream();
                        request.InputStream.CopyTo(body);
                        answer = service.Answer(path.Substring(9), request.QueryString["cid"], body.ToArray());
                    }
                    else
                    {
                        string file = root + (path.StartsWith("/ranking/") ? "" : "/site") + Uri.UnescapeDataString(path);
                        answer = File.Exists(file) ? File.ReadAllBytes(file) : null;
                    }
                    if (answer == null)
                    {
                        response.StatusCode = 404;
                    }
                    else
                    {
                        response.ContentLength64 = answer.Length;
                        if (request.HttpMethod != "HEAD") response.OutputStream.Write(answer, 0, answer.Length);
                    }
                    response.Close();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    response.Abort();
                }
            }
        }
    }
}
