/*
 * Gives the designer fixed HTML that mimics the upload control: a file box, an upload button and a
 * sample attachment link.
 */
using System;
using System.Web.UI.Design;

namespace Framework.workflow.UI
{
	public class MyFileUploadDesigner:ControlDesigner
	{
		public override String GetDesignTimeHtml()
		{
			string content="<Input type=file >&nbsp;<INPUT TYPE=BUTTON VALUE='上传' ><br><U>附件.doc(28K)</U>";
			return content;

		}
	}
}
