// STAND-IN for the error-report web page that garlevanErrRep posts to (the real one can't be had).
// Listens at the port given on the command line for any host name (so a name that /etc/hosts points at
// 127.0.0.1, such as ToDo.exe's report host, reaches it), decodes each form POST
// (exception, mail, notes, program, system), appends the fields to a file, prints them and answers 200.
// Usage: mono ReportServer.exe <port> [file]   (file defaults to reports.txt)
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

namespace ReportServer
{
    public class Program
    {
        static void Main(string[] args)
        {
            string file = args.Length > 1 ? args[1] : "reports.txt";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://+:" + int.Parse(args[0]) + "/");
            listener.Start();
            Console.WriteLine("Report server listening on port " + args[0] + ", writing to " + file);
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                string body;
                using (StreamReader sr = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                    body = sr.ReadToEnd();
                var fields = HttpUtility.ParseQueryString(body, Encoding.UTF8);
                StringBuilder sb = new StringBuilder("=== report " + DateTime.Now.ToString("s") + " " + ctx.Request.HttpMethod + " " + ctx.Request.RawUrl + Environment.NewLine);
                foreach (string key in fields.AllKeys)
                    sb.AppendLine(key + ": " + fields[key]);
                File.AppendAllText(file, sb.ToString());
                Console.Write(sb.ToString());
                ctx.Response.StatusCode = 200;
                byte[] ok = Encoding.UTF8.GetBytes("OK");
                ctx.Response.OutputStream.Write(ok, 0, ok.Length);
                ctx.Response.Close();
            }
        }
    }
}
