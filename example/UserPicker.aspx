<%@ Page Language="C#" EnableEventValidation="false" %>
<script runat="server">
    protected void ok_Click(object sender, EventArgs e)
    {
        selected.Text = "";
        foreach (ListItem item in userPicker.SelectedUsers)
            selected.Text += item.Text + "|" + item.Value + ";";
    }
</script>
<html>
<head runat="server"><title>选人</title></head>
<body>
<form id="form1" runat="server">
    <wf:WFUserPicker ID="userPicker" runat="server" MaxSelectedCount="3" NASB_Enabled="true" />
    <asp:Button ID="ok" runat="server" Text="确定" OnClick="ok_Click" />
    <asp:Label ID="selected" runat="server" />
</form>
</body>
</html>
