/*
 * Drives the workflow header control on Default.aspx through the shared host fixture. It checks
 * what the control renders from engine data in start, handling and finished views, the dialog
 * scripts its handle and redirect buttons emit, and the events each button raises. It also checks
 * the comment-history grid below the header. Each test builds its own process instance with
 * DisposeTests.StartLeave or Start, advances it with DisposeTests.Finish, and reads pages keyed by
 * that instance. Work item serial numbers take the form "<pid>_<step>", so the first task of a new
 * instance is pid + "_1".
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Framework.workflow.UI.Tests
{
    /// <summary>
    /// 流程头 WFInfomationC（Default.aspx）
    /// </summary>
    [Collection("host")]
    public class InfomationTests
    {
        /// <summary>
        /// The fixture is shared by every class in the "host" collection, so the engine also holds
        /// instances created by other tests; each test uses only ids it created itself.
        /// </summary>
        private readonly HostFixture _host;

        public InfomationTests(HostFixture host)
        {
            _host = host;
        }

        [Fact]
        public void StartPageShowsHeaderFromEngineData()
        {
            // fn carries the process name with an escaped backslash (%5C) and user selects the
            // acting login; with no sn or pid the control renders a start page.
            WebPage p = _host.Get("Default.aspx?fn=WFDemo%5CLeave&user=wangwu");
            Assert.Equal("王五", p.Text("wfInfo_requestUser"));
            Assert.Equal("请假申请", p.Text("wfInfo_processName"));
            Assert.Equal("开始", p.Text("wfInfo_activityName"));
            // The request date comes from the server clock at render time, so it is only checked
            // against a two-minute window around now.
            Assert.InRange(DateTime.Parse(p.Text("wfInfo_requestDate")), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            Assert.NotNull(p.AttrOf("wfInfo_txtFolio", "name"));
            Assert.Contains("<label for=\"wfInfo_cbAutoFolio\">自动生成</label>", p.Html);
            // ids and texts are paired by index: the button at ids[i] must show texts[i] as its
            // value and carry the shared class.
            string[] ids = { "wfVBtn", "wfSDBtn", "wfDDBtn", "wfDBtn", "wfRBtn", "wfEBtn", "wfPBtn" };
            string[] texts = { "查看流程图", "保存草稿", "删除草稿", "办理", "转交", "退出", "打印" };
            for (int i = 0; i < ids.Length; i++)
            {
                Assert.Equal(texts[i], p.AttrOf("wfInfo_" + ids[i], "value"));
                Assert.Equal("WFControlButton", p.AttrOf("wfInfo_" + ids[i], "class"));
            }
            // The stylesheet link is HTML-encoded in the page, so &amp; is turned back into &
            // before the request; fetching it checks that the embedded resource is served as
            // text/css and defines the header class.
            string css = System.Text.RegularExpressions.Regex.Match(p.Html, "href=(/WebResource.axd\\S*)").Groups[1].Value.Replace("&amp;", "&");
            WebPage sheet = _host.Get(css);
            Assert.Equal("text/css", sheet.Response.Content.Headers.ContentType.MediaType);
            Assert.Contains(".WFInfoUI_CC", sheet.Html);
        }

        [Fact]
        public void UnknownProcessEndsInNotRegisteredError()
        {
            WebPage p = _host.Get("Default.aspx?fn=WFDemo%5CNone&user=wangwu");
            // An unregistered process surfaces as an unhandled server error (500) whose body
            // carries the engine's message.
            Assert.Equal(500, (int)p.Response.StatusCode);
            Assert.Contains("流程没有注册信息", p.Html);
        }
    
        [Fact]
        public void HandlingViewShowsWorkItem()
        {
            int pid = DisposeTests.StartLeave(_host, "事假");
            // Opening the first work item as its handler still shows the starter as the requesting
            // user and the folio entered at start.
            WebPage p = _host.Get("Default.aspx?sn=" + pid + "_1&user=lisi");
            Assert.Equal("张三", p.Text("wfInfo_requestUser"));
            Assert.Equal("请假申请", p.Text("wfInfo_processName"));
            Assert.Equal("事假", p.AttrOf("wfInfo_txtFolio", "value"));
            Assert.Equal("部门审批", p.Text("wfInfo_activityName"));
        }

        [Fact]
        public void FinishedViewShowsEndAndUnknownOneIsRefused()
        {
            int pid = DisposeTests.StartLeave(_host, "finished");
            // Finishing the only task with the return action ends the process, so the view by pid
            // shows the end activity.
            DisposeTests.Finish(_host, pid + "_1", "lisi", "退回", "不准");
            WebPage p = _host.Get("Default.aspx?pid=" + pid + "&fn=WFDemo%5CLeave&user=zhangsan");
            Assert.Equal("结束", p.Text("wfInfo_activityName"));
            Assert.Equal("finished", p.AttrOf("wfInfo_txtFolio", "value"));
            // The same pid opened by the former handler instead of the starter has no matching
            // process record and fails with a 500.
            p = _host.Get("Default.aspx?pid=" + pid + "&fn=WFDemo%5CLeave&user=lisi");
            Assert.Equal(500, (int)p.Response.StatusCode);
            Assert.Contains("没有相应的流程信息", p.Html);
        }

        [Fact]
        public void DisposeOpensDialogAndItsAnswerRaisesDisposedEvent()
        {
            WebPage p = _host.Get("Default.aspx?fn=WFDemo%5CLeave&user=zhangsan");
            // Clicking handle with a folio does not raise the event yet; it writes a script that
            // opens Dispose.aspx as a modal dialog.
            p = p.Post("wfInfo$wfDBtn", "办理", "wfInfo$txtFolio", "病假");
            // The folio is percent-encoded in the dialog URL, the backslash is doubled for the
            // JavaScript string, and the button's name is passed as the postback target for the
            // dialog's answer.
            Assert.Contains("GoPageByWindowModel('Dispose.aspx?fn=WFDemo\\\\Leave&act=s&folio=%e7%97%85%e5%81%87&user=zhangsan','wfInfo','wfInfo',false,'dialogHeight:460px;dialogWidth:630px;status:no;resizable:yes;scroll:yes;','wfInfo$wfDBtn','Days%3a3%3bType%3a%e5%b9%b4%e5%81%87')", p.Html);
            WebPage quoted = new WebPage(_host, "Default.aspx?fn=WFDemo%5CLeave%27&user=zhangsan", p.Response).Post("wfInfo$wfDBtn", "办理", "wfInfo$txtFolio", "病假");
            Assert.Contains("GoPageByWindowModel('Dispose.aspx?fn=WFDemo\\\\Leave\\u0027&act=s&", quoted.Html);
            // Simulates the dialog's answer: a postback to the control with "key:value;" pairs in
            // the hidden field. Only the first colon of each pair splits key from value, so
            // "Comment:准假:三天" is logged as "Comment=准假:三天", and "U03,U04," keeps its commas.
            p = p.Post("wfInfo", "wfInfo$wfDBtn", "wfInfo$valueHidden", "ProInstId:7;Comment:准假:三天;Action:同意;Approvers:U03,U04,;");
            Assert.Equal("办理：ProInstId=7;Comment=准假:三天;Action=同意;Approvers=U03,U04,;", p.Text("eventLog"));
        }

        [Fact]
        public void RedirectOpensDialogAndItsAnswerRaisesRedirectedEvent()
        {
            int pid = DisposeTests.StartLeave(_host, "redirect");
            WebPage p = _host.Get("Default.aspx?sn=" + pid + "_1&user=lisi");
            p = p.Post("wfInfo$wfRBtn", "转交");
            // The redirect dialog gets act=d and the current sn, and the department id D01 is its
            // last argument.
            Assert.Contains("GoPageByWindowModel('Redirect.aspx?sn=" + pid + "_1&act=d&user=lisi','wfInfo','wfInfo',false,'dialogHeight:460px;dialogWidth:630px;status:no;resizable:yes;scroll:yes;','wfInfo$wfRBtn','D01')", p.Html);
            WebPage quoted = new WebPage(_host, "Default.aspx?sn=" + pid + "_1%27&user=lisi", p.Response).Post("wfInfo$wfRBtn", "转交");
            Assert.Contains("GoPageByWindowModel('Redirect.aspx?sn=" + pid + "_1\\u0027&act=d&user=lisi'", quoted.Html);
            // The hidden field answer is the chosen user id, reported as UserId in the event log.
            p = p.Post("wfInfo", "wfInfo$wfRBtn", "wfInfo$valueHidden", "U04");
            Assert.Equal("转交：UserId=U04", p.Text("eventLog"));
        }

        [Fact]
        public void ButtonsRaiseTheirEventsAndStartPageNeedsFolio()
        {
            WebPage start = _host.Get("Default.aspx?fn=WFDemo%5CLeave&user=zhangsan");
            // Without a folio, save draft still raises its event, but validation then puts the
            // missing-title message in the summary.
            WebPage p = start.Post("wfInfo$wfSDBtn", "保存草稿");
            Assert.Equal("保存草稿", p.Text("eventLog"));
            Assert.Contains("请填入流程标题", p.Text("summary"));
            Assert.Equal("删除草稿", start.Post("wfInfo$wfDDBtn", "删除草稿", "wfInfo$txtFolio", "x").Text("eventLog"));
            Assert.Equal("打印", start.Post("wfInfo$wfPBtn", "打印", "wfInfo$txtFolio", "x").Text("eventLog"));
            // Exit raises its event and also writes a script that closes the window.
            p = start.Post("wfInfo$wfEBtn", "退出");
            Assert.Equal("退出", p.Text("eventLog"));
            Assert.Contains("<script>javascript:window.close();</script>", p.Html);
            Assert.DoesNotContain("请填入流程标题", start.Post("wfInfo$wfSDBtn", "保存草稿", "wfInfo$txtFolio", "x").Text("summary"));

            // Ticking auto-generate posts back through __EVENTTARGET; the event reports True and
            // the folio box becomes disabled.
            p = start.Post("__EVENTTARGET", "wfInfo$cbAutoFolio", "wfInfo$cbAutoFolio", "on");
            Assert.Equal("自动生成：True", p.Text("eventLog"));
            Assert.Equal("disabled", p.AttrOf("wfInfo_txtFolio", "disabled"));
        }

        [Fact]
        public void CommentHistoryShowsFinishedStepsWithTimesAndPages()
        {
            // Three steps are finished (approve, return, approve again), which leaves a fourth
            // task open for the viewer check at the end.
            int pid = DisposeTests.StartLeave(_host, "history");
            DisposeTests.Finish(_host, pid + "_1", "lisi", "同意", "同意休假");
            DisposeTests.Finish(_host, pid + "_2", "zhaoliu", "退回", "材料不全");
            DisposeTests.Finish(_host, pid + "_3", "lisi", "同意", "已补材料");
            WebPage p = _host.Get("Default.aspx?pid=" + pid + "&user=zhangsan");
            // Rows returns the grid as string arrays with the header row first.
            var rows = p.Rows("wfComment_commentGV");
            Assert.Equal(new[] { "处理环节", "处理人", "开始时间", "结束时间", "处理时间", "超时状况", "处理意见" }, rows[0]);
            Assert.Equal(new[] { "部门审批", "李四" }, rows[1].Take(2));
            // Columns 5 and 6 are overtime status and comment; the first step reports no
            // configured limit, while the second has one and was finished within it.
            Assert.Equal(new[] { "未配置", "同意休假" }, rows[1].Skip(5));
            Assert.Equal(new[] { "人事备案", "赵六" }, rows[2].Take(2));
            Assert.Equal(new[] { "未超时", "材料不全" }, rows[2].Skip(5));
            // The second step's start time must fall between a minute ago and its own end time.
            Assert.InRange(DateTime.Parse(rows[2][2]), DateTime.Now.AddMinutes(-1), DateTime.Parse(rows[2][3]));

            // Page 1 holds the first two finished steps, so the third one is reached by posting
            // the grid's Page$2 event.
            p = p.Post("__EVENTTARGET", "wfComment$commentGV", "__EVENTARGUMENT", "Page$2");
            rows = p.Rows("wfComment_commentGV");
            Assert.Equal("已补材料", rows[1][6]);
            // The same history row is shown when the open fourth task is viewed by its handler, so
            // the grid depends on the instance and not on the viewer or the entry URL.
            Assert.Equal(rows[1], _host.Get("Default.aspx?sn=" + pid + "_4&user=zhaoliu").Post("__EVENTTARGET", "wfComment$commentGV", "__EVENTARGUMENT", "Page$2").Rows("wfComment_commentGV")[1]);
        }

        [Fact]
        public void CommentHistoryShowsOvertimeAsDaysHoursMinutesSeconds()
        {
            // The expense process is started so that its first step has a time limit; the sleep of
            // 2.6 s before finishing pushes the step past it.
            int pid = DisposeTests.Start(_host, "WFDemo%5CExpense", "overtime");
            System.Threading.Thread.Sleep(2600);
            DisposeTests.Finish(_host, pid + "_1", "lisi", "同意", "迟了");
            string[] row = _host.Get("Default.aspx?pid=" + pid + "&user=zhangsan").Rows("wfComment_commentGV")[1];
            // Both durations are under a minute, so only seconds are printed; rounding allows
            // handling time of 2 or 3 and overtime of 1 or 2.
            Assert.Matches("^[23]秒$", row[4]);
            Assert.Matches("^超时[12]秒$", row[5]);
        }
    }
}
