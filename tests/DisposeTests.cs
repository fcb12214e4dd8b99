/*
 * Drives Dispose.aspx over HTTP against the one host shared by the "host" collection, posting
 * forms back as a browser would and reading results from the returned HTML. A start or handle ends
 * with the page emitting a disposeReturnMsg call whose fourth argument lists the instance ID,
 * comment, action and approvers, and the tests parse or match that text. Later effects are checked
 * through fresh GETs as other users. The host is not reset between tests, so each test starts its
 * own instance.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Framework.workflow.UI.Tests
{
    /// <summary>
    /// 审批 WFDisposeC、附加参数 WFSubParamC 与常用意见（Dispose.aspx）
    /// </summary>
    [Collection("host")]
    public class DisposeTests
    {
        /// <summary>
        /// Gives the dialog control ID, the picker's unique ID and AutoPostBack=false; these return
        /// as the first three disposeReturnMsg arguments, 'wfInfo','wfInfo','false', and a request
        /// without this suffix gets three empty strings.
        /// </summary>
        internal const string Dialog = "&_DialogControlID_=wfInfo&commPickerUniqueID=wfInfo&AutoPostBack=false";
        private readonly HostFixture _host;

        public DisposeTests(HostFixture host)
        {
            _host = host;
        }

        /// <summary>
        /// 由 zhangsan 发起一个请假流程，返回流程实例ID
        /// </summary>
        internal static int StartLeave(HostFixture host, string folio)
        {
            // %5C is an encoded backslash, so the full name sent is WFDemo\Leave.
            return Start(host, "WFDemo%5CLeave", folio);
        }

        /// <summary>
        /// 由 zhangsan 发起流程 fn，返回流程实例ID
        /// </summary>
        internal static int Start(HostFixture host, string fn, string folio)
        {
            WebPage p = host.Get("Dispose.aspx?act=s&fn=" + fn + "&folio=" + folio + "&user=zhangsan&eventArgument=Days:3" + Dialog);
            p = p.Post("wfDispose$approvedBtn", "提交");
            // If the start failed and the pattern does not match, the group is empty and int.Parse
            // throws, failing the calling test here.
            return int.Parse(Regex.Match(p.Html, "disposeReturnMsg\\('wfInfo','wfInfo','false','ProInstId:(\\d+);").Groups[1].Value);
        }

        /// <summary>
        /// 以 user 办理工作项 sn
        /// </summary>
        internal static WebPage Finish(HostFixture host, string sn, string user, string action, string comment)
        {
            // eventArgument is left empty, so the query reads eventArgument=&_DialogControlID_=...
            WebPage p = host.Get("Dispose.aspx?act=d&sn=" + sn + "&user=" + user + "&eventArgument=" + Dialog);
            return p.Post("wfDispose$approvedBtn", "提交", "wfDispose$actionlbx", action, "wfDispose$commentTxt", comment);
        }

        [Fact]
        public void StartProcessWithFolioAndParams()
        {
            WebPage p = _host.Get("Dispose.aspx?act=s&fn=WFDemo%5CLeave&folio=" + "年假" + "&user=zhangsan&eventArgument=Days:3" + Dialog);
            // Posting the left list box as __EVENTTARGET with U02 selected imitates the browser's
            // auto-postback, moving U02 into the chosen list; it is reported as "U02," with a
            // trailing comma.
            p = p.Post("__EVENTTARGET", "wfDispose$approvers$leftListBox", "wfDispose$approvers$leftListBox", "U02");
            p = p.Post("wfDispose$approvedBtn", "提交", "wfDispose$commentTxt", "请批准");
            // Action is empty because starting picks no action.
            Match m = Regex.Match(p.Html, "disposeReturnMsg\\('wfInfo','wfInfo','false','ProInstId:(\\d+);Comment:请批准;Action:;Approvers:U02,;',''\\)");
            Assert.True(m.Success, p.Html);
            // Serial numbers are the instance ID, an underscore and the item's position from 1, so
            // pid_1 is the first work item.
            WebPage head = _host.Get("Default.aspx?sn=" + m.Groups[1].Value + "_1&user=lisi");
            Assert.Contains("value=\"年假\"", head.Html);
        }

        [Fact]
        public void StartWithoutFolioIsRefused()
        {
            WebPage p = _host.Get("Dispose.aspx?act=s&fn=WFDemo%5CLeave&user=zhangsan" + Dialog).Post("wfDispose$approvedBtn", "提交");
            Assert.Equal(500, (int)p.Response.StatusCode);
            Assert.Contains("没有流程标题", p.Html);
        }

        [Fact]
        public void HandleWorkItemFinishesItWithActionCommentAndApprovers()
        {
            int pid = StartLeave(_host, "handle");
            WebPage p = _host.Get("Dispose.aspx?act=d&sn=" + pid + "_1&user=lisi&eventArgument=" + Dialog);
            // Item1 of each option is its display text.
            Assert.Equal(new[] { "同意", "退回" }, p.Options("wfDispose_actionlbx").Select(o => o.Item1));
            p = p.Post("__EVENTTARGET", "wfDispose$approvers$leftListBox", "wfDispose$approvers$leftListBox", "U03");
            // One approver moves per postback, so the reported order follows the order chosen.
            p = p.Post("__EVENTTARGET", "wfDispose$approvers$leftListBox", "wfDispose$approvers$leftListBox", "U04");
            p = p.Post("wfDispose$approvedBtn", "提交", "wfDispose$actionlbx", "同意", "wfDispose$commentTxt", "准假");
            Assert.Contains("disposeReturnMsg('wfInfo','wfInfo','false','ProInstId:" + pid + ";Comment:准假;Action:同意;Approvers:U03,U04,;','')", p.Html);
            // The page's data field holds the list without the trailing comma the message has.
            Assert.Equal("Approvers=U03,U04", p.Text("dataFields"));
            // Agreeing creates the second item, pid_2, at the next activity for the next handler.
            Assert.Equal("人事备案", _host.Get("Default.aspx?sn=" + pid + "_2&user=zhaoliu").Text("wfInfo_activityName"));
        }

        [Fact]
        public void SubmitWithoutDialogParamsOrCommentAnswersDefaults()
        {
            // Without the dialog suffix the first three script arguments are empty.
            WebPage p = _host.Get("Dispose.aspx?act=s&fn=WFDemo%5CLeave&folio=默认&user=zhangsan&eventArgument=Days:3;").Post("wfDispose$approvedBtn", "提交");
            string pid = Regex.Match(p.Html, "disposeReturnMsg\\('','','','ProInstId:(\\d+);").Groups[1].Value;
            Assert.NotEqual("", pid);
            p = Finish(_host, pid + "_1", "lisi", "同意", "");
            // An empty comment is reported as the chosen action's name.
            Assert.Contains("ProInstId:" + pid + ";Comment:同意;Action:同意;", p.Html);
            // Rows keeps the header row, so [1] is the first finished step and [6] its seventh
            // cell.
            Assert.Equal("同意", _host.Get("Default.aspx?pid=" + pid + "&user=zhangsan").Rows("wfComment_commentGV")[1][6]);
        }

        [Fact]
        public void HandleWithoutActionIsRefusedAndNothingFinished()
        {
            int pid = StartLeave(_host, "noaction");
            WebPage p = _host.Get("Dispose.aspx?act=d&sn=" + pid + "_1&user=lisi&eventArgument=" + Dialog);
            p = p.Post("wfDispose$approvedBtn", "提交", "wfDispose$commentTxt", "准假");
            Assert.Contains("请选择操作", p.Text("wfDispose_ValidationSummary1"));
            Assert.DoesNotContain("disposeReturnMsg('", p.Html);
            // The item stays open for the same user at the first activity, so nothing moved on.
            Assert.Equal("部门审批", _host.Get("Default.aspx?sn=" + pid + "_1&user=lisi").Text("wfInfo_activityName"));
        }

        [Fact]
        public void SavedCommentsAreAddedChosenUpdatedAndDeletedPerUser()
        {
            // No folio is needed since nothing is submitted; the saveLbl postback stores the text
            // as a saved comment of this user.
            WebPage p = _host.Get("Dispose.aspx?act=s&fn=WFDemo%5CLeave&user=sunqi" + Dialog);
            p = p.Post("__EVENTTARGET", "wfDispose$saveLbl", "wfDispose$commentTxt", "情况属实，同意");
            var saved = p.Options("wfDispose_commentDDL");
            Assert.Equal(new[] { "--请选择常用意见--", "情况属实，同意" }, saved.Select(o => o.Item1));
            // Saved comments belong to one user, so another user's page does not list it.
            Assert.DoesNotContain("情况属实，同意", _host.Get("Dispose.aspx?act=s&fn=WFDemo%5CLeave&user=zhouba" + Dialog).Html);

            // Item2 is the option value; selecting the entry with the text box blank fills the box
            // with that comment.
            p = p.Post("__EVENTTARGET", "wfDispose$commentDDL", "wfDispose$commentTxt", "", "wfDispose$commentDDL", saved[1].Item2);
            Assert.Equal("情况属实，同意", p.Text("wfDispose_commentTxt"));

            // Saving while an entry is selected replaces it rather than adding one, and the fresh
            // page shows the change was stored.
            p = p.Post("__EVENTTARGET", "wfDispose$saveLbl", "wfDispose$commentTxt", "情况属实，准予");
            Assert.Equal(new[] { "--请选择常用意见--", "情况属实，准予" }, p.Options("wfDispose_commentDDL").Select(o => o.Item1));
            Assert.Equal(new[] { "--请选择常用意见--", "情况属实，准予" }, _host.Get("Dispose.aspx?act=s&fn=WFDemo%5CLeave&user=sunqi" + Dialog).Options("wfDispose_commentDDL").Select(o => o.Item1));

            // Form() resends the still-selected option, so this delete removes that entry, leaving
            // only the placeholder.
            p = p.Post("__EVENTTARGET", "wfDispose$delCommentLB");
            Assert.Equal(new[] { "--请选择常用意见--" }, p.Options("wfDispose_commentDDL").Select(o => o.Item1));
            Assert.Single(_host.Get("Dispose.aspx?act=s&fn=WFDemo%5CLeave&user=sunqi" + Dialog).Options("wfDispose_commentDDL"));
        }

        [Fact]
        public void SubParamItemsMoveBetweenLists()
        {
            WebPage p = _host.Get("Dispose.aspx?act=s&fn=WFDemo%5CLeave&user=zhangsan" + Dialog);
            p = p.Post("__EVENTTARGET", "wfDispose$approvers$leftListBox", "wfDispose$approvers$leftListBox", "U03");
            Assert.Equal(new[] { "U02", "U04" }, p.Options("wfDispose_approvers_leftListBox").Select(o => o.Item2));
            Assert.Equal(new[] { "U03" }, p.Options("wfDispose_approvers_rightListBox").Select(o => o.Item2));
            p = p.Post("__EVENTTARGET", "wfDispose$approvers$rightListBox", "wfDispose$approvers$rightListBox", "U03");
            // Moving U03 back appends it to the end of the left list, not to its old place.
            Assert.Equal(new[] { "U02", "U04", "U03" }, p.Options("wfDispose_approvers_leftListBox").Select(o => o.Item2));
            Assert.Empty(p.Options("wfDispose_approvers_rightListBox"));
        }
    }
}
