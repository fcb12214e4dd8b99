using System;
using Xunit;

namespace Framework.workflow.UI.Tests
{
    /// <summary>
    /// 流程头 WFInfomationC（Default.aspx）
    /// </summary>
    [Collection("host")]
    public class InfomationTests
    {
        private readonly HostFixture _host;

        public InfomationTests(HostFixture host)
        {
            _host = host;
        }

        [Fact]
        public void StartPageShowsHeaderFromEngineData()
        {
            WebPage p = _host.Get("Default.aspx?fn=WFDemo%5CLeave&user=wangwu");
            Assert.Equal("王五", p.Text("wfInfo_requestUser"));
            Assert.Equal("请假申请", p.Text("wfInfo_processName"));
            Assert.Equal("开始", p.Text("wfInfo_activityName"));
            Assert.InRange(DateTime.Parse(p.Text("wfInfo_requestDate")), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            Assert.NotNull(p.AttrOf("wfInfo_txtFolio", "name"));
            Assert.Contains("<label for=\"wfInfo_cbAutoFolio\">自动生成</label>", p.Html);
            string[] ids = { "wfVBtn", "wfSDBtn", "wfDDBtn", "wfDBtn", "wfRBtn", "wfEBtn", "wfPBtn" };
            string[] texts = { "查看流程图", "保存草稿", "删除草稿", "办理", "转交", "退出", "打印" };
            for (int i = 0; i < ids.Length; i++)
            {
                Assert.Equal(texts[i], p.AttrOf("wfInfo_" + ids[i], "value"));
                Assert.Equal("WFControlButton", p.AttrOf("wfInfo_" + ids[i], "class"));
            }
            string css = System.Text.RegularExpressions.Regex.Match(p.Html, "href=(/WebResource.axd\\S*)").Groups[1].Value.Replace("&amp;", "&");
            WebPage sheet = _host.Get(css);
            Assert.Equal("text/css", sheet.Response.Content.Headers.ContentType.MediaType);
            Assert.Contains(".WFInfoUI_CC", sheet.Html);
        }

        [Fact]
        public void UnknownProcessEndsInNotRegisteredError()
        {
            WebPage p = _host.Get("Default.aspx?fn=WFDemo%5CNone&user=wangwu");
            Assert.Equal(500, (int)p.Response.StatusCode);
            Assert.Contains("流程没有注册信息", p.Html);
        }
    }
}
