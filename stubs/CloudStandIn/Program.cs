// Stand-in for the cloud web service (wsgarverel.asmx) that NordeTra talks to: the real one is another program on another
// host. A small SOAP 1.1 server on 127.0.0.1 answering the operations NordeTra calls (namespace http://GarveRel/):
// preSendWR registers a user (clinic, user, password; kept in FOLDER/users.txt), and the other calls answer only for a
// registered user (else a SOAP fault): GetWR returns the work requests queued as XML files (one <Messages> element each, as the client's
// data contract writes it) in FOLDER/wr/<EquipmentLocation>/, DeleteWR removes the one with the requisition_id,
// SendWRResults and SendWRResultFiles write the document to FOLDER/results/<clinic>/. Any GET answers a short page.
// Usage: mono CloudStandIn.exe [port=8089] [folder=cloud]
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace CloudStandIn
{
    static class Program
    {
        const string Ns = "http://GarveRel/";
        static string folder;

        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8089;
            folder = Path.GetFullPath(args.Length > 1 ? args[1] : "cloud");
            Directory.CreateDirectory(Path.Combine(folder, "wr"));
            Directory.CreateDirectory(Path.Combine(folder, "results"));
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            listener.Prefixes.Add(string.Format("http://localhost:{0}/", port));
            listener.Start();
            Console.WriteLine("Cloud stand-in on http://localhost:{0}/, folder {1}", port, folder);
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                try { Handle(ctx); }
                catch (Exception e) { Console.WriteLine("error: {0}", e.Message); Reply(ctx, 500, Fault(e.Message)); }
            }
        }

        static void Handle(HttpListenerContext ctx)
        {
            if (ctx.Request.HttpMethod != "POST")
            {
                Reply(ctx, 200, "<html><body>cloud stand-in</body></html>", "text/html");
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(ctx.Request.InputStream);
            XmlElement op = (XmlElement)doc.SelectSingleNode("/*[local-name()='Envelope']/*[local-name()='Body']/*");
            Func<string, string> arg = name =>
            {
                XmlNode n = op.SelectSingleNode(".//*[local-name()='" + name + "']");
                return n == null ? "" : n.InnerText;
            };
            string clinic = arg("ClinicNunber"), user = arg("UserId"), password = arg("Password");
            Console.WriteLine("{0} {1} {2}", DateTime.Now.ToString("HH:mm:ss"), op.LocalName, clinic);
            if (op.LocalName != "preSendWR" && !Registered(clinic, user, password))
            {
                Reply(ctx, 500, Fault("user not registered: " + clinic + ";" + user));
                return;
            }
            string result;
            switch (op.LocalName)
            {
                case "preSendWR":
                    string line = string.Join(";", clinic, user, password);
                    if (!Registered(clinic, user, password))
                        File.AppendAllText(Path.Combine(folder, "users.txt"), line + Environment.NewLine);
                    result = "true";
                    break;
                case "GetWR":
                    StringBuilder sb = new StringBuilder();
                    string dir = Path.Combine(folder, "wr", arg("EquipmentLocation"));
                    if (Directory.Exists(dir))
                        foreach (string file in Directory.GetFiles(dir, "*.xml"))
                        {
                            XmlDocument wr = new XmlDocument();
                            wr.Load(file);
                            sb.Append(wr.DocumentElement.OuterXml);
                        }
                    result = sb.ToString();
                    break;
                case "DeleteWR":
                    result = "false";
                    string wrdir = Path.Combine(folder, "wr", arg("EquipmentLocationn"));
                    if (Directory.Exists(wrdir))
                        foreach (string file in Directory.GetFiles(wrdir, "*.xml"))
                        {
                            XmlDocument wr = new XmlDocument();
                            wr.Load(file);
                            XmlNode id = wr.SelectSingleNode("//*[local-name()='requisition_id']");
                            if (id != null && id.InnerText == arg("requisition_id"))
                            {
                                File.Delete(file);
                                result = "true";
                            }
                        }
                    break;
                case "SendWRResults":
                case "SendWRResultFiles":
                    {
                        string resdir = Path.Combine(folder, "results", clinic);
                        Directory.CreateDirectory(resdir);
                        string name = string.Format("{0}_{1}_{2}_{3}{4}", arg("EquipmentLocationn"), op.LocalName, arg("requisitionid"),
                            DateTime.Now.Ticks, op.LocalName == "SendWRResults" ? "_" + arg("DataType") + ".xml" : arg("DataType"));
                        File.WriteAllBytes(Path.Combine(resdir, name), Convert.FromBase64String(arg("document")));
                        Console.WriteLine("  wrote {0}", name);
                        result = "true";
                    }
                    break;
                default:
                    Reply(ctx, 500, Fault("operation not offered by the stand-in: " + op.LocalName));
                    return;
            }
            Reply(ctx, 200, string.Format("<{0}Response xmlns=\"{1}\"><{0}Result>{2}</{0}Result></{0}Response>", op.LocalName, Ns, result));
        }

        static bool Registered(string clinic, string user, string password)
        {
            string file = Path.Combine(folder, "users.txt");
            return File.Exists(file) && Array.IndexOf(File.ReadAllLines(file), string.Join(";", clinic, user, password)) >= 0;
        }

        static string Fault(string message)
        {
            return "<s:Fault><faultcode>s:Server</faultcode><faultstring>" + System.Security.SecurityElement.Escape(message) + "</faultstring></s:Fault>";
        }

        static void Reply(HttpListenerContext ctx, int status, string body, string type = "text/xml; charset=utf-8")
        {
            if (type.StartsWith("text/xml"))
                body = "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>" + body + "</s:Body></s:Envelope>";
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }
}
