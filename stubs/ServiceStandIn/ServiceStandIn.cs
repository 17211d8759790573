// Stand-in for the TransferFiles and UpdateService SOAP services, which can't be had here: one small
// program on 127.0.0.1 that answers the SOAP 1.1 calls the program's proxies make, doing the work on a
// data folder.   Usage: mono ServiceStandIn.exe <port> <data folder>
//   users.txt                  the accounts, one "userid;password" a line
//   cards.xml                  the card table, as DataSet XML (CdFidCard, CreditBalance, DtModified, IsFidelity, IsSEC)
//   <userid>/upload/           what the uploads store, by file name
//   <userid>/download/         what Download hands out
//   <code>/actions.txt         the queued actions, one "ID<TAB>Type<TAB>Parameters" a line
//   <code>/results/<ID>.txt    the results that come back: IsErrorMsg on the first line, then Result
//   remote.log                 RemoteLogInfo's lines, "<code><TAB><message>"
//   update/version.txt         a version, and on the next line the update file beside it that the stand-in serves
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

class ServiceStandIn
{
    static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
    static readonly XNamespace Ns = "http://tempuri.org/";
    static string data;
    static int protocol;

    static void Main(string[] args)
    {
        data = Path.GetFullPath(args[1]);
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
        listener.Start();
        Console.WriteLine("Listening on 127.0.0.1:" + args[0] + ", data in " + data);
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            try
            {
                Handle(context);
            }
            catch (Exception ex)
            {
                Reply(context, 500, new XElement(Soap + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", ex.Message)));
            }
        }
    }

    static void Handle(HttpListenerContext context)
    {
        if (context.Request.HttpMethod == "GET")
        {
            string file = Path.Combine(data, "update", Path.GetFileName(context.Request.Url.LocalPath));
            byte[] bytes = File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
            context.Response.StatusCode = bytes.Length > 0 ? 200 : 404;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
            return;
        }
        XElement call = XDocument.Load(context.Request.InputStream).Root.Element(Soap + "Body").Elements().First();
        XElement header = call.Document.Descendants(Ns + "ValvalixAuthHeader").FirstOrDefault();
        Func<string, string> arg = name => (string) call.Element(Ns + name);
        string method = call.Name.LocalName;
        string user = header == null ? null : (string) header.Element(Ns + "Username");
        bool authorized = header != null && Authorized(user, (string) header.Element(Ns + "Password"));
        string message = "";
        object result = null;
        var outs = new List<XElement>();

        if (method == "GetTokenAuthenticated")
        {
            result = Authorized(arg("userid"), arg("password")) ? Guid.NewGuid().ToString() : "";
        }
        else if (method == "RemoteLogInfo")
        {
            File.AppendAllText(Path.Combine(data, "remote.log"), arg("code") + "\t" + arg("message") + Environment.NewLine);
        }
        else if (method == "CheckForActions")
        {
            result = Queue(arg("code")).Select(a => a.Split('\t')).Select(a => new XElement(Ns + "Action",
                new XElement(Ns + "ID", a[0]), new XElement(Ns + "Type", a[1]), new XElement(Ns + "Parameters", a.Length > 2 ? a[2] : ""))).ToArray();
        }
        else if (method == "SetActionResults")
        {
            string folder = Directory.CreateDirectory(Path.Combine(data, arg("code"), "results")).FullName;
            var answered = new HashSet<string>();
            foreach (XElement r in call.Element(Ns + "results").Elements(Ns + "ActionResult"))
            {
                answered.Add((string) r.Element(Ns + "ID"));
                File.WriteAllText(Path.Combine(folder, (string) r.Element(Ns + "ID") + ".txt"), (string) r.Element(Ns + "IsErrorMsg") + "\n" + (string) r.Element(Ns + "Result"));
            }
            File.WriteAllLines(Path.Combine(data, arg("code"), "actions.txt"), Queue(arg("code")).Where(a => !answered.Contains(a.Split('\t')[0])).ToArray());
        }
        else if (method == "CheckForUpdateNew")
        {
            string file = Path.Combine(data, "update", "version.txt");
            string[] update = File.Exists(file) ? File.ReadAllLines(file) : new string[0];
            result = update.Length > 1 && new Version(update[0]) > new Version(arg("version"));
            outs.Add(new XElement(Ns + "url", (bool) result ? "http://" + context.Request.Url.Authority + "/update/" + update[1] : ""));
        }
        else if (!authorized)
        {
            message = "Credenziali di accesso non valide";
            result = new[] { "UpLoad", "UploadVendite", "UploadVenditeCardFidGiornaliero" }.Contains(method) ? (object) false : method == "Download" ? null : "";
        }
        else if (method == "Download")
        {
            string file = Path.Combine(data, user, "download", Path.GetFileName(arg("fileName")));
            if (File.Exists(file))
            {
                result = Convert.ToBase64String(File.ReadAllBytes(file));
            }
            else
            {
                message = "File " + arg("fileName") + " non disponibile";
            }
        }
        else if (method == "XmlUploadVenditeCardFid")
        {
            string xml = arg("xml");
            if (Store(user, "XmlVenditeCardFid" + (protocol + 1) + ".xml", Encoding.UTF8.GetBytes(xml ?? ""), ref message))
            {
                result = Cards(code => xml.Contains(code));
                message = result == null ? "Nessuna card trovata nel file xml" : message;
            }
        }
        else
        {
            byte[] buffer = Convert.FromBase64String(arg("buffer") ?? "");
            bool stored = Store(user, arg("fileName"), buffer, ref message);
            result = stored;
            if (method == "UploadInfoCardFid")
            {
                string[] codes = Encoding.UTF8.GetString(buffer).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim()).ToArray();
                result = stored ? Cards(codes.Contains) : "";
            }
            else if (method == "UploadVenditeCardFid")
            {
                string teste = stored ? Unpack(Path.Combine(data, user, "upload", arg("fileName")), arg("fileTeste")) : null;
                result = teste == null ? "" : Cards(teste.Contains) ?? "NO RECORD";
                if (stored && teste == null)
                {
                    message = "File " + arg("fileTeste") + " non presente nell'archivio";
                }
                else if ((string) result == "NO RECORD")
                {
                    message = "";
                }
            }
        }

        var response = new XElement(Ns + method + "Response");
        if (result != null)
        {
            response.Add(new XElement(Ns + method + "Result", result));
        }
        if (call.Element(Ns + "message") != null)
        {
            response.Add(new XElement(Ns + "message", message));
        }
        response.Add(outs);
        Reply(context, 200, response);
    }

