<%@ Page Language="C#" EnableEventValidation="false" %>
<script runat="server">
    protected void ok_Click(object sender, EventArgs e)
    {
        selected.Text = "";
        foreach (ListItem item in departPicker.SelectedValues)
            selected.Text += item.Text + "|" + item.Value + ";";
    }
</script>
<html>
<head runat="server"><title>选部门</title></head>
<body>
<form id="form1" runat="server">
    <wf:WFDepartmentPicker ID="departPicker" runat="server" MaxSelectedCount="2" FilterID="D04" />
    <asp:Button ID="ok" runat="server" Text="确定" OnClick="ok_Click" />
    <asp:Label ID="selected" runat="server" />
</form>
</body>
</html>
