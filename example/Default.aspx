<%@ Page Language="C#" %>
<script runat="server">
    protected void Page_PreInit(object sender, EventArgs e)
    {
        wfInfo.CurrentLoginId = Request.QueryString["user"];
    }
</script>
<html>
<head runat="server"><title>流程</title></head>
<body>
<form id="form1" runat="server">
    <wf:WFInfomationC ID="wfInfo" runat="server" />
</form>
</body>
</html>
