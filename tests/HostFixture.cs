/*
 * Runs the example site once per test collection: finds the folder holding host.sh, starts it on
 * two free loopback ports and polls until the site answers with anything but 502. Get wraps each
 * response in a WebPage holding the whole body. WebPage reads elements, options, table rows and
 * form fields with regular expressions, and Post or Upload rebuild the current form, override
 * chosen fields and post it back to the same URL, giving a new WebPage. Dispose sends TERM to the
 * script process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Framework.workflow.UI.Tests
{
    /// <summary>
    /// 在空闲的回环端口上启动与 make run 相同的宿主（nginx + fastcgi-mono-server4），运行示例站点
    /// </summary>
    public class HostFixture : IDisposable
    {
        /// <summary>
        /// The bash process running host.sh; Dispose signals it by its Id.
        /// </summary>
        private readonly Process _host;
        /// <summary>
        /// Root is the nearest folder upward from the test output that contains host.sh; Site is
        /// named after the web port, so port 40123 gives /tmp/wfui-host-40123/site.
        /// </summary>
        public readonly string Root, Site;
        /// <summary>
        /// Redirects are not followed, so a test sees a redirect response itself; each request may
        /// take up to 120 seconds.
        /// </summary>
        public readonly HttpClient Client;

        public HostFixture()
        {
            Root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(Root, "host.sh")))
                Root = Path.GetDirectoryName(Root.TrimEnd('/'));
            // The first port is the one the client connects to; both go to host.sh in this order.
            int port = FreePort(), fport = FreePort();
            Site = "/tmp/wfui-host-" + port + "/site";
            // host.sh is named relative to Root, so the working directory must be Root.
            _host = Process.Start(new ProcessStartInfo("bash", "host.sh " + port + " " + fport) { WorkingDirectory = Root, UseShellExecute = false, RedirectStandardOutput = true });
            Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { BaseAddress = new Uri("http://127.0.0.1:" + port + "/"), Timeout = TimeSpan.FromSeconds(120) };
            for (int i = 0; ; i++)
            {
                try
                {
                    // Any status but 502 counts as ready, 500 included; nginx answers 502 while
                    // the site behind it is not yet up.
                    if (Client.GetAsync("Default.aspx?fn=WFDemo%5CLeave&user=zhangsan").Result.StatusCode != HttpStatusCode.BadGateway)
                        break;
                }
                catch (AggregateException) { if (i > 120) throw; }
                Thread.Sleep(500);
            }
        }

        private static int FreePort()
        {
            // Binding to port 0 lets the OS choose a free port; the listener stops at once to
            // release it for host.sh.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public WebPage Get(string url)
        {
            HttpResponseMessage r = Client.GetAsync(url).Result;
            return new WebPage(this, url, r);
        }

        public void Dispose()
        {
            // The kill command is waited for, then the host gets up to ten seconds to exit.
            Process.Start("kill", "-TERM " + _host.Id).WaitForExit();
            _host.WaitForExit(10000);
        }
    }

    /// <summary>
    /// xUnit creates one HostFixture for all classes marked [Collection("host")], disposes it after
    /// them and does not run them in parallel with each other.
    /// </summary>
    [CollectionDefinition("host")]
    public class HostCollection : ICollectionFixture<HostFixture> { }

    /// <summary>
    /// 一次应答；表单按浏览器的方式回发：隐藏域、文本框、选中的复选框与选项
    /// </summary>
    public class WebPage
    {
        private readonly HostFixture _host;
        /// <summary>
        /// Url is kept so postbacks go to the same address, query string included.
        /// </summary>
        public readonly string Url, Html;
        public readonly HttpResponseMessage Response;

        public WebPage(HostFixture host, string url, HttpResponseMessage response)
        {
            _host = host;
            Url = url;
            Response = response;
            Html = response.Content.ReadAsStringAsync().Result;
        }

        private static string Attr(string tag, string name)
        {
            // The attribute must follow whitespace, so "name" does not match inside "data-name";
            // the value may be double-quoted, single-quoted or bare, and only one of groups 2 to 4
            // captures, so joining them yields it. value='a&amp;b' gives "a&b"; a missing
            // attribute gives null.
            Match m = Regex.Match(tag, "\\s" + name + "=(\"([^\"]*)\"|'([^']*)'|([^\\s>]*))", RegexOptions.IgnoreCase);
            return m.Success ? WebUtility.HtmlDecode(m.Groups[2].Value + m.Groups[3].Value + m.Groups[4].Value) : null;
        }

        /// <summary>
        /// 元素 id 的文本内容
        /// </summary>
        public string Text(string id)
        {
            // Takes the first element with exactly this id up to the first closing tag of the same
            // name, strips inner tags, decodes and trims; a missing element gives null.
            Match m = Regex.Match(Html, "<(\\w+)[^>]*\\sid=\"" + Regex.Escape(id) + "\"[^>]*>(.*?)</\\1>", RegexOptions.Singleline);
            return m.Success ? WebUtility.HtmlDecode(Regex.Replace(m.Groups[2].Value, "<[^>]*>", "")).Trim() : null;
        }

        /// <summary>
        /// 按元素 id 取某属性
        /// </summary>
        public string AttrOf(string id, string name)
        {
            Match m = Regex.Match(Html, "<\\w+[^>]*\\sid=\"" + Regex.Escape(id) + "\"[^>]*>");
            return m.Success ? Attr(m.Value, name) : null;
        }

        /// <summary>
        /// 下拉框或列表框的选项（文本，值，是否选中）
        /// </summary>
        public List<Tuple<string, string, bool>> Options(string id)
        {
            // Ids are the rendered client form, like wfDispose_actionlbx, while posted names use
            // $. A select not found gives an empty list, not null; an option counts as selected
            // when its attributes contain "selected".
            Match m = Regex.Match(Html, "<select[^>]*\\sid=\"" + Regex.Escape(id) + "\"[^>]*>(.*?)</select>", RegexOptions.Singleline);
            return Regex.Matches(m.Groups[1].Value, "<option([^>]*)>(.*?)</option>", RegexOptions.Singleline).Cast<Match>()
                .Select(o => Tuple.Create(WebUtility.HtmlDecode(o.Groups[2].Value), Attr(o.Groups[1].Value, "value"), o.Groups[1].Value.Contains("selected"))).ToList();
        }

        /// <summary>
        /// 表格 id 的数据行，每行为各单元格文本
        /// </summary>
        public List<string[]> Rows(string id)
        {
            // th rows are kept, so a grid's header is row 0; rows without cells are dropped.
            Match m = Regex.Match(Html, "<table[^>]*\\sid=\"" + Regex.Escape(id) + "\"[^>]*>(.*?)</table>", RegexOptions.Singleline);
            return Regex.Matches(m.Groups[1].Value, "<tr[^>]*>(.*?)</tr>", RegexOptions.Singleline).Cast<Match>()
                .Select(r => Regex.Matches(r.Groups[1].Value, "<t[dh][^>]*>(.*?)</t[dh]>", RegexOptions.Singleline).Cast<Match>()
                    .Select(c => WebUtility.HtmlDecode(Regex.Replace(c.Groups[1].Value, "<[^>]*>", "")).Trim()).ToArray())
                .Where(r => r.Length > 0).ToList();
        }

        public List<KeyValuePair<string, string>> Form()
        {
            var form = new List<KeyValuePair<string, string>>();
            foreach (Match m in Regex.Matches(Html, "<input[^>]*>", RegexOptions.IgnoreCase))
            {
                string type = (Attr(m.Value, "type") ?? "text").ToLower(), name = Attr(m.Value, "name");
                // Buttons are skipped since Post names the clicked one, file inputs are left to
                // Upload, and unchecked checkboxes or radios are left out as a browser does;
                // "checked" is a substring test.
                if (null == name || type == "submit" || type == "button" || type == "file" || ((type == "checkbox" || type == "radio") && !m.Value.Contains("checked")))
                    continue;
                // A checked checkbox without value sends "on", as browsers do; other inputs
                // without value send "".
                form.Add(new KeyValuePair<string, string>(name, Attr(m.Value, "value") ?? (type == "checkbox" ? "on" : "")));
            }
            foreach (Match m in Regex.Matches(Html, "<textarea([^>]*)>(.*?)</textarea>", RegexOptions.Singleline))
                form.Add(new KeyValuePair<string, string>(Attr(m.Groups[1].Value, "name"), WebUtility.HtmlDecode(m.Groups[2].Value.TrimStart('\r', '\n'))));
            foreach (Match m in Regex.Matches(Html, "<select([^>]*)>(.*?)</select>", RegexOptions.Singleline))
                foreach (Match o in Regex.Matches(m.Groups[2].Value, "<option([^>]*)>", RegexOptions.Singleline))
                    if (o.Groups[1].Value.Contains("selected"))
                        form.Add(new KeyValuePair<string, string>(Attr(m.Groups[1].Value, "name"), Attr(o.Groups[1].Value, "value")));
            return form;
        }

        /// <summary>
        /// 回发本页：先取表单现值，再以 fields 覆盖（值为 null 时去掉该字段）
        /// </summary>
        public WebPage Post(params string[] fields)
        {
            return Send(f => new FormUrlEncodedContent(f), fields);
        }

        /// <summary>
        /// 以 multipart/form-data 回发本页，并在文件域 fileField 中附上文件（文件名为空即未选文件）
        /// </summary>
        public WebPage Upload(string fileField, string fileName, byte[] bytes, params string[] fields)
        {
            return Send(form =>
            {
                string boundary = "----wfui" + Guid.NewGuid().ToString("N");
                MemoryStream body = new MemoryStream();
                Action<string> write = text => { byte[] b = Encoding.UTF8.GetBytes(text); body.Write(b, 0, b.Length); };
                // Form fields come first, then the file part with raw bytes, then the closing
                // boundary.
                foreach (var kv in form)
                    write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + kv.Key + "\"\r\n\r\n" + kv.Value + "\r\n");
                write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + fileField + "\"; filename=\"" + fileName + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
                body.Write(bytes, 0, bytes.Length);
                write("\r\n--" + boundary + "--\r\n");
                ByteArrayContent content = new ByteArrayContent(body.ToArray());
                // The server needs the boundary in this header to split the body.
                content.Headers.TryAddWithoutValidation("Content-Type", "multipart/form-data; boundary=" + boundary);
                return content;
            }, fields);
        }

        public WebPage Send(Func<List<KeyValuePair<string, string>>, HttpContent> content, params string[] fields)
        {
            var form = Form();
            // fields are name, value pairs; each name first removes every existing entry of that
            // name, so a select or repeated name is replaced whole, and a null value drops the
            // field. "__EVENTTARGET","wfDispose$saveLbl" replaces the rendered hidden
            // __EVENTTARGET.
            for (int i = 0; i < fields.Length; i += 2)
            {
                form.RemoveAll(kv => kv.Key == fields[i]);
                if (null != fields[i + 1])
                    form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
            }
            // The reply keeps the same host and Url, so postbacks can chain.
            return new WebPage(_host, Url, _host.Client.PostAsync(Url, content(form)).Result);
        }
    }
}
