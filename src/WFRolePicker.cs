/*
 * Declares a role-picking composite control that is kept out of the designer toolbox and takes
 * part in ASP.NET post-data handling through IPostBackDataHandler.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing.Drawing2D;
using System.Security.Cryptography;
using System.ComponentModel;
using System.Web;

namespace Framework.workflow.UI
{
    /// <summary>
    /// 角色选取
    /// </summary>
    [ToolboxItem(false)]
    public class WFRolePicker : System.Web.UI.WebControls.CompositeControl, System.Web.UI.IPostBackDataHandler
    {
        #region IPostBackDataHandler 成员

        public bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void RaisePostDataChangedEvent()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
