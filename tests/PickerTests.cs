/*
 * Covers the redirect dialog on Redirect.aspx, the user picker on UserPicker.aspx, the department
 * picker on Depart.aspx and the picker web service they read from, all through the shared host.
 * Redirect tests start their own leave process, then check that handing the first task to one
 * chosen user moves it and that choosing more is refused. Picker tests post the "name|id;" list
 * the client script would fill into the hidden field, then read back the echoed selection, the
 * select options and the limit messages. Service tests query the asmx endpoints directly and pull
 * ids out of the returned XML.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Framework.workflow.UI.Tests
{
    /// <summary>
    /// 转交 WFRedirectC（Redirect.aspx）、选人 WFUserPicker（UserPicker.aspx）与选人服务替身
    /// </summary>
    [Collection("host")]
    public class PickerTests
    {
        private readonly HostFixture _host;

        public PickerTests(HostFixture host)
        {
            _host = host;
        }

        [Fact]
        public void RedirectMakesChosenUserTheDestination()
        {
            int pid = DisposeTests.StartLeave(_host, "转交");
            // eventArgument passes the department id D01 that the header hands to the dialog, and
            // DisposeTests.Dialog appends the dialog's extra query parameters.
            WebPage p = _host.Get("Redirect.aspx?sn=" + pid + "_1&act=d&user=lisi&eventArgument=D01" + DisposeTests.Dialog);
            Assert.Equal("张三", p.Text("wfRedirect_requestUser"));
            Assert.Equal("请假申请", p.Text("wfRedirect_processName"));
            Assert.Equal("部门审批", p.Text("wfRedirect_activityName"));
            Assert.NotEmpty(p.Text("wfRedirect_requestDate"));
            // The tree rooted at D01 shows users through title attributes and includes the finance
            // department.
            Assert.Contains("title=\"周八\"", p.Html);
            Assert.Contains("财务部", p.Html);
            // selected_postback holds "name|id" pairs joined by ';'; a single pair is within the
            // redirect's limit.
            p = p.Post("wfRedirect$redirectUser$selected_postback", "赵六|U04", "wfRedirect$redirectBtn", "转交");
            // The answer is a script returning U04 to the header control named in the first two
            // arguments.
            Assert.Contains("redirectReturnMsg('wfInfo','wfInfo','false','U04','')", p.Html);
            // After the redirect the chosen user opens the task at the same step, and the former
            // handler gets a 500.
            Assert.Equal("部门审批", _host.Get("Default.aspx?sn=" + pid + "_1&user=zhaoliu").Text("wfInfo_activityName"));
            Assert.Equal(500, (int)_host.Get("Default.aspx?sn=" + pid + "_1&user=lisi").Response.StatusCode);
        }

        [Fact]
        public void RedirectRefusesMoreThanOneUserAndCancelCloses()
        {
            int pid = DisposeTests.StartLeave(_host, "转交2");
            WebPage page = _host.Get("Redirect.aspx?sn=" + pid + "_1&act=d&user=lisi&eventArgument=D01" + DisposeTests.Dialog);
            // Two pairs exceed the limit of one, so the post fails with a 500 and the task stays
            // with its handler.
            WebPage p = page.Post("wfRedirect$redirectUser$selected_postback", "赵六|U04;王五|U03", "wfRedirect$redirectBtn", "转交");
            Assert.Equal(500, (int)p.Response.StatusCode);
            Assert.Contains("已选用户数超出限制", p.Html);
            Assert.Equal("部门审批", _host.Get("Default.aspx?sn=" + pid + "_1&user=lisi").Text("wfInfo_activityName"));
            // page is the untouched first response, so cancel is posted from a form without the
            // rejected selection.
            p = page.Post("wfRedirect$cancelBtn", "取消");
            Assert.Equal("取消", p.Text("eventLog"));
            Assert.Contains("<script>javascript:window.close();</script>", p.Html);
        }

        [Fact]
        public void PickerRendersTreeAndPostsBackChosenUsers()
        {
            WebPage p = _host.Get("UserPicker.aspx");
            // Two trees are rendered: one with departments and users, and one with departments
            // only, which has no title attributes. The limit of 3 is written into the script as a
            // string.
            Assert.Matches("<div id=\"userPicker_NULL\" class=\"pickerTree\">.*集团总部.*财务部.*title=\"李四\".*人事部.*招聘组.*title=\"周八\"", p.Html);
            Assert.Matches("<div id=\"userPicker_ADLL\" class=\"pickerTree\">.*dpid=\"D04\"", p.Html);
            // [^$]* matches any run without a dollar sign, so no title may follow the
            // department-only tree's opening tag before the next '$'.
            Assert.DoesNotMatch("<div id=\"userPicker_ADLL\"[^$]*title=", p.Html);
            Assert.Contains("function getMaxSelectedCount(){ return '3'}", p.Html);
            Assert.Contains("function getMaxErrorMsg(){return '只能选择3个用户'}", p.Html);
            int pid = DisposeTests.StartLeave(_host, "选人");
            // Without eventArgument the redirect tree leaves out the finance department that
            // appears when D01 is passed.
            Assert.DoesNotContain("财务部", _host.Get("Redirect.aspx?sn=" + pid + "_1&act=d&user=lisi" + DisposeTests.Dialog).Html);
            p = p.Post("userPicker$selected_postback", "李四|U02;周八|U06", "ok", "确定");
            // The echoed selection ends with ';' even when the posted list does not.
            Assert.Equal("李四|U02;周八|U06;", p.Text("selected"));
            Assert.Matches("<div id=\"userPicker_NULL\" class=\"pickerTree\">.*集团总部.*财务部", p.Html);
            Assert.Equal(new[] { "U02", "U06" }, p.Options("userPicker_selectedNRUser").Select(o => o.Item2));
            // A later post replaces the selection instead of adding to it.
            Assert.Equal("王五|U03;", p.Post("userPicker$selected_postback", "王五|U03", "ok", "确定").Text("selected"));
            // Four users exceed the limit of 3 and fail with a 500.
            p = p.Post("userPicker$selected_postback", "李四|U02;周八|U06;王五|U03;赵六|U04", "ok", "确定");
            Assert.Equal(500, (int)p.Response.StatusCode);
            Assert.Contains("已选用户数超出限制", p.Html);
        }

        [Fact]
        public void ServiceAnswersDepartmentsUsersSearchesAndNames()
        {
            string svc = "WebService/PickerService.asmx/";
            WebPage p = _host.Get(svc + "GetDepartInfo?dpid=D03");
            Assert.Matches("<departs>\\s*<folder id=\"D03\" name=\"人事部\">.*<folder id=\"D04\"", p.Html.Replace("\n", ""));
            Assert.DoesNotContain("D02", p.Html);
            // isChild=false returns only D03's own users of the listed types; isChild=true adds
            // child departments, giving three ids once type 3 is included.
            Assert.Equal(new[] { "U04" }, UserIds(_host.Get(svc + "GetUsers?dpid=D03&isChild=false&userTypes=1,2")));
            Assert.Equal(new[] { "U04", "U05", "U06" }, UserIds(_host.Get(svc + "GetUsers?dpid=D03&isChild=true&userTypes=1,2,3")));
            // Empty parameters set no filter, so only portal and type narrow this search.
            Assert.Equal(new[] { "U01", "U04", "U06" }, UserIds(_host.Get(svc + "GetUserByParams?cname=&code=&portal=zh&depart=&userTypes=1")));
            Assert.Equal(new[] { "U05" }, UserIds(_host.Get(svc + "GetUserByParams?cname=%E5%AD%99&code=&portal=&depart=%E4%BA%BA%E4%BA%8B&userTypes=1,2,3")));
            // Names are comma-separated, and ids come back in the order the names were given.
            Assert.Equal(new[] { "U02", "U06" }, UserIds(_host.Get(svc + "ConvertToUserId?names=%E6%9D%8E%E5%9B%9B,%E5%91%A8%E5%85%AB")));
        }

        [Fact]
        public void TemplateDownloadServesUserModel()
        {
            WebPage p = _host.Get("UserPicker.aspx");
            // The template URL is read from the script and must be raw, not HTML-encoded, because
            // the script uses it as written.
            string url = Regex.Match(p.Html, "function getUserTxtModel\\(\\)\\{return '([^']*)'").Groups[1].Value;
            Assert.DoesNotContain("&amp;", url);
            Assert.Equal("中文名1,中文名2,中文名3,中文名4", _host.Get(url).Html);
        }

        [Fact]
        public void DepartmentPickerRendersTreeAndArray()
        {
            WebPage p = _host.Get("Depart.aspx");
            // The department array lists the four departments as id/name pairs in id order.
            Assert.Contains("departpicker.departArray = new Array(['D01','集团总部'],['D02','财务部'],['D03','人事部'],['D04','招聘组']);", p.Html);
            Assert.Matches("<div id=\"departPicker_DP\" class=\"pickerTree\">.*dpid=\"D01\".*>集团总部<.*dpid=\"D03\".*>人事部<.*dpid=\"D04\"", p.Html);
            Assert.Contains("function getFilterId(){return 'D04'}", p.Html);
            Assert.Contains("function getMaxErrorMsg(){return '只能选择2个部门'}", p.Html);
        }

        [Fact]
        public void DepartmentPickerPostsBackChosenDepartmentsWithinLimit()
        {
            WebPage p = _host.Get("Depart.aspx");
            // Two departments fit the limit of 2; they are echoed with a trailing ';' and also
            // listed as options.
            WebPage chosen = p.Post("departPicker$selectedHidden", "财务部|D02;人事部|D03", "ok", "确定");
            Assert.Equal("财务部|D02;人事部|D03;", chosen.Text("selected"));
            Assert.Equal(new[] { "D02", "D03" }, chosen.Options("departPicker_selectedWFDP").Select(o => o.Item2));
            Assert.Equal("集团总部|D01;", chosen.Post("departPicker$selectedHidden", "集团总部|D01", "ok", "确定").Text("selected"));
            // Three departments exceed the limit and fail with a 500.
            p = p.Post("departPicker$selectedHidden", "财务部|D02;人事部|D03;集团总部|D01", "ok", "确定");
            Assert.Equal(500, (int)p.Response.StatusCode);
            Assert.Contains("已选部门数超出限制", p.Html);
        }

        private static string[] UserIds(WebPage p)
        {
            // Collects each user element's id attribute in document order.
            return Regex.Matches(p.Html, "<user id=\"(\\w+)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }
    }
}
