<%@ Page Language="C#" %>
<script runat="server">
    // 规则由查询参数设定：ext（允许的格式）、size（KB）、must、readonly、maxatt
    protected void Page_PreInit(object sender, EventArgs e)
    {
        if (null != Request.QueryString["size"])
            upload.MaxUploadSize = Convert.ToDouble(Request.QueryString["size"]);
        upload.ReadOnly = "1" == Request.QueryString["readonly"];
    }

    // 保存在视图状态中的规则只在首次加载时设定
    protected void Page_Load(object sender, EventArgs e)
    {
        if (IsPostBack)
            return;
        if (null != Request.QueryString["ext"])
            upload.ValidExt = (WFUpLoadC.validExtList)Enum.Parse(typeof(WFUpLoadC.validExtList), Request.QueryString["ext"]);
        if (null != Request.QueryString["maxatt"])
            upload.MaxAttCount = Convert.ToInt32(Request.QueryString["maxatt"]);
        upload.MustUpload = "1" == Request.QueryString["must"];
    }

    protected void upload_Uploaded(object sender, WFUpLoadC.UploadedArgs e)
    {
        eventLog.Text = "上传：" + HttpUtility.HtmlEncode(e.OriginalfileName) + "," + e.FileSize;
    }

    protected void upload_RemoveFile(object sender, WFUpLoadC.RemoveFileArgs e)
    {
        eventLog.Text = "移除：" + e.ID;
    }
</script>
<html>
<head runat="server"><title>附件</title></head>
<body>
<form id="form1" runat="server">
    <wf:WFUpLoadC ID="upload" runat="server" ErrorMessage="请上传附件" OnUploaded="upload_Uploaded" OnRemoveFile="upload_RemoveFile" />
    <asp:Label ID="eventLog" runat="server" />
    <asp:ValidationSummary ID="summary" runat="server" />
    <asp:Button ID="validateBtn" runat="server" Text="提交" />
</form>
</body>
</html>
