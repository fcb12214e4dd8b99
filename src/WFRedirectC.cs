/*
 * Renders a hand-off form for a workflow work item, driven by query-string values. On the first
 * request OnPreRender opens the worklist item named by sn, as the user named by user, and fills
 * four labels with its originator, start date, process name and current activity. Below the labels
 * sits a user picker limited to one choice. CreateChildControls builds the labels, picker and two
 * buttons, SetProperties styles them, and Render lays them out by hand in a table. The transfer
 * button raises Redirect, then hands the item to the chosen user and, on success, emits script
 * that writes the user's value into the form of the window found through window.dialogArguments
 * and closes this window; the cancel button raises Cancel and closes the window.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing.Drawing2D;
using System.Security.Cryptography;
using System.ComponentModel;
using System.Web;
using System.Reflection;
using System.Reflection.Emit;
using Framework.workflow.WFContract.WFCore;

namespace Framework.workflow.UI
{
    /// <summary>
    /// 工作流转交控件
    /// </summary>
    [ToolboxData("<{0}:WFRedirectC runat=\"server\" ></{0}:WFRedirectC>")]
    public class WFRedirectC : 
        System.Web.UI.WebControls.CompositeControl,
        System.Web.UI.IPostBackDataHandler
    {
        /// <summary>
        /// Embedded resource name handed to GetUrl in Render to build the stylesheet link when
        /// AutoTheme is true.
        /// </summary>
        private const string DefaultUICSS = "Framework.workflow.UI.CSS.workflowUI.css";
        /// <summary>
        /// Worklist item key taken from the sn query value in OnInit; OnPreRender opens the item
        /// with it and RedirectWorklistItem redirects that same item.
        /// </summary>
        private string sn;
        private string act;
        /// <summary>
        /// Login id from the user query value; every WFHelper created in this class is constructed
        /// with it.
        /// </summary>
        private string loginid;

        #region Redirect And Cancel Event

        //转交的事件
        [Description("转交的事件")]
        public event System.EventHandler Redirect
        {
            add
            {
                // Handlers are stored in the control's per-instance Events list under the shared
                // static RedirectKey, so no delegate field is kept on the class.
                Events.AddHandler(RedirectKey, value);
            }
            remove
            {
                Events.RemoveHandler(RedirectKey, value);
            }
        }

        #region 相应的RedirectEven及Static Object@Key
        /// <summary>
        /// One key object shared by all instances; it only needs a stable identity to index each
        /// instance's Events list.
        /// </summary>
        private static readonly Object RedirectKey = new Object();
        #endregion
        /// <summary>
        /// 触发转交的事件
        /// </summary>
        protected virtual void OnRedirect(EventArgs e)
        {
            // The list holds a combined delegate of every subscriber; the cast gives null when
            // none is registered, and then nothing is raised.
            EventHandler h = Events[RedirectKey] as EventHandler; 
            if (null != h)
                h(this,e);    
        }

        //取消并退出的事件
        [Description("取消并退出的事件")]
        public event System.EventHandler Cancel
        {
            add
            {
                Events.AddHandler(RCancelKey, value);
            }
            remove
            {
                Events.RemoveHandler(RCancelKey, value);
            }
        }
        
        #region 相应的并退出事件及Static Object@Key
        private static readonly Object RCancelKey = new Object();
        #endregion
        /// <summary>
        /// 触发取消并退出的事件
        /// </summary>
        protected virtual void OnCancel(EventArgs e)
        {
            // Same lookup as OnRedirect, under RCancelKey; with no subscribers nothing is raised.
            EventHandler h = Events[RCancelKey] as EventHandler;
            if (null != h)
                h(this, e);
        }

        #endregion

        #region WFRedirectC 样式设置（整体表格、表格头部行、用户选择行、按钮行）

        /// <summary>
        /// Written as the class attribute of the outer table in Render; the other CSS class
        /// properties below feed the rows and cells the same way.
        /// </summary>
        private string _tableCssClass = "WFRedirectC_T";

        [Category("控件样式"),Description("转交表格整体的CssClass")]
        public string TableCssClass
        {
            get { return _tableCssClass; }
            set { _tableCssClass = value; }
        }


        /// <summary>
        /// Used for both header rows, the originator/date row and the process/activity row.
        /// </summary>
        private string _headerRCssClass = "WFRedirectC_HRow";

        [Category("控件样式"), Description("转交表格头的行CssClass")]
        public string H_RowCssClass
        {
            get { return _headerRCssClass; }
            set { _headerRCssClass = value; }
        }
        /// <summary>
        /// Description="转交表格头的描述单元格CssClass"
        /// </summary>
        private string _headerDCCssClass = "WFRedirectC_HDCell";
        /// <summary>
        /// Applied to the title cells, which are the first and third cell of each header row.
        /// </summary>
        [Category("控件样式"), Description("转交表格头的描述单元格CssClass")]
        public string H_DCellCssClass
        {
            get { return _headerDCCssClass; }
            set { _headerDCCssClass = value; }
        }
        /// <summary>
        /// Description="转交表格头的内容单元格CssClass"
        /// </summary>
        private string _headerCCCssClass = "WFRedirectC_HCCell";
        /// <summary>
        /// Applied to the value cells, which are the second and fourth cell of each header row.
        /// </summary>
        [Category("控件样式"), Description("转交表格头的内容单元格CssClass")]
        public string H_CCellCssClass
        {
            get { return _headerCCCssClass; }
            set { _headerCCCssClass = value; }
        }


        private string _userRCssClass = "WFRedirectC_URow";
        /// <summary>
        /// Class of the third row, which holds only the user picker.
        /// </summary>
        [Category("控件样式"), Description("用户选择行的CssClass")]
        public string U_RowCssClass
        {
            get { return _userRCssClass; }
            set { _userRCssClass = value; }
        }
        private string _userCCssClass = "WFRedirectC_UCell";
        [Category("控件样式"), Description("用户选择单元格的CssClass")]
        public string U_CellCssClass
        {
            get { return _userCCssClass; }
            set { _userCCssClass = value; }
        }

        private string _buttonRCssClass = "WFRedirectC_BRow";
        /// <summary>
        /// Used for both the spacer row and the button row; B_CellCssClass styles the single
        /// four-column cell in each of them.
        /// </summary>
        [Category("控件样式"), Description("按钮行的CssClass")]
        public string B_RowCssClass
        {
            get { return _buttonRCssClass; }
            set { _buttonRCssClass = value; }
        }
        private string _buttonCCssClass = "WFRedirectC_BCell";
        [Category("控件样式"), Description("按钮单元格的CssClass")]
        public string B_CellCssClass
        {
            get { return _buttonCCssClass; }
            set { _buttonCCssClass = value; }
        }

        #endregion

        #region Label&Button Style
        private System.Web.UI.WebControls.Style _labelStyle = null;
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DefaultValue((string)null)]
        [Category("控件样式"), Description("Label样式")]
        public Style LabelStyle
        {
            get
            {
                // Created lazily on first read, so the getter never returns null; the default
                // class WFControlLabel stays unless markup or code changes it.
                if (_labelStyle == null)
                {
 
                    _labelStyle = new System.Web.UI.WebControls.Style();
                    _labelStyle.CssClass = "WFControlLabel";
                    // If view state tracking has already begun, the new style starts tracking too,
                    // so later changes are recorded as dirty in its state bag instead of being
                    // taken as initial values.
                    if (this.IsTrackingViewState)
                        ((IStateManager)_labelStyle).TrackViewState();
                }
                return _labelStyle;
            }
        }
 

        private System.Web.UI.WebControls.Style _buttonStyle = null;
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DefaultValue((string)null)]
        [Category("控件样式"), Description("按钮样式")]
        public Style ButtonStyle
        {
            get
            {
                // Same lazy pattern as LabelStyle, with the default class WFControlButton used for
                // both buttons.
                if (_buttonStyle == null)
                {
                    _buttonStyle = new System.Web.UI.WebControls.Style();
                    _buttonStyle.CssClass = "WFControlButton";
                    if (this.IsTrackingViewState)
                        ((IStateManager)_buttonStyle).TrackViewState();
                }
                return _buttonStyle;
            }
        }
        #endregion

        #region Department ID & AutoThemeProperty
        /// <summary>
        /// 选择显示的部门ID
        /// </summary>
        private string _departid = "";
        /// <summary>
        ///  选择显示的部门ID
        /// </summary>
        [Category("WFCAttr"), Description("选择显示的部门ID")]
        public string DepartID
        {
            // Set from markup or overridden in OnInit by the eventArgument query value;
            // OnPreRender passes a non-blank value to the picker's RoofDPID.
            get { return _departid; }
            set { _departid = value; }
        }



        private bool _AutoTheme = true;

        /// <summary>
        ///是否使用默认样式
        /// </summary>
        [NotifyParentProperty(true), Category("WFCAttr"), Description("是否使用默认样式")]
        public bool AutoTheme
        {
            // When true, Render adds a link to the embedded stylesheet ahead of the table.
            get { return _AutoTheme; }
            set { _AutoTheme = value; }
        }

        #endregion


        protected override void RecreateChildControls()
        {
            // Only builds the children if they have not been built yet, rather than forcing a
            // rebuild, so existing children are kept.
            EnsureChildControls();
        }

        /// <summary>
        /// 初始化获取UID、工作项参数
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Query values are read in OnInit, so sn and loginid are set before the click handlers
            // and OnPreRender use them, on first requests and postbacks alike.
            sn = this.Page.Request.QueryString["sn"];
            act = this.Page.Request.QueryString["act"];
            loginid = this.Page.Request.QueryString["user"];
            // An empty or missing eventArgument leaves DepartID as set in markup; for example,
            // ?eventArgument=D01 sets DepartID to D01.
            if (!string.IsNullOrEmpty(this.Page.Request.QueryString["eventArgument"]))
                DepartID = this.Page.Request.QueryString["eventArgument"];
        }


        /// <summary>
        /// 初始化获取工作项参数
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // A blank DepartID, whether empty or only whitespace, leaves the picker's own root
            // department setting untouched.
            if (DepartID != null && "" != DepartID.Trim())
                wfUPicker.RoofDPID = DepartID;

            // Makes links and form posts of this page target its own window; the script emitted on
            // success reads window.dialogArguments and closes this window.
            Page.Header.Controls.Add(new LiteralControl("<base target=\"_self\"/>"));
            // The item is loaded only on the first request. On postbacks the labels keep their
            // text from view state, so the worklist lookup is not repeated.
            if (!Page.IsPostBack)
            {
                WFHelper helper = new WFHelper(loginid);
                IWFWorklistItem wItem = helper.OpenWorklistItem(sn);
                // The originator value is looked up as a login id to get the display name shown.
                requestUserContent.Text = helper.GetUserInfo("loginid",wItem.ProcessInstance.Originator).Username;
                requestDateContent.Text = wItem.ProcessInstance.StartDate.ToString();
                processNameContent.Text = wItem.ProcessInstance.CName;
                activityNameContent.Text = wItem.ActDestInst.Name;
            }
        }

        public WFRedirectC()
        {
 
        }

        #region CreateChildControls

        private System.Web.UI.WebControls.Label requestUserTitle;
        private System.Web.UI.WebControls.Label requestUserContent;
        private System.Web.UI.WebControls.Label requestDateTitle;
        private System.Web.UI.WebControls.Label requestDateContent;
        private System.Web.UI.WebControls.Label processNameTitle;
        private System.Web.UI.WebControls.Label processNameContent;
        private System.Web.UI.WebControls.Label activityNameTitle;
        private System.Web.UI.WebControls.Label activityNameContent;
        private System.Web.UI.WebControls.Label folioTitle;
        private System.Web.UI.WebControls.Label folioContent;
        /// <summary>
        /// Single-selection user picker; RedirectWorklistItem treats its SelectedUsers[0].Value as
        /// a user id.
        /// </summary>
        private WFUserPicker wfUPicker;
        
        private System.Web.UI.WebControls.Button redirectBtn;
        private System.Web.UI.WebControls.Button cancelBtn;



        protected override void CreateChildControls()
        {
            // Cleared first so a repeated call does not add a second set of children.
            this.Controls.Clear();

            requestUserTitle = new System.Web.UI.WebControls.Label();
            // Fixed IDs keep child UniqueIDs the same across requests, and postback events reach
            // the buttons through those IDs.
            requestUserTitle.ID = "lblrequestUser";
            requestUserTitle.Text = "申请人：";

            requestUserContent = new System.Web.UI.WebControls.Label();
            requestUserContent.ID = "requestUser";

            requestDateTitle = new System.Web.UI.WebControls.Label();
            requestDateTitle.ID = "lblrequestDate";
            requestDateTitle.Text = "申请时间：";

            requestDateContent = new System.Web.UI.WebControls.Label();
            requestDateContent.ID = "requestDate";

            processNameTitle = new System.Web.UI.WebControls.Label();
            processNameTitle.ID = "lblprocessName";
            processNameTitle.Text = "流程名称：";

            processNameContent = new System.Web.UI.WebControls.Label();
            processNameContent.ID = "processName";

            activityNameTitle = new System.Web.UI.WebControls.Label();
            activityNameTitle.ID = "lblactivityName";
            activityNameTitle.Text = "当前环节：";

            activityNameContent = new System.Web.UI.WebControls.Label();
            activityNameContent.ID = "activityName";

            folioTitle = new System.Web.UI.WebControls.Label();
            folioTitle.ID = "lblfolio";
            folioTitle.Text = "流程标题：";

            folioContent = new System.Web.UI.WebControls.Label();
            folioContent.ID = "folio";

            redirectBtn = new Button();
            redirectBtn.ID = "redirectBtn";
            redirectBtn.Text = "转交";
            // Click wiring is repeated each time the children are built, because handlers are not
            // carried across requests.
            redirectBtn.Click += new EventHandler(redirectBtn_Click);

            cancelBtn = new Button();
            cancelBtn.ID = "cancelBtn";
            cancelBtn.Text = "取消";
            cancelBtn.Click += new EventHandler(cancelBtn_Click);

            wfUPicker = new WFUserPicker();
            wfUPicker.ID = "redirectUser";
            // Pairs with the Count == 1 check in redirectBtn_Click, which redirects only when
            // exactly one user is chosen.
            wfUPicker.MaxSelectedCount = 1;//只可以布局一个

            // The order of these adds does not decide layout, because Render writes each child
            // explicitly.
            this.Controls.Add(requestUserTitle);
            this.Controls.Add(requestUserContent);
            this.Controls.Add(requestDateTitle);
            this.Controls.Add(requestDateContent);
            this.Controls.Add(processNameTitle);
            this.Controls.Add(processNameContent);
            this.Controls.Add(activityNameTitle);
            this.Controls.Add(activityNameContent);
            this.Controls.Add(folioTitle);
            this.Controls.Add(folioContent);

            this.Controls.Add(wfUPicker);

            this.Controls.Add(redirectBtn);
            this.Controls.Add(cancelBtn);

            // Runs last because it applies styles to the controls created above.
            this.SetProperties();
        }

        private void cancelBtn_Click(object sender, EventArgs e)
        {
            OnCancel(e);
            // Cancel handlers run first, and this startup script then closes the window when the
            // response loads; the key redirectControl is shared with the success script.
            Page.ClientScript.RegisterStartupScript(this.GetType(), "redirectControl", "<script>javascript:window.close();</script>");
        }

        private void redirectBtn_Click(object sender, EventArgs e)
        {
           
            // Redirect is raised before any checks, so its handlers run even when no user is
            // chosen or the transfer later fails.
            OnRedirect(e);

            // Nothing more happens unless exactly one user is selected; with none, the page simply
            // renders again.
            if (wfUPicker.SelectedUsers != null && wfUPicker.SelectedUsers.Count == 1)
            {
                // Only a true result from WFHelper.Redirect leads to the closing script; on false
                // the window stays open and no message is written.
                if (RedirectWorklistItem())
                {
                    // Each query value and the selected user value pass through
                    // JavaScriptStringEncode, so quotes in them cannot end the single-quoted
                    // literals; the text argument is always empty. For example,
                    // _DialogControlID_=ctl01 with user value 42 yields
                    // redirectReturnMsg('ctl01',…,'42','').
                    Page.ClientScript.RegisterStartupScript(this.GetType(), "redirectControl", "<script>javascript:redirectReturnMsg('"
                                                                                                                                + HttpUtility.JavaScriptStringEncode(this.Page.Request.QueryString["_DialogControlID_"]) + "','"
                                                                                                                                + HttpUtility.JavaScriptStringEncode(this.Page.Request.QueryString["commPickerUniqueID"]) + "','"
                                                                                                                                + HttpUtility.JavaScriptStringEncode(this.Page.Request.QueryString["AutoPostBack"]) + "','"
                                                                                                                                + HttpUtility.JavaScriptStringEncode(wfUPicker.SelectedUsers[0].Value) + "','');</script>");
                }
            }
            
        }
        #endregion

        protected override void Render(HtmlTextWriter writer)
        {
            // Emits a form field named after UniqueID, so each postback carries a key matching
            // this control and ASP.NET calls LoadPostData.
            writer.Write("<input type=\"hidden\" name=" + this.UniqueID + ">");
            if (AutoTheme)
                new LiteralControl("<link rel=\"stylesheet\" href=" + GetUrl(DefaultUICSS) + " type=\"text/css\" />").RenderControl(writer);

            // Defines the function the success script calls. It takes the first form of
            // window.dialogArguments.document and sets the fields named from the id plus
            // _textHidden and _valueHidden, so id picker1 gives picker1_textHidden and
            // picker1_valueHidden, then closes the window.
            new LiteralControl("<script>"
                            + "function redirectReturnMsg(_DialogControlID_,commPickerUniqueID,AutoPostBack,_value,_text) "
                            + "{ "
                            + "var obj = window.dialogArguments.document.forms[0]; "
                            + "var ctrlText = obj[_DialogControlID_ + \"_textHidden\"] ; "
                            + "var ctrlValue = obj[_DialogControlID_ + \"_valueHidden\"] ;  "
                            + "ctrlText.value = _text; ctrlValue.value = _value; window.close();  "
                            + "}"
                            + "</script>").RenderControl(writer);

            // AddAttribute queues attributes for the next RenderBeginTag, so each call must come
            // right before the tag it belongs to.
            writer.AddAttribute(HtmlTextWriterAttribute.Class,TableCssClass);
            writer.AddAttribute(HtmlTextWriterAttribute.Border,"0",false);
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding,"0",false);
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing,"0",false);
            //5行*4列 的表格布局
            writer.RenderBeginTag(HtmlTextWriterTag.Table);  

            #region 第一行 申请人 申请时间
            // Each header row has four cells: title, value, title, value, with the description and
            // content cell classes alternating.
            writer.AddAttribute(HtmlTextWriterAttribute.Class,H_RowCssClass);
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            writer.AddAttribute(HtmlTextWriterAttribute.Class, H_DCellCssClass);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            this.requestUserTitle.RenderControl(writer);
            writer.RenderEndTag();
            writer.AddAttribute(HtmlTextWriterAttribute.Class, H_CCellCssClass);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            this.requestUserContent.RenderControl(writer);
            writer.RenderEndTag();
            writer.AddAttribute(HtmlTextWriterAttribute.Class, H_DCellCssClass);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            this.requestDateTitle.RenderControl(writer);
            writer.RenderEndTag();
            writer.AddAttribute(HtmlTextWriterAttribute.Class, H_CCellCssClass);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            this.requestDateContent.RenderControl(writer);
            writer.RenderEndTag();
            // Closes the row. Each RenderEndTag closes the most recently opened tag, so begin and
            // end calls must balance.
            writer.RenderEndTag();
            #endregion

            #region 第二行 流程名称 当前环节
            writer.AddAttribute(HtmlTextWriterAttribute.Class, H_RowCssClass);
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            writer.AddAttribute(HtmlTextWriterAttribute.Class, H_DCellCssClass);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            this.processNameTitle.RenderControl(writer);
            writer.RenderEndTag();
            writer.AddAttribute(HtmlTextWriterAttribute.Class, H_CCellCssClass);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            this.processNameContent.RenderControl(writer);
            writer.RenderEndTag();
            writer.AddAttribute(HtmlTextWriterAttribute.Class, H_DCellCssClass);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            this.activityNameTitle.RenderControl(writer);
            writer.RenderEndTag();
            writer.AddAttribute(HtmlTextWriterAttribute.Class, H_CCellCssClass);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            this.activityNameContent.RenderControl(writer);
            writer.RenderEndTag();
            writer.RenderEndTag();
            #endregion

            #region 第三行 用户选择
                       //第三行第一个单元格开始标记
                        writer.AddAttribute(HtmlTextWriterAttribute.Class, U_RowCssClass);
                        writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                        writer.AddAttribute(HtmlTextWriterAttribute.Class, U_CellCssClass);
                        // Spans all four columns of the header rows above.
                        writer.AddAttribute(HtmlTextWriterAttribute.Colspan, "4");
                        writer.RenderBeginTag(HtmlTextWriterTag.Td);
            this.wfUPicker.RenderControl(writer);
                        //第三行第一个单元格结束标记
                        writer.RenderEndTag();
                        writer.RenderEndTag();
             #endregion

            #region 第四行
            //第四行第一个单元格开始标记
                writer.AddAttribute(HtmlTextWriterAttribute.Class, B_RowCssClass);
                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                writer.AddAttribute(HtmlTextWriterAttribute.Class, B_CellCssClass);
                writer.AddAttribute(HtmlTextWriterAttribute.Colspan, "4");
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
            // Row four holds only spacing.
            writer.Write("&nbsp;&nbsp;&nbsp;");
                //第四行第一个单元格结束标记
                writer.RenderEndTag();
                writer.RenderEndTag();
            #endregion

            #region 第五行 转交|取消
            //第五行第一个单元格开始标记
                writer.AddAttribute(HtmlTextWriterAttribute.Class, B_RowCssClass);
                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                writer.AddAttribute(HtmlTextWriterAttribute.Class, B_CellCssClass);
                writer.AddAttribute(HtmlTextWriterAttribute.Colspan, "4");
                writer.RenderBeginTag(HtmlTextWriterTag.Td);

            // Both buttons sit in the same cell, separated by three non-breaking spaces.
            this.redirectBtn.RenderControl(writer);
            
            writer.Write("&nbsp;&nbsp;&nbsp;");  //添加空格符
            this.cancelBtn.RenderControl(writer);
    
                 //第五行第一个单元格结束标记
                writer.RenderEndTag();
                writer.RenderEndTag();
            #endregion

            // Closes the table opened before the first row.
            writer.RenderEndTag();
        }

        /// <summary>
        ///  设置部分属性
        /// </summary>
        private void SetProperties()
        {
     

            // The getters create the styles on demand, so these checks always pass and the styles
            // are always applied.
            if (null != this.LabelStyle)
            {
                // ApplyStyle copies each non-blank setting of LabelStyle onto the label,
                // overwriting what the label had; the folio labels are styled as well.
                requestUserTitle.ApplyStyle(LabelStyle);
                requestUserContent.ApplyStyle(LabelStyle);
                requestDateTitle.ApplyStyle(LabelStyle);
                requestDateContent.ApplyStyle(LabelStyle);
                processNameTitle.ApplyStyle(LabelStyle);
                processNameContent.ApplyStyle(LabelStyle);
                activityNameTitle.ApplyStyle(LabelStyle);
                activityNameContent.ApplyStyle(LabelStyle);
                folioTitle.ApplyStyle(LabelStyle);
                folioContent.ApplyStyle(LabelStyle);
            }
  

            if (null != this.ButtonStyle)
            {
                redirectBtn.ApplyStyle(ButtonStyle);
                cancelBtn.ApplyStyle(ButtonStyle);
            }
        }

        /// <summary>
        /// 转交工作项
        /// </summary>
        private bool RedirectWorklistItem()
        {
            WFHelper helper = new WFHelper(loginid);
            // The picker value is looked up as a user id and converted to the login id that
            // Redirect takes; indexing [0] relies on the caller having checked that exactly one
            // user is selected.
            return helper.Redirect(sn, helper.GetUserInfo("userid",wfUPicker.SelectedUsers[0].Value).Loginid, "转交");
        }
               
        private string GetUrl(string type)
        {
            try
            {
                // The type passed tells ASP.NET which assembly holds the embedded resource; &
                // becomes &amp; because the URL is written into an HTML attribute.
                return this.Page.ClientScript.GetWebResourceUrl(System.Reflection.Assembly.GetExecutingAssembly().GetType("Framework.workflow.UI.WFRedirectC"), type).Replace("&", "&amp;");
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        #region IPostBackDataHandler 成员

        public bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
        {
            // Returning true makes the page call RaisePostDataChangedEvent, which does nothing
            // here; the hidden field from Render is what gets this method called.
            return true;
        }

        public void RaisePostDataChangedEvent()
        {
        }

        #endregion
    }
}
