using System.Drawing.Design;
using System.ComponentModel;

namespace Framework.workflow.UI
{
    /// <summary>
    /// This is kept out of the toolbox. WorkflowListBoxAttr implements it so these settings appear
    /// as nested designer properties.
    /// </summary>
    [ToolboxItem(false)]
    public interface IWFUIProperties
	{
		#region Properties 者一般属性放在IWFControls中
		/// <summary>
		/// 控件是否可用，等同于HtmlControl的Disabled属性，注意布尔值是相反的
		/// </summary>
		bool Enabled { get;set;}
			
		/// <summary>
		/// 控件ID 
		/// </summary>
		string ID { get; set; } 
			
		/// <summary>
		/// 控件是否可见
		/// </summary>
		bool Visible { get; set; }  

		/// <summary>
		/// 控件是否保存页面状态
		/// </summary>
		bool EnableViewState { get; set; } 

		/// <summary>
		/// 控件Tab索引
		/// </summary>
		short TabIndex { get; set; }  

		/// <summary>
		/// 控件提示
		/// </summary>
		string ToolTip { get;  set;}
		#endregion
	}
}
