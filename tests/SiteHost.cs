using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using System.Xml.Linq;
using Jalsano;
using Jalsano.WebLicense;

/// <summary>
/// The built site (src/ClientTDSPH) served in-process: a temp copy of it, with this assembly in its bin and
/// its appSettings (the sign-in values) rewritten, hosted by ApplicationHost in an AppDomain of its own.
/// </summary>
public class SiteHost : IDisposable
{
    /// <summary>The site folder that is copied; found above this assembly.</summary>
    public static readonly string Site = FindSite();

    public readonly string Root = Path.Combine(Path.GetTempPath(), "site-" + Guid.NewGuid().ToString("N"));
    public readonly Remote Remote;

    public SiteHost(params (string Key, string Value)[] settings)
    {
        Copy(Site, Root);
        Directory.CreateDirectory(Path.Combine(Root, "bin"));
        string bin = Path.GetDirectoryName(new Uri(typeof(SiteHost).Assembly.CodeBase).LocalPath);
        foreach (string dll in Directory.GetFiles(bin, "*.dll"))
            File.Copy(dll, Path.Combine(Root, "bin", Path.GetFileName(dll)), true);

        string config = Path.Combine(Root, "Web.config");
        XDocument doc = XDocument.Load(config);
        XElement appSettings = doc.Root.Element("appSettings");
        foreach (var s in settings)
        {
            XElement add = appSettings.Elements("add").FirstOrDefault(a => (string)a.Attribute("key") == s.Key);
            if (add == null)
                appSettings.Add(add = new XElement("add", new XAttribute("key", s.Key)));
            add.SetAttributeValue("value", s.Value);
        }
        doc.Save(config);

        Remote = (Remote)ApplicationHost.CreateApplicationHost(typeof(Remote), "/", Root);
        // Application_Start runs on the first request: have it done before a test puts in its own licence.
        Remote.Process("GET", "/Web.config", null, null, null);
    }

    /// <summary>A new browser on this site, with its own session.</summary>
    public Browser Browser() => new Browser(this);

    public void Dispose()
    {
        AppDomain.Unload(Remote.Domain);
        try { Directory.Delete(Root, true); } catch (IOException) { }
    }

    static string FindSite()
    {
        for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            if (File.Exists(Path.Combine(dir.FullName, "src", "ClientTDSPH", "Web.config")))
                return Path.Combine(dir.FullName, "src", "ClientTDSPH");
        return null;
    }

    static void Copy(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from).Where(f => !f.EndsWith(".db")))
            File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
        foreach (string dir in Directory.GetDirectories(from).Where(d => Path.GetFileName(d) != "obj"))
            Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
    }
}

/// <summary>One response as the host sent it.</summary>
[Serializable]
public class Response
{
    public int Status;
    public List<string> Headers = new List<string>();
    public string Body;
}

/// <summary>Lives in the hosted site's AppDomain: runs requests there, and sets what a test sets inside the site.</summary>
public class Remote : MarshalByRefObject
{
    public override object InitializeLifetimeService() => null;

    /// <summary>The site's AppDomain, unloaded from the test's own so that no thread of the test is in it then.</summary>
    public AppDomain Domain => AppDomain.CurrentDomain;

    public Response Process(string verb, string url, string contentType, byte[] body, string cookie)
    {
        string[] parts = url.TrimStart('/').Split(new[] { '?' }, 2);
        var request = new Request(parts[0], parts.Length > 1 ? parts[1] : "", verb, contentType, body, cookie);
        HttpRuntime.ProcessRequest(request);
        if (!request.Done.WaitOne(TimeSpan.FromMinutes(5)))
            throw new TimeoutException(verb + " " + url + " did not end");
        request.Response.Body = Encoding.UTF8.GetString(request.Body.ToArray());
        return request.Response;
    }

    /// <summary>Puts a licence that grants the given features for the given year in place of the one the site was given.</summary>
    public void License(FinYear year, params Access[] granted)
    {
        var license = new Jalsano.WebLicense.License();
        foreach (Access access in granted)
            license.Features[year].AccessControls[access] = true;
        ApplicationHelper.Current.License = license;
    }
}

/// <summary>A request handed to HttpRuntime: its verb, body and headers in, the status, headers and body out.</summary>
class Request : SimpleWorkerRequest
{
    readonly string path, query, verb, contentType, cookie;
    readonly byte[] body;
    public readonly Response Response = new Response { Status = 200 };
    public readonly MemoryStream Body = new MemoryStream();
    public readonly ManualResetEvent Done = new ManualResetEvent(false);

    public Request(string page, string query, string verb, string contentType, byte[] body, string cookie)
        : base(page, query, TextWriter.Null)
    {
        path = "/" + page;
        this.query = query;
        this.verb = verb;
        this.contentType = contentType;
        this.body = body ?? new byte[0];
        this.cookie = cookie;
    }

    public override string GetHttpVerbName() => verb;
    // Mono's SimpleWorkerRequest takes what follows a page's first folder as path info: the whole page is the path.
    public override string GetUriPath() => path;
    public override string GetFilePath() => path;
    public override string GetPathInfo() => "";
    public override string GetRawUrl() => query == "" ? path : path + "?" + query;

    public override string GetKnownRequestHeader(int index)
    {
        switch (index)
        {
            case HeaderContentType: return contentType;
            case HeaderContentLength: return body.Length.ToString();
            case HeaderCookie: return cookie;
            default: return base.GetKnownRequestHeader(index);
        }
    }

    public override byte[] GetPreloadedEntityBody() => body;
    public override int GetPreloadedEntityBodyLength() => body.Length;
    public override int GetTotalEntityBodyLength() => body.Length;
    public override bool IsEntireEntityBodyIsPreloaded() => true;
    public override int ReadEntityBody(byte[] buffer, int size) => 0;

