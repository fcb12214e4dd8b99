/*
 * Provides a server control for picking users in one of three layouts: an XSLT-rendered user tree
 * with a search box, a department tree with field searches and a candidate list, or both with a
 * client-side switch. CreateChildControls builds the children, OnPreRender loads the tree XML,
 * compiles the XSLT and wires client handlers, and Render writes the HTML around them. The
 * selection travels between browser and server as a "text|value;text|value" string in a hidden
 * field, and the mode travels as an integer in another. On postback, LoadPostData restores the
 * mode first, then refills the list that SelectedUsers points to.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Reflection;
using Framework.workflow.UI.WFStationService;
using System.Configuration;


namespace Framework.workflow.UI
{
    /// <summary>
    /// Represents a modal dialog box for the selection of users.
    /// </summary>
    [ToolboxData("<{0}:WFUserPicker runat=\"server\" ></{0}:WFUserPicker>")]
    public class WFUserPicker : CompositeControl, IPostBackDataHandler
    {
        #region Const field

        /// <summary>
        /// Manifest resource name of the XSLT for the normal-mode user tree; GetXSLT loads it from
        /// the executing assembly when XslTreeFile is not set and replaces its __$...$__
        /// placeholders before compiling.
        /// </summary>
        private const string DefaultUITreeXSLT = "Framework.workflow.UI.XSLT.New_Depart_UserTree.xsl";
        /// <summary>
        /// Manifest resource name of the XSLT for the advance-mode department tree, loaded and
        /// substituted in the same way.
        /// </summary>
        private const string DefaultUIAdvanceXSLT = "Framework.workflow.UI.XSLT.New_DepartTree.xsl";
        /// <summary>
        /// Path appended to the base address read from appSettings when WebServiceUrlKey is blank.
        /// It is used both for the client-side service URL and for the server-side PickerService
        /// call.
        /// </summary>
        private const string ServiceUrl = "/WebService/PickerService.asmx";
        /// <summary>
        /// Web resource names for the default stylesheet and script; SaveImage turns them into URLs
        /// through GetUrl when AutoTheme or DefaultScript is true.
        /// </summary>
        private const string DefaultUICSS = "Framework.workflow.UI.CSS.workflowUI.css";
        private const string DefaultUIScript = "Framework.workflow.UI.Script.PickerScript.js";

        #endregion

        #region private field

        /// <summary>
        /// Hidden field rendered for the advance layout's client script; the server side only
        /// creates and renders it.
        /// </summary>
        private HtmlInputHidden _advanceMiddleHidden;
        /// <summary>
        /// Carries the selection string between server and browser. It is filled by
        /// SetSelectedValue on the first request, emptied in OnPreRender on later requests, and
        /// read back by LoadPostData.
        /// </summary>
        private HtmlInputHidden _selectedHidden;
        /// <summary>
        /// Carries the picker mode as the integer value of UserPickerModel, so LoadPostData can
        /// restore PickerModel before it rebuilds the selected list.
        /// </summary>
        private HtmlInputHidden _selectedMH;
        /// <summary>
        /// XSLT renderers for the normal user tree (list id NULL) and the advance department tree
        /// (list id ADLL); both receive the same XmlLeftDataSource document.
        /// </summary>
        private WFXslRender _normalLable;
        private WFXslRender _advanceDepartsLable;
        /// <summary>
        /// Selected-user list of the normal layout; SelectedUsers returns it in OnlyNormal and
        /// Twins modes.
        /// </summary>
        private ListBox _selectedNRUser;
        /// <summary>
        /// In the advance layout, AM holds the candidate users and AR the chosen ones;
        /// SelectedUsers returns AR only in OnlyAdvance mode.
        /// </summary>
        private ListBox _selectedAMUser;
        private ListBox _selectedARUser;

        /// <summary>
        /// Search inputs rendered with view state off. The server code only renders them, so
        /// searching is driven by the client functions normalSelect and advanceSelect.
        /// </summary>
        private TextBox _allText;
        private TextBox _cnameText;
        private TextBox _portalText;
        private TextBox _numberCodeText;
        private TextBox _departText;
        /// <summary>
        /// User-type filter with values 1 to 3; OnPreRender checks every item on each request and
        /// hooks each one to userpicker.selectUserType with its value.
        /// </summary>
        private CheckBoxList _checkBoxList;
        /// <summary>
        /// Include-subdepartments option, reset to unchecked in OnPreRender on every request.
        /// </summary>
        private CheckBox _checkBox;

        /// <summary>
        /// Tree XML; when it is still null at pre-render, GetDefaultDataSource fills it from the
        /// web service.
        /// </summary>
        private XmlDocument _xmlLeftDataSource;
        /// <summary>
        /// Holds the document built from the web service, so a second GetDefaultDataSource call on
        /// the same instance reuses it instead of calling the service again.
        /// </summary>
        private XmlDocument _tempDoc = null;

        private string _webServiceUrlKey;
        /// <summary>
        /// Resolved service address, set in SaveImage and written into the client function
        /// getxmlserviceUrl.
        /// </summary>
        private string _webServiceUrl;
        private string _cssFile;
        private string _scriptFile;
        /// <summary>
        /// Guards LoadPostData so the posted selection is appended to the list at most once per
        /// control instance.
        /// </summary>
        private bool isPostData = false;
        /// <summary>
        /// Root department id, sent to GetDepartInfo and to the client through getTreeRoofId; empty
        /// by default.
        /// </summary>
        private string _dpid = "";

        private bool _defaultScript = true;
        private UserPickerModel _pickerModel = UserPickerModel.Twins;
        /// <summary>
        /// 0 means no limit; any positive value is the largest number of selected users that Render
        /// accepts.
        /// </summary>
        private int _selectedCount = 0;
        private string _modelStr = "中文名1,中文名2,中文名3,中文名4";
        /// <summary>
        /// Format string whose {0} receives MaxSelectedCount when it is read through MaxErrorMsg.
        /// </summary>
        private string _maxErrorMsg = "只能选择{0}个用户";
        private string _fileErrorMsg = "请下载模板，按示例填入资料";
        private string _titleImage = "";
        private bool _isUseTitleImage = false;
        private bool _AutoTheme = true;

        private string _normalTitle = "待选用户";
        private string _normalSelectedTitle = "已选用户";
        private string _advanceDepartTitle = "待选部门";
        private string _advanceUserTitle = "待选用户";
        private string _advanceSelectedTitle = "已选用户";

        /// <summary>
        /// Controls visibility of the move-all (&gt;&gt;) button in the normal layout; the button
        /// is hidden by default.
        /// </summary>
        private bool _isEnabled = false;
        /// <summary>
        /// When true, the advance layout shows the import and template-download links plus a hidden
        /// file input.
        /// </summary>
        private bool _loadBTNEnabled = true;
        #endregion

        #region public field

        /// <summary>
        /// 初始化WFUserPicker，使用默认模式TWINS
        /// </summary>
        public WFUserPicker()
        {

        }

        /// <summary>
        /// 获取或设置树的顶级部门ID
        /// </summary>
        [Category("WFCAttr")]
        [Description("控件中部门树的顶级部门ID")]
        public string RoofDPID
        {
            get
            {
                return _dpid;
            }
            set
            {
                _dpid = value;
            }
        }

        /// <summary>
        /// 获取或设置用户树的数据Xml
        /// </summary>
        [Browsable(false)]
        public XmlDocument XmlLeftDataSource
        {
            // Calls EnsureChildControls first because the two renderers only exist after
            // CreateChildControls; the same document is then handed to both trees.
            set
            {
                this.EnsureChildControls();
                this._xmlLeftDataSource = value;
                _normalLable.XmlDoc = value;
                _advanceDepartsLable.XmlDoc = value;

            }
            get
            {
                return this._xmlLeftDataSource;
            }
        }

        /// <summary>
        /// 得到已经选择的用户列表
        /// </summary>
        [NotifyParentProperty(true)]
        [Browsable(false)]
        public ListItemCollection SelectedUsers
        {
            get
            {
                // Picks the list by mode: OnlyNormal and Twins return the normal selected list,
                // and OnlyAdvance returns the advance selected list. AddValues and the Render
                // limit check both go through here, so PickerModel must be set before either of
                // them runs.
                this.EnsureChildControls();
                if (PickerModel == UserPickerModel.OnlyNormal)
                    return _selectedNRUser.Items;
                if (PickerModel == UserPickerModel.OnlyAdvance)
                    return _selectedARUser.Items;
                return _selectedNRUser.Items;
            }
        }

        /// <summary>
        /// 得到或者设置用户树的Xslt文件
        /// </summary>
        [Category("WFCAttr"), Description("左边树的XSLT文件路径"), Browsable(false)]
        public virtual String XslTreeFile
        {
            // Reads and writes the normal renderer's XslFile. When it is non-null, GetXSLT maps it
            // with Server.MapPath and uses it for both trees instead of the embedded templates.
            get
            {
                this.EnsureChildControls();
                return _normalLable.XslFile;
            }
            set
            {
                this.EnsureChildControls();
                _normalLable.XslFile = value;
            }
        }

        /// <summary>
        /// 得到或设置KeyValue值
        /// </summary>
        [Category("WFCAttr"), Description("WebServiceUrl在Webconfig的appsetting中的key值,通过ajax获取数据")]
        public string WebServiceUrlKey
        {
            get
            {
                return _webServiceUrlKey;
            }
            set
            {
                _webServiceUrlKey = value;
            }
        }

        /// <summary>
        /// 设置脚本路径
        /// </summary>
        [Browsable(false)]
        private string ScriptFile
        {
            // Write-only; SaveImage sets it, and OnPreRender adds a script tag for it to the page
            // header.
            set { _scriptFile = value; }
        }

        /// <summary>
        /// 设置是否使用默认脚本文件
        /// </summary>
        [Category("WFCAttr"), Description("是否使用默认脚本")]
        public bool DefaultScript
        {
            get
            {
                return _defaultScript;
            }
            set
            {
                _defaultScript = value;
            }
        }

        /// <summary>
        /// 设置或者得到UserPicker的选择模式
        /// </summary>
        [NotifyParentProperty(true)]
        [Category("WFCAttr"), Description("UserPicker的显示模式")]
        public UserPickerModel PickerModel
        {
            // The integer value of the mode is what round-trips through the module hidden field
            // and decides which layouts Render writes.
            get
            {
                return _pickerModel;
            }
            set
            {
                _pickerModel = value;
            }
        }

        /// <summary>
        /// 设置或者得到最多可选的用户数
        /// </summary>
        [Category("WFCAttr"), Description("UserPicker的选择模式，0：表示多选；1：表示单选；2：表示只能选两个，如此类推")]
        public int MaxSelectedCount
        {
            // Render throws when this is non-zero and SelectedUsers holds more items. For example,
            // a limit of 2 with three items fails, while 0 never fails.
            get
            {
                return _selectedCount;
            }
            set
            {
                _selectedCount = value;
            }
        }

        [Category("WFCAttr"), Description("限选的错误提示信息")]
        public string MaxErrorMsg
        {
            set
            {
                _maxErrorMsg = value;
            }
            // Formats on every read. For example, with MaxSelectedCount 3 the {0} in the stored
            // text becomes 3; the result is written into the client function getMaxErrorMsg.
            get
            {
                return string.Format(_maxErrorMsg, this._selectedCount);
            }
        }

        [Category("WFCAttr"), Description("限选的错误信息"), Browsable(false)]
        public string FileErrorMsg
        {
            set
            {
                _fileErrorMsg = value;
            }
            // Passed to the client through getErrorFileMsg.
            get
            {
                return _fileErrorMsg;
            }
        }

        #region NormalModel
        /// <summary>
        /// 设置或者得到标题Image图像路径
        /// </summary>
        [UrlProperty]
        [Editor("System.Web.UI.Design.ImageUrlEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        [DefaultValue("")]
        [Category("NormalModelAttr"), Description("标题的图标")]
        public string TitleImage
        {
            // Used, after Page.ResolveUrl, as the background image of every list header. SaveImage
            // fills in a default when IsUseTitleImage is on and this value is blank.
            set
            {
                _titleImage = value;
            }
            get
            {
                return _titleImage;
            }
        }

        /// <summary>
        /// 设置或者得到是否使用标题图像
        /// </summary>
        [Category("NormalModelAttr"), Description("是否选用标题的图标")]
        public bool IsUseTitleImage
        {
            set
            {
                _isUseTitleImage = value;
            }
            get
            {
                return _isUseTitleImage;
            }
        }

        /// <summary>
        /// 设置或者得到是否使用默认样式
        /// </summary>
        [Category("WFCAttr"), Description("是否使用默认样式")]
        [NotifyParentProperty(true)]
        public bool AutoTheme
        {
            // When true, SaveImage links the embedded default stylesheet into the page header.
            get
            {
                return _AutoTheme;
            }
            set
            {
                _AutoTheme = value;
            }
        }

        /// <summary>
        /// 设置左边树的名称
        /// </summary>
        [Category("NormalModelAttr"), Description("普通模式下待选用户列表的标题")]
        public string NormalTitle
        {
            get
            {
                return _normalTitle;
            }
            set
            {
                _normalTitle = value;
            }
        }

        /// <summary>
        /// 设置右边树的名称
        /// </summary>
        [Category("NormalModelAttr"), Description("普通模式下已选用户列表的标题")]
        public string NormalSelectedTitle
        {
            get
            {
                return _normalSelectedTitle;
            }
            set
            {
                _normalSelectedTitle = value;
            }
        }


        #endregion

        #region Advance model

        /// <summary>
        /// 设置左边树的名称
        /// </summary>
        [Category("AdvanceModelAttr"), Description("高级模式下待选部门列表的标题")]
        public string AdvanceDepartTitle
        {
            get
            {
                return _advanceDepartTitle;
            }
            set
            {
                _advanceDepartTitle = value;
            }

        }

        /// <summary>
        /// 设置待选用户列表的名称
        /// </summary>
        [Category("AdvanceModelAttr"), Description("高级模式下待选用户列表的标题")]
        public string AdvanceUserTitle
        {
            get
            {
                return _advanceUserTitle;
            }
            set
            {
                _advanceUserTitle = value;
            }
        }

        /// <summary>
        /// 设置右边树的名称
        /// </summary>
        [Category("AdvanceModelAttr"), Description("高级模式下已选用户列表的标题")]
        public string AdvanceSelectedTitle
        {
            get
            {
                return _advanceSelectedTitle;
            }
            set
            {
                _advanceSelectedTitle = value;
            }
        }

        #endregion

        /// <summary>
        /// 获取或设置全选按钮是否可用
        /// </summary>
        [Category("NormalModelAttr")]
        [Description("全选按钮是否可用")]
        public bool NASB_Enabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
            }
        }
        /// <summary>
        /// 获取或设置导入用户按钮是否可用
        /// </summary>
        [Category("AdvanceModelAttr")]
        [Description("是否启用导入用户功能")]
        public bool UpLoadEnabled
        {
            get
            {
                return _loadBTNEnabled;
            }
            set
            {
                _loadBTNEnabled = value;
            }
        }

        #endregion

        #region Protected method
        /// <summary>
        /// 创建子控件
        /// </summary>
        protected override void CreateChildControls()
        {
            // Clears first, so a repeated call does not add a second set of children with the same
            // IDs.
            this.Controls.Clear();
            // View state is turned on here but switched off again in OnPreRender, so nothing of
            // this control is saved between requests.
            EnableViewState = true;

            #region Normal user picker

            _normalLable = new WFXslRender();
            _normalLable.ID = "normalLable";
            // The list id NULL ties this tree to the normal-mode client calls userMove('NULL',...)
            // and ClickUserLB(...,'NULL',...). GetXSLT also substitutes it into the XSLT template.
            _normalLable.ListId = "NULL";
            _normalLable.EnableViewState = false;
            _normalLable.ParentID = this.UniqueID;
            _normalLable.Width = new Unit("100%");
            _normalLable.Height = new Unit("100%");

            _selectedNRUser = new ListBox();
            _selectedNRUser.ID = "selectedNRUser";
            _selectedNRUser.Width = new Unit("100%");
            _selectedNRUser.Height = new Unit("100%");
            _selectedNRUser.SelectionMode = ListSelectionMode.Multiple;
            #endregion

            #region Advance user picker

            _advanceDepartsLable = new WFXslRender();
            _advanceDepartsLable.EnableViewState = false;
            // Width 120% lets the department tree run wider than the scrolling div that Render
            // wraps around it.
            _advanceDepartsLable.Width = new Unit("120%");
            _advanceDepartsLable.ID = "advanceDepartsLable";
            // ADLL is the advance-mode counterpart of NULL, used in the same client calls and
            // template substitution.
            _advanceDepartsLable.ListId = "ADLL";
            _advanceDepartsLable.ParentID = this.UniqueID;

            _selectedAMUser = new ListBox();
            _selectedAMUser.ID = "selectedAMUser";
            _selectedAMUser.SelectionMode = ListSelectionMode.Multiple;
            _selectedAMUser.Width = new Unit("100%");
            _selectedAMUser.Height = new Unit("100%");

            _selectedARUser = new ListBox();
            _selectedARUser.ID = "selectedARUser";
            _selectedARUser.SelectionMode = ListSelectionMode.Multiple;
            _selectedARUser.Width = new Unit("100%");
            _selectedARUser.Height = new Unit("100%");

            #endregion
            this._allText = new TextBox();
            _allText.ID = "allText";
            _allText.AutoPostBack = false;
            _allText.EnableViewState = false;
            _allText.CssClass = "PickerTxtStyle";

            _cnameText = new TextBox();
            _cnameText.ID = "cnameText";
            _cnameText.AutoPostBack = false;
            _cnameText.EnableViewState = false;
            _cnameText.CssClass = "PickerTxtStyle";

            _portalText = new TextBox();
            _portalText.ID = "portalText";
            _portalText.AutoPostBack = false;
            _portalText.EnableViewState = false;
            _portalText.CssClass = "PickerTxtStyle";

            _numberCodeText = new TextBox();
            _numberCodeText.ID = "numberCodeText";
            _numberCodeText.AutoPostBack = false;
            _numberCodeText.EnableViewState = false;
            _numberCodeText.CssClass = "PickerTxtStyle";

            _departText = new TextBox();
            _departText.ID = "departText";
            _departText.AutoPostBack = false;
            _departText.EnableViewState = false;
            _departText.CssClass = "PickerTxtStyle";

            _checkBoxList = new CheckBoxList();
            _checkBoxList.EnableViewState = false;
            // Three user types with values 1, 2 and 3; OnPreRender addresses items 0 to 2
            // directly, so it relies on exactly these three entries.
            _checkBoxList.Items.AddRange(new ListItem[3] { new ListItem("在册员工", "1"), new ListItem("社会化员工", "2"), new ListItem("临时帐号", "3") });
            _checkBoxList.ID = "userType";
            _checkBoxList.RepeatDirection = RepeatDirection.Horizontal;


            this._checkBox = new CheckBox();
            _checkBox.Text = "是否包含子部门";
            _checkBox.AutoPostBack = false;
            _checkBox.EnableViewState = false;
            _checkBox.ID = "isSelectChild";


            this._advanceMiddleHidden = new HtmlInputHidden();
            this._advanceMiddleHidden.ID = "advanceMiddleHidden";
            this._advanceMiddleHidden.EnableViewState = false;
            this._selectedHidden = new HtmlInputHidden();
            _selectedHidden.ID = "selected_postback";
            _selectedHidden.EnableViewState = false;
            _selectedMH = new HtmlInputHidden();
            // Unlike the other hidden fields, this one keeps view state enabled, but OnPreRender
            // overwrites its value on every request.
            _selectedMH.ID = "module";

            // Only children in this collection take part in the page life cycle and get IDs under
            // this naming container; Render writes each of them explicitly at its place in the
            // layout.
            Controls.Add(_normalLable);
            Controls.Add(_selectedNRUser);
            Controls.Add(_advanceDepartsLable);
            Controls.Add(_selectedAMUser);
            Controls.Add(_selectedARUser);
            Controls.Add(_advanceMiddleHidden);

            Controls.Add(_selectedHidden);
            Controls.Add(_allText);
            Controls.Add(_cnameText);
            Controls.Add(_portalText);
            Controls.Add(_numberCodeText);
            Controls.Add(_departText);
            Controls.Add(_checkBoxList);
            Controls.Add(_checkBox);
            Controls.Add(_selectedMH);
        }

        /// <summary>
        /// Unlike the base version, this does not reset the created flag, so calling it after the
        /// children exist leaves them as they are.
        /// </summary>
        protected override void RecreateChildControls()
        {
            this.EnsureChildControls();
        }

        /// <summary>
        /// 呈现
        /// </summary>
        /// <param name="writer"></param>
        protected override void Render(HtmlTextWriter writer)
        {
            // ReRender ensures the children exist and sets both tree backgrounds to white before
            // any output.
            this.ReRender();
            // With MaxSelectedCount 2 and three selected users this throws; a limit of 0 skips the
            // check.
            if (this.MaxSelectedCount != 0 && this.SelectedUsers.Count > this.MaxSelectedCount)
            {
                throw new Exception("已选用户数超出限制，请修改设置");
            }

            // Emits a field named with this control's UniqueID, so the posted form contains that
            // key, which is what makes the page call LoadPostData on this control.
            writer.Write("<input type=\"hidden\" name=" + UniqueID + ">");

            // Hidden fields are written outside both layout divs, so they post in every mode.
            _selectedMH.RenderControl(writer);
            _advanceMiddleHidden.RenderControl(writer);
            _selectedHidden.RenderControl(writer);
            //写入脚本,对ajax获取部门或者用户的脚本注册
            writer.Write("<script type=\"text/javascript\" >function getClientID(){return '" + this.ClientID +
                                                          "'} function getUserTxtModel(){return '" + this.Page.ClientScript.GetWebResourceUrl(typeof(WFUserPicker), "Framework.workflow.UI.Module.usermodel.txt") +
                                                          "'} function getMaxErrorMsg(){return '" + MaxErrorMsg +
                                                          "'} function getErrorFileMsg(){return '" + FileErrorMsg +
                                                          "'} function getxmlserviceUrl(){ return '" + _webServiceUrl +
                                                          "'} function getMaxSelectedCount(){ return '" + MaxSelectedCount +
                                                          "'}  function getTreeRoofId(){ return '" + HttpUtility.JavaScriptStringEncode(RoofDPID) +
                                                          "'}</script>");

            // Fixed 615px outer container. In Twins mode a header with two mode switches is added,
            // calling userpicker.changeModel with 0 or 1.
            writer.Write("<div style=\" width:615px;\" class=\"userPicker_Style\">");
            if (PickerModel == UserPickerModel.Twins)
                writer.Write(@"<div style=""background-color:yellow; text-align:center;height:25px; vertical-align:middle;"" class=""userPickerHeadStyle"">
                                <span id=""normalModel"" class=""userPickerModelFontStyle"" style="" display:none;cursor:hand;""onclick=""javascript:userpicker.changeModel('0')"">普通模式</span>
                                <span id=""advanceModel"" class=""userPickerModelFontStyle"" style="" display:block;cursor:hand;"" onclick=""javascript:userpicker.changeModel('1')"">高级模式</span>
            </div>");
            else
            {
                // Single-mode layouts get a line break in place of the switch header.
                writer.Write("<br/>");
            }

            // Normal layout: search box, user tree, move buttons and selected list. In Twins mode
            // this is the one visible at first.
            if (PickerModel == UserPickerModel.OnlyNormal || PickerModel == UserPickerModel.Twins)
            {
                writer.Write(@"<div id=""normalDiv"" style=""display:block;""  class=""userPickerNormalStyle"" >
        <table border=""0"" cellpadding=""0"" cellspacing=""0"" width=""100%"" height=""274px"">
            <tr valign=""bottom"">
                <td align=""center"" colspan='3'>
                    <TABLE cellSpacing=""0"" cellPadding=""0"" border=""0"" width=""100%"">
                        <tr>
                            <td align=""right"">查询条件（中文名、数字工号、portal帐号）：</td>
                            <td align=""left"">"
                                );
                // The shared search box is read by the client function userpicker.normalSelect
                // wired to the button that follows.
                _allText.RenderControl(writer);
                writer.Write(@"</td>
                            <td align=""left""><input id=""normalSelectButton"" class=""selectButton"" type=""button"" value=""查询"" onclick=""javascript:userpicker.normalSelect()"" />
                            </td>
                        </tr>
                    </table>
                </td>
            </tr>
            <tr>
                <td align=""center"">
                    <TABLE cellSpacing=""0"" cellPadding=""0"" border=""0"" class=""normalControlStyle"" >
                     <TBODY>
                          <TR class=""controlHeadStyle"" style=""BACKGROUND-IMAGE: url(" + this.Page.ResolveUrl(TitleImage) + @")""><TD class=""colStyle"" style=""BORDER-RIGHT: white 2px solid; BORDER-TOP: white 2px solid; BORDER-LEFT: white 2px solid; HEIGHT: 25px;font-weight:bold;""align=""center"">
                                                        <span id=""normalTitle"" class=""treeTitleStyle"">" + NormalTitle + @"</span></TD>                                                
                          </TR>
                          <TR class=""controlBodyStyle"">
                               <TD class=""colStyle"" style=""BORDER-LEFT: white 2px solid;"" align=left><div style="" width:98%;background-color:white;OVERFLOW: auto; border-style:inset;border-width:2px; HEIGHT: 97%"">
                                   ");

                #region 左边树
                _normalLable.RenderControl(writer);
                // The four move buttons call userMove with list id NULL and codes 2 (>>), 0 (>), 1
                // (<) and 3 (<<); only the first one is hidden when NASB_Enabled is false.
                writer.Write(@"</div></TD>
                          </TR>                                            
                     </TBODY>
                 </TABLE>
                </td>
                <td align=""center""  valign=""middle""><input class=""moveButtonStyle"" style="" visibility:" + (NASB_Enabled ? "visible" : "hidden") + @""" type=""button"" value="">>"" onclick=""javascript:userpicker.userMove('NULL',2)"" /><br /><br /><input class=""moveButtonStyle"" type=""button"" value="">"" onclick=""javascript:userpicker.userMove('NULL',0)"" /><br /><br /><input class=""moveButtonStyle"" type=""button"" value=""<""  onclick=""javascript:userpicker.userMove('NULL',1)"" /><br /><br /><input class=""moveButtonStyle"" type=""button"" value=""<<""  onclick=""javascript:userpicker.userMove('NULL',3)"" />
                </td>
                <td align=""center"">
                    <TABLE cellSpacing=""0"" cellPadding=""0"" border=""0""  class=""normalControlStyle"" >
                     <TBODY>
                          <TR class=""controlHeadStyle""  style=""BACKGROUND-IMAGE: url(" + this.Page.ResolveUrl(TitleImage) + @")""><TD class=""colStyle"" style=""BORDER-RIGHT: white 2px solid; BORDER-TOP: white 2px solid; BORDER-LEFT: white 2px solid; HEIGHT: 25px;font-weight:bold;"" align=""center"">
                                                        <span id=""normalSelectedTitle"" class=""treeTitleStyle"">" + NormalSelectedTitle + @"</span></TD>                                                
                          </TR>
                          <TR class=""controlBodyStyle"">
                               <TD class=""colStyle"" style=""BORDER-LEFT: white 2px solid;"" align=left><div style="" background-color:white;OVERFLOW: auto; HEIGHT: 100%"">
                                   ");
                _selectedNRUser.RenderControl(writer);

                #endregion

                writer.Write(@"</div></TD>
                          </TR>                                            
                     </TBODY>
                 </TABLE>
                </td>                
            </tr>            
        </table>
    </div>");
            }

            // Advance layout: field searches, user-type filter, subdepartment option, optional
            // import links and three lists.
            if ((PickerModel == UserPickerModel.OnlyAdvance || PickerModel == UserPickerModel.Twins))
            {
                // In OnlyAdvance the div is visible and the client's current mode is set to
                // advance; in Twins it starts hidden until the switch is used.
                if (PickerModel == UserPickerModel.OnlyAdvance)
                {
                    writer.Write("<div id=\"advanceDiv\" class=\"userPickerAdvanceStyle\">");
                    writer.Write("<script>javascript:userpicker.CurrentModel=userpicker.modelType.advance;</script>");
                }
                else
                    writer.Write("<div id=\"advanceDiv\" style=\"display:none;\"  class=\"userPickerAdvanceStyle\">");

                writer.Write("<table border='0' cellpadding='0' cellspacing='0' width='100%' height=\"274px\">" +
            "<tr>" +
                "<td align=\"right\">" +
                    "中文姓名：</td>" +
                "<td colspan=\"2\">");
                _cnameText.RenderControl(writer);
                writer.Write("</td>" +
                    "<td colspan=\"2\" style=\"width: 15%\" align=\"right\">" +
                    "数字工号：</td>" +
                "<td colspan=\"2\">");
                _numberCodeText.RenderControl(writer);
                writer.Write("</td>                    " +
                "<td align=\"center\"><input id=\"advanceSelectButton\" class=\"selectButton\" type=\"button\" value=\"查询\" onclick=\"javascript:userpicker.advanceSelect()\" />" +
                        "" +
                        "</td>" +
            "</tr>" +
            "<tr>" +
                "<td style=\"width: 18%\" align=\"right\">" +
                    "Portal帐号：</td>" +
                "<td colspan=\"2\">");
                _portalText.RenderControl(writer);
                writer.Write("</td>" +
                    "<td colspan=\"2\" align=\"right\">" +
                    "部门名称：</td>" +
                "<td colspan=\"2\">");
                _departText.RenderControl(writer);
                writer.Write("</td>" +
                "<td>" +
                "</td>                " +
            "</tr>" +
            "<tr>" +
                "<td align=\"right\">" +
                    "用户类型：</td>" +
                "<td colspan=\"4\">");
                _checkBoxList.RenderControl(writer);
                writer.Write("</td>" +
                "<td colspan=\"2\">");
                _checkBox.RenderControl(writer); writer.Write("</td><td>");
                // Import and template links, plus the hidden file input, appear only when
                // UpLoadEnabled is true; getUserTxtModel, written earlier, returns the URL of the
                // embedded usermodel.txt resource.
                if (UpLoadEnabled)
                    writer.Write("<a href=\"#\" onclick=\"javascript:userpicker.UPUFile()\">导入用户</a>&nbsp;&nbsp;<a href=\"#\" onclick=\"javascript:userpicker.DLUFile()\">模版下载</a><input id=\"userPickerUserFile\"  type=\"file\" style=\"display:none\" ACCEPT=\"text/plain\" />");
                writer.Write("</td>" +
            "</tr>" +
            "<tr>" +
                "<td colspan=\"8\">" +
                    "<table>" +
                        "<tr>" +
                        "<td>" +
                            "<TABLE cellSpacing=\"0\" cellPadding=\"0\" border=\"0\"   class=\"advanceControlStyle\" >" +
                                 "<TBODY>" +
                                      "<TR class=\"controlHeadStyle\" style=\"BACKGROUND-IMAGE: url(" + this.Page.ResolveUrl(TitleImage) + @")""><TD class=""colStyle""  align=""center"" style=""BORDER-RIGHT: white 2px solid; BORDER-TOP: white 2px solid; BORDER-LEFT: white 2px solid; HEIGHT: 25px;font-weight:bold;"">
                                                                    <span id=""advanceDepartTitle"" class=""treeTitleStyle"">" + this.AdvanceDepartTitle + @"</span></TD>                                                
                                      </TR>
                                      <TR class=""controlBodyStyle"">
                                           <TD class=""colStyle"" style=""BORDER-LEFT: white 2px solid;"" align=""left""><div style="" width:97%;background-color:white;OVERFLOW: auto; border-style:inset;border-width:2px; HEIGHT: 97%;"">
                                              ");

                #region 高级模式的左边树
                _advanceDepartsLable.RenderControl(writer);

                #endregion
                writer.Write(@"</div></TD>
                                      </TR>                                            
                                 </TBODY>
                            </TABLE>
                        </td>
                        <td>
                            <TABLE cellSpacing=""0"" cellPadding=""0"" border=""0""   class=""advanceControlStyle"" >
                                 <TBODY>
                                      <TR class=""controlHeadStyle""  align=""center""  style=""BACKGROUND-IMAGE: url(" + this.Page.ResolveUrl(TitleImage) + @")""><TD class=""colStyle"" style=""BORDER-RIGHT: white 2px solid; BORDER-TOP: white 2px solid; BORDER-LEFT: white 2px solid; HEIGHT: 25px;font-weight:bold;"">
                                                                    <span id=""advanceUserTitle"" class=""treeTitleStyle"">" + this.AdvanceUserTitle + @"</span></TD> 
                                      </TR>
                                      <TR  class=""controlBodyStyle"">
                                          <td class=""colStyle"" align=""left"" style=""border-left: white 2px solid""><div style=""background-color:white;OVERFLOW: auto; HEIGHT: 100%;width:100%;"">
                                              ");

                #region 高级模式的右边树
                // AM lists candidate users in the middle column; its change handler passes flag 0,
                // while the two selected lists pass 1 (see OnPreRender).
                _selectedAMUser.RenderControl(writer);
                #endregion


                // The advance move buttons use list id ADLL with the same direction codes as the
                // normal layout.
                writer.Write(@"</div></td>
                                      </TR>                                            
                                </TBODY>
                            </TABLE>
                        </td>                        
                        <td  align=""center""><input class=""moveButtonStyle"" type=""button"" value="">>""  onclick=""javascript:userpicker.userMove('ADLL',2)"" /><br /><br /><input class=""moveButtonStyle"" type=""button"" value="">""  onclick=""javascript:userpicker.userMove('ADLL',0)"" /><br /><br /><input class=""moveButtonStyle"" type=""button"" value=""<""  onclick=""javascript:userpicker.userMove('ADLL',1)"" /><br /><br /><input class=""moveButtonStyle"" type=""button"" value=""<<""  onclick=""javascript:userpicker.userMove('ADLL',3)"" />
                        </td>
                        <td>
                            <TABLE cellSpacing=""0"" cellPadding=""0"" border=""0"" class=""advanceControlStyle"">
                                 <TBODY>
                                      <TR class=""controlHeadStyle"" style=""BACKGROUND-IMAGE: url(" + this.Page.ResolveUrl(TitleImage) + @")""><TD class=""colStyle"" align=""center"" style=""BORDER-RIGHT: white 2px solid; BORDER-TOP: white 2px solid; BORDER-LEFT: white 2px solid; HEIGHT: 25px;font-weight:bold;"">
                                                                    <span id=""advanceSelectedTitle"" class=""treeTitleStyle"">" + this.AdvanceSelectedTitle + @"</span></TD>                                                
                                      </TR>
                                      <TR class=""controlBodyStyle"">
                                           <TD class=""colStyle"" style=""BORDER-LEFT: white 2px solid;"" align=left ><div style="" OVERFLOW: auto; HEIGHT: 100%;width:100%;background-color:white"">
                                              ");
                #region 高级模式右边的已选树
                _selectedARUser.RenderControl(writer);
                #endregion

                writer.Write(@"</div></TD>
                                      </TR>                                            
                                 </TBODY>
                            </TABLE>
                        </td>
                    </tr>
                    </table>                    
                </td>               
            </tr>
        </table>
    </div>");
            }
        }

        /// <summary>
        /// 呈现之前的操作
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreRender(EventArgs e)
        {
            // SaveImage resolves the stylesheet, script, title image and service URL and loads the
            // tree XML. It runs first so that data is in place when the renderers are re-rendered
            // below.
            SaveImage();
            // Switching view state off here, after CreateChildControls enabled it, means neither
            // this control nor its children save view state. The selection survives a round trip
            // only through the hidden field.
            EnableViewState = false;
            // Cleared on every request and refilled below only on the first request.
            this._selectedHidden.Value = "";
            // Twins, for example, is stored as "2"; LoadPostData reads it back with
            // Convert.ToInt32.
            this._selectedMH.Value = Convert.ToInt32(this.PickerModel).ToString();

            // Every user type starts checked on each request.
            for (int i = 0; i < _checkBoxList.Items.Count; i++)
            {
                _checkBoxList.Items[i].Selected = true;
            }

            // Only the trees the current mode renders get a compiled transform, each built with
            // its own list id.
            if (PickerModel == UserPickerModel.OnlyNormal)
            {
                _normalLable.XslTrans = GetXSLT(_normalLable.ListId, XslType.normalleftTree);
                _normalLable.ReRender();
            }

            if (PickerModel == UserPickerModel.OnlyAdvance)
            {
                _advanceDepartsLable.XslTrans = GetXSLT(_advanceDepartsLable.ListId, XslType.advanceleftTree);
                _advanceDepartsLable.ReRender();
            }

            if (PickerModel == UserPickerModel.Twins)
            {
                _normalLable.XslTrans = GetXSLT(_normalLable.ListId, XslType.normalleftTree);
                _normalLable.ReRender();
                _advanceDepartsLable.XslTrans = GetXSLT(_advanceDepartsLable.ListId, XslType.advanceleftTree);
                _advanceDepartsLable.ReRender();

            }


            // On the first request, users the page added to SelectedUsers are serialized; for
            // example, items (A,1) and (B,2) become "A|1;B|2". Postbacks leave the field empty.
            if (!this.Page.IsPostBack)
            {
                if (this.SelectedUsers != null && this.SelectedUsers.Count > 0)
                {
                    this._selectedHidden.Value = SetSelectedValue(this.SelectedUsers);
                }
            }

            this._checkBox.Checked = false;
            _checkBoxList.AutoPostBack = false;
            _checkBox.Attributes.Add("onclick", "javascript:userpicker.selectChildCheck(this)");
            // Items are addressed by index 0 to 2, matching the three added in
            // CreateChildControls; each passes its value 1, 2 or 3 to selectUserType.
            _checkBoxList.Items[0].Attributes.Add("onclick", "javascript:userpicker.selectUserType(this," + _checkBoxList.Items[0].Value + ")");
            _checkBoxList.Items[1].Attributes.Add("onclick", "javascript:userpicker.selectUserType(this," + _checkBoxList.Items[1].Value + ")");
            _checkBoxList.Items[2].Attributes.Add("onclick", "javascript:userpicker.selectUserType(this," + _checkBoxList.Items[2].Value + ")");

            // Each list reports changes through picker.ClickUserLB with its list id, the selection
            // field's client id, and a flag that is 1 for selected lists and 0 for the advance
            // candidate list.
            _selectedNRUser.Attributes.Add("Onchange", "javascript:picker.ClickUserLB(this,'NULL','" + _selectedHidden.ClientID + "',1);");
            _selectedAMUser.Attributes.Add("Onchange", "javascript:picker.ClickUserLB(this,'ADLL','" + _selectedHidden.ClientID + "',0);");
            _selectedARUser.Attributes.Add("Onchange", "javascript:picker.ClickUserLB(this,'ADLL','" + _selectedHidden.ClientID + "',1);");
            // The stylesheet and script links go into Page.Header, so the page needs a server-side
            // head element when AutoTheme or DefaultScript is true.
            if (this._cssFile != null && this._cssFile != "")
                this.Page.Header.Controls.Add(new LiteralControl("<link rel=\"stylesheet\" href=\"" + _cssFile + "\" type=\"text/css\" />"));
            if (this._scriptFile != null && this._scriptFile != "")
                this.Page.Header.Controls.Add(new LiteralControl("<script type=\"text/javascript\" src=\"" + _scriptFile + "\">var c</script>"));

        }

        /// <summary>
        /// 从参数加载视图状态
        /// </summary>
        /// <param name="savedState">状态</param>
        protected override void LoadViewState(object savedState)
        {
            // Passes straight to the base implementation; this control adds no state of its own.
            base.LoadViewState(savedState);
        }

        /// <summary>
        /// 保存视图状态
        /// </summary>
        /// <returns></returns>
        protected override object SaveViewState()
        {
            return base.SaveViewState();
        }

        #endregion

        #region private method

        private void ReRender()
        {
            // Render calls this first, so the renderers exist before their BackColor is set and
            // before they are written out.
            this.EnsureChildControls();
            this._normalLable.BackColor = Color.White;
            this._advanceDepartsLable.BackColor = Color.White;
        }

        /// <summary>
        /// 保存图片标题
        /// </summary>
        private void SaveImage()
        {
            try
            {
                if (AutoTheme)
                {
                    // GetUrl escapes & for HTML; for example, a resource query a=1&b=2 becomes
                    // a=1&amp;b=2 inside the link tag.
                    this._cssFile = GetUrl(DefaultUICSS);
                }
                if (DefaultScript)
                {

                    this.ScriptFile = GetUrl(DefaultUIScript);
                }


                // A blank TitleImage is replaced with WFUserPicker_title.jpg resolved against the
                // page; a non-blank one is kept as it is.
                if (IsUseTitleImage)
                {
                    if (TitleImage == null || "" == TitleImage.Trim())
                        TitleImage = this.Page.ResolveUrl("WFUserPicker_title.jpg");
                }

                // With a blank key, the address is a fixed appSettings entry plus ServiceUrl, so a
                // base B gives B/WebService/PickerService.asmx. Otherwise the key names the
                // appSettings entry that holds the full address. A missing entry yields just
                // ServiceUrl in the first case and null in the second.
                if (WebServiceUrlKey == null || "" == WebServiceUrlKey.Trim())
                    this._webServiceUrl = ConfigurationManager.AppSettings["K2WorkStation"] + ServiceUrl;
                else
                    this._webServiceUrl = ConfigurationManager.AppSettings[_webServiceUrlKey];

                // InitData fetches the tree only when no XML was assigned before pre-render.
                InitData();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitData()
        {
            try
            {
                if (null == XmlLeftDataSource)
                {
                    GetDefaultDataSource();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Builds the tree document from PickerService.GetDepartInfo for RoofDPID and assigns it
        /// through XmlLeftDataSource, which also hands it to both renderers.
        /// </summary>
        private void GetDefaultDataSource()
        {
            XmlDocument xml = null;

            try
            {
                if (null == _tempDoc)
                {
                    using (PickerService ps = new PickerService())
                    {
                        // Resolves the service address the same way SaveImage does for the client.
                        if (WebServiceUrlKey == null || "" == WebServiceUrlKey.Trim())
                            ps.Url = ConfigurationManager.AppSettings["K2WorkStation"] + ServiceUrl;
                        else
                        {
                            ps.Url = ConfigurationManager.AppSettings[_webServiceUrlKey];
                        }

                        XmlNode xn = ps.GetDepartInfo(RoofDPID);
                        xml = new XmlDocument();
                        // Wraps the children of the returned node in a tree root with
                        // formtype="window"; a result holding two department nodes gives that root
                        // with those two nodes. A null result leaves an empty tree element.
                        XmlElement node = xml.CreateElement("tree");
                        XmlAttribute formtype = xml.CreateAttribute("formtype");
                        formtype.InnerText = "window";
                        node.Attributes.Append(formtype);
                        if (null != xn)
                            node.InnerXml = xn.InnerXml;
                        xml.AppendChild(node);
                        // Cached for this instance only; because a control instance lives for one
                        // request, each request calls the service again.
                        _tempDoc = xml;
                    }
                }

                this.XmlLeftDataSource = _tempDoc;

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                xml = null;
            }
        }

        /// <summary>
        /// Joins items as text|value pairs separated by ';', with no separator before the first; a
        /// null or empty collection gives an empty string. AddValues reverses this, so the round
        /// trip only reproduces the items when no text or value contains ';' or '|'.
        /// </summary>
        private string SetSelectedValue(ListItemCollection items)
        {
            try
            {
                StringBuilder sbu = new StringBuilder();
                if (items != null && items.Count > 0)
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (i == 0)
                            sbu.Append(items[i].Text + "|" + items[i].Value);
                        else
                            sbu.Append(";" + items[i].Text + "|" + items[i].Value);
                    }
                }
                return sbu.ToString();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the named manifest resource stream from this assembly; the caller owns the
        /// stream and must close it.
        /// </summary>
        private Stream GetImageStream(string imageName)
        {
            try
            {
                Assembly asm = Assembly.GetExecutingAssembly();
                return asm.GetManifestResourceStream(imageName);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private string GetUrl(string type)
        {
            try
            {
                return this.Page.ClientScript.GetWebResourceUrl(typeof(WFUserPicker), type).Replace("&", "&amp;");
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Produces the compiled transform for one tree. A page-supplied XslTreeFile takes
        /// precedence; otherwise the embedded template for the tree type is loaded, its
        /// placeholders are replaced, and the result is compiled.
        /// </summary>
        private System.Xml.Xsl.XslCompiledTransform GetXSLT(string lid, XslType type)
        {
            Stream xsl = null;
            XmlDocument xmlTemplate = null;
            System.Xml.Xsl.XslCompiledTransform transform = new System.Xml.Xsl.XslCompiledTransform();
            try
            {
                // For XslType.selected nothing is loaded and an empty transform is returned.
                if (type == XslType.selected)
                {
                }
                else
                {
                    // When set, this single file is used for both tree types.
                    if (null != XslTreeFile)
                    {
                        transform.Load(this.Context.Server.MapPath(XslTreeFile));
                    }
                    else
                    {
                        if (type == XslType.advanceleftTree)
                        {
                            Assembly asm = Assembly.GetExecutingAssembly();
                            xsl = asm.GetManifestResourceStream(DefaultUIAdvanceXSLT);
                        }
                        if (type == XslType.normalleftTree)
                        {
                            Assembly asm = Assembly.GetExecutingAssembly();
                            xsl = asm.GetManifestResourceStream(DefaultUITreeXSLT);

                        }
                        xmlTemplate = new XmlDocument();
                        xmlTemplate.Load(xsl);
                        StringBuilder xmls = new StringBuilder();
                        xmls.Append(xmlTemplate.InnerXml);
                        // Text substitution happens before parsing. With ClientID picker1 and lid
                        // ADLL, __$ClientID$__ becomes picker1, __$userListDiv$__ becomes ADLL and
                        // __$userPickerDivId$__ becomes picker1_ADLL, giving each tree element ids
                        // unique to this control instance.
                        xmls.Replace("__$ClientID$__", this.ClientID);
                        xmls.Replace("__$userListDiv$__", lid);
                        xmls.Replace("__$userPickerDivId$__", this.ClientID + "_" + lid);
                        // The substituted text is parsed into a document because
                        // XslCompiledTransform.Load with a string would treat it as a URI.
                        xmlTemplate = new XmlDocument();
                        xmlTemplate.LoadXml(xmls.ToString());
                        transform.Load(xmlTemplate);

                    }
                }
                return transform;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The resource stream is closed here whether or not compilation succeeded.
                if (null != xsl)
                    xsl.Close();
                xmlTemplate = null;
            }
        }

        #endregion
        #region IPostBackDataHandler 成员

        bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            try
            {
                // The flag keeps the selection from being appended a second time if the page calls
                // this again in the same request.
                if (!isPostData)
                {
                    this.EnsureChildControls();
                    string value = postCollection[_selectedHidden.UniqueID];
                    string postModel = postCollection[_selectedMH.UniqueID];
                    // The mode is restored before AddValues so the items land in the list
                    // SelectedUsers picks for that mode; a missing field converts to 0, which is
                    // OnlyNormal.
                    this.PickerModel = (UserPickerModel)Convert.ToInt32(postModel);

                    if (!string.IsNullOrEmpty(value))
                        AddValues(value);
                    isPostData = true;
                }
                // Returning true makes the page call RaisePostDataChangedEvent, which does nothing
                // here.
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        void IPostBackDataHandler.RaisePostDataChangedEvent()
        {
        }

        #endregion
        /// <summary>
        /// Splits "A|1;B|2" into items (A,1) and (B,2) and appends them to SelectedUsers. An entry
        /// without '|', including an empty one from a trailing ';', throws
        /// IndexOutOfRangeException, and parts after a second '|' are ignored.
        /// </summary>
        private bool AddValues(string values)
        {
            try
            {
                if (!string.IsNullOrEmpty(values))
                {
                    string[] users = values.Split(';');
                    foreach (string v1 in users)
                    {
                        string[] s = v1.Split('|');
                        SelectedUsers.Add(new ListItem(s[0], s[1]));
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #region  enum
        /// <summary>
        /// Selects which template GetXSLT loads; selected yields an unloaded transform.
        /// </summary>
        private enum XslType
        {
            normalleftTree = 0,
            advanceleftTree = 1,
            selected = 2
        }

        /// <summary>
        /// These numeric values are what the module hidden field carries between requests and what
        /// SelectedUsers, OnPreRender and Render branch on.
        /// </summary>
        public enum UserPickerModel
        {
            /// <summary>
            /// 普通模式
            /// </summary>
            OnlyNormal = 0,
            /// <summary>
            /// 高级模式
            /// </summary>
            OnlyAdvance = 1,
            /// <summary>
            /// 双重模式
            /// </summary>
            Twins = 2
        }
        #endregion
    }
}
