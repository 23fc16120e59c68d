// Stand-in for the CloudClippy cloud service, which can't be had: in memory, on 127.0.0.1.
// It answers every page Account.cs calls, in the forms Account.cs reads ("SUCCESS: ...", "ERROR: ...", and the
// XmlSerializer forms of AccountInfo and of the TextElement, FileElement and Notification lists, newest first).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

namespace CloudClippyServer
{
    /// <summary>
    /// A background thread accepts HTTP requests and hands each to the thread pool, where Route
    /// merges query, form and multipart fields into one dictionary and picks the answer by the page
    /// name. All account state lives in the accounts list under one lock, and every request past
    /// the root, connection and register pages first drops elements older than MaxAge. Adding,
    /// deleting, pruning and hitting DownloadLimit each record a notification carrying the element
    /// id. Premium limits are only reported, and checks use the plain limits. Any other path is
    /// looked up as an element id and served as a page or file.
    /// </summary>
    public class CloudClippyServer : IDisposable
    {
        private const long MB = 1024 * 1024;
        private static readonly UTF8Encoding Utf8 = new UTF8Encoding(false);

        public int ElementCountLimit = 20;
        public long SpaceLimit = 50 * MB;
        public long FilesizeLimit = 15 * MB;
        public int TextlengthLimit = 100000;
        public int DownloadLimit = 10;
        public int ElementCountLimitPremium = 100;
        public long SpaceLimitPremium = 500 * MB;
        public long FilesizeLimitPremium = 150 * MB;
        public int TextlengthLimitPremium = 1000000;
        public int DownloadLimitPremium = 500;
        public TimeSpan MaxAge = TimeSpan.FromDays(7);

        private static readonly string[] AccountPages =
        {
            "account.php", "account.info.xml.php", "textelement.xml.php", "fileelement.xml.php", "posttextelement.php",
            "postfileelement.php", "fileelement.getfile.php", "deleteelement.php", "notification.xml.php"
        };

        private readonly object sync = new object();
        private readonly List<StoredAccount> accounts = new List<StoredAccount>();
        private readonly HttpListener listener;
        private volatile bool stopping;

        public CloudClippyServer(int port)
        {
            BaseUrl = "http://127.0.0.1:" + port.ToString(CultureInfo.InvariantCulture) + "/";
            listener = new HttpListener();
            listener.Prefixes.Add(BaseUrl);
        }

        public string BaseUrl { get; private set; }

        public string ConnectionUrl
        {
            get { return BaseUrl + "cloudclippyconnection-v1-02.xml"; }
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 8080;
            using (CloudClippyServer server = new CloudClippyServer(port))
            {
                server.Start();
                Console.WriteLine(server.ConnectionUrl);
                Console.WriteLine("Press Enter to stop.");
                if (Console.ReadLine() == null)
                {
                    // No console input (e.g. started in the background): run until the process ends.
                    Thread.Sleep(Timeout.Infinite);
                }
            }
        }

        public void Start()
        {
            listener.Start();
            Thread thread = new Thread(Loop);
            thread.IsBackground = true;
            thread.Name = "CloudClippyServer";
            thread.Start();
        }

        public void Dispose()
        {
            stopping = true;
            try
            {
                listener.Close();
            }
            catch (Exception)
            {
            }
        }

