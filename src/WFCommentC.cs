/*
 * Shows a workflow instance's approval history as a seven-column grid inside a composite server
 * control, together with an optional stylesheet link. OnInit reads the instance id from the query
 * string, either pid or the leading part of sn. OnPreRender copies the public style and paging
 * settings onto the child GridView, loads a DataSet through WFHelper and binds it. While each row
 * binds, the raw second counts in the action-time and time-limit columns are turned into day,
 * hour, minute and second text. Only then is the row passed on to RowDataBound subscribers. Render
 * wraps the grid in a one-cell table after a hidden input named after the control.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Reflection;
using Framework.workflow.WFCommon;
using System.Data;

namespace Framework.workflow.UI
{
    [ToolboxData("<{0}:WFCommentC runat=\"server\" ></{0}:WFCommentC>"),
    Designer(typeof(WFCommentCDesigner))]
    public class WFCommentC : CompositeControl, IPostBackDataHandler
    {
        #region CSS
        /// <summary>
        /// 主控件CSS
        /// </summary>
        private const string DefaultUICSS = "Framework.workflow.UI.CSS.workflowUI.css";
        /// <summary>
        /// 默认表格样式
        /// </summary>
        private string _tableCssClass = "WFCommentC_GridView";
        /// <summary>
        /// 默认行样式
        /// </summary>
        private string _rowCssClass = "WFCommentC_Row";
        /// <summary>
        /// 默认交替行样式
        /// </summary>
        private string _alrowCssClass = "WFCommentC_AlternatingRow";
        /// <summary>
        /// 默认表头样式
        /// </summary>
        private string _headerCssClass = "WFCommentC_Header";
        /// <summary>
        /// 默认页脚样式
        /// </summary>
        private string _pagerCssClass = "WFCommentC_Pager";
        #endregion

        #region Class Properties
        //分页属性
        private int _pageSize = 10;
        /// <summary>
        /// Copied onto the grid in SetProperties; when true, CreateChildControls also attaches the
        /// page-change handler.
        /// </summary>
        private bool _allowPaging = true;
        #endregion

        #region Public Methods
        /// <summary>
        /// When true, Render emits a link to the stylesheet embedded as a web resource before the
        /// table.
        /// </summary>
        private bool _AutoTheme = true;

        #region Control Node
        /// <summary>
        /// Raw query-string value, read in OnInit and parsed only in OnPreRender.
        /// </summary>
        private string pid;
        /// <summary>
        /// Only the text before the first underscore is used, so "123_4" yields instance 123.
        /// </summary>
        private string sn;
        /// <summary>
        /// Extra markup that Render writes above the grid whenever it is not blank.
        /// </summary>
        internal string viewHtml = string.Empty;

        /// <summary>
        /// Created lazily by CommentView or CreateChildControls; whichever runs first also builds
        /// its columns through SetInit, so the columns are built only once.
        /// </summary>
        internal GridView commentGV;

        /// <summary>
        /// Gives access to the grid before child controls exist, creating it and its columns on
        /// first use.
        /// </summary>
        internal GridView CommentView
        {
            get {

                if (null == commentGV)
                {
                    commentGV = new GridView();
                    commentGV.ID = "commentGV";
                    SetInit();
                }
                return commentGV;
            }
        }

        #endregion

        #region CSS
        /// <summary>
        /// 表格样式
        /// </summary>
        [Description("审批意见控件的表格CssClass")]
        [Category("控件样式")]
        public string GridViewCssClass
        {
            get
            {
                return _tableCssClass;
            }
            set
            {
                _tableCssClass = value;
            }
        }

        /// <summary>
        /// 行样式
        /// </summary>
        [Description("审批意见控件行CssClass")]
        [Category("控件样式")]
        public string RowCssClass
        {
            get
            {
                return _rowCssClass;
            }
            set
            {
                _rowCssClass = value;
            }
        }
        /// <summary>
        /// 交替行样式
        /// </summary>
        [Description("审批意见控件行CssClass")]
        [Category("控件样式")]
        public string AlternatingRowCssClass
        {
            get
            {
                return _alrowCssClass;
            }
            set
            {
                _alrowCssClass = value;
            }
        }
        /// <summary>
        /// 表头样式
        /// </summary>
        [Description("审批意见控件行CssClass")]
        [Category("控件样式")]
        public string HeaderCssClass
        {
            get
            {
                return _headerCssClass;
            }
            set
            {
                _headerCssClass = value;
            }
        }
        /// <summary>
        /// 页脚样式
        /// </summary>
        [Description("审批意见控件单元格CssClass")]
        [Category("控件样式")]
        public string PagerCssClass
        {
            get
            {
                return _pagerCssClass;
            }
            set
            {
                _pagerCssClass = value;
            }
        }
        /// <summary>
        /// Passed to the WFHelper constructor when comments are loaded.
        /// </summary>
        private string _loginid;
        [Browsable(false)]
        public string CurrentLoginId
        {
            get { return _loginid; }
            set { _loginid = value; }
        }
        
        #endregion

        #region Class Properties
        /// <summary>
        /// Copied to GridView.PageSize in SetProperties, where the grid rejects values below 1.
        /// </summary>
        [Category("WFCAttr"), Description("每页显示的行数")]
        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; }
        }
        [Description("是否自动分页"), Category("WFCAttr")]
        public bool AllowPaging
        {
            get { return _allowPaging; }
            set { _allowPaging = value; }
        }
        /// <summary>
        /// 是否使用默认样式
        /// </summary>
        [Category("WFCAttr"), Description("是否使用默认样式"), NotifyParentProperty(true)]
        public bool AutoTheme
        {
            get { return _AutoTheme; }
            set { _AutoTheme = value; }
        }
        #endregion

        #region 事件
        /// <summary>
        /// Static key for this control's RowDataBound handlers in the shared Events list, so
        /// subscribers are kept per instance without a separate delegate field.
        /// </summary>
        private static readonly object gridviewKey = new object();
        [Description("GridView的RowDataBound事件")]
        public event GridViewRowEventHandler RowDataBound
        {
            add { Events.AddHandler(gridviewKey, value); }
            remove { Events.RemoveHandler(gridviewKey, value); }
        }
        /// <summary>
        /// Raised by commentGV_RowDataBound after the time columns are rewritten, so subscribers
        /// see the formatted text, not raw seconds.
        /// </summary>
        protected virtual void OnRowDataBound(GridViewRowEventArgs e)
        {
            GridViewRowEventHandler handler = (GridViewRowEventHandler)Events[gridviewKey];
            if (null != handler) handler(this, e);
        }
        #endregion


        #endregion

        #region Override Methods
        /// <summary>
        /// 读取请求参数
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // A pid value takes precedence over sn when OnPreRender picks the instance id.
            pid = Page.Request.QueryString["pid"];
            sn = Page.Request.QueryString["sn"];

        }
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            SetProperties();

            // Loads comments unless this is a postback and the DataSet was already filled earlier
            // in the same request. If neither pid nor sn is given, commentDS stays null and the
            // grid binds to nothing.
            if (!(Page.IsPostBack && commentDS != null))
            {
                WFHelper wfh = new WFHelper(_loginid);
                if (!string.IsNullOrEmpty(pid))//如果传递了参数pid，则根据pid创建comment
                {
                    // Convert.ToInt32 throws on non-numeric text, so a malformed pid fails the
                    // request.
                    commentDS = wfh.GetComments(Convert.ToInt32(pid));
                }
                else if (!string.IsNullOrEmpty(sn))//如果没有传递pid，则试着根据流程编号来获得实例编号
                {
                    commentDS = wfh.GetComments(Convert.ToInt32(sn.Split('_')[0]));
                }


            }
            // Binding happens after SetProperties so the grid already has its paging size and
            // styles when rows are created.
            CommentRunTimeDataBind();
        }
        //UI辅助接口
        protected override void CreateChildControls()
        {
            // Clearing first keeps the grid as the only child, even when child controls are
            // rebuilt.
            this.Controls.Clear();

            if (commentGV == null)
            {
                commentGV = new GridView();
                commentGV.ID = "commentGV";
                SetInit();
            }
            // The page-change handler is attached only when paging is on, matching the AllowPaging
            // value SetProperties copies to the grid.
            if (AllowPaging)
                commentGV.PageIndexChanging += new GridViewPageEventHandler(commentGV_PageIndexChanging);
            commentGV.RowDataBound += new GridViewRowEventHandler(commentGV_RowDataBound);

            commentGV.RowCreated += new GridViewRowEventHandler(commentGV_RowCreated);

            // Adding the grid to Controls makes it take part in the page lifecycle, so its paging
            // postbacks reach the handler above.
            this.Controls.Add(commentGV);
        }

        void commentGV_RowCreated(object sender, GridViewRowEventArgs e)
        {
            // RowIndex is -1 for header, footer and pager rows, which do not have the seven data
            // cells.
            if (e.Row.RowIndex != -1)
            {
               
                // Cell 6 is the comment column set to 30% width in SetInit. The style lets long
                // text without spaces break instead of widening the table.
                e.Row.Cells[6].Attributes.Add("style", "word-break :break-all ; word-wrap:break-word");

            }
        }
        /// <summary>
        /// Moves the grid to the requested page and rebinds it. OnPreRender binds again later in
        /// the same request, keeping the PageIndex set here.
        /// </summary>
        void commentGV_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            (sender as System.Web.UI.WebControls.GridView).PageIndex = e.NewPageIndex;
            (sender as System.Web.UI.WebControls.GridView).DataSource = commentDS;
            (sender as System.Web.UI.WebControls.GridView).DataBind();
        }
        /// <summary>
        /// 1.绑定备注
        /// 2.查询当前执行的超时时间。
        /// 3.获得超时处理分，并根据响应分享来显示操作之间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void commentGV_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Only data rows are reformatted; every row, header included, is still forwarded to
            // OnRowDataBound below.
            if (e.Row.RowIndex != -1)
            {
                //超时时间属性
                var overTimeData = e.Row.Cells[5].Text;

                // Cell 4 holds the ActionTime column and cell 5 the OverTime column, in the column
                // order added by SetInit.
                var actionTime = e.Row.Cells[4].Text;

                // Both stay 0 when parsing fails, which the branches below treat as no configured
                // limit and no elapsed time.
                int totalSec = 0;
                double actionTotalSec = 0;

                //判断超时时间
                if (!string.IsNullOrEmpty(overTimeData))
                {
                    //数据库中存储的超时时间的为秒数，跟操作之间进行比较。
                    int.TryParse(overTimeData, out totalSec);

                    // A limit of 0 or unparsable text shows as not configured.
                    if (totalSec == 0)
                        e.Row.Cells[5].Text = "未配置";
                    else
                    {
                        // With empty action time nothing is written, so the cell keeps its raw
                        // seconds.
                        if (!string.IsNullOrEmpty(actionTime))
                        {
                            // An unparsable action time leaves 0, giving a negative difference and
                            // the not-overdue text for any positive limit.
                            double.TryParse(actionTime, out actionTotalSec);

                            //两个时间的差值。得出超时时间 
                            var temptime = actionTotalSec - totalSec;
                            // Example: limit 86400 and action time 90000 give 3600, shown as
                            // overdue 1 hour. Action time equal to the limit gives 0, which takes
                            // the overdue branch with no unit parts after the word.
                            if (temptime < 0)
                            {
                                e.Row.Cells[5].Text = "未超时";
                            }
                            else
                            {
                                //超时时间转换成天、小时、分、秒
                                e.Row.Cells[5].Text = "超时" + (TimeSpan.FromSeconds(temptime).Days > 0 ? TimeSpan.FromSeconds(temptime).Days + "天" : "") + (TimeSpan.FromSeconds(temptime).Hours > 0 ? TimeSpan.FromSeconds(temptime).Hours + "小时" : "") + (TimeSpan.FromSeconds(temptime).Minutes > 0 ? TimeSpan.FromSeconds(temptime).Minutes + "分" : "") + (TimeSpan.FromSeconds(temptime).Seconds > 0 ? TimeSpan.FromSeconds(temptime).Seconds + "秒" : "");

                            }
                        }
                    }
                }

                //处理时间
                if (!string.IsNullOrEmpty(actionTime))
                {
                    // Parsed again because the limit branch may not have run. Example: 90000
                    // seconds becomes 1 day 1 hour; zero-valued units are omitted, and under one
                    // second gives empty text.
                    double.TryParse(actionTime, out actionTotalSec);

                    //处理时间转换成天、小时、分、秒
                    e.Row.Cells[4].Text = (TimeSpan.FromSeconds(actionTotalSec).Days > 0 ? TimeSpan.FromSeconds(actionTotalSec).Days + "天" : "") + (TimeSpan.FromSeconds(actionTotalSec).Hours > 0 ? TimeSpan.FromSeconds(actionTotalSec).Hours + "小时" : "") + (TimeSpan.FromSeconds(actionTotalSec).Minutes > 0 ? TimeSpan.FromSeconds(actionTotalSec).Minutes + "分" : "") + (TimeSpan.FromSeconds(actionTotalSec).Seconds > 0 ? TimeSpan.FromSeconds(actionTotalSec).Seconds + "秒" : "");
                     
                }
            }
            // Called for every row type so handlers can also style header and pager rows.
            OnRowDataBound(e);
        }

        /// <summary>
        /// Only defers to the base class, which calls CreateChildControls the first time it runs.
        /// </summary>
        protected override void EnsureChildControls()
        {
            #region 重置属性
            base.EnsureChildControls();

            #endregion

        }
    //渲染
        protected override void Render(HtmlTextWriter writer)
        {
            // Makes sure commentGV exists before it is rendered below.
            EnsureChildControls();

            // A hidden field named with UniqueID puts this control's key in the posted form, so on
            // postback the page calls LoadPostData.
            writer.Write("<input type=\"hidden\" name=" + UniqueID + ">");
            if (AutoTheme)
                new LiteralControl("<link rel=\"stylesheet\" href=" + GetUrl(DefaultUICSS) + " type=\"text/css\" />").RenderControl(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Border, "0", false);
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0", false);
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0", false);
            // Width is the control's own Unit, and SetProperties gives the grid the same value.
            writer.AddAttribute(HtmlTextWriterAttribute.Width, Width + "", false);
            writer.RenderBeginTag(HtmlTextWriterTag.Table);

            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);


            // Trim keeps whitespace-only markup from being written.
            if ("" != viewHtml.Trim())
                writer.Write(viewHtml);

            commentGV.RenderControl(writer);

            writer.RenderEndTag();
            writer.RenderEndTag();//tr
            writer.RenderEndTag();//table
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// 生成演示用的数据源
        /// </summary>
        /// <returns></returns>
        private DataTable SetDemoData()
        {
            // Builds ten rows of placeholder text in five columns; StartTime, FinishTime,
            // ActionTime and OverTime are not among them.
            DataTable dt = new DataTable();
            dt.Columns.Add("ActName");
            dt.Columns.Add("Destination");
            dt.Columns.Add("Result");
            dt.Columns.Add("Comment");
            dt.Columns.Add("DateTime");
            for (int i = 0; i < 10; i++)
            {
                DataRow dr = dt.NewRow();
                dr["ActName"] = "ActName" + i;
                dr["Destination"] = "Destination" + i;
                dr["Result"] = "Result" + i;
                dr["Comment"] = "Comment" + i;
                dr["DateTime"] = "DateTime" + i;
                dt.Rows.Add(dr);
            }
            return dt;
        }
        /// <summary>
        /// 属性和GridView的同步
        /// </summary>
        internal void SetProperties()
        {
            // Must run after the grid exists; OnPreRender calls it before binding so settings
            // changed until then still apply.
            commentGV.Width = Width;
            commentGV.AutoGenerateColumns = false;
            commentGV.AllowPaging = AllowPaging;
            commentGV.PageSize = PageSize;
            commentGV.AlternatingRowStyle.CssClass = AlternatingRowCssClass;
            commentGV.CssClass = GridViewCssClass;
            commentGV.RowStyle.CssClass = RowCssClass;
            commentGV.PagerStyle.CssClass = PagerCssClass;
            commentGV.HeaderStyle.CssClass = HeaderCssClass;
        }
        /// <summary>
        /// Kept as fields so SetInit can build and attach them once per grid. Their order decides
        /// the cell indexes used by the row handlers.
        /// </summary>
        private BoundField activityNameC;
        private BoundField destinationC;
        private BoundField startTimeC;
        private BoundField finishTimeC;
        private BoundField actionTimeC;
        private BoundField overTimeC;
        private BoundField commentC;

        /// <summary>
        /// 初始化GridView
        /// </summary>
        /// <returns></returns>
        private void SetInit()
        {
            activityNameC = new BoundField();
            activityNameC.HeaderText = "处理环节";
            activityNameC.DataField = "ActName";

            destinationC = new BoundField();
            destinationC.HeaderText = "处理人";
            destinationC.DataField = "Destination";

            startTimeC = new BoundField();
            startTimeC.HeaderText = "开始时间";
            startTimeC.DataField = "StartTime";

            finishTimeC = new BoundField();
            finishTimeC.HeaderText = "结束时间";
            finishTimeC.DataField = "FinishTime";

            actionTimeC = new BoundField();
            actionTimeC.HeaderText = "处理时间";
            actionTimeC.DataField = "ActionTime";

            overTimeC = new BoundField();
            overTimeC.HeaderText = "超时状况";
            overTimeC.DataField = "OverTime";

            commentC = new BoundField();
            commentC.HeaderText = "处理意见";
            commentC.ItemStyle.Width = new Unit("30%");
            commentC.ItemStyle.Wrap = true;
            commentC.DataField = "Comment";


            // Columns are cleared first so building them again cannot duplicate them.
            commentGV.Columns.Clear();
            commentGV.Columns.Add(activityNameC);
            commentGV.Columns.Add(destinationC);
            commentGV.Columns.Add(startTimeC);
            commentGV.Columns.Add(finishTimeC);
            commentGV.Columns.Add(actionTimeC);
            commentGV.Columns.Add(overTimeC);
            commentGV.Columns.Add(commentC);

        }

        /// <summary>
        /// 绑定GridView数据源
        /// </summary>
        private void CommentRunTimeDataBind()
        {
            // A null DataSet binds an empty grid without error.
            commentGV.DataSource = commentDS;
            commentGV.DataBind();
        }

        /// <summary>
        /// Filled in OnPreRender and reused by the paging handler for rebinding.
        /// </summary>
        private DataSet commentDS;

        /// <summary>
        /// 获得框架中的WebResource
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private string GetUrl(string type)
        {
            try
            {
                // Resolves an embedded resource of this assembly through ClientScript, typed by
                // WFCommentC, and escapes ampersands so the URL can sit in an HTML attribute.
                return this.Page.ClientScript.GetWebResourceUrl(Assembly.GetExecutingAssembly().GetType("Framework.workflow.UI.WFCommentC"), type).Replace("&", "&amp;");
            }
            catch (Exception ex)
            {
                // Rethrows the caught exception to the caller.
                throw ex;
            }
        }

        #endregion

        #region IPostBackDataHandler 成员

        public bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
        {
            // Returning true makes the page call RaisePostDataChangedEvent, which does nothing.
            return true;
        }

        public void RaisePostDataChangedEvent()
        {
        }

        #endregion

    }
}
