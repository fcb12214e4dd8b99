/*
 * Holds the settings of a workflow approval button in one object. It inherits Style for the look
 * and adds Button-like values such as text, command name and argument, validation, client script,
 * tab index and visibility. Constructing it sets the default CSS class, and every added property
 * is a plain get and set over a private field.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing.Drawing2D;
using System.Security.Cryptography;
using System.ComponentModel;
namespace Framework.workflow.UI
{
    /// <summary>
    /// 审批控件按钮属性类
    /// </summary>
    public class WorkflowButtonAttr : Style, IWFUIProperties
    {
        /// <summary>
        /// String settings stay null until they are set.
        /// </summary>
        private string _commandArgument;
        private string _commandName;
        private string _postBackUrl;
        private string _text;
        private string _validationGroup;
        private string _onClientClick;
        private string _id;
        private string _toolTip;

        /// <summary>
        /// These defaults match those of ASP.NET's Button: validation on, enabled, visible, view
        /// state on and submit behaviour on.
        /// </summary>
        private bool _causesValidation = true;
        private bool _enabled = true;
        private bool _visible = true;
        private bool _enableViewState = true;

        /// <summary>
        /// Zero is also Button's default tab index.
        /// </summary>
        private short _tabIndex = 0;

        private bool _useSubmitBehavior = true;
        /// <summary>
        /// 按钮属性
        /// </summary>
        public WorkflowButtonAttr()
            : base()
        {
            // Written through the inherited Style's CssClass, unlike the settings below, which
            // live in private fields; callers can replace it.
            this.CssClass = "WFControlButton";
        }

        /// <summary>
        /// Category groups these properties in the designer's property grid, and
        /// NotifyParentProperty makes a change here notify the owning control's property in the
        /// designer.
        /// </summary>
        [Category("WorkflowButtonAttr"), NotifyParentProperty(true), Description("")]
        public bool CausesValidation
        {
            get { return _causesValidation; }
            set { _causesValidation = value; }
        }
        [Category("WorkflowButtonAttr"), NotifyParentProperty(true), Description("")]
        public string CommandArgument
        {
            get { return _commandArgument; }
            set { _commandArgument = value; }
        }
        [Category("WorkflowButtonAttr"), NotifyParentProperty(true), Description("")]
        public string CommandName
        {
            get { return _commandName; }
            set { _commandName = value; }
        }
        [Category("WorkflowButtonAttr"), NotifyParentProperty(true), Description("")]
        public string PostBackUrl
        {
            get { return _postBackUrl; }
            set { _postBackUrl = value; }
        }
        [Category("WorkflowButtonAttr"), NotifyParentProperty(true), Description("")]
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }
        [Category("WorkflowButtonAttr"), NotifyParentProperty(true), Description("")]
        public string ValidationGroup
        {
            get { return _validationGroup; }
            set { _validationGroup = value; }
        }
        [Category("WorkflowButtonAttr"), NotifyParentProperty(true), Description("")]
        public string OnClientClick
        {
            get { return _onClientClick; }
            set { _onClientClick = value; }
        }
        [Category("WorkflowButtonAttr"), NotifyParentProperty(true), Description("")]
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }
        [Category("WorkflowButtonAttr"), NotifyParentProperty(true), Description("")]
        public string ID
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// Only Visible declares DefaultValue(true), which matches its field default, so the
        /// designer treats true as the unchanged value.
        /// </summary>
        [Category("WorkflowButtonAttr"), DefaultValue(true), NotifyParentProperty(true), Description("")]
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }
        [Category("WorkflowButtonAttr"), NotifyParentProperty(true), Description("")]
        public bool EnableViewState
        {
            get { return _enableViewState; }
            set { _enableViewState = value; }
        }
        [Category("WorkflowButtonAttr"), NotifyParentProperty(true), Description("")]
        public short TabIndex
        {
            get { return _tabIndex; }
            set { _tabIndex = value; }
        }
        [Category("WorkflowButtonAttr"), NotifyParentProperty(true), Description("")]
        public string ToolTip
        {
            get { return _toolTip; }
            set { _toolTip = value; }
        }
        [Category("WorkflowButtonAttr"), NotifyParentProperty(true), Description("")]
        public bool UseSubmitBehavior
        {
            get { return _useSubmitBehavior; }
            set { _useSubmitBehavior = value; }
        }

    }
}
