/*
 * Renders XML data as HTML inside a div by applying a compiled XSLT. Callers set XmlDoc and
 * XslTrans, then call ReRender, which transforms them into a cached string. RenderContents only
 * writes that cached string, so a change to the document or transform shows only after another
 * ReRender.
 */
using System.ComponentModel;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using System.Xml.Xsl;

namespace Framework.workflow.UI
{
    /// <summary>
    /// 用XSLT把XML数据转换成HTML并输出的控件
    /// </summary>
    [ToolboxItem(false)]
    public class WFXslRender : WebControl
    {
        /// <summary>
        /// Cached transform output; it stays empty until ReRender succeeds, so the div renders
        /// empty by default.
        /// </summary>
        private string _html = string.Empty;

        /// <summary>
        /// The base constructor makes the outer tag a div.
        /// </summary>
        public WFXslRender()
            : base(HtmlTextWriterTag.Div)
        {
        }

        /// <summary>
        /// 列表标识，用于区分同一页面上的多个列表
        /// </summary>
        public string ListId { get; set; }

        /// <summary>
        /// 所属控件的UniqueID
        /// </summary>
        public string ParentID { get; set; }

        /// <summary>
        /// 数据XML
        /// </summary>
        [Browsable(false)]
        public XmlDocument XmlDoc { get; set; }

        /// <summary>
        /// 外部XSLT文件路径，未设置时为null
        /// </summary>
        public string XslFile { get; set; }

        /// <summary>
        /// 转换用的XSLT
        /// </summary>
        [Browsable(false)]
        public XslCompiledTransform XslTrans { get; set; }

        /// <summary>
        /// 用XslTrans重新转换XmlDoc
        /// </summary>
        public void ReRender()
        {
            // Cleared first so a missing input or a throwing transform leaves no stale output from
            // an earlier call.
            _html = string.Empty;
            if (null == XmlDoc || null == XslTrans)
                return;
            using (StringWriter sw = new StringWriter())
            {
                // Null argument list means no XSLT parameters are passed.
                XslTrans.Transform(XmlDoc, null, sw);
                _html = sw.ToString();
            }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            // Written raw, without HTML encoding, so the transform's output becomes markup.
            writer.Write(_html);
        }
    }
}
