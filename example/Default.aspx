<%@ Page Language="C#" %>
<script runat="server">
    protected void Page_PreInit(object sender, EventArgs e)
    {
        // 只有 fn 时为发起页；有 sn，或 pid 与 fn 时为处理/查看页
        wfInfo.IsStartPage = string.IsNullOrEmpty(Request.QueryString["sn"]) && string.IsNullOrEmpty(Request.QueryString["pid"]);
        wfInfo.CurrentLoginId = Request.QueryString["user"];
        wfComment.CurrentLoginId = Request.QueryString["user"];
        wfInfo.SaveDraftButtonEvent += delegate { Show("保存草稿"); };
        wfInfo.DelDraftButtonEvent += delegate { Show("删除草稿"); };
        wfInfo.PrintButtonEvent += delegate { Show("打印"); };
        wfInfo.ExitButtonEvent += delegate { Show("退出"); };
        wfInfo.CheckBoxChanged += delegate { Show("自动生成：" + wfInfo.CheckBoxAttribute.Checked); };
    }

    private void Show(string text)
    {
        eventLog.Text += text + "<br/>";
    }

    protected void wfInfo_Disposed(object sender, WFInfomationC.DisposeArgs e)
    {
        string subs = "";
        if (null != e.SubParams)
            foreach (DictionaryEntry d in e.SubParams)
                subs += d.Key + "=" + d.Value + ";";
        Show("办理：ProInstId=" + e.ProInstId + ";Comment=" + e.Comment + ";Action=" + e.Action + ";" + subs);
    }

    protected void wfInfo_Redirected(object sender, WFInfomationC.RedirectArgs e)
    {
        Show("转交：UserId=" + e.UserId);
    }
</script>
<html>
<head runat="server"><title>流程</title></head>
<body>
<form id="form1" runat="server">
    <wf:WFInfomationC ID="wfInfo" runat="server" GoDisposePage="Dispose.aspx" GoRedirectPage="Redirect.aspx" KeyParams="Days:3;Type:年假" DepartId="D01"
        OnDisposedWLButtonEvent="wfInfo_Disposed" OnRedirectedButtonEvent="wfInfo_Redirected" />
    <asp:ValidationSummary ID="summary" runat="server" />
    <asp:Label ID="eventLog" runat="server" />
    <wf:WFCommentC ID="wfComment" runat="server" PageSize="2" />
</form>
</body>
</html>