        private void Loop()
        {
            while (!stopping)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    if (stopping || !listener.IsListening)
                    {
                        return;
                    }
                    continue;
                }
                ThreadPool.QueueUserWorkItem(delegate { Handle(context); });
            }
        }

        private void Handle(HttpListenerContext context)
        {
            try
            {
                Send(context.Response, Route(context.Request));
            }
            catch (Exception ex)
            {
                try
                {
                    Send(context.Response, Reply.Text(500, ex.Message));
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                try
                {
                    context.Response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        private static void Send(HttpListenerResponse response, Reply reply)
        {
            response.StatusCode = reply.Status;
            response.ContentType = reply.ContentType;
            if (reply.Disposition != null)
            {
                response.AddHeader("Content-Disposition", reply.Disposition);
            }
            response.ContentLength64 = reply.Body.LongLength;
            response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
        }

        private Reply Route(HttpListenerRequest request)
        {
            string raw = request.RawUrl ?? "/";
            int q = raw.IndexOf('?');
            string name = Uri.UnescapeDataString((q >= 0 ? raw.Substring(0, q) : raw).Trim('/'));
            Dictionary<string, string> p = ParseForm(q >= 0 ? raw.Substring(q + 1) : "");
            bool post = request.HttpMethod == "POST";
            Upload file = null;
            if (post)
            {
                MemoryStream body = new MemoryStream();
                request.InputStream.CopyTo(body);
                string contentType = request.ContentType ?? "";
                if (contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
                {
                    file = ParseMultipart(body.ToArray(), contentType, p);
                }
                else
                {
                    foreach (KeyValuePair<string, string> pair in ParseForm(Utf8.GetString(body.ToArray())))
                    {
                        p[pair.Key] = pair.Value;
                    }
                }
            }

            if (name.Length == 0)
            {
                return Reply.Html(Page("CloudClippy", "<h1>CloudClippy</h1>"));
            }
            if (name == "cloudclippyconnection-v1-02.xml")
            {
                return Reply.Text(200, BaseUrl);
            }
            if (name == "register.php")
            {
                return post ? Register(p) : RegisterForm(p);
            }
            lock (sync)
            {
                RemoveOldElements();
                if (name == "createnewlongid.php")
                {
                    StoredAccount created = new StoredAccount();
                    created.LongId = Guid.NewGuid().ToString("N");
                    created.CreatedOn = DateTime.Now;
                    accounts.Add(created);
                    return Reply.Text(200, "SUCCESS: " + created.LongId);
                }
                if (name == "textelement.xml.php" && Get(p, "id").Length > 0)
                {
                    return DownloadText(Get(p, "id"));
                }
                if (AccountPages.Contains(name))
                {
                    string error;
                    StoredAccount account = Authenticate(p, out error);
                    if (account == null)
                    {
                        // WebClient.DownloadFile would save a 200 answer as the file, so getfile fails with 403.
                        return Reply.Text(name == "fileelement.getfile.php" ? 403 : 200, error);
                    }
                    return AccountPage(name, account, p, file);
                }
                StoredAccount owner;
                StoredElement shown = FindElement(name, out owner);
                if (shown == null)
                {
                    return Reply.Text(404, "ERROR: NotFound");
                }
                if (shown.IsFile)
                {
                    return Reply.File(shown.Data, shown.Filename);
                }
                return Reply.Html(Page("CloudClippy", "<pre>" + WebUtility.HtmlEncode(shown.Text) + "</pre>"));
            }
        }

        private Reply AccountPage(string name, StoredAccount account, Dictionary<string, string> p, Upload file)
        {
            switch (name)
            {
                case "account.php":
                    return Reply.Text(200, "SUCCESS: logged in");
                case "account.info.xml.php":
                    return Reply.Xml(new XElement("AccountInfo",
                        new XElement("CreatedOn", Date(account.CreatedOn)),
                        new XElement("IsPremium", "0"),
                        new XElement("ElementCountLimitPremium", ElementCountLimitPremium),
                        new XElement("ElementCountLimit", ElementCountLimit),
                        new XElement("SavedElements", account.Elements.Count),
                        new XElement("FilesizeLimit", FilesizeLimit),
                        new XElement("FilesizeLimitPremium", FilesizeLimitPremium),
                        new XElement("TextlengthLimit", TextlengthLimit),
                        new XElement("TextlengthLimitPremium", TextlengthLimitPremium),
                        new XElement("SpaceLimit", SpaceLimit),
                        new XElement("SpaceLimitPremium", SpaceLimitPremium),
                        new XElement("UsedSpace", account.UsedSpace),
                        new XElement("DownloadLimit", DownloadLimit),
                        new XElement("DownloadLimitPremium", DownloadLimitPremium)));
                case "textelement.xml.php":
                    return Reply.Xml(TextList(Newest(account.Elements).Where(e => !e.IsFile)));
                case "fileelement.xml.php":
                    XElement files = new XElement("ArrayOfFileElement");
                    foreach (StoredElement e in Newest(account.Elements).Where(e => e.IsFile))
                    {
                        files.Add(new XElement("FileElement", new XElement("Id", e.Id), new XElement("CreatedOn", Date(e.CreatedOn)),
                            new XElement("Size", e.Data.LongLength), new XElement("Filename", e.Filename)));
                    }
                    return Reply.Xml(files);
                case "posttextelement.php":
                    string text = Get(p, "text");
                    string textError = RoomError(account, text.Length > TextlengthLimit, "ERROR: TextTooLong", Utf8.GetByteCount(text));
                    return Reply.Text(200, textError ?? "SUCCESS: " + AddElement(account, text, null, null));
                case "postfileelement.php":
                    if (file == null)
                    {
                        return Reply.Text(200, "ERROR: NoFile");
                    }
                    string fileError = RoomError(account, file.Data.LongLength > FilesizeLimit, "ERROR: FileTooBig", file.Data.LongLength);
                    return Reply.Text(200, fileError ?? "SUCCESS: " + AddElement(account, null, file.Data, file.Filename));
                case "fileelement.getfile.php":
                    StoredElement download = account.Elements.FirstOrDefault(e => e.Id == Get(p, "id") && e.IsFile);
                    if (download == null)
                    {
                        return Reply.Text(404, "ERROR: ElementNotFound");
                    }
                    CountDownload(account, download);
                    return Reply.File(download.Data, null);
                case "deleteelement.php":
                    StoredElement doomed = account.Elements.FirstOrDefault(e => e.Id == Get(p, "id"));
                    if (doomed == null)
                    {
                        return Reply.Text(200, "ERROR: ElementNotFound");
                    }
                    return Reply.Text(200, "SUCCESS: " + RemoveElement(account, doomed, "DeletedElement"));
                default: // notification.xml.php
                    XElement list = new XElement("ArrayOfNotification");
                    foreach (StoredNotification n in Newest(account.Notifications))
                    {
                        list.Add(new XElement("Notification", new XElement("Id", n.Id), new XElement("PrivateId", n.PrivateId),
                            new XElement("Type", n.Type), new XElement("Read", n.Read ? 1 : 0)));
                        if (n.Type.StartsWith("Automatic", StringComparison.Ordinal))
                        {
                            n.Read = true;
                        }
                    }
                    return Reply.Xml(list);
            }
        }

        private StoredAccount Authenticate(Dictionary<string, string> p, out string error)
        {
            error = null;
            string username = Get(p, "username");
            if (username.Length > 0)
            {
                StoredAccount byMail = accounts.FirstOrDefault(a => string.Equals(a.Email, username, StringComparison.OrdinalIgnoreCase));
                if (byMail == null)
                {
                    error = "ERROR: NoAuthentification";
                }
                else if (!string.Equals(byMail.PasswordMd5, Get(p, "password"), StringComparison.OrdinalIgnoreCase))
                {
                    error = "ERROR: WrongPassword";
                }
                return error == null ? byMail : null;
            }
            string longId = Get(p, "longId");
            StoredAccount byId = accounts.FirstOrDefault(a => longId.Length > 0 && a.LongId == longId);
            if (byId == null)
            {
                error = "ERROR: NoAuthentification";
            }
            else if (byId.Email != null)
            {
                error = "ERROR: AnonymousLoginNotAllowed";
            }
            return error == null ? byId : null;
        }

        // The checks of a post, in this order; null when the element fits.
        private string RoomError(StoredAccount account, bool tooBig, string tooBigError, long bytes)
        {
            if (tooBig)
            {
                return tooBigError;
            }
            return account.UsedSpace + bytes > SpaceLimit ? "ERROR: NoFreeSpace" : null;
        }

        private Reply DownloadText(string id)
        {
            StoredAccount owner;
            StoredElement element = FindElement(id, out owner);
            if (element == null || element.IsFile)
            {
                return Reply.Xml(TextList(new StoredElement[0]));
            }
            Reply reply = Reply.Xml(TextList(new StoredElement[] { element }));
            CountDownload(owner, element);
            return reply;
        }

        private string AddElement(StoredAccount account, string text, byte[] data, string filename)
        {
            StoredElement element = new StoredElement();
            element.Id = Guid.NewGuid().ToString("N").Substring(0, 16);
            element.CreatedOn = DateTime.Now;
            element.Text = text;
            element.Data = data;
            element.Filename = filename;
            // At the count limit the oldest elements make room for the new one.
            while (account.Elements.Count >= ElementCountLimit)
            {
                account.Elements.RemoveAt(0);
            }
            account.Elements.Add(element);
            AddNotification(account, element.Id, "PostedNewElement");
            return element.Id;
        }

        private string RemoveElement(StoredAccount owner, StoredElement element, string type)
        {
            owner.Elements.Remove(element);
            return AddNotification(owner, element.Id, type);
        }

        private static string AddNotification(StoredAccount account, string elementId, string type)
        {
            // Element ids are plain hex; the "n" keeps notification ids apart from (and out of) them.
            StoredNotification notification = new StoredNotification();
            notification.Id = "n" + Guid.NewGuid().ToString("N").Substring(0, 15);
            notification.PrivateId = elementId;
            notification.Type = type;
            account.Notifications.Add(notification);
            return notification.Id;
        }

        private void CountDownload(StoredAccount owner, StoredElement element)
        {
            element.Downloads++;
            if (element.Downloads >= DownloadLimit)
            {
                RemoveElement(owner, element, "AutomaticDeleteByDownloadLimit");
            }
        }

        private void RemoveOldElements()
        {
            DateTime oldest = DateTime.Now - MaxAge;
            foreach (StoredAccount account in accounts)
            {
                foreach (StoredElement element in account.Elements.Where(e => e.CreatedOn < oldest).ToList())
                {
                    RemoveElement(account, element, "AutomaticDeleteByTime");
                }
            }
        }

        private StoredElement FindElement(string id, out StoredAccount owner)
        {
            foreach (StoredAccount account in accounts)
            {
                StoredElement element = account.Elements.FirstOrDefault(e => e.Id == id);
                if (element != null)
                {
                    owner = account;
                    return element;
                }
            }
            owner = null;
            return null;
        }

        private Reply RegisterForm(Dictionary<string, string> p)
        {
            string form = "<form method=\"post\" action=\"/register.php\" accept-charset=\"utf-8\">"
                + "<input type=\"hidden\" name=\"longId\" value=\"" + WebUtility.HtmlEncode(Get(p, "longId")) + "\">"
                + "<p>E-mail: <input type=\"text\" name=\"email\" value=\"" + WebUtility.HtmlEncode(Get(p, "email")) + "\"></p>"
                + "<p>Password: <input type=\"password\" name=\"password\"></p>"
                + "<p><input type=\"submit\" value=\"Register\"></p></form>";
            return Reply.Html(Page("CloudClippy - Register", form));
        }

        private Reply Register(Dictionary<string, string> p)
        {
            string email = Get(p, "email").Trim();
            string password = Get(p, "password");
            lock (sync)
            {
                StoredAccount account = accounts.FirstOrDefault(a => a.LongId == Get(p, "longId"));
                if (account == null)
                {
                    return Reply.Text(200, "ERROR: UnknownLongId");
                }
                if (email.Length == 0 || password.Length == 0)
                {
                    return Reply.Text(200, email.Length == 0 ? "ERROR: EmptyEmail" : "ERROR: EmptyPassword");
                }
                if (accounts.Any(a => a != account && string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase)))
                {
                    return Reply.Text(200, "ERROR: EmailAlreadyInUse");
                }
                account.Email = email;
                account.PasswordMd5 = Convert.ToHexStringLower(MD5.HashData(Utf8.GetBytes(password)));
            }
            return Reply.Html(Page("CloudClippy - Registered",
                "<p>Registered: " + WebUtility.HtmlEncode(email) + ". Log in with this e-mail and password.</p>"));
        }

        // Form data, of a query or a POST body: '+' is a space.
        private static Dictionary<string, string> ParseForm(string text)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0)
                {
                    continue;
                }
                int eq = pair.IndexOf('=');
                string key = eq >= 0 ? pair.Substring(0, eq) : pair;
                string value = eq >= 0 ? pair.Substring(eq + 1) : "";
                result[Uri.UnescapeDataString(key.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
            }
            return result;
        }

        private static Upload ParseMultipart(byte[] body, string contentType, Dictionary<string, string> fields)
        {
            Match boundaryMatch = Regex.Match(contentType, "boundary=\"?([^\";]+)\"?", RegexOptions.IgnoreCase);
            if (!boundaryMatch.Success)
            {
                throw new InvalidDataException("multipart body without boundary");
            }
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundaryMatch.Groups[1].Value.Trim());
            byte[] headerEnd = { 13, 10, 13, 10 };
            Upload upload = null;
            int pos = IndexOf(body, delimiter, 0);
            while (pos >= 0)
            {
                int start = pos + delimiter.Length;
                if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-')
                {
                    break; // the closing delimiter
                }
                if (start + 1 < body.Length && body[start] == '\r' && body[start + 1] == '\n')
                {
                    start += 2;
                }
                int next = IndexOf(body, delimiter, start);
                if (next < 0)
                {
                    break;
                }
                int end = next;
                if (end - 2 >= start && body[end - 2] == '\r' && body[end - 1] == '\n')
                {
                    end -= 2; // the CRLF before a delimiter belongs to the delimiter
                }
                int headersEnd = IndexOf(body, headerEnd, start);
                if (headersEnd >= 0 && headersEnd + 4 <= end)
                {
                    string headers = Utf8.GetString(body, start, headersEnd - start);
                    byte[] data = new byte[end - headersEnd - 4];
                    Buffer.BlockCopy(body, headersEnd + 4, data, 0, data.Length);
                    string filename = HeaderParameter(headers, "filename");
                    string name = HeaderParameter(headers, "name");
                    if (filename != null)
                    {
                        upload = new Upload();
                        upload.Filename = Path.GetFileName(filename.Replace('\\', '/'));
                        upload.Data = data;
                    }
                    else if (name != null)
                    {
                        fields[name] = Utf8.GetString(data);
                    }
                }
                pos = next;
            }
            return upload;
        }

        private static string HeaderParameter(string headers, string parameter)
        {
            Match match = Regex.Match(headers, "(?<![\\w*])" + parameter + "\\s*=\\s*(?:\"([^\"]*)\"|([^;\\r\\n]*))", RegexOptions.IgnoreCase);
            if (!match.Success)
            {
                return null;
            }
            return match.Groups[1].Success ? match.Groups[1].Value : match.Groups[2].Value.Trim();
        }

        private static int IndexOf(byte[] haystack, byte[] needle, int from)
        {
            int index = haystack.AsSpan(Math.Min(from, haystack.Length)).IndexOf(needle);
            return index < 0 ? -1 : index + from;
        }

        private static string Get(Dictionary<string, string> p, string key)
        {
            string value;
            return p.TryGetValue(key, out value) && value != null ? value : "";
        }

        private static string Date(DateTime date)
        {
            return date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        private static IEnumerable<T> Newest<T>(List<T> items)
        {
            return Enumerable.Reverse(items).ToList();
        }

        private static XElement TextList(IEnumerable<StoredElement> elements)
        {
            XElement list = new XElement("ArrayOfTextElement");
            foreach (StoredElement e in elements)
            {
                list.Add(new XElement("TextElement", new XElement("Id", e.Id), new XElement("CreatedOn", Date(e.CreatedOn)),
                    new XElement("Content", Convert.ToBase64String(Utf8.GetBytes(e.Text))), new XElement("Length", e.Text.Length)));
            }
            return list;
        }

        private static string Page(string title, string body)
        {
            return "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(title)
                + "</title></head><body>" + body + "</body></html>";
        }

        private class StoredAccount
        {
            public string LongId;
            public string Email;
            public string PasswordMd5;
            public DateTime CreatedOn;
            public List<StoredElement> Elements = new List<StoredElement>(); // oldest first
            public List<StoredNotification> Notifications = new List<StoredNotification>(); // oldest first

            public long UsedSpace
            {
                get { return Elements.Sum(e => e.IsFile ? e.Data.LongLength : Utf8.GetByteCount(e.Text)); }
            }
        }

        private class StoredElement
        {
            public string Id;
            public DateTime CreatedOn;
            public string Text;
            public byte[] Data;
            public string Filename;
            public int Downloads;

            public bool IsFile
            {
                get { return Data != null; }
            }
        }

        private class StoredNotification
        {
            public string Id;
            public string PrivateId;
            public string Type;
            public bool Read;
        }

        private class Upload
        {
            public string Filename;
            public byte[] Data;
        }

        private class Reply
        {
            public int Status = 200;
            public string ContentType = "text/plain; charset=utf-8";
            public string Disposition;
            public byte[] Body;

            public static Reply Text(int status, string text)
            {
                Reply reply = new Reply();
                reply.Status = status;
                reply.Body = Utf8.GetBytes(text);
                return reply;
            }

            public static Reply Xml(XElement root)
            {
                return Text(200, root.ToString(SaveOptions.DisableFormatting));
            }

            public static Reply Html(string html)
            {
                Reply reply = Text(200, html);
                reply.ContentType = "text/html; charset=utf-8";
                return reply;
            }

            public static Reply File(byte[] data, string filename)
            {
                Reply reply = new Reply();
                reply.ContentType = "application/octet-stream";
                reply.Body = data;
                if (filename != null)
                {
                    string ascii = new string(filename.Select(c => c < 32 || c > 126 || c == '"' || c == '\\' ? '_' : c).ToArray());
                    reply.Disposition = "attachment; filename=\"" + ascii + "\"; filename*=UTF-8''" + Uri.EscapeDataString(filename);
                }
                return reply;
            }
        }
    }
}
