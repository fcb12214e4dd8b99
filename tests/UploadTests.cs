/*
 * Exercises the attachment control on Upload.aspx by posting multipart uploads, removal clicks and
 * download postbacks through the host, then scraping the rendered attachment table. The list lives
 * in the control's view state, so tests chain posts from one page, and a fresh GET starts without
 * those uploads. Query parameters such as ext, size, must, readonly and maxatt switch the rules
 * under test. The page logs raised events to eventLog.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace Framework.workflow.UI.Tests
{
    /// <summary>
    /// 附件 WFUpLoadC（Upload.aspx）。附件列表保存在控件的视图状态中，每个页面各自一份
    /// </summary>
    [Collection("host")]
    public class UploadTests
    {
        private const string File = "upload$upload_innerUpload";
        private const string UploadButton = "upload$upload_innerBtnUpload";
        /// <summary>
        /// Sent as __EVENTARGUMENT, with __EVENTTARGET "upload", on every upload post.
        /// </summary>
        private const string Argument = "{7D3B1EFE-F7A2-4b0b-9F3E-A513F752F022}";
        private readonly HostFixture _host;

        public UploadTests(HostFixture host)
        {
            _host = host;
        }

        private static WebPage Upload(WebPage p, string name, byte[] bytes)
        {
            // Sends the bytes as a multipart post under the file input, clicking the upload button
            // and targeting the control.
            return p.Upload(File, name, bytes, UploadButton, "上传", "__EVENTTARGET", "upload", "__EVENTARGUMENT", Argument);
        }

        /// <summary>
        /// 列出的附件：原文件名 → 下载链接的参数
        /// </summary>
        private static Match Listed(WebPage p, string name)
        {
            // Group 1 is the whole download argument, 2 the URL-encoded stored path and 3 the size
            // in bytes. The name is matched URL-encoded in the link and HTML-encoded as link text,
            // so names with quotes or & still match. If there is no match, Success is false.
            return Regex.Match(p.Html, "__doPostBack2\\('upload','(action=_download&filename=([^&]*)&originalfilename=" + Regex.Escape(HttpUtility.UrlEncode(name)) + ")'\\)\">" + Regex.Escape(HttpUtility.HtmlEncode(name)) + "</a></td><td width=100 align=right>(\\d+)</td>");
        }

        private static string[] AttIds(WebPage p)
        {
            // Each checkbox value is an attachment id, in the order the list is rendered.
            return Regex.Matches(p.Html, "<input id=upload name=upload type=checkbox value=(\\w+)>").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }

        [Fact]
        public void UploadStoresFileUnderGuidNameAndListsIt()
        {
            byte[] bytes = Encoding.UTF8.GetBytes("季度报告内容");
            WebPage p = Upload(_host.Get("Upload.aspx"), "季度报告.doc", bytes);
            Assert.Equal("上传：季度报告.doc," + bytes.Length, p.Text("eventLog"));
            Match m = Listed(p, "季度报告.doc");
            // The size column is a byte count: six Chinese characters at 3 UTF-8 bytes each give
            // 18.
            Assert.Equal(bytes.Length.ToString(), m.Groups[3].Value);
            string stored = HttpUtility.UrlDecode(m.Groups[2].Value);
            // A slash is appended to both sides so the directory comparison ignores a trailing
            // separator.
            Assert.Equal(Path.Combine(_host.Site, "App_Data", "uploads") + "/", Path.GetDirectoryName(stored) + "/");
            // The stored name is 32 lowercase hex digits followed by the original extension.
            Assert.Matches("^[0-9a-f]{32}\\.doc$", Path.GetFileName(stored));
            Assert.Equal(bytes, System.IO.File.ReadAllBytes(stored));
            // A new GET does not list the file, because only that page's view state held it.
            Assert.False(Listed(_host.Get("Upload.aspx"), "季度报告.doc").Success);
        }

        [Fact]
        public void UploadRefusesWrongFormatLargeFileAndDoesNothingWithoutFile()
        {
            // ext=Word allows only .doc; an unrecognised ext leaves the allowed list in the
            // message empty.
            WebPage p = Upload(_host.Get("Upload.aspx?ext=Word"), "说明.txt", new byte[10]);
            Assert.Contains("alert(\"上传文件的格式不符合要求！正确格式应该是：.doc\");", p.Html);
            Assert.False(Listed(p, "说明.txt").Success);
            p = Upload(_host.Get("Upload.aspx?ext=扩展验证"), "说明.doc", new byte[10]);
            Assert.Contains("alert(\"上传文件的格式不符合要求！正确格式应该是：\");", p.Html);
            // size is in KB, so 2048 bytes exceed size=1.
            p = Upload(_host.Get("Upload.aspx?size=1"), "大文件.doc", new byte[2048]);
            Assert.Contains("alert(\"文件大小超过1KB限制\");", p.Html);
            Assert.False(Listed(p, "大文件.doc").Success);
            WebPage page = _host.Get("Upload.aspx");
            // An empty name with no bytes raises no event, shows no alert and leaves the list
            // unchanged.
            p = Upload(page, "", new byte[0]);
            Assert.Equal("", p.Text("eventLog"));
            Assert.DoesNotContain("alert(", p.Html);
            Assert.Equal(AttIds(page), AttIds(p));
        }

        [Fact]
        public void RemoveTakesTickedAttachmentsOffTheList()
        {
            WebPage p = Upload(_host.Get("Upload.aspx"), "甲.doc", new byte[] { 1 });
            p = Upload(p, "乙.doc", new byte[] { 2 });
            string[] ids = AttIds(p);
            // The two uploads end the list in upload order, so the second-to-last id belongs to
            // the first file.
            string first = ids[ids.Length - 2];
            // Posting "upload" with that id ticks its checkbox before the remove click.
            p = p.Post("upload", first, "upload$upload_innerBtnRemove", "移除附件");
            Assert.Equal("移除：" + first, p.Text("eventLog"));
            Assert.False(Listed(p, "甲.doc").Success);
            Assert.True(Listed(p, "乙.doc").Success);
        }

        [Fact]
        public void DownloadAnswersStoredBytesUnderOriginalName()
        {
            byte[] bytes = Encoding.UTF8.GetBytes("合同正文 v2");
            // The quote, ampersand and spaces test escaping in both the link and the response
            // header.
            WebPage p = Upload(_host.Get("Upload.aspx"), "O'Brien & 合同.doc", bytes);
            string argument = Listed(p, "O'Brien & 合同.doc").Groups[1].Value;
            // Download is a postback to the control with the link's argument, and the response is
            // the raw file.
            WebPage file = p.Post("__EVENTTARGET", "upload", "__EVENTARGUMENT", argument);
            Assert.Equal(bytes, file.Response.Content.ReadAsByteArrayAsync().Result);
            Assert.Equal("attachment", file.Response.Content.Headers.ContentDisposition.DispositionType);
            Assert.Equal(HttpUtility.UrlEncode("O'Brien & 合同.doc", Encoding.UTF8), file.Response.Content.Headers.ContentDisposition.FileName);
            // Once the stored file is deleted, the same download answers with an alert page and no
            // Content-Disposition.
            System.IO.File.Delete(HttpUtility.UrlDecode(Listed(p, "O'Brien & 合同.doc").Groups[2].Value));
            file = p.Post("__EVENTTARGET", "upload", "__EVENTARGUMENT", argument);
            Assert.Contains("alert(\"此文件不存在，请与管理员联系\")", file.Html);
            Assert.Null(file.Response.Content.Headers.ContentDisposition);
        }

        [Fact]
        public void MustUploadReadOnlyAndMaxAttCountRules()
        {
            WebPage p = _host.Get("Upload.aspx?must=1");
            // must=1 adds a validator, and the separate validateBtn post triggers it.
            Assert.Contains("请上传附件", p.Post("validateBtn", "提交").Text("summary"));
            p = Upload(p, "附件.doc", new byte[] { 3 });
            Assert.DoesNotContain("请上传附件", p.Post("validateBtn", "提交").Text("summary"));
            p = p.Post("upload", AttIds(p)[0], "upload$upload_innerBtnRemove", "移除附件");
            Assert.Contains("请上传附件", p.Post("validateBtn", "提交").Text("summary"));

            // The response of a page holding one upload is posted back under readonly=1, so its
            // view state carries the attachment into read-only rendering without file input,
            // remove button or checkboxes.
            p = new WebPage(_host, "Upload.aspx?readonly=1", Upload(_host.Get("Upload.aspx"), "只读.doc", new byte[] { 4 }).Response).Post();
            Assert.Contains("class='uploadReadonlyLink'", p.Html);
            Assert.DoesNotContain("type=\"file\"", p.Html);
            Assert.DoesNotContain("移除附件", p.Html);
            Assert.Empty(AttIds(p));

            // With maxatt=1, one upload hides the file input and upload button while remove stays;
            // with maxatt=2 one upload still leaves room.
            p = Upload(_host.Get("Upload.aspx?maxatt=1"), "附件.doc", new byte[] { 5 });
            Assert.DoesNotContain("type=\"file\"", p.Html);
            Assert.DoesNotContain("value=\"上传\"", p.Html);
            Assert.Contains("value=\"移除附件\"", p.Html);
            Assert.Contains("type=\"file\"", Upload(_host.Get("Upload.aspx?maxatt=2"), "附件.doc", new byte[] { 5 }).Html);
        }
    }
}
