/*
 * Holds check box settings as a Style subclass so a control can expose them as one nested,
 * designer-editable property group. The constructor sets a default CSS class, and every other
 * member just stores or returns a private field declared at the end of the class with its default
 * value; no code here applies the settings to a control.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Drawing.Design;

namespace Framework.workflow.UI
{
    public class WorkflowCheckAttr : Style, IWFUIProperties
    {
        public WorkflowCheckAttr()
        {
            // Sets the inherited CssClass as the starting value; a value assigned from markup or
            // code replaces it after construction.
            this.CssClass = "WFControlCheckBox";
        }

        #region 自定义属性
        /// <summary>
        /// 单击是否自动回传
        /// </summary>
        [Description("")]
        [Category("WorkflowCheckAttr")]
        [NotifyParentProperty(true)]
        public bool AutoPostBack
        {
            // NotifyParentProperty on each property makes the designer mark the owning control as
            // changed when the value is edited.
            get { return _autoPostBack; }
            set { _autoPostBack = value; }
        }
        /// <summary>
        /// 是否验证
        /// </summary>
        [Description("")]
        [Category("WorkflowCheckAttr")]
        [NotifyParentProperty(true)]
        public bool CausesValidation
        {
            get { return _causesValidation; }
            set { _causesValidation = value; }
        }
        /// <summary>
        /// 是否选中
        /// </summary>
        [Description("")]
        [Category("WorkflowCheckAttr")]
        [NotifyParentProperty(true)]
        public bool Checked
        {
            get { return _checked; }
            set { _checked = value; }
        }
        /// <summary>
        /// 在CheckBox后显示的文本
        /// </summary>
        [Description("")]
        [NotifyParentProperty(true)]
        [DefaultValue("")]
        [Category("WorkflowCheckAttr")]
        public string Text
        {
            // DefaultValue only guides designer serialization and reset; it does not initialize
            // _text, so Text reads null until assigned.
            get { return _text; }
            set { _text = value; }
        }
        /// <summary>
        /// CheckBox控件中准备显示的文本的位置
        /// </summary>
        [TypeConverter(typeof(EnumConverter))]
        [DefaultValue(TextAlign.Right)]
        [Category("WorkflowCheckAttr")]
        [Description("")]
        [NotifyParentProperty(true)]
        public TextAlign TextAlign
        {
            // The Right default matches DefaultValue, so the designer leaves TextAlign out of
            // markup unless it is changed.
            get { return _textAlign; }
            set { _textAlign = value; }
        }
        /// <summary>
        /// 应验证的验证组
        /// </summary>
        [DefaultValue("")]
        [Description("")]
        [NotifyParentProperty(true)]
        [Category("WorkflowCheckAttr")]
        public string ValidationGroup
        {
            get { return _validationGroup; }
            set { _validationGroup = value; }
        }
        #endregion

        #region 公共属性
        [Description("")]
        [NotifyParentProperty(true)]
        [Category("WorkflowCheckAttr")]
        public bool Enabled
        {
            // Enabled, ID, Visible, EnableViewState, TabIndex and ToolTip carry the names of
            // common Control properties but are plain stored values here.
            get{ return _enabled; }
            set{ _enabled = value; }
        }
        [Description("")]
        [DefaultValue("")]
        [Category("WorkflowCheckAttr")]
        [NotifyParentProperty(true)]
        public string ID
        {
            get{ return _id; }
            set{ _id = value; }
        }
        [Category("WorkflowCheckAttr")]
        [Description("")]
        [NotifyParentProperty(true)]
        public bool Visible
        {
            get{ return _visible; }
            set{ _visible = value; }
        }
        [NotifyParentProperty(true)]
        [Description("")]
        [Category("WorkflowCheckAttr")]
        public bool EnableViewState
        {
            get { return _enableViewState; }
            set { _enableViewState = value; }
        }
        [NotifyParentProperty(true)]
        [Description("")]
        [Category("WorkflowCheckAttr")]
        public short TabIndex
        {
            get { return _tabIndex; }
            set { _tabIndex = value; }
        }
        [Description("")]
        [NotifyParentProperty(true)]
        [DefaultValue("")]
        [Category("WorkflowCheckAttr")]
        public string ToolTip
        {
            get { return _toolTip; }
            set { _toolTip = value; }
        } 
        #endregion

        #region 成员变量
        /// <summary>
        /// These values live in ordinary fields, not in Style's ViewState bag, so Style's own
        /// view-state saving does not carry them across postbacks.
        /// </summary>
        private bool _autoPostBack = false;
        private bool _causesValidation = true;
        /// <summary>
        /// _text, _validationGroup, _id and _toolTip have no initializer and start null.
        /// </summary>
        private string _text;
        private System.Web.UI.WebControls.TextAlign _textAlign = System.Web.UI.WebControls.TextAlign.Right;
        private string _validationGroup;
        private bool _checked = false;

        private string _id;
        private bool _enabled = true;
        private bool _visible = true;
        private bool _enableViewState = true;
        private short _tabIndex = 0;
        private string _toolTip; 
        #endregion
    }
}
