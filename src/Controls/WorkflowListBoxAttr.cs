/*
 * Bundles the six IWFUIProperties settings into a Style subclass so they can be edited as one
 * nested property group in the designer. Each property is a plain get and set over a private
 * field, with no validation and no rendering logic. The fields start as enabled, visible, view
 * state on, tab index 0, and a null ID and tool tip. Every property carries
 * NotifyParentProperty(true), so an edit in the property grid is also reported as a change to the
 * owning property.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Web.UI;
using System.Web.UI.WebControls;


namespace Framework.workflow.UI.Controls
{
    /// <summary>
    /// The values live in ordinary fields rather than in the view state bag that Style uses for its
    /// own properties, so they are not part of what Style saves and restores.
    /// </summary>
    public class WorkflowListBoxAttr : Style, IWFUIProperties
    {

         #region Fields

        /// <summary>
        /// _id字段
        /// </summary>
        private string _id;

        /// <summary>
        /// _enabled字段
        /// </summary>
        private bool _enabled = true;

        /// <summary>
        /// _visible字段
        /// </summary>
        private bool _visible = true;

        /// <summary>
        /// _enableViewState字段
        /// </summary>
        private bool _enableViewState = true;

        /// <summary>
        /// _tabIndex字段
        /// </summary>
        private short _tabIndex = 0;

        /// <summary>
        /// _toolTip字段
        /// </summary>
        private string _toolTip;

        #endregion

        #region Properties

        /// <summary>
        /// 控件是否可用，等同于HtmlControl的Disabled属性，注意布尔值是相反的
        /// </summary>
        [NotifyParentProperty(true)]
        [Category("WorkflowCheckAttr"), Description(WFUIAttributesNames.WFUIEnabled)]
        public bool Enabled
        {
            get
            {
                return this._enabled;
            }
            set
            {
                _enabled = value;
            }
        }

        /// <summary>
        /// 控件ID 
        /// </summary>
        [Category("WorkflowCheckAttr"), Description(WFUIAttributesNames.WFUIID)]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string ID
        {
            // DefaultValue("") makes the empty string the designer default, while the field itself
            // starts as null until set.
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

        /// <summary>
        /// 控件是否可见
        /// </summary>
        [NotifyParentProperty(true)]
        [Category("WorkflowCheckAttr"), Description(WFUIAttributesNames.WFUIVisible)]
        public bool Visible
        {
            get
            {
                return this._visible;
            }
            set
            {
                this._visible = value;
            }
        }
        /// <summary>
        /// 控件是否保存页面状态
        /// </summary>
        [NotifyParentProperty(true)]
        [Category("WorkflowCheckAttr"), Description(WFUIAttributesNames.WFUIEnableViewState)]
        public bool EnableViewState
        {
            get
            {
                return this._enableViewState;
            }
            set
            {
                this._enableViewState = value;
            }
        }
        /// <summary>
        /// 控件Tab索引
        /// </summary>
        [NotifyParentProperty(true)]
        [Category("WorkflowCheckAttr"), Description(WFUIAttributesNames.WFUITabIndex)]
        public short TabIndex
        {
            get
            {
                return this._tabIndex;
            }
            // Any short value, including a negative one, is stored unchanged.
            set
            {
                this._tabIndex = value;
            }
        }
        /// <summary>
        /// 控件提示
        /// </summary>
        [Category("WorkflowCheckAttr")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [Description(WFUIAttributesNames.WFUIToolTip)]
        public string ToolTip
        {
            // Same default handling as ID: the designer default is the empty string, and the field
            // starts as null.
            get
            {
                return this._toolTip;
            }
            set
            {
                this._toolTip = value;
            }
        }

        #endregion       
    }
}
