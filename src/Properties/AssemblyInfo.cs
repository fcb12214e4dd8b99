using System.Reflection;
using System.Web.UI;

[assembly: AssemblyTitle("Framework.workflow.UI")]
[assembly: AssemblyDescription("工作流页面控件")]
[assembly: AssemblyVersion("1.0.0.0")]

[assembly: WebResource("Framework.workflow.UI.CSS.workflowUI.css", "text/css")]
[assembly: WebResource("Framework.workflow.UI.Script.PickerScript.js", "text/javascript")]
[assembly: WebResource("Framework.workflow.UI.XSLT.New_Depart_UserTree.xsl", "text/xml")]
[assembly: WebResource("Framework.workflow.UI.XSLT.New_DepartTree.xsl", "text/xml")]
[assembly: WebResource("Framework.workflow.UI.XSLT.New_Depart.xsl", "text/xml")]
[assembly: WebResource("Framework.workflow.UI.Module.usermodel.txt", "text/plain")]
[assembly: WebResource("Framework.workflow.UI.Script.FileUpload_Script.js", "text/javascript")]
