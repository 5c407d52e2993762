// Stand-in for the council's e-Cukai server: answers ?kp= and ?no_akaun= from the records in cukai.xml.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace ECukaiServer
{
    public class Program
    {
        public static void Main(string[] args)
        {
            Start(args[0]);
            Console.WriteLine("e-Cukai stand-in listening on " + args[0] + "; press Enter to stop.");
            Console.ReadLine();
        }

        public static HttpListener Start(string prefix)
        {
            XElement[] records = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "cukai.xml")).Root.Elements("cukai").ToArray();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Task.Run(() => Serve(listener, records));
            return listener;
        }

        private static void Serve(HttpListener listener, XElement[] records)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context = listener.GetContext();
                byte[] body = Encoding.UTF8.GetBytes(Answer(records, context.Request.QueryString["kp"], context.Request.QueryString["no_akaun"]));
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private static string Answer(XElement[] records, string kp, string noAkaun)
        {
            XElement record = noAkaun != null
                ? records.FirstOrDefault(r => r.Element("no_akaun").Value == noAkaun)
                : records.FirstOrDefault(r => r.Element("no_kp").Value == kp);
            if (record == null)
                return "<mpsepang><record>NO</record></mpsepang>";

            // Values go out unescaped: the library turns every "&" into "&amp;" before it parses.
            string fields = string.Concat(record.Elements().Select(e => "<" + e.Name + ">" + e.Value + "</" + e.Name + ">"));
            return "<mpsepang><record>YES</record>" + (noAkaun == null ? fields : string.Empty) + "<cukai>" + fields + "</cukai></mpsepang>";
        }
    }
}