    public override void SendStatus(int statusCode, string statusDescription) => Response.Status = statusCode;
    public override void SendKnownResponseHeader(int index, string value) => Response.Headers.Add(GetKnownResponseHeaderName(index) + ": " + value);
    public override void SendUnknownResponseHeader(string name, string value) => Response.Headers.Add(name + ": " + value);
    public override void SendResponseFromMemory(byte[] data, int length) => Body.Write(data, 0, length);
    public override void SendResponseFromFile(string filename, long offset, long length)
    {
        byte[] data = File.ReadAllBytes(filename);
        Body.Write(data, (int)offset, length < 0 ? data.Length - (int)offset : (int)length);
    }
    public override void EndOfRequest() => Done.Set();
}

/// <summary>
/// A browser on the hosted site: keeps the session cookie and the last page, and posts that page's form back
/// (its hidden fields, texts, ticked boxes and picked options) with the fields a test changes, or uploads a file with it.
/// Fields are named by their full name or by the control's ID (the name ending in $ID).
/// </summary>
public class Browser
{
    readonly SiteHost host;
    readonly Dictionary<string, string> cookies = new Dictionary<string, string>();
    public string Url, Html;
    public Response Last;

    public Browser(SiteHost host) { this.host = host; }

    public string Get(string url) => Send("GET", url, null, null);

    /// <summary>Posts the last page's form back, raising eventTarget (an AutoPostBack control's ID, or "" for none).</summary>
    public string PostBack(string eventTarget, Dictionary<string, string> changes = null, string eventArgument = "")
    {
        Dictionary<string, string> fields = Fields(eventTarget, changes, eventArgument);
        string body = string.Join("&", fields.Select(f => HttpUtility.UrlEncode(f.Key) + "=" + HttpUtility.UrlEncode(f.Value)));
        return Send("POST", Url, "application/x-www-form-urlencoded", Encoding.UTF8.GetBytes(body));
    }

    /// <summary>Posts the last page's form as multipart, with a file in the FileUpload control fileControl and the button clicked.</summary>
    public string Upload(string fileControl, string fileName, byte[] data, string button, Dictionary<string, string> changes = null)
    {
        Dictionary<string, string> fields = Fields("", changes, "");
        fields[Name(button)] = Regex.Match(Html, "name=\"" + Regex.Escape(Name(button)) + "\"[^>]*value=\"([^\"]*)\"").Groups[1].Value;
        string boundary = "----" + Guid.NewGuid().ToString("N");
        var body = new MemoryStream();
        Action<string> write = s => { byte[] b = Encoding.UTF8.GetBytes(s); body.Write(b, 0, b.Length); };
        foreach (var f in fields)
            write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
        write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + Name(fileControl) + "\"; filename=\"" + fileName +
              "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
        body.Write(data, 0, data.Length);
        write("\r\n--" + boundary + "--\r\n");
        return Send("POST", Url, "multipart/form-data; boundary=" + boundary, body.ToArray());
    }

    /// <summary>The form field name of a control: the name itself, or the name ending in $id.</summary>
    public string Name(string id)
    {
        foreach (Match m in Regex.Matches(Html, "name=\"([^\"]+)\""))
            if (m.Groups[1].Value == id || m.Groups[1].Value.EndsWith("$" + id))
                return m.Groups[1].Value;
        return id;
    }

    Dictionary<string, string> Fields(string eventTarget, Dictionary<string, string> changes, string eventArgument)
    {
        var fields = new Dictionary<string, string>();
        foreach (Match input in Regex.Matches(Html, "<input\\b[^>]*>", RegexOptions.IgnoreCase))
        {
            string type = Attribute(input.Value, "type") ?? "text", name = Attribute(input.Value, "name");
            if (name == null || type == "submit" || type == "button" || type == "image" || type == "file"
                || ((type == "checkbox" || type == "radio") && !Regex.IsMatch(input.Value, "\\schecked\\b")))
                continue;
            fields[name] = Attribute(input.Value, "value") ?? (type == "checkbox" ? "on" : "");
        }
        foreach (Match select in Regex.Matches(Html, "<select\\b[^>]*>.*?</select>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
        {
            MatchCollection options = Regex.Matches(select.Value, "<option\\b[^>]*>");
            Match picked = options.Cast<Match>().FirstOrDefault(o => Regex.IsMatch(o.Value, "\\sselected\\b")) ?? (options.Count > 0 ? options[0] : null);
            if (picked != null)
                fields[Attribute(select.Value, "name")] = Attribute(picked.Value, "value");
        }
        foreach (var change in changes ?? new Dictionary<string, string>())
            fields[Name(change.Key)] = change.Value;
        fields["__EVENTTARGET"] = eventTarget == "" ? "" : Name(eventTarget);
        fields["__EVENTARGUMENT"] = eventArgument;
        return fields;
    }

    static string Attribute(string tag, string name)
    {
        Match m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"", RegexOptions.IgnoreCase);
        return m.Success ? HttpUtility.HtmlDecode(m.Groups[1].Value) : null;
    }

    string Send(string verb, string url, string contentType, byte[] body)
    {
        Last = host.Remote.Process(verb, url, contentType, body, string.Join("; ", cookies.Select(c => c.Key + "=" + c.Value)));
        foreach (string header in Last.Headers.Where(h => h.StartsWith("Set-Cookie:", StringComparison.OrdinalIgnoreCase)))
        {
            string[] pair = header.Substring(11).Split(';')[0].Trim().Split(new[] { '=' }, 2);
            cookies[pair[0]] = pair[1];
        }
        if (Last.Status >= 500)
            throw new Exception(verb + " " + url + ": " + Last.Status + "\n" + Last.Body);
        Url = url;
        return Html = Last.Body;
    }
}
