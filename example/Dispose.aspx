<%@ Page Language="C#" %>
<%@ Import Namespace="System.Configuration" %>
<%@ Import Namespace="Framework.workflow.WFK2BP.WFCore" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // 附加参数的待选审批人
            ListItemCollection items = wfDispose.ActionItems;
            WFSubParamC approvers = wfDispose.SubControls[0];
            approvers.LeftListBox.Items.Add(new ListItem("李四", "U02"));
            approvers.LeftListBox.Items.Add(new ListItem("王五", "U03"));
            approvers.LeftListBox.Items.Add(new ListItem("赵六", "U04"));
        }
    }

    // 显示当前流程的数据字段 Approvers，以便查看附加参数是否写入了流程
    protected void Page_PreRender(object sender, EventArgs e)
    {
        string sn = Request.QueryString["sn"];
        if (IsPostBack && !string.IsNullOrEmpty(sn))
        {
            CWFConnection conn = CWFConnection.Create(ConfigurationManager.AppSettings["__SystemID__"], ConfigurationManager.AppSettings["__SysAccount__"], ConfigurationManager.AppSettings["__SysPassword__"], Request.QueryString["user"]);
            dataFields.Text = "Approvers=" + conn.OpenProcessInstance(Convert.ToInt32(sn.Split('_')[0])).DataFields["Approvers"].Value;
        }
    }
</script>
<html>
<head runat="server"><title>办理</title></head>
<body>
<form id="form1" runat="server">
    <wf:WFDisposeC ID="wfDispose" runat="server">
        <SubControls>
            <wf:WFSubParamC runat="server" ID="approvers" FieldName="Approvers" FieldType="Process" Title="审批人" />
        </SubControls>
    </wf:WFDisposeC>
    <asp:Label ID="dataFields" runat="server" />
</form>
</body>
</html>
