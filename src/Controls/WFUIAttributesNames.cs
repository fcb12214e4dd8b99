/*
 * Holds Chinese description texts for common control properties as compile-time constants, which
 * lets them be used as attribute arguments.
 */
namespace Framework.workflow.UI
{
    /// <summary>
    /// 控件属性的描述文字
    /// </summary>
    public static class WFUIAttributesNames
    {
        /// <summary>
        /// This text warns that Enabled's boolean is the inverse of Disabled.
        /// </summary>
        public const string WFUIEnabled = "控件是否可用，等同于HtmlControl的Disabled属性，注意布尔值是相反的";
        public const string WFUIID = "控件ID";
        public const string WFUIVisible = "控件是否可见";
        public const string WFUIEnableViewState = "控件是否保存页面状态";
        public const string WFUITabIndex = "控件Tab索引";
        public const string WFUIToolTip = "控件提示";
    }
}
