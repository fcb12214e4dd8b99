/*
 * Renders a titled two-list picker: a table whose header row holds a label and whose content row
 * holds a left list box, a spacer cell and a right list box, with a custom validator after it.
 * Both lists post back on every selection, and each handler moves the chosen item to the end of
 * the other list and clears its selection, so entries shuttle across one per postback. Children
 * are built lazily in CreateChildControls, and each accessor calls EnsureChildControls first.
 * Render writes the table markup by hand from the CSS class properties and, when AutoTheme is on,
 * links an embedded stylesheet.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;

namespace Framework.workflow.UI
{
    /// <summary>
    /// Hidden from the designer toolbox; it satisfies IStateManager by forwarding each member to
    /// the WebControl base, which lets WFSubParamCCollection save and load view state item by item.
    /// </summary>
    [ToolboxItem(false)]
    [Serializable]
    public class WFSubParamC : System.Web.UI.WebControls.WebControl, INamingContainer, IStateManager
    {
        /// <summary>
        /// K2流程图的属性
        /// </summary>
        public enum DataFieldType
        {
            /// <summary>
            /// Names the kind of variable FieldName refers to; nothing in this class reads
            /// FieldType or FieldName, they are only stored and returned.
            /// </summary>
            Process,
            Activity
        }

        #region 自定义属性
        /// <summary>
        /// Render puts each of these classes on one element: T on the table, HR on the title row,
        /// HC on the title cell, CR on the content row, and the three TCell classes on the left,
        /// middle and right cells.
        /// </summary>
        private string _cell_TCssClass = "WFRedirectC_CT";
        private string _cell_HRCssClass = "WFRedirectC_CHR";
        private string _cell_HCCssClass = "WFRedirectC_CHC";
        private string _cell_CRCssClass = "WFRedirectC_CCR";
        private string _tcell_LeftCssClass = "WFRedirectC_TCLeft";
        private string _tcell_MiddleCssClass = "WFRedirectC_TCMiddle";
        private string _tcell_RightCssClass = "WFRedirectC_TCRight";
        /// <summary>
        /// 附加部分表格的整体CssClass
        /// </summary>
        [Category("控件样式")]
        [Description("附加部分表格的整体CssClass")]
        public string Cell_TCssClass
        {
            get { return _cell_TCssClass; }
            set { _cell_TCssClass = value; }
        }
        /// <summary>
        /// 附加部分表格的标题行CssClass
        /// </summary>
        [Category("控件样式")]
        [Description("附加部分表格的标题行CssClass")]
        public string Cell_HRCssClass
        {
            get { return _cell_HRCssClass; }
            set { _cell_HRCssClass = value; }
        }
        /// <summary>
        /// 附加部分表格的标题格CssClass
        /// </summary>
        [Category("控件样式")]
        [Description("附加部分表格的标题格CssClass")]
        public string Cell_HCCssClass
        {
            get { return _cell_HCCssClass; }
            set { _cell_HCCssClass = value; }
        }
        /// <summary>
        /// 附加部分表格的内容部分行CssClass
        /// </summary>
        [Category("控件样式")]
        [Description("附加部分表格的内容部分行CssClass")]
        public string Cell_CRCssClass
        {
            get { return _cell_CRCssClass; }
            set { _cell_CRCssClass = value; }
        }
        /// <summary>
        /// 附加部分左边单元格CssClass
        /// </summary>
        [Category("控件样式")]
        [Description("附加部分左边单元格CssClass")]
        public string TCell_LeftCssClass
        {
            get { return _tcell_LeftCssClass; }
            set { _tcell_LeftCssClass = value; }
        }
        /// <summary>
        /// 附加部分中间单元格CssClass
        /// </summary>
        [Category("控件样式")]
        [Description("附加部分中间单元格CssClass")]
        public string TCell_MiddleCssClass
        {
            get { return _tcell_MiddleCssClass; }
            set { _tcell_MiddleCssClass = value; }
        }
        /// <summary>
        /// 附加部分右边单元格CssClass
        /// </summary>
        [Category("控件样式")]
        [Description("附加部分右边单元格CssClass")]
        public string TCell_RightCssClass
        {
            get { return _tcell_RightCssClass; }
            set { _tcell_RightCssClass = value; }
        }


        /// <summary>
        /// Copied into the title label only inside CreateChildControls, so setting Title after the
        /// children exist leaves the label showing the old text.
        /// </summary>
        private string _title = "附加参数项";
        /// <summary>
        /// 附加部分标题
        /// </summary>
        [Category("WFCAttr")]
        [Description("附加部分标题")]
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        private string _fieldName = string.Empty;
        /// <summary>
        /// K2流程图的变量字段名称
        /// </summary>
        [Category("WFCAttr")]
        [Description("K2流程图的变量字段名")]
        public string FieldName
        {
            get { return _fieldName; }
            set { _fieldName = value; }
        }

        private DataFieldType _fieldType = DataFieldType.Process;
        /// <summary>
        /// K2流程图的属性
        /// </summary>
        [Category("WFCAttr")]
        [Description("K2流程图的变量类型")]
        public DataFieldType FieldType
        {
            get { return _fieldType; }
            set { _fieldType = value; }
        }

        private const string DefaultSelectScript = "Framework.workflow.UI.Script.SelectScript.js";
        /// <summary>
        /// Manifest resource name that GetUrl turns into a web resource URL for the stylesheet link
        /// in Render; it has to match the embedded resource name exactly.
        /// </summary>
        private const string DefaultUICSS = "Framework.workflow.UI.CSS.workflowUI.css";
        /// <summary>
        /// Defaults to true, so the stylesheet link is written on every render unless a page turns
        /// it off.
        /// </summary>
        private bool _AutoTheme = true;

        /// <summary>
        /// 是否使用默认样式
        /// </summary>
        [Description("是否使用默认样式")]
        [NotifyParentProperty(true)]
        [Category("WFCAttr")]
        public bool AutoTheme
        {
            get { return _AutoTheme; }
            set { _AutoTheme = value; }
        }

        #endregion

        #region 显示内部控件
        private System.Web.UI.WebControls.Label _subTitle;
        /// <summary>
        /// 显示的标题
        /// </summary>
        [Browsable(false)]
        internal System.Web.UI.WebControls.Label SubTitle
        {
            get
            {
                // EnsureChildControls runs CreateChildControls only if the children have not been
                // created yet, so the field is set before it is returned; the list box and
                // validator accessors below follow the same pattern.
                EnsureChildControls();
                return _subTitle;
            }
        }

        private System.Web.UI.WebControls.ListBox _leftListBox;
        [Category("WFCAttr")]
        [Description("左边的listBox")]
        [NotifyParentProperty(true)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public System.Web.UI.WebControls.ListBox LeftListBox
        {
            get
            {
                EnsureChildControls();
                return _leftListBox;
            }
        }

        private System.Web.UI.WebControls.ListBox _rightListBox;
        [Category("WFCAttr")]
        [Description("右边的listBox")]
        [NotifyParentProperty(true)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public System.Web.UI.WebControls.ListBox RightListBox
        {
            get
            {
                EnsureChildControls();
                return _rightListBox;
            }
        }
        /// <summary>
        /// Targets rightListBox by its ID, which is resolved inside this naming container, so
        /// renaming the list box in CreateChildControls means changing ControlToValidate as well.
        /// </summary>
        private System.Web.UI.WebControls.CustomValidator cv;
        /// <summary>
        /// 对子类进行try..catch的control信息
        /// </summary>
        [Category("WFCAttr")]
        [Description("左边的listBox")]
        [NotifyParentProperty(true)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public System.Web.UI.WebControls.CustomValidator SubCustomValidator
        {
            get
            {
                EnsureChildControls();
                return cv;
            }
        }

        #endregion

        /// <summary>
        /// 使客户端保存往返过程中检测状态信息所需的视图状态。
        /// </summary>
        [Browsable(false)]
        public bool IsTrackingViewState
        {
            get
            {
                // These public forwarders expose the protected Control view-state members through
                // IStateManager, so a parent can drive this control's state directly.
                return base.IsTrackingViewState;
            }
        }

        /// <summary>
        /// 从页请求信息中恢复服务器控件在页回发过程中保存，且在以前呈现过的视图状态信息和控件状态。
        /// </summary>
        /// <param name="state">要加载的视图状态</param>
        public void LoadViewState(object state)
        {
            base.LoadViewState(state);
        }

        /// <summary>
        /// 保存自上次回发页到服务器后所发生的服务器控件的状态更改。
        /// </summary>
        /// <returns>包含视图状态更改的对象。</returns>
        public object SaveViewState()
        {
            return base.SaveViewState();
        }
        /// <summary>
        /// 使控件跟踪对其视图状态所做的更改
        /// </summary>
        public void TrackViewState()
        {
            base.TrackViewState();
        }

        /// <summary>
        /// 处理空返回
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
        }
        /// <summary>
        /// 创建子控件
        /// </summary>
        protected override void CreateChildControls()
        {
            // Clearing first means a second call rebuilds the children instead of adding another
            // set with duplicate IDs.
            this.Controls.Clear();
            _subTitle = new Label();
            _subTitle.ID = "subTitle";
            _subTitle.Text = this.Title;

            _leftListBox = new ListBox();
            _leftListBox.ID = "leftListBox";
            // AutoPostBack sends the page back on each selection change, which is what raises the
            // move handlers below right after a click.
            _leftListBox.AutoPostBack = true;
            _leftListBox.SelectedIndexChanged += new EventHandler(_leftListBox_SelectedIndexChanged);
            _leftListBox.Width = 140;
            _leftListBox.Rows = 9;

            _rightListBox = new ListBox();
            _rightListBox.ID = "rightListBox";
            _rightListBox.AutoPostBack = true;
            _rightListBox.SelectedIndexChanged += new EventHandler(_rightListBox_SelectedIndexChanged);
            _rightListBox.Width = 140;
            _rightListBox.Rows = 9;


            // SubCustomValidator exposes this validator so a page can give it a message and a
            // validation handler.
            cv = new CustomValidator();
            cv.ID = "subCustomValidator";
            cv.ControlToValidate = "rightListBox";

            this.Controls.Add(_subTitle);
            this.Controls.Add(_leftListBox);
            this.Controls.Add(_rightListBox);
            this.Controls.Add(cv);
        }

        /// <summary>
        /// Moves the right list's selected item to the end of the left list; for example with right
        /// [A, B] and left [C], selecting B leaves left [C, B] and right [A].
        /// </summary>
        void _rightListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            //把右部分加到左边
            LeftListBox.Items.Add(RightListBox.SelectedItem);
            RightListBox.Items.Remove(RightListBox.SelectedItem);

            // The moved item arrives still marked Selected; clearing it on the last entry, which
            // is the one just added, stops the move from leaving a highlighted item in the
            // destination list.
            LeftListBox.Items[LeftListBox.Items.Count - 1].Selected = false;
        }

        //auto postback
        void _leftListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            //把左边的加到右边
            RightListBox.Items.Add(LeftListBox.SelectedItem);
            // Mirror of the right-list handler: the item is added to the right list first, then
            // removed from the left, so the same item object moves across.
            LeftListBox.Items.Remove(LeftListBox.SelectedItem);

            RightListBox.Items[RightListBox.Items.Count - 1].Selected = false;
        }

        /// <summary>
        /// 重载绘制HTML的方法
        /// </summary>
        /// <param name="writer"></param>
        protected override void Render(HtmlTextWriter writer)
        {
            // Makes sure the child fields used below exist even if nothing touched the children
            // earlier in the request.
            EnsureChildControls();
            // A hidden input named with UniqueID is written first, so each rendered form posts a
            // field under this control's own name.
            writer.Write("<input type=\"hidden\" name=" + this.UniqueID + ">");

                // 假如css link url连接
            if (this.AutoTheme)
                new LiteralControl("<link rel=\"stylesheet\" href="
                     + GetUrl(DefaultUICSS)
                     + " type=\"text/css\" />"
                     ).RenderControl(writer);

            // Attributes are queued and then written onto the tag opened by the next
            // RenderBeginTag, so every AddAttribute has to come before its Begin call; the rows
            // and cells below repeat this pattern.
            writer.AddAttribute(HtmlTextWriterAttribute.Class, this.Cell_TCssClass);
            writer.AddAttribute(HtmlTextWriterAttribute.Border, "0", false);
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0", false);
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0", false);
            writer.AddAttribute(HtmlTextWriterAttribute.Width, "100%", false);
            writer.RenderBeginTag(HtmlTextWriterTag.Table);

            //标题栏
            writer.AddAttribute(HtmlTextWriterAttribute.Class, this.Cell_HRCssClass);
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);

            // A colspan of 3 lets the title cell span the three cells of the content row.
            writer.AddAttribute(HtmlTextWriterAttribute.Colspan, "3");
            writer.AddAttribute(HtmlTextWriterAttribute.Class, this.Cell_HCCssClass);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);

            this._subTitle.RenderControl(writer);
            writer.RenderEndTag();

            writer.RenderEndTag();

            //内容部分
            writer.AddAttribute(HtmlTextWriterAttribute.Class, this.Cell_CRCssClass);
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            writer.AddAttribute(HtmlTextWriterAttribute.Class, this.TCell_LeftCssClass);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);

            this._leftListBox.RenderControl(writer);
            writer.RenderEndTag();

            writer.AddAttribute(HtmlTextWriterAttribute.Class, this.TCell_MiddleCssClass);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);

            writer.Write("&nbsp;&nbsp;");
            writer.RenderEndTag();

            writer.AddAttribute(HtmlTextWriterAttribute.Class, this.TCell_RightCssClass);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);

            this._rightListBox.RenderControl(writer);
            writer.RenderEndTag();

            // These two end tags close the content row and then the table, the last tags still
            // open.
            writer.RenderEndTag();

            writer.RenderEndTag();

            this.cv.RenderControl(writer);


        }

        /// <summary>
        /// 取得文件
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private string GetUrl(string type)
        {
            try
            {
                // Maps an embedded resource name to its web resource URL and escapes each
                // ampersand as &amp; because the URL is written inside an HTML attribute; this
                // needs the control to be on a Page.
                return this.Page.ClientScript.GetWebResourceUrl(typeof(WFSubParamC), type).Replace("&", "&amp;");
            }
            catch (Exception ep)
            {
                throw ep;
            }
        }
    }
}
