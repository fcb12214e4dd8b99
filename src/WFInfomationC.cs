/*
 * Renders a workflow form header as an ASP.NET composite control. It shows a table with the
 * applicant, the request time, the process name, the current step and a folio text box with an
 * auto-generate check box, followed by a row of view, save-draft, delete-draft, handle, transfer,
 * exit and print buttons. OnInit reads fn, sn or pid from the query string and builds the URL
 * suffix the dialogs use, and OnPreRender fills the labels through WFHelper on the first request
 * only. Save-draft, delete-draft and print clicks only raise matching events, and exit also closes
 * the window. Handle and transfer register script that opens a modal page and then posts back
 * through a hidden input named after the control, where RaisePostDataChangedEvent matches the
 * posted button UniqueID and raises the after-handle or after-transfer event with data from
 * valueHidden.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using Framework.workflow.WFContract;
using Framework.workflow.WFContract.WFCommon;
using Framework.workflow.WFContract.WFCore;
using Framework.workflow.WFContract.WFManager;
using Framework.workflow.WFK2BP.WFCore;
using Framework.workflow.WFK2BP.WFManager;
using Framework.workflow.WFK2BP;

namespace Framework.workflow.UI
{
    /// <summary>
    /// WFInfomationC,reg.html页面的专用控件，有一系列的按钮用于响应不同的操作
    /// 轻质工作流支持外部中断流程的启动，可通过本类的KeyParam属性来设定启动参数，这些参数将作为
    /// 启动流程时的参数
    /// </summary>
    [
        ToolboxData("<{0}:WFInfomationC runat=\"server\" ></{0}:WFInfomationC>")
    ] 
    public class WFInfomationC : CompositeControl, IPostBackDataHandler
    {
        /// <summary>
        /// Manifest name of the stylesheet embedded as a web resource; GetUrl turns it into a
        /// WebResource URL, and Render links it only when AutoTheme is on.
        /// </summary>
        private const string DefaultUICSS = "Framework.workflow.UI.CSS.workflowUI.css";
        /// <summary>
        /// Query string values fn, sn and pid, read in OnInit on every request. OnPreRender chooses
        /// its data source from which of them are present together with IsStartPage, and the
        /// dispose and redirect click handlers check fullname and sn before opening a dialog.
        /// </summary>
        private string fullname;
        private string sn;
        /// <summary>
        /// Empty until TimeNow first reads it. It is held only in this field, so each new control
        /// instance takes a fresh time.
        /// </summary>
        private string timeNow = "";
        private string pid;
        /// <summary>
        /// Query suffix appended to GoDisposePage or GoRedirectPage. For example, fn "Leave" on a
        /// start page gives "?fn=Leave&amp;act=s", and sn "12_5" on a handling page gives
        /// "?sn=12_5&amp;act=d". It stays null when neither case matches, and string concatenation
        /// then treats it as empty.
        /// </summary>
        private string urlparams;
        /// <summary>
        /// Default captions, copied into each button's attribute object when that object is first
        /// created; SetButtonProperties later trims and applies them to the buttons.
        /// </summary>
        private string _viewBText = "查看流程图";
        private string _saveDraftBText = "保存草稿";
        private string _delDraftBText = "删除草稿";
        private string _disposeBText = "办理";
        private string _redirectBText = "转交";
        private string _exitBText = "退出";
        private string _printBText = "打印";
        #region 在IDE设计工具上显示WFInfomationC控件的属性列表controls.WFInfomationC 在 Page 上的注册指令将类名 (ClassName) 和命名空间 (Namespace) 属性添加到 DefaultProperties 控件的 Attribute 声明，这样默认情况下类名和命名空间属性将显示在 Visual Studio 的属性浏览器中。
        /// <summary>
        /// Child buttons created in CreateChildControls. The public properties below call
        /// EnsureChildControls first, so reading them never returns an unbuilt button. viewButton
        /// is given no click handler.
        /// </summary>
        Button viewButton;
        Button saveDraftButton;
        Button delDraftButton;
        Button disposeButton;
        Button redirectButton;
        Button exitButton;
        Button printButton;

        /// <summary>
        /// Title labels carry fixed captions. The matching Content labels are filled in
        /// CreateChildControls (the date) and in OnPreRender (the rest).
        /// </summary>
        Label requestUserTitle;
        Label requestUserContent;
        Label requestDateTitle;
        Label requestDateContent;
        Label processNameTitle;
        Label processNameContent;
        Label activityNameTitle;
        Label activityNameContent;
        Label folioTitle;

        /// <summary>
        /// cbfolio toggles whether folioTextBox is enabled, and folioTextBox's ID "txtFolio" is the
        /// target rfvFolio validates.
        /// </summary>
        CheckBox cbfolio;
        TextBox folioTextBox;

        /// <summary>
        /// Hidden fields rendered in the button cell. RaisePostDataChangedEvent reads
        /// valueHidden.Value as the result of the handle or transfer dialog.
        /// </summary>
        HiddenField textHidden;
        HiddenField valueHidden;
        /// <summary>
        /// rfvFolio is enabled only on a start page; cvUserid fails whenever the applicant label is
        /// empty.
        /// </summary>
        RequiredFieldValidator rfvFolio;
        CustomValidator cvUserid;

        /// <summary>
        /// Holders for style and behaviour settings. The properties below create them lazily with a
        /// default ID and caption, and SetProperties copies them onto the child controls.
        /// </summary>
        WorkflowButtonAttr _viewButtonAttribute = null;
        WorkflowButtonAttr _saveDraftButtonAttribute = null;
        WorkflowButtonAttr _delDraftButtonAttribute = null;
        WorkflowButtonAttr _redirectButtonAttribute = null;
        WorkflowButtonAttr _exitButtonAttribute = null;
        WorkflowButtonAttr _disposeButtonAttribute = null;
        WorkflowButtonAttr _printButtonAttribute = null;
        Style _labelStyle=null;
        WorkflowTextBoxAttr _textboxStyle = null;
        WorkflowCheckAttr _checkboxStyle = null;


        /// <summary>
        /// Returns the cached request time. The first read, or any read while it is blank, fills it
        /// with DateTime.Now formatted by the current culture's default format.
        /// </summary>
        [Browsable(false)]
        public string TimeNow
        {
            get
            {
                if (timeNow.Trim() == "")
                    timeNow = DateTime.Now.ToString();
                return timeNow;
            }
        }

        /// <summary>
        /// Forces CreateChildControls to have run before returning the child button; the other
        /// button properties below work the same way.
        /// </summary>
        [Browsable(false)]
        public Button ViewButton
        {
            get
            {
                EnsureChildControls();
                return viewButton;
            }
        }

        [Browsable(false)]
        public Button SaveDraftButton
        {
            get
            {
                EnsureChildControls();
                return saveDraftButton;
            }
        }

        [Browsable(false)]
        public Button DelDraftButton
        {
            get
            {
                EnsureChildControls();
                return delDraftButton;
            }
        }

        [Browsable(false)]
        public Button DisposeButton
        {
            get
            {
                EnsureChildControls();
                return disposeButton;
            }
        }

        [Browsable(false)]
        public Button RedirectButton
        {
            get
            {
                EnsureChildControls();
                return redirectButton;
            }
        }

        [Browsable(false)]
        public Button ExitButton
        {
            get
            {
                EnsureChildControls();
                return exitButton;
            }
        }

        [Browsable(false)]
        public Button PrintButton
        {
            get
            {
                EnsureChildControls();
                return printButton;
            }
        }

        /// <summary>
        /// Created on first read with ID "wfVBtn" and the default caption. If the control is
        /// already tracking view state, the new object starts tracking too, so later changes to it
        /// are recorded. SetButtonProperties copies this ID onto viewButton, so the button's
        /// UniqueID ends in it.
        /// </summary>
        [Category("控件参数"),
        Description("查看流程图按钮样式"),
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        NotifyParentProperty(true),
        DefaultValue(null)]
        public WorkflowButtonAttr ViewButtonAttribute
        {
            get
            {
                if (_viewButtonAttribute == null)
                {
                    _viewButtonAttribute = new WorkflowButtonAttr();
                    _viewButtonAttribute.ID = "wfVBtn";
                    _viewButtonAttribute.Text = this._viewBText;
                    if (IsTrackingViewState)
                    {
                        ((IStateManager)_viewButtonAttribute).TrackViewState();
                    }
                }
                return _viewButtonAttribute;
            }
        }

        /// <summary>
        /// Same lazy pattern as ViewButtonAttribute, with ID "wfSDBtn".
        /// </summary>
        [Category("控件参数"),
        Description("保存草稿按钮样式"),
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        NotifyParentProperty(true),
        DefaultValue(null)]
        public WorkflowButtonAttr SaveDraftButtonAttribute
        {
            get
            {
                if (_saveDraftButtonAttribute == null)
                {
                    _saveDraftButtonAttribute = new WorkflowButtonAttr();
                    _saveDraftButtonAttribute.ID = "wfSDBtn";
                    _saveDraftButtonAttribute.Text = this._saveDraftBText;
                    if (IsTrackingViewState)
                    {
                        ((IStateManager)_saveDraftButtonAttribute).TrackViewState();
                    }
                }
                return _saveDraftButtonAttribute;
            }
        }

        /// <summary>
        /// Same lazy pattern, with ID "wfDDBtn".
        /// </summary>
        [Category("控件参数"),
        Description("删除草稿按钮样式"),
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        NotifyParentProperty(true),
        DefaultValue(null)]
        public WorkflowButtonAttr DelDraftButtonAttribute
        {
            get
            {
                if (_delDraftButtonAttribute == null)
                {
                    _delDraftButtonAttribute = new WorkflowButtonAttr();
                    _delDraftButtonAttribute.ID = "wfDDBtn";
                    _delDraftButtonAttribute.Text = this._delDraftBText;
                    if (IsTrackingViewState)
                    {
                        ((IStateManager)_delDraftButtonAttribute).TrackViewState();
                    }
                }
                return _delDraftButtonAttribute;
            }
        }

        /// <summary>
        /// ID "wfRBtn". Like the handle button, the resulting redirectButton.UniqueID is handed to
        /// the dialog script and compared again after the postback, so it has to stay the same
        /// between the click request and the postback that follows.
        /// </summary>
        [Category("控件参数"),
        Description("跳转按钮样式"),
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        NotifyParentProperty(true),
        DefaultValue(null)]
        public WorkflowButtonAttr RedirectButtonAttribute
        {
            get
            {
                if (_redirectButtonAttribute == null)
                {
                    _redirectButtonAttribute = new WorkflowButtonAttr();
                    _redirectButtonAttribute.ID = "wfRBtn";
                    _redirectButtonAttribute.Text = this._redirectBText;
                    if (IsTrackingViewState)
                    {
                        ((IStateManager)_redirectButtonAttribute).TrackViewState();
                    }
                }
                return _redirectButtonAttribute;
            }
        }

        /// <summary>
        /// Same lazy pattern, with ID "wfEBtn".
        /// </summary>
        [Category("控件参数"),
        Description("退出按钮样式"),
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        NotifyParentProperty(true),
        DefaultValue(null)]
        public WorkflowButtonAttr ExitButtonAttribute
        {
            get
            {
                if (_exitButtonAttribute == null)
                {
                    _exitButtonAttribute = new WorkflowButtonAttr();
                    _exitButtonAttribute.ID = "wfEBtn";
                    _exitButtonAttribute.Text = this._exitBText;
                    if (IsTrackingViewState)
                    {
                        ((IStateManager)_exitButtonAttribute).TrackViewState();
                    }
                }
                return _exitButtonAttribute;
            }
        }

        /// <summary>
        /// ID "wfDBtn" becomes disposeButton's ID through SetButtonProperties.
        /// RaisePostDataChangedEvent compares the posted value with disposeButton.UniqueID, so this
        /// ID must not differ between the click request and the following postback.
        /// </summary>
        [Category("控件参数"),
        Description("办理按钮样式"),
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        NotifyParentProperty(true),
        DefaultValue(null)]
        public WorkflowButtonAttr DisposeButtonAttribute
        {
            get
            {
                if (_disposeButtonAttribute == null)
                {
                    _disposeButtonAttribute = new WorkflowButtonAttr();
                    _disposeButtonAttribute.ID = "wfDBtn";
                    _disposeButtonAttribute.Text = this._disposeBText;
                    if (IsTrackingViewState)
                    {
                        ((IStateManager)_disposeButtonAttribute).TrackViewState();
                    }
                }
                return _disposeButtonAttribute;
            }
        }

        /// <summary>
        /// Same lazy pattern, with ID "wfPBtn".
        /// </summary>
        [Category("控件参数"),
        Description("打印按钮样式"),
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        NotifyParentProperty(true),
        DefaultValue(null)]
        public WorkflowButtonAttr PrintButtonAttribute
        {
            get
            {
                if (_printButtonAttribute == null)
                {
                    _printButtonAttribute = new WorkflowButtonAttr();
                    _printButtonAttribute.ID = "wfPBtn";
                    _printButtonAttribute.Text = this._printBText;
                    if (IsTrackingViewState)
                    {
                        ((IStateManager)_printButtonAttribute).TrackViewState();
                    }
                }
                return _printButtonAttribute;
            }
        }

        /// <summary>
        /// Created on first read with CSS class "WFControlLabel". SetProperties applies it to all
        /// nine labels, title labels included.
        /// </summary>
        [Category("控件样式"),
        Description("Label样式"),
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        NotifyParentProperty(true),
        DefaultValue(null)]
        public Style LabelStyle
        {
            get
            {
                if (_labelStyle == null)
                {
                    _labelStyle = new Style();

                    _labelStyle.CssClass = "WFControlLabel";
                    if (IsTrackingViewState)
                    {
                        ((IStateManager)_labelStyle).TrackViewState();
                    }
                }
                return _labelStyle;
            }
        }

        /// <summary>
        /// Created with ID "txtFolio" and a width of 300 pixels. Its Enabled flag is set in
        /// CreateChildControls from IsStartPage and flipped by cbfolio_CheckedChanged, and
        /// SetTextBoxProperties copies it onto folioTextBox. The ID is not copied, so folioTextBox
        /// keeps the ID set in CreateChildControls.
        /// </summary>
        [Category("控件参数"),
        Description("TextBox样式"),
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        NotifyParentProperty(true),
        DefaultValue(null)]
        public WorkflowTextBoxAttr TextBoxAttribute
        {
            get
            {
                if (_textboxStyle == null)
                {
                    _textboxStyle = new WorkflowTextBoxAttr();
                    _textboxStyle.ID = "txtFolio";
                    _textboxStyle.Width = new Unit(300);

                    if (IsTrackingViewState)
                    {
                        ((IStateManager)_textboxStyle).TrackViewState();
                    }
                }
                return _textboxStyle;
            }
        }

        /// <summary>
        /// Created with ID "cbAutoFolio" and caption "自动生成". SetCheckBoxProperties copies Checked
        /// from here onto cbfolio on every SetProperties call. For that reason
        /// cbfolio_CheckedChanged stores the posted state here first; otherwise Render would reset
        /// the box.
        /// </summary>
        [Category("控件参数"),
        Description("CheckBox样式"),
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        NotifyParentProperty(true),
        DefaultValue(null)]
        public WorkflowCheckAttr CheckBoxAttribute
        {
            get
            {
                if (_checkboxStyle == null)
                {
                    _checkboxStyle = new WorkflowCheckAttr();
                    _checkboxStyle.ID = "cbAutoFolio";
                    _checkboxStyle.Text = "自动生成";

                    if (IsTrackingViewState)
                    {
                        ((IStateManager)_checkboxStyle).TrackViewState();
                    }
                }
                return _checkboxStyle;
            }
        }
        #endregion 设置属性

        #region 样式属性定义
        /// <summary>
        /// CSS class names written by Render. FormCssClass goes on the table, the F_ classes on the
        /// three form rows and their header and content cells, and the B_ classes on the button row
        /// and its single cell.
        /// </summary>
        string _tableCssClass = "WFInfoUI_CC";
        [Category("控件样式"), Description("表格整体的CssClass")]
        public string FormCssClass
        {
            get { return _tableCssClass; }
            set { _tableCssClass = value; }
        }

        string _fRowCssClass = "WFInfoUI_CTrC";
        [Category("控件样式"), Description("表单行的CssClass")]
        public string F_RowCssClass
        {
            get { return _fRowCssClass; }
            set { _fRowCssClass = value; }
        }

        string _fCellHCssClass = "WFInfoUI_CTdTC";
        [Category("控件样式"), Description("表单格Head的CssClass")]
        public string F_CellHCssClass
        {
            get { return _fCellHCssClass; }
            set { _fCellHCssClass = value; }
        }

        string _fCellCCssClass = "WFInfoUI_CTdCC";
        [Category("控件样式"), Description("表单格Content的CssClass")]
        public string F_CellCCssClass
        {
            get { return _fCellCCssClass; }
            set { _fCellCCssClass = value; }
        }

        string _bRowCssClass = "WFInfoUI_BTrC";
        [Category("控件样式"), Description("按钮栏行的CssClass")]
        public string B_RowCssClass
        {
            get { return _bRowCssClass; }
            set { _bRowCssClass = value; }
        }

        string _bCellCssClass = "WFInfoUI_BTdC";
        [Category("控件样式"), Description("按钮栏单元格的CssClass")]
        public string B_CellCssClass
        {
            get { return _bCellCssClass; }
            set { _bCellCssClass = value; }
        }
        #endregion

        #region 关键属性
        // KeyParam属性，MVP控件的一个属性，逻辑控制关键属性
        string _keyParams = String.Empty;

        /// <summary>
        /// Used only by disposeButton_Click, which URL-encodes it in UTF-8 and passes it as the
        /// eventArgument of the handle dialog.
        /// </summary>
        [Category("WFCAttr"), 
            Description("影响流程流转的全局关键参数，参数格式：“参数名:参数值”，多个参数时以分号分隔，如：“参数名1:参数值1;参数名2:参数值2”"),
            NotifyParentProperty(true), 
            Browsable(false)]
        public string KeyParams
        {
            get { return _keyParams; }
            set { _keyParams = value; }
        }

        /// <summary>
        /// When true, Render writes a link element pointing at the embedded stylesheet before the
        /// table.
        /// </summary>
        bool _AutoTheme = true;
        [Category("WFCAttr"), Description("是否使用默认样式"),NotifyParentProperty(true)]
        public bool AutoTheme
        {
            get { return _AutoTheme; }
            set { _AutoTheme = value; }
        }

        /// <summary>
        /// Selects the mode. True expects fn in the query string and enables the folio box and its
        /// required validator. False expects sn, or pid together with fn, and disables the folio
        /// box.
        /// </summary>
        bool _isStartPage = true;
        [Category("WFCAttr"), Description("是否为发起页面")]
        public bool IsStartPage
        {
            get { return _isStartPage; }
            set { _isStartPage = value; }
        }

        /// <summary>
        /// Passed to the WFHelper constructor, looked up as the applicant's name on a start page,
        /// and added as the user parameter of both dialog URLs.
        /// </summary>
        private string _loginid;
        [Browsable(false)]
        public string CurrentLoginId
        {
            get { return _loginid; }
            set { _loginid = value; }
        }

        /// <summary>
        /// Placed verbatim into the transfer dialog's feature string. With the defaults that string
        /// is "dialogHeight:460px;dialogWidth:630px;status:no;resizable:yes;scroll:yes;".
        /// </summary>
        string _redirectWHeight = "460px";
        [Category("WFCAttr"), Description("转交窗口的高度")]
        public string RedirectWHeight
        {
            get { return _redirectWHeight; }
            set { _redirectWHeight = value; }
        }

        string _redirectWWidth = "630px";
        [Category("WFCAttr"), Description("转交窗口的宽度")]
        public string RedirectWWidth
        {
            get { return _redirectWWidth; }
            set { _redirectWWidth = value; }
        }

        /// <summary>
        /// Placed verbatim into the handle dialog's feature string, in the same form as the
        /// transfer window sizes.
        /// </summary>
        string _disposeWHeight = "460px";
        [Category("WFCAttr"), Description("办理窗口的高度")]
        public string DisposeWHeight
        {
            get { return _disposeWHeight; }
            set { _disposeWHeight = value; }
        }

        string _disposeWWidth = "630px";
        [Category("WFCAttr"), Description("办理窗口的宽度")]
        public string DisposeWWidth
        {
            get { return _disposeWWidth; }
            set { _disposeWWidth = value; }
        }

        // 跳转页面属性,联机审批控件专有属性
        private string _goRedirectPage;
        /// <summary>
        /// Page opened by the transfer button. When it is null or blank, a transfer click only
        /// raises RedirectingButtonEvent.
        /// </summary>
        [Category("WFCAttr"), Description("选择转交用户页面"),
        DefaultValue(""), UrlProperty("*.aspx"),
        Editor("System.Web.UI.Design.UrlEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        public string GoRedirectPage
        {
            get { return _goRedirectPage; }
            set { _goRedirectPage = value; }
        }

        private string _goDisposePage;
        /// <summary>
        /// Page opened by the handle button. When it is null or blank, a handle click only raises
        /// DisposingWLButtonEvent.
        /// </summary>
        [Category("WFCAttr"), Description("办理工作页面"),
        DefaultValue(""), UrlProperty("*.aspx"),
        Editor("System.Web.UI.Design.UrlEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        public string GoDisposePage
        {
            get { return _goDisposePage; }
            set { _goDisposePage = value; }
        }

        private string _departId;
        /// <summary>
        /// Passed unchanged, without encoding, as the eventArgument of the transfer dialog.
        /// </summary>
        [Category("WFCAttr"), Description("转交窗口的宽度")]
        public string DepartId
        {
            get { return _departId; }
            set { _departId = value; }
        }
        #endregion

        #region 事件定义
        //CheckBox状态改变的Key
        private static readonly object CheckBoxKey = new object();
        //保存草稿按钮的Key
        private static readonly object SaveDraftButtonKey = new object();
        //删除草稿按钮的Key
        private static readonly object DelDraftButtonKey = new object();
        //保存退出按钮的Key
        private static readonly object ExitButtonKey = new object();
        //保存转交前按钮的Key
        private static readonly object RedirectingButtonKey = new object();
        //保存转交后按钮的Key
        private static readonly object RedirectedButtonKey = new object();
        //保存办理前按钮的Key
        private static readonly object DisposingWLButtonKey = new object();
        //保存办理后按钮的Key
        private static readonly object DisposedWLButtonKey = new object();
        //打印按钮的Key
        private static readonly object PrintButtonKey = new object();

        //声明CheckBox状态改变后的自定义事件
        [Description("CheckBox状态改变后的事件")]
        public event EventHandler CheckBoxChanged
        {
            // Handlers are kept in the control's Events list under a static key object, so
            // instances without subscribers store no delegate.
            add { Events.AddHandler(CheckBoxKey, value); }
            remove { Events.RemoveHandler(CheckBoxKey, value); }
        }

        //声明保存草稿按钮的自定义事件
        [Description("保存草稿按钮的事件")]
        public event EventHandler SaveDraftButtonEvent
        {
            add { Events.AddHandler(SaveDraftButtonKey, value); }
            remove { Events.RemoveHandler(SaveDraftButtonKey, value); }
        }

        //声明删除草稿按钮的自定义事件
        [Description("删除草稿按钮的事件")]
        public event EventHandler DelDraftButtonEvent
        {
            add { Events.AddHandler(DelDraftButtonKey, value); }
            remove { Events.RemoveHandler(DelDraftButtonKey, value); }
        }

        //声明退出按钮的自定义事件
        [Description("退出按钮的事件")]
        public event EventHandler ExitButtonEvent
        {
            add { Events.AddHandler(ExitButtonKey, value); }
            remove { Events.RemoveHandler(ExitButtonKey, value); }
        }

        //声明转交前按钮的自定义事件
        [Description("转交前按钮的事件")]
        public event EventHandler RedirectingButtonEvent
        {
            add { Events.AddHandler(RedirectingButtonKey, value); }
            remove { Events.RemoveHandler(RedirectingButtonKey, value); }
        }

        //声明转交后按钮的自定义事件
        [Description("转交后按钮的事件")]
        public event RedirectedHandle RedirectedButtonEvent;

        //声明办理前按钮的自定义事件
        [Description("办理前按钮的事件")]
        public event EventHandler DisposingWLButtonEvent
        {
            add { Events.AddHandler(DisposingWLButtonKey, value); }
            remove { Events.RemoveHandler(DisposingWLButtonKey, value); }
        }

        //声明办理后按钮的自定义事件
        [Description("办理后按钮的事件")]
        public event DisposeHandle DisposedWLButtonEvent;

        //声明打印按钮的自定义事件
        [Description("打印按钮的事件")]
        public event EventHandler PrintButtonEvent
        {
            add { Events.AddHandler(PrintButtonKey, value); }
            remove { Events.RemoveHandler(PrintButtonKey, value); }
        }

        //引发CheckBoxKey状态改变后的事件
        protected virtual void OnCheckBoxChanged(EventArgs e)
        {
            // Events[key] yields null when nobody has subscribed, which the null check covers; the
            // other raise methods below follow the same lookup.
            EventHandler handler = Events[CheckBoxKey] as EventHandler;
            if (null != handler)
                handler(this, e);
        }

        //引发保存草稿按钮的事件
        protected virtual void OnSaveDraft(EventArgs e)
        {
            EventHandler handler = Events[SaveDraftButtonKey] as EventHandler;
            if (null != handler)
                handler(this, e);
        }

        //引发删除草稿按钮的事件
        protected virtual void OnDelDraft(EventArgs e)
        {
            EventHandler handler = Events[DelDraftButtonKey] as EventHandler;
            if (null != handler)
                handler(this, e);
        }

        //引发退出按钮的事件
        protected virtual void OnExit(EventArgs e)
        {
            EventHandler handler = Events[ExitButtonKey] as EventHandler;
            if (null != handler)
                handler(this, e);
        }

        //引发转交前按钮的事件
        protected virtual void OnRedirecting(EventArgs e)
        {
            EventHandler handler = Events[RedirectingButtonKey] as EventHandler;
            if (null != handler)
                handler(this, e);
        }

        //引发转交后按钮事件
        protected virtual void OnRedirected(RedirectArgs e)
        {
            // Uses the field-like event directly, because RedirectedButtonEvent is not stored in
            // Events.
            if (null != RedirectedButtonEvent) RedirectedButtonEvent(this, e);
        }

        //引发办理前按钮的事件
        protected virtual void OnDisposingWL(EventArgs e)
        {
            EventHandler handler = Events[DisposingWLButtonKey] as EventHandler;
            if (null != handler)
                handler(this, e);
        }

        //引发办理后按钮事件
        protected virtual void OnDisposedWL(DisposeArgs e)
        {
            // Field-like event, raised only when at least one handler is attached.
            if (null != DisposedWLButtonEvent) DisposedWLButtonEvent(this, e);
        }


        //引发打印按钮的事件
        protected virtual void OnPrint(EventArgs e)
        {
            EventHandler handler = Events[PrintButtonKey] as EventHandler;
            if (null != handler)
                handler(this, e);
        }

        //声明一个专门用于处理OnDisposedWL事件的参数类，传递办理后获得的信息参数
        public class DisposeArgs : EventArgs
        {
            //声明接受参数辨别符序列号
            private int proInstId;
            private string _comment;
            private string _action;
            /// <summary>
            /// Stays null when the constructor receives three or fewer pieces.
            /// </summary>
            private Hashtable _subParams;

            //办理流程的ProInstId
            public int ProInstId
            {
                get { return proInstId; }
            }

            public string Comment
            {
                get { return _comment; }
            }

            public string Action
            {
                get { return _action; }
            }
            //一个哈希表，存储一系列的参数，通过该哈希表可以取得所有参数
            public Hashtable SubParams
            {
                get { return _subParams; }
            }

            /// <summary>
            /// Parses the ';'-separated pieces of valueHidden, and sets nothing unless there are at
            /// least four pieces. Piece 0 gives ProInstId from the text between its first and
            /// second ':'. Piece 1 gives Comment as everything after its first ':', later colons
            /// included. Piece 2 gives Action, and each later non-blank piece becomes a SubParams
            /// entry. Example: "id:12;cm:ok: go;ac:agree;k:v" gives ProInstId 12, Comment "ok: go",
            /// Action "agree" and SubParams {k: v}.
            /// </summary>
            internal DisposeArgs(params object[] subParams)
            {
                if (null != subParams && subParams.Length > 3)
                {

                    // Blank pieces are skipped, leaving that property at its default, 0 or null.
                    if ("" != subParams[0].ToString().Trim())
                        this.proInstId = Convert.ToInt32(subParams[0].ToString().Split(':')[1]);
                    if ("" != subParams[1].ToString().Trim())
                        this._comment = subParams[1].ToString().Split(new char[] { ':' }, 2)[1];
                    if ("" != subParams[2].ToString().Trim())
                        this._action = subParams[2].ToString().Split(':')[1];
                    if (null != subParams && subParams.Length > 3)
                    {
                        this._subParams = new Hashtable();
                        for (int i = 3; i < subParams.Length; i++)
                        {
                            if ("" != subParams[i].ToString().Trim())
                            {
                                // Splitting on every ':' keeps only the text between the first and
                                // second colon as the value. Hashtable.Add throws
                                // ArgumentException when two pieces share a key.
                                string[] sub = subParams[i].ToString().Split(':');
                                this._subParams.Add(sub[0], sub[1]);
                            }
                        }
                    }
                }
            }
        }

        //声明一个专门用于处理OnRedirected事件的参数类，传递转交后用户选择的用户列表参数
        public class RedirectArgs : EventArgs
        {
            //传递参数辨识逻辑变量
            private string _userid;

            public string UserId
            {
                get { return _userid; }
            }

            /// <summary>
            /// userid is the raw valueHidden value posted after the transfer dialog.
            /// </summary>
            internal RedirectArgs(string userid)
            {
                _userid = userid;
            }
        }

        /// <summary>
        /// Delegate types for the two after-dialog events, which carry parsed dialog results
        /// instead of plain EventArgs.
        /// </summary>
        public delegate void RedirectedHandle(object sender, RedirectArgs redirectArgs);
        public delegate void DisposeHandle(object sender, DisposeArgs disposeArgs);
        #endregion

        /// <summary>
        /// Runs on every request, before post data is loaded. It caches any posted values under the
        /// two hidden form keys and reads the query string, so OnPreRender and the click handlers,
        /// which run later, find fullname, sn, pid and urlparams already set.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            string textHiddenUniqueID = ClientID + "_textHidden";//_textHidden表单域的ID不能更改
            string valueHiddenUniqueID = ClientID + "_valueHidden";//_valueHidden表单域的ID不能更改

            # region 取回错误验证页面中的_textHidden表单域与_valueHidden表单域的值

            // The form keys are built from ClientID plus a fixed suffix. When present, their
            // trimmed values go into _returnName and _returnValue and into ViewState under the
            // same key.
            if (Page.IsPostBack)//是页面回发的情况
            {
                if (Page.Request.Form[textHiddenUniqueID] != null)//是验证页面被引用的情况
                {
                    _returnName = Page.Request.Form[textHiddenUniqueID].Trim();
                    this.ViewState[this.ClientID + "_textHidden"] = _returnName;
                }
                if (Page.Request.Form[valueHiddenUniqueID] != null)
                {
                    _returnValue = Page.Request.Form[valueHiddenUniqueID].Trim();
                    this.ViewState[this.ClientID + "_valueHidden"] = _returnValue;
                }
            }
            #endregion

            fullname = Page.Request.QueryString["fn"];
            sn = Page.Request.QueryString["sn"];
            pid = Page.Request.QueryString["pid"];
            // fn is used only on a start page. JavaScriptStringEncode escapes quotes and
            // backslashes, because the URL later sits inside a single-quoted script string.
            if (!(string.IsNullOrEmpty(fullname)) && IsStartPage)
            {
                urlparams = "?fn=" + HttpUtility.JavaScriptStringEncode(fullname) + "&act=s";
            }
            else
            {
                // Handling pages need sn. With only pid and fn, as for a finished process,
                // urlparams stays null.
                if (!(string.IsNullOrEmpty(sn)) && !IsStartPage)
                {
                    urlparams = "?sn=" + HttpUtility.JavaScriptStringEncode(sn) + "&act=d";
                }
            }

        }

        /// <summary>
        /// Fills the Content labels and the folio box on the first request only. On postbacks the
        /// labels keep their text through view state and the text box keeps its value through
        /// posted data. The branch chosen depends on the query string and IsStartPage, in the same
        /// way as in OnInit.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            #region 默认值取得

            if (!Page.IsPostBack)
            {
                WFHelper wfHelper = new WFHelper(this._loginid);
                if (!(string.IsNullOrEmpty(fullname)) && IsStartPage)
                {
                    // On a start page the applicant is the current login, and the step is fixed to
                    // "开始".
                    requestUserContent.Text = wfHelper.GetUserInfo("loginid", this.CurrentLoginId).Username;
                    CProcessInfo p_WFProInfo;
                    p_WFProInfo = wfHelper.GetWFProcessInfo(fullname);
                    // Throws when fullname has no registered process, so the page fails instead of
                    // showing an empty process name.
                    if (null == p_WFProInfo) throw new NullReferenceException("流程没有注册信息");
                    processNameContent.Text = p_WFProInfo.ProCName;
                    activityNameContent.Text = "开始";

                }
                else if (!(string.IsNullOrEmpty(sn)) && !IsStartPage)
                {
                    // Opens the work item by its serial number to read its process instance and
                    // the destination activity name.
                    IWFWorklistItem pWFWorklistItem = wfHelper.OpenWorklistItem(sn);
                    processNameContent.Text = pWFWorklistItem.ProcessInstance.CName;
                    requestUserContent.Text = wfHelper.GetUserInfo("loginid", pWFWorklistItem.ProcessInstance.Originator).Username;
                    this.folioTextBox.Text = pWFWorklistItem.ProcessInstance.Folio;
                    activityNameContent.Text = pWFWorklistItem.ActDestInst.Name;

                }
                else if (!(String.IsNullOrEmpty(pid)) && !(String.IsNullOrEmpty(fullname)) && !IsStartPage)
                {
                    // Convert.ToInt32 throws FormatException for a non-numeric pid.
                    IWFProcessInstance pWFProInst = wfHelper.GetFinishedPro(Convert.ToInt32(pid), fullname);
                    if (null == pWFProInst) throw new NullReferenceException("没有相应的流程信息");
                    processNameContent.Text = pWFProInst.CName;
                    requestUserContent.Text = wfHelper.GetUserInfo("loginid", pWFProInst.Originator).Username;
                    this.folioTextBox.Text = pWFProInst.Folio;
                    // Finished or stopped instances show "结束". Otherwise the first worklist
                    // entry's activity name is shown, which requires Worklist to hold at least one
                    // entry.
                    if (pWFProInst.Status == WFProcessInstanceStatus.ipsFinished
                        || pWFProInst.Status == WFProcessInstanceStatus.ipsStopped)
                        this.activityNameContent.Text = "结束";
                    else
                        activityNameContent.Text = pWFProInst.Worklist[0].ActivityName;
                }
            }
            #endregion
        }

        /// <summary>
        /// Handles cbfolio's postback. It mirrors the posted state into CheckBoxAttribute and sets
        /// TextBoxAttribute.Enabled to the opposite, so checked disables the folio box; both take
        /// effect when Render calls SetProperties. Subscribers to CheckBoxChanged run afterwards.
        /// </summary>
        private void cbfolio_CheckedChanged(object sender, EventArgs e)
        {
            CheckBoxAttribute.Checked = cbfolio.Checked;
            if (cbfolio.Checked)
                TextBoxAttribute.Enabled = false;
            else
                TextBoxAttribute.Enabled = true;
            OnCheckBoxChanged(e);
        }

        /// <summary>
        /// Draft and print clicks only raise the corresponding events, and the host page does the
        /// work.
        /// </summary>
        private void saveDraftButton_Click(object sender, EventArgs e)
        {
            OnSaveDraft(e);
        }

        private void delDraftButton_Click(object sender, EventArgs e)
        {
            OnDelDraft(e);
        }

        private void printButton_Click(object sender, EventArgs e)
        {
            OnPrint(e);
        }


        /// <summary>
        /// Raises DisposingWLButtonEvent first, so subscribers run even when no dialog opens. With
        /// GoDisposePage set and either fn or sn known, it registers a startup script that calls
        /// GoPageByWindowModel. After the dialog closes, that script posts back with
        /// disposeButton.UniqueID, which RaisePostDataChangedEvent turns into
        /// DisposedWLButtonEvent.
        /// </summary>
        private void disposeButton_Click(object sender, EventArgs e)
        {
            OnDisposingWL(e);

            #region 内部办理

            //如果GoDisposePage属性为空，则不能进行GoPage操作
            if (null != GoDisposePage && GoDisposePage.Trim() != "" && ((null != fullname && "" != fullname.Trim()) || (null != sn && "" != sn.Trim())))//跳转控件时
            {
                //为模式窗口设置属性
                string strStyle = "dialogHeight:" + DisposeWHeight + ";dialogWidth:" + DisposeWWidth + ";status:no;resizable:yes;scroll:yes;";
                ClientScriptManager cs = Page.ClientScript;
                Type t = this.GetType();
                // Same script key as in redirectButton_Click. RegisterStartupScript keeps only the
                // first script registered under a given type and key within one request.
                string targetScpt = "wfInfomation";

                // Example with GoDisposePage "~/Do.aspx", fn "P1" on a start page and folio "a b":
                // ResolveClientUrl receives "~/Do.aspx?fn=P1&act=s&folio=a+b&user=...". The folio
                // is URL-encoded in UTF-8, the login is only JavaScript-escaped, and KeyParams is
                // passed URL-encoded as the last argument.
                cs.RegisterStartupScript(t, targetScpt, "<script>javascript:GoPageByWindowModel('"
                    + Page.ResolveClientUrl(GoDisposePage + urlparams + "&folio=" + HttpUtility.UrlEncode(folioTextBox.Text, Encoding.UTF8) + "&user=" + HttpUtility.JavaScriptStringEncode(CurrentLoginId)) + "','"
                    + this.ClientID + "','" + this.UniqueID + "',false,'" + strStyle + "','" + disposeButton.UniqueID + "','" + HttpUtility.UrlEncode(KeyParams, Encoding.UTF8) + "');</script>");
            }
            #endregion 内部办理
        }

        /// <summary>
        /// Raises ExitButtonEvent, then registers script that closes the browser window once the
        /// response loads.
        /// </summary>
        private void exitButton_Click(object sender, EventArgs e)
        {
            OnExit(e);

            Page.ClientScript.RegisterStartupScript(this.GetType(), "redirectControl", "<script>javascript:window.close();</script>");
        }

        /// <summary>
        /// Raises RedirectingButtonEvent, then opens the transfer dialog only when GoRedirectPage
        /// is set and a serial number came in the query string, so the dialog opens only on
        /// handling pages. After the dialog closes, the posted-back redirectButton.UniqueID
        /// triggers RedirectedButtonEvent with valueHidden's value.
        /// </summary>
        private void redirectButton_Click(object sender, EventArgs e)
        {
            OnRedirecting(e);
            if (null != GoRedirectPage && GoRedirectPage.Trim() != "" && null != sn && "" != sn.Trim())
            {
                //为模式窗口设置属性
                string strStyle = "dialogHeight:" + RedirectWHeight + ";dialogWidth:" + RedirectWWidth + ";status:no;resizable:yes;scroll:yes;";
                ClientScriptManager cs = Page.ClientScript;
                Type t = this.GetType();
                string targetScpt = "wfInfomation";

                // The user parameter is JavaScript-escaped but not URL-encoded, and DepartId is
                // passed as the eventArgument.
                cs.RegisterStartupScript(t, targetScpt, "<script>javascript:GoPageByWindowModel('" + Page.ResolveClientUrl(GoRedirectPage + urlparams + "&user=" + HttpUtility.JavaScriptStringEncode(CurrentLoginId)) + "','"
                    + this.ClientID + "','" + this.UniqueID + "',false,'" + strStyle + "','" + redirectButton.UniqueID + "','" + _departId + "');</script>");
            }
        }

        /// <summary>
        /// Clearing first makes repeated calls start from an empty collection. The buttons get no
        /// ID here; SetProperties at the end gives each one the ID from its attribute object, such
        /// as "wfDBtn". Click handlers are attached here, so they are in place on every request in
        /// which the children are built.
        /// </summary>
        protected override void CreateChildControls()
        {
            #region 内建控件初始化
            
            this.Controls.Clear();
            viewButton = new Button();

            saveDraftButton = new Button();
            saveDraftButton.Click += new EventHandler(saveDraftButton_Click);

            delDraftButton = new Button();
            delDraftButton.Click += new EventHandler(delDraftButton_Click);

            redirectButton = new Button();
            redirectButton.Click += new EventHandler(redirectButton_Click);

            exitButton = new Button();
            exitButton.CausesValidation = false;
            exitButton.Click += new EventHandler(exitButton_Click);

            disposeButton = new Button();
            disposeButton.Click += new EventHandler(disposeButton_Click);

            printButton = new Button();
            printButton.Click += new EventHandler(printButton_Click);

            requestUserTitle = new Label();
            requestUserTitle.ID = "lblrequestUser";
            requestUserTitle.Text = "申请人：";
            requestUserContent = new Label();
            requestUserContent.ID = "requestUser";

            requestDateTitle = new Label();
            requestDateTitle.ID = "lblrequestDate";
            requestDateTitle.Text = "申请时间：";
            requestDateContent = new Label();
            // The request time comes from TimeNow, so it is the time this control instance built
            // its children.
            requestDateContent.Text = TimeNow;
            requestDateContent.ID = "requestDate";

            processNameTitle = new Label();
            processNameTitle.ID = "lblprocessName";
            processNameTitle.Text = "流程名称：";
            processNameContent = new Label();
            processNameContent.ID = "processName";

            activityNameTitle = new Label();
            activityNameTitle.ID = "lblactivityName";
            activityNameTitle.Text = "当前环节：";
            activityNameContent = new Label();
            activityNameContent.ID = "activityName";

            folioTitle = new Label();
            folioTitle.ID = "lblfolio";
            folioTitle.Text = "流程标题：";
            folioTextBox = new TextBox();
            folioTextBox.ID = "txtFolio";
            // Only the attribute is set here; SetProperties at the end of this method copies
            // Enabled onto folioTextBox.
            if (IsStartPage)
                TextBoxAttribute.Enabled = true;
            else
                TextBoxAttribute.Enabled = false;

            cbfolio = new CheckBox();
            cbfolio.AutoPostBack = true;
            cbfolio.CheckedChanged += new EventHandler(cbfolio_CheckedChanged);

            rfvFolio = new RequiredFieldValidator();
            rfvFolio.ID = "rfvFolio1";
            rfvFolio.ErrorMessage = "请填入流程标题";
            // ValidatorDisplay.None renders no inline text, so ErrorMessage appears only through a
            // ValidationSummary on the page, if there is one.
            rfvFolio.Display = ValidatorDisplay.None;
            // Refers to the folio box by its ID within this control's naming container.
            rfvFolio.ControlToValidate = "txtFolio";

            cvUserid = new CustomValidator();
            cvUserid.ID = "cvUserid1";
            cvUserid.ErrorMessage = "没有申请人";
            cvUserid.Display = ValidatorDisplay.None;
            // With no ControlToValidate set, the server check runs on every validation of the
            // page, whatever the inputs hold.
            cvUserid.ServerValidate += new ServerValidateEventHandler(cvUserid_ServerValidate);
            //当属于发起工作项的时候，让rfvFolio有效，当属于处理工作项时，让rfvFolio失效
            if (IsStartPage)
                rfvFolio.Enabled = true;
            else
                rfvFolio.Enabled = false;

            textHidden = new HiddenField();
            textHidden.ID = "textHidden";
            valueHidden = new HiddenField();
            valueHidden.ID = "valueHidden";

            //将定制控件内建控件加入到Controls集合中
            Controls.Add(ViewButton);

            Controls.Add(SaveDraftButton);

            Controls.Add(DisposeButton);

            Controls.Add(RedirectButton);

            Controls.Add(ExitButton);

            Controls.Add(PrintButton);

            Controls.Add(DelDraftButton);

            Controls.Add(requestUserTitle);
            Controls.Add(requestUserContent);

            Controls.Add(requestDateTitle);
            Controls.Add(requestDateContent);

            Controls.Add(processNameTitle);
            Controls.Add(processNameContent);

            Controls.Add(activityNameTitle);
            Controls.Add(activityNameContent);

            Controls.Add(folioTitle);
            Controls.Add(folioTextBox);
            Controls.Add(cbfolio);

            Controls.Add(textHidden);
            Controls.Add(valueHidden);

            Controls.Add(rfvFolio);
            Controls.Add(cvUserid);
            #endregion 内建控件初始化

            // Applies the attribute IDs, captions and styles right after creation, so the buttons
            // carry their IDs before post data and click events are matched to them.
            SetProperties();
        }

        /// <summary>
        /// args.IsValid starts as true, so only an empty or whitespace applicant name makes it
        /// fail. The applicant label is filled in OnPreRender on the first request and kept in view
        /// state afterwards.
        /// </summary>
        private void cvUserid_ServerValidate(object source, ServerValidateEventArgs args)
        {
            if (null == requestUserContent.Text || "" == requestUserContent.Text.Trim())
                args.IsValid = false;
        }

        /// <summary>
        /// Only makes sure the children exist. Unlike the CompositeControl default, it does not
        /// discard and rebuild children that were already created.
        /// </summary>
        protected override void RecreateChildControls()
        {
            EnsureChildControls();
        }

        /// <summary>
        /// Re-applies the attributes, so changes made during the request, such as those from
        /// cbfolio_CheckedChanged, reach the children. It then writes a hidden input named after
        /// UniqueID, the validators, the optional stylesheet link, the dialog script and finally a
        /// four-column table with three form rows and one button row.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            SetProperties();

            // Because this input's name equals UniqueID, each postback of the form carries that
            // key, so the page calls LoadPostData on this control. The dialog script stores a
            // button UniqueID here before posting back.
            writer.Write("<input type=\"hidden\" name=" + UniqueID + ">");

            rfvFolio.RenderControl(writer);
            cvUserid.RenderControl(writer);

            // Queues this control's own attributes, such as id and style. LiteralControl output
            // does not consume them, so they land on the table tag begun below.
            AddAttributesToRender(writer);
            #region 添加大样式
            if (AutoTheme)
            {
                LiteralControl _css = new LiteralControl("<link rel=\"stylesheet\" href=" + GetUrl(DefaultUICSS) + " type=\"text/css\" />");
                _css.RenderControl(writer);
            }
            #endregion 添加大样式

            #region 输出组合控件所用js模式窗口方法
            // GoPageByWindowModel opens url in a modal dialog and appends the control IDs, the
            // AutoPostBack flag and the argument as query parameters. showModalDialog blocks until
            // the dialog closes. Then, if afterClientid is given, the script writes it into the
            // element found by this control's UniqueID and calls __doPostBack with this control as
            // the target.
            LiteralControl jsLiteral = new LiteralControl(
                "<script>function GoPageByWindowModel(url,controlID,UniqueID,AutoPostBack,strStyle,afterClientid,argument)"
                + "{"
                + " window.showModalDialog(url+'&_DialogControlID_='+controlID+'&commPickerUniqueID='+UniqueID"
                + "+'&AutoPostBack='+AutoPostBack+'&eventArgument='+argument,window,strStyle);"
                + " if(null!=afterClientid && ''!=afterClientid){"
                + "document.getElementById('" + this.UniqueID + "').value=afterClientid;"
                + " window.__doPostBack('" + this.UniqueID + "','post');}}</script>");
            jsLiteral.RenderControl(writer);

            #endregion 输出组合控件所用js模式窗口方法

            #region 输出内容
            writer.AddAttribute(HtmlTextWriterAttribute.Class, FormCssClass);//table的类属性
            writer.AddAttribute(HtmlTextWriterAttribute.Border, "0", false);
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0", false);
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0", false);
            writer.RenderBeginTag(HtmlTextWriterTag.Table);
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, this.F_RowCssClass);//行的类属性
                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                {
                    #region 申请人
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, this.F_CellHCssClass);//格的类属性
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    requestUserTitle.RenderControl(writer);
                    writer.RenderEndTag();
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, this.F_CellCCssClass);//格的类属性
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    requestUserContent.RenderControl(writer);
                    writer.RenderEndTag();
                    #endregion 申请人
                    #region 申请日期
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, this.F_CellHCssClass);//格的类属性
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    requestDateTitle.RenderControl(writer);
                    writer.RenderEndTag();
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, this.F_CellCCssClass);//格的类属性
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    requestDateContent.RenderControl(writer);
                    writer.RenderEndTag();
                    #endregion 申请日期
                }
                writer.RenderEndTag();
                writer.AddAttribute(HtmlTextWriterAttribute.Class, F_RowCssClass);//行的类属性
                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                {
                    #region 表单名称
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, this.F_CellHCssClass);//格的类属性
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    processNameTitle.RenderControl(writer);
                    writer.RenderEndTag();
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, this.F_CellCCssClass);//格的类属性
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    processNameContent.RenderControl(writer);
                    writer.RenderEndTag();
                    #endregion 表单名称
                    #region 当前环节
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, this.F_CellHCssClass);//格的类属性
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    activityNameTitle.RenderControl(writer);
                    writer.RenderEndTag();
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, this.F_CellCCssClass);//格的类属性
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    activityNameContent.RenderControl(writer);
                    writer.RenderEndTag();
                    #endregion 当前环节
                }
                writer.RenderEndTag();
                writer.AddAttribute(HtmlTextWriterAttribute.Class, F_RowCssClass);//行的类属性
                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                {
                    #region 文件名称
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, this.F_CellHCssClass);//格的类属性
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    folioTitle.RenderControl(writer);
                    writer.RenderEndTag();
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, this.F_CellCCssClass);//格的类属性
                    // The folio cell spans the remaining three columns, so this row matches the
                    // four cells of the rows above.
                    writer.AddAttribute(HtmlTextWriterAttribute.Colspan, "3");
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    folioTextBox.RenderControl(writer);
                    cbfolio.RenderControl(writer);
                    writer.RenderEndTag();
                    #endregion 文件名称
                }
                writer.RenderEndTag();
                writer.AddAttribute(HtmlTextWriterAttribute.Class, this.B_RowCssClass);//行的类属性
                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, this.B_CellCssClass);//格的类属性
                    // A single cell spans all four columns and holds the hidden fields and every
                    // button.
                    writer.AddAttribute(HtmlTextWriterAttribute.Colspan, "4");
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    {
                        textHidden.RenderControl(writer);
                        valueHidden.RenderControl(writer);

                        viewButton.RenderControl(writer);
                        saveDraftButton.RenderControl(writer);
                        this.DelDraftButton.RenderControl(writer);
                        this.DisposeButton.RenderControl(writer);
                        this.RedirectButton.RenderControl(writer);
                        exitButton.RenderControl(writer);
                        this.PrintButton.RenderControl(writer);
                    }
                    writer.RenderEndTag();//td
                }
                writer.RenderEndTag();//tr
            }
            writer.RenderEndTag();
            #endregion 输出内容
        }
        // 设置定制的样式内容
        void SetProperties()
        {
            #region 设置定制控件样式
            // Called from CreateChildControls and from Render. The attribute getters never return
            // null, so each block runs. Each block applies the style first, then copies the
            // behaviour settings, including ID and caption.
            if (null != ViewButtonAttribute)
            {
                viewButton.ApplyStyle(ViewButtonAttribute);
                SetButtonProperties(viewButton, ViewButtonAttribute);
            }
            if (null != SaveDraftButtonAttribute)
            {
                saveDraftButton.ApplyStyle(SaveDraftButtonAttribute);
                SetButtonProperties(saveDraftButton, SaveDraftButtonAttribute);
            }
            if (null != DelDraftButtonAttribute)
            {
                delDraftButton.ApplyStyle(DelDraftButtonAttribute);
                SetButtonProperties(delDraftButton, DelDraftButtonAttribute);
            }
            if (null != DisposeButtonAttribute)
            {
                disposeButton.ApplyStyle(DisposeButtonAttribute);
                SetButtonProperties(disposeButton, DisposeButtonAttribute);
            }
            if (null != ExitButtonAttribute)
            {
                exitButton.ApplyStyle(ExitButtonAttribute);
                SetButtonProperties(exitButton, ExitButtonAttribute);
            }
            if (null != PrintButtonAttribute)
            {
                printButton.ApplyStyle(PrintButtonAttribute);
                SetButtonProperties(printButton, PrintButtonAttribute);
            }
            if (null != RedirectButtonAttribute)
            {
                redirectButton.ApplyStyle(RedirectButtonAttribute);
                SetButtonProperties(redirectButton, RedirectButtonAttribute);
            }
            if (null != LabelStyle)
            {
                requestUserTitle.ApplyStyle(LabelStyle);
                requestUserContent.ApplyStyle(LabelStyle);
                requestDateTitle.ApplyStyle(LabelStyle);
                requestDateContent.ApplyStyle(LabelStyle);
                processNameTitle.ApplyStyle(LabelStyle);
                processNameContent.ApplyStyle(LabelStyle);
                activityNameTitle.ApplyStyle(LabelStyle);
                activityNameContent.ApplyStyle(LabelStyle);
                folioTitle.ApplyStyle(LabelStyle);
            }
            if (null != TextBoxAttribute)
            {
                folioTextBox.ApplyStyle(TextBoxAttribute);
                SetTextBoxProperties(folioTextBox, TextBoxAttribute);
            }
            if (null != CheckBoxAttribute)
            {
                cbfolio.ApplyStyle(CheckBoxAttribute);
                SetCheckBoxProperties(cbfolio, CheckBoxAttribute);
            }
            #endregion 设置定制控件样式
        }

        #region 设置定制控件属性

        /// <summary>
        /// Copies the behaviour settings one by one. Text and ID are not copied, so the typed folio
        /// and the "txtFolio" ID survive.
        /// </summary>
        void SetTextBoxProperties(TextBox b, WorkflowTextBoxAttr attr)
        {
            b.AutoPostBack = attr.AutoPostBack;
            b.CausesValidation = attr.CausesValidation;
            b.ValidationGroup = attr.ValidationGroup;
            b.AutoCompleteType = attr.AutoCompleteType;
            b.TabIndex = attr.TabIndex;
            b.ToolTip = attr.ToolTip;
            b.TextMode = attr.TextMode;
            b.Visible = attr.Visible;
            b.Enabled = attr.Enabled;
            b.Wrap = attr.Wrap;
            b.Rows = attr.Rows;
            b.Columns = attr.Columns;
            b.MaxLength = attr.MaxLength;
            b.ReadOnly = attr.ReadOnly;
            b.EnableViewState = attr.EnableViewState;
        }

        /// <summary>
        /// Copies the caption and ID trimmed, along with Checked, so each call sets cbfolio to
        /// CheckBoxAttribute.Checked.
        /// </summary>
        void SetCheckBoxProperties(CheckBox b, WorkflowCheckAttr attr)
        {
            // Trim throws NullReferenceException if a page sets Text or ID on the attribute to
            // null.
            b.Text = attr.Text.Trim();
            b.ID = attr.ID.Trim();
            b.AutoPostBack = attr.AutoPostBack;
            b.CausesValidation = attr.CausesValidation;
            b.ValidationGroup = attr.ValidationGroup;
            b.Checked = attr.Checked;
            b.TabIndex = attr.TabIndex;
            b.ToolTip = attr.ToolTip;
            b.TextAlign = attr.TextAlign;
            b.Visible = attr.Visible;
            b.Enabled = attr.Enabled;
            b.EnableViewState = attr.EnableViewState;
        }

        /// <summary>
        /// Text and ID come from the attribute, trimmed. The ID fixes the button's UniqueID, which
        /// the dialog postback is matched against.
        /// </summary>
        void SetButtonProperties(Button b, WorkflowButtonAttr attr)
        {
            b.Text = attr.Text.Trim();
            b.ID = attr.ID.Trim();
            b.CommandArgument = attr.CommandArgument;
            b.CommandName = attr.CommandName;
            b.PostBackUrl = attr.PostBackUrl;
            b.CausesValidation = attr.CausesValidation;
            b.ValidationGroup = attr.ValidationGroup;
            b.OnClientClick = attr.OnClientClick;
            b.TabIndex = attr.TabIndex;
            b.ToolTip = attr.ToolTip;
            b.UseSubmitBehavior = attr.UseSubmitBehavior;
            b.Visible = attr.Visible;
            b.Enabled = attr.Enabled;
            b.EnableViewState = attr.EnableViewState;
        }
        #endregion 设置定制控件属性


        // 取得CSS的方法
        private string GetUrl(string type)
        {
            // Asks the page for the WebResource URL of the named embedded resource, keyed on this
            // control's type from the executing assembly. It escapes & as &amp; because the URL is
            // written into an HTML attribute.
            try
            {
                return this.Page.ClientScript.GetWebResourceUrl(
                    Assembly.GetExecutingAssembly().GetType("Framework.workflow.UI.WFInfomationC"), type).Replace("&", "&amp;");
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        #region IPostBackDataHandler 成员

        /// <summary>
        /// Always returns true, so whenever the posted form contains this control's key the page
        /// later calls RaisePostDataChangedEvent, which does the actual checking.
        /// </summary>
        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            return true;
        }

        /// <summary>
        /// Reads the raw form value of the hidden input rather than postCollection. An empty value,
        /// as on ordinary postbacks, raises nothing. A value equal to disposeButton's UniqueID
        /// raises DisposedWLButtonEvent, and one equal to redirectButton's raises
        /// RedirectedButtonEvent.
        /// </summary>
        public void RaisePostDataChangedEvent()
        {
            if (null != Page && null != Page.Request.Form[this.UniqueID] && Page.Request.Form[this.UniqueID].Trim() != "")
            {
                if (Page.Request.Form[this.UniqueID].Trim() == disposeButton.UniqueID)
                {
                    // Example: valueHidden "id:7;cm:ok;ac:agree" splits into only three pieces, so
                    // DisposeArgs leaves ProInstId at 0 and the other properties null.
                    string[] subparams = valueHidden.Value.Split(';');
                    OnDisposedWL(new DisposeArgs(subparams));
                }
                if (Page.Request.Form[this.UniqueID].Trim() == redirectButton.UniqueID)
                    OnRedirected(new RedirectArgs(valueHidden.Value));
            }
        }

        #endregion

        /// <summary>
        /// Filled in OnInit from posted form values, which are also written to ViewState under the
        /// same keys.
        /// </summary>
        private string _returnName;
        private string _returnValue;

    }
}
