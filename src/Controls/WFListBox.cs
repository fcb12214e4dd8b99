/*
 * Provides two Web Forms pieces: a ListBox subclass whose view-state members are made public, and
 * a design-time renderer that fills the designed WFCommentC component with sample HTML. WFListBox
 * hides the protected view-state members of its base with public ones that only forward to the
 * base, so outside code can drive them through IStateManager. WFCommentCDesigner reads paging and
 * style settings from the designed component, builds a seven-column placeholder table, stores it
 * in the component's viewHtml and then returns the base designer's HTML.
 */
using System.ComponentModel;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing.Design;

using System.Diagnostics.CodeAnalysis;
using Framework.workflow.UI;


namespace Framework.workflow.UI
{
	/// <summary>
	/// 扩展ListBox控件
	/// </summary>
    [ToolboxItem(false)]
    public class WFListBox: ListBox,IStateManager
	{
        public new bool IsTrackingViewState
        {
            get { return base.IsTrackingViewState; }
        }

        public new void LoadViewState(object state)
        {
            base.LoadViewState(state);
        }

        public new object SaveViewState()
        {
            return base.SaveViewState();
        }

        public new void TrackViewState()
        {
            base.TrackViewState();
        }
   }

    [ToolboxItem(false)]
    public class WFCommentCDesigner : System.Web.UI.Design.ControlDesigner
    {
        public override string GetDesignTimeHtml()
        {
            WFCommentC viewTable = (WFCommentC)this.Component;

            viewTable.viewHtml=GetDesignHtmlString(viewTable.PageSize, viewTable.AllowPaging);
            return base.GetDesignTimeHtml();
        }

        

        private string GetDesignHtmlString(int pageSize, bool allowPaging)
        {
            WFCommentC viewTable = (WFCommentC)this.Component;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
           
            sb.Append("<table class='" + viewTable.GridViewCssClass + "' border='0' Cellpadding='0' Cellspacing='0' width='" + viewTable.Width + "' height='" + viewTable.Height + "'><tr class='" + viewTable.RowCssClass + "'><td class='" + viewTable.HeaderCssClass + "'>处理环节</td><td class='" + viewTable.HeaderCssClass + "'>处理人</td><td class='" + viewTable.HeaderCssClass + "'>开始时间</td><td class='" + viewTable.HeaderCssClass + "'>结束时间</td><td class='" + viewTable.HeaderCssClass + "'>处理时间</td><td class='" + viewTable.HeaderCssClass + "'>超时状况</td><td class='" + viewTable.HeaderCssClass + "'>处理意见</td></tr>");

            // Row i takes RowCssClass when i+1 is even and AlternatingRowCssClass otherwise, so
            // with PageSize 3 the rows get alternating, row, alternating.
            for (int i = 0; i < pageSize; i++)
            {
                // Without paging the last sample row also closes the table and the loop stops;
                // with paging the table is closed by the pager row below instead.
                if (allowPaging == false && i == pageSize - 1)
                {
                    sb.Append("<tr class='" + (((i + 1) % 2 == 0) ? viewTable.RowCssClass : viewTable.AlternatingRowCssClass) + "'><td >ActName</td><td>Destination</td><td>BeginTime</td><td>FinishTime</td><td>ActionTime</td><td>OverTime</td><td>Comment</td></tr></table>");
                    break;
                }
                else
                {
                    sb.Append("<tr class='" + (((i + 1) % 2 == 0) ? viewTable.RowCssClass : viewTable.AlternatingRowCssClass) + "'><td >ActName</td><td>Destination</td><td>BeginTime</td><td>FinishTime</td><td>ActionTime</td><td>OverTime</td><td>Comment</td></tr>");
                }
                
            }

            if (allowPaging == true)
            {
                // The pager row continues the alternation as row number pageSize+1: for PageSize 3
                // that is 4, so it takes RowCssClass. It spans all seven columns and shows two
                // sample page links.
                sb.Append("<tr class='" + ((pageSize+1) % 2 == 0 ? viewTable.RowCssClass : viewTable.AlternatingRowCssClass) + "'><td class='" + viewTable.PagerCssClass + "' align='left' colspan='7'>&nbsp;<span>1</span>&nbsp;<span style=\"text-decoration:underline;\">2</span></td></tr></table>");
            }

            return sb.ToString();

        }
    }

}