    static bool Authorized(string user, string password)
    {
        string file = Path.Combine(data, "users.txt");
        return user != null && File.Exists(file) && File.ReadAllLines(file).Contains(user + ";" + password);
    }

    static string[] Queue(string code)
    {
        string file = Path.Combine(data, code ?? "", "actions.txt");
        return File.Exists(file) ? File.ReadAllLines(file).Where(l => l.Trim().Length > 0).ToArray() : new string[0];
    }

    // Stores what arrives as <userid>/upload/<name> and answers its protocol number.
    static bool Store(string user, string name, byte[] buffer, ref string message)
    {
        if (buffer.Length == 0)
        {
            message = "File " + name + " vuoto: non accettato";
            return false;
        }
        string folder = Directory.CreateDirectory(Path.Combine(data, user, "upload")).FullName;
        File.WriteAllBytes(Path.Combine(folder, Path.GetFileName(name)), buffer);
        message = (++protocol).ToString();
        return true;
    }

    // The rows of the card table whose code the test accepts, as DataSet XML; null when none.
    static string Cards(Func<string, bool> test)
    {
        DataSet cards = new DataSet();
        cards.ReadXml(Path.Combine(data, "cards.xml"));
        DataSet answer = cards.Clone();
        foreach (DataRow row in cards.Tables[0].Rows)
        {
            if (test(row["CdFidCard"].ToString()))
            {
                answer.Tables[0].ImportRow(row);
            }
        }
        return answer.Tables[0].Rows.Count == 0 ? null : answer.GetXml();
    }

    // The text of one file of a 7z archive, unpacked with Debian's 7z; null when it isn't there.
    static string Unpack(string archive, string name)
    {
        string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        try
        {
            ProcessStartInfo info = new ProcessStartInfo("7z", "e -y -o\"" + folder + "\" \"" + archive + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process p = Process.Start(info))
            {
                p.StandardOutput.ReadToEnd();
                p.WaitForExit();
            }
            string file = Path.Combine(folder, Path.GetFileName(name ?? ""));
            return File.Exists(file) ? File.ReadAllText(file) : null;
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    static void Reply(HttpListenerContext context, int status, XElement body)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", body))).ToString());
        context.Response.StatusCode = status;
        context.Response.ContentType = "text/xml; charset=utf-8";
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }
}
