<%@ Page Language="C#" EnableEventValidation="false" %>
<script runat="server">
    protected void wfRedirect_Cancel(object sender, EventArgs e)
    {
        eventLog.Text = "取消";
    }
</script>
<html>
<head runat="server"><title>转交</title></head>
<body>
<form id="form1" runat="server">
    <wf:WFRedirectC ID="wfRedirect" runat="server" DepartID="D03" OnCancel="wfRedirect_Cancel" />
    <asp:Label ID="eventLog" runat="server" />
</form>
</body>
</html>
