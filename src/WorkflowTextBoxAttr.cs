/*
 * Holds text box settings as a Style subclass for a nested, designer-editable property group. The
 * constructor sets a default CSS class, and each other member just stores or returns a private
 * field declared at the end of the class; nothing here applies the values to a control. Some
 * defaults differ from the check box counterpart, such as CausesValidation starting false here.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Drawing.Design;

namespace Framework.workflow.UI
{
    public class WorkflowTextBoxAttr : Style, IWFUIProperties
    {
        public WorkflowTextBoxAttr()
        {
            // Starting CssClass for this group; assigning CssClass later replaces it.
            this.CssClass = "WFControlTextBox";
        }
        #region 自定义属性
        /// <summary>
        /// 自动完成类型
        /// </summary>
        [Description("")]
        [NotifyParentProperty(true)]
        [Category("WorkflowTextBoxAttr")]
        [TypeConverter(typeof(EnumConverter))]
        public AutoCompleteType AutoCompleteType
        {
            // Defaults to AutoCompleteType.None through the field initializer.
            get { return _autoCompleteType; }
            set { _autoCompleteType = value; }
        }
        /// <summary>
        /// 是否自动回传
        /// </summary>
        [Category("WorkflowTextBoxAttr")]
        [NotifyParentProperty(true)]
        [Description("")]
        public bool AutoPostBack
        {
            get { return _autoPostBack; }
            set { _autoPostBack = value; }
        }
        /// <summary>
        /// 是否使用验证
        /// </summary>
        [Category("WorkflowTextBoxAttr")]
        [NotifyParentProperty(true)]
        [Description("")]
        public bool CausesValidation
        {
            // No initializer backs this, so it starts false, unlike WorkflowCheckAttr where
            // CausesValidation starts true.
            get { return _causesValidation; }
            set { _causesValidation = value; }
        }
        /// <summary>
        /// 文本框的列数
        /// </summary>
        [Category("WorkflowTextBoxAttr")]
        [NotifyParentProperty(true)]
        [Description("")]
        public int Columns
        {
            // Columns and MaxLength both start at 0; on a TextBox, 0 means no set width and no
            // length limit.
            get { return _columns; }
            set { _columns = value; }
        }
        /// <summary>
        /// 文本框中允许的最大字符数
        /// </summary>
        [Description("")]
        [NotifyParentProperty(true)]
        [Category("WorkflowTextBoxAttr")]
        public int MaxLength
        {
            get { return _maxLength; }
            set { _maxLength = value; }
        }
        /// <summary>
        /// 文本框是否只读
        /// </summary>
        [Description("")]
        [NotifyParentProperty(true)]
        [Category("WorkflowTextBoxAttr")]
        public bool ReadOnly
        {
            // ReadOnly, Rows and Wrap have no field initializer and start false or 0.
            get { return _readOnly; }
            set { _readOnly = value; }
        }
        /// <summary>
        /// 当TextBox的TextMode属性设为MultiLine时，控件显示的行数
        /// </summary>
        [Category("WorkflowTextBoxAttr")]
        [Description("")]
        [NotifyParentProperty(true)]
        public int Rows
        {
            get { return _rows; }
            set { _rows = value; }
        }


        /// <summary>
        /// 文本框内显示的文本
        /// </summary>
        [Description("")]
        [Category("WorkflowTextBoxAttr")]
        [NotifyParentProperty(true)]
        [Editor("System.ComponentModel.Design.MultilineStringEditor,System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",typeof(UITypeEditor))]
        [Localizable(true)]
        public string Text
        {
            // The Editor attribute opens a multiline string editor in the designer, and
            // Localizable lets the value come from resources; unlike the check box Text, this one
            // starts as an empty string.
            get { return _text; }
            set { _text = value; }
        }
        [Category("WorkflowTextBoxAttr")]
        [Description("")]
        [NotifyParentProperty(true)]
        [TypeConverter(typeof(EnumConverter))]
        public TextBoxMode TextMode
        {
            // Starts as SingleLine, so Rows has no effect on a text box until this is set to
            // MultiLine.
            get { return _textMode; }
            set { _textMode = value; }
        }
        /// <summary>
        /// 应验证的验证组
        /// </summary>
        [Description("")]
        [NotifyParentProperty(true)]
        [DefaultValue("")]
        [Category("WorkflowTextBoxAttr")]
        public string ValidationGroup
        {
            // DefaultValue("") does not set the field, so ValidationGroup reads null until
            // assigned.
            get { return _validationGroup; }
            set { _validationGroup = value; }
        }
        /// <summary>
        /// 是否换行
        /// </summary>
        [NotifyParentProperty(true)]
        [Description("")]
        [Category("WorkflowTextBoxAttr")]
        public bool Wrap
        {
            get { return _wrap; }
            set { _wrap = value; }
        } 
        #endregion

        #region 公共属性
        [Description("")]
        [Category("WorkflowTextBoxAttr")]
        [NotifyParentProperty(true)]
        public bool Enabled
        {
            // Enabled, ID, Visible, EnableViewState, TabIndex and ToolTip mirror Control property
            // names but are only stored here; ID and ToolTip start null.
            get{ return _enabled; }
            set{ _enabled = value; }
        }
        [Description("")]
        [NotifyParentProperty(true)]
        [Category("WorkflowTextBoxAttr")]
        public string ID
        {
            get{ return _id; }
            set{ _id = value; }
        }
        [Category("WorkflowTextBoxAttr")]
        [Description("")]
        [NotifyParentProperty(true)]
        public bool Visible
        {
            get{ return _visible; }
            set{ _visible = value; }
        }
        [NotifyParentProperty(true)]
        [Description("")]
        [Category("WorkflowTextBoxAttr")]
        public bool EnableViewState
        {
            get { return _enableViewState; }
            set { _enableViewState = value; }
        }
        [Category("WorkflowTextBoxAttr")]
        [Description("")]
        [NotifyParentProperty(true)]
        public short TabIndex
        {
            get { return _tabIndex; }
            set { _tabIndex = value; }
        }
        [DefaultValue("")]
        [Category("WorkflowTextBoxAttr")]
        [NotifyParentProperty(true)]
        [Description("")]
        public string ToolTip
        {
            get { return _toolTip; }
            set { _toolTip = value; }
        } 
        #endregion

        #region 成员变量
        /// <summary>
        /// As plain fields rather than entries in Style's ViewState bag, these values are not
        /// carried across postbacks by Style's own view-state saving.
        /// </summary>
        private System.Web.UI.WebControls.AutoCompleteType _autoCompleteType = System.Web.UI.WebControls.AutoCompleteType.None;
        private bool _autoPostBack = false;
        private bool _causesValidation;
        private int _columns = 0;
        private int _maxLength;
        private bool _readOnly;
        private int _rows;
        private string _text = "";
        private System.Web.UI.WebControls.TextBoxMode _textMode = System.Web.UI.WebControls.TextBoxMode.SingleLine;
        private string _validationGroup;
        private bool _wrap;

        private string _id;
        private bool _enabled = true;
        private bool _visible = true;
        private bool _enableViewState = true;
        private short _tabIndex = 0;
        private string _toolTip; 
        #endregion
    }
}
