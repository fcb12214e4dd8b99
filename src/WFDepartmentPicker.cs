/*
 * Renders a two-pane department picker as an ASP.NET composite control. The left pane is a
 * WFXslRender that draws department XML through an embedded XSLT, the right pane is a ListBox of
 * chosen departments, and a search box and move buttons call client-side script. In pre-render it
 * fetches the department tree from a web service when no XmlDataSource was given, compiles the
 * XSLT with this instance's ClientID, and adds CSS and script links to the page header. Render
 * writes script helpers and a JavaScript array of department id/name pairs, then the table layout.
 * On postback the hidden field is parsed back into SelectedValues.
 */
using System;
using System.Web.UI;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Web.UI.HtmlControls;
using System.Collections.Specialized;
using System.Configuration;
using System.Web;
using System.Text;
namespace Framework.workflow.UI
{

    /// <summary>
    /// 部门控件
    /// </summary> 
    [ToolboxData("<{0}:WFDepartmentPicker runat=\"server\" ></{0}:WFDepartmentPicker>")]
    public class WFDepartmentPicker : CompositeControl,IPostBackDataHandler
    {

        #region    成员变量

        /// <summary>
        /// Body of the client-side departArray literal, built by GetScriptArray and written in
        /// Render. It stays empty when XmlDataSource was set from outside, because InitData then
        /// skips GetDefaultDataSource, so the client gets an empty new Array().
        /// </summary>
        string scriptArray = string.Empty;

        /// <summary>
        /// Manifest resource name of the embedded XSLT that GetXSLT loads, patches with this
        /// instance's ids and compiles.
        /// </summary>
        private const string DefaultUIAdvanceXSLT = "Framework.workflow.UI.XSLT.New_Depart.xsl";
        /// <summary>
        /// Path appended to the base URL app setting whenever WebServiceUrlKey is null or blank.
        /// </summary>
        private const string ServiceUrl = "/WebService/PickerService.asmx";   
        /// <summary>
        /// Web resource names resolved by GetUrl in OnPreRender and linked from the page header
        /// when AutoTheme or DefaultScript is on.
        /// </summary>
        private const string DefaultUICSS = "Framework.workflow.UI.CSS.workflowUI.css";
        private const string DefaultUIScript = "Framework.workflow.UI.Script.PickerScript.js";
        /// <summary>
        /// Child controls: the left pane, the right list of chosen items, the search box and the
        /// hidden field. All four are created in CreateChildControls, so every member that touches
        /// them first calls EnsureChildControls.
        /// </summary>
        private WFXslRender _departLabel;
        private ListBox _selectedDepart;
        private TextBox _selectTextBox;
        private HtmlInputHidden _selectedHidden;
        /// <summary>
        /// Stays null until assigned; InitData treats null as the signal to fetch the default tree
        /// from the web service.
        /// </summary>
        private XmlDocument _xmlDataSource=null;
        private string _cssFile=null;
        private string _scriptFile=null;

        /// <summary>
        ///控件CSS风格
        /// </summary> 
        private string _tableCssClass = "WFDepartC_T";
        private string _selectRowCssClass = "WFDepartC_SelectR";
        private string _selectCellCssClass = "WFDepartC_SelectC";
        private string _showRowCssClass = "WFDepartC_ShowR";
        private string _showLCCssClass = "WFDepartC_ShowC";
        private string _showMCCssClass = "WFDepartC_ShowMC";
        private string _controlCssClass = "WFDepartC_ControlCssClass";
        private string _controlHeadStyle = "ControlHeadStyle";
        private string _controlTitle = "ControlTitle";
        private string _controlBodyStyle = "ControlBodyStyle";
        private string _colStyle = "ColStyle";

        /// <summary>
        ///控件表格属性风格
        /// </summary> 
        [Category("控件样式"), Description("部门控件的CssClass")]
        public string TableCssClass
        {
            set { _tableCssClass = value; }
            get { return _tableCssClass; }
        }

        [Category("控件样式"), Description("部门控件的查找行CssClass")]
        public string SelectRowCssClass
        {
            set { _selectRowCssClass = value; }
            get { return _selectRowCssClass; }
        }

        [Category("控件样式"), Description("部门控件的查找单元格CssClass")]
        public string SelectCellCssClass
        {
            set { _selectCellCssClass = value; }
            get { return _selectCellCssClass; }
        }

        [Category("控件样式"), Description("部门控件的显示行CssClass")]
        public string ShowRowCssClass
        {
            set { _showRowCssClass = value; }
            get { return _showRowCssClass; }
        }

        [Category("控件样式"), Description("部门控件的列表单元格CssClass")]
        public string ShowCCssClass
        {
            set { _showLCCssClass = value; }
            get { return _showLCCssClass; }
        }

        [Category("控件样式"), Description("部门控件的显示中单元格CssClass")]
        public string ShowMCCssClass
        {
            set { _showMCCssClass = value; }
            get { return _showMCCssClass; }
        }

        [Category("控件样式"), Description("部门控件单元的CssClass")]
        public string ControlCssClass
        {
            set { _controlCssClass = value; }
            get { return _controlCssClass; }
        }
         
        [Category("控件样式"), Description("部门控件单元的标题行CssClass")]
        public string ControlHeadStyle
        {
            set { _controlHeadStyle = value; }
            get { return _controlHeadStyle; }
        }

        [Category("控件样式"), Description("部门控件单元的标题CssClass")]
        public string ControlTitle
        {
            set { _controlTitle = value; }
            get { return _controlTitle; }
        }
       
        [Category("控件样式"), Description("部门控件单元的列表CssClass")]
        public string ControlBodyStyle
        {
            set { _controlBodyStyle = value; }
            get { return _controlBodyStyle; }
        }
         
        [Category("控件样式"), Description("部门控件单元的单元格CssClass")]
        public string ColStyle
        {
            set { _colStyle = value; }
            get { return _colStyle; }
        }

        /// <summary>
        /// 绑定源
        /// </summary> 
        [Browsable(false)]
        public XmlDocument XmlDataSource
        {
            // EnsureChildControls must run first because _departLabel only exists after
            // CreateChildControls; the document is both stored here and handed to the left pane
            // for rendering.
            set{ EnsureChildControls();_xmlDataSource=value;_departLabel.XmlDoc=value;}
            get{return _xmlDataSource;}
        }

        /// <summary>
        /// 是否使用默认格式，true为使用，false不使用
        /// </summary>
        private bool _AutoTheme = true;
        /// <summary>
        /// When true, OnPreRender resolves the embedded stylesheet URL and links it in the page
        /// header.
        /// </summary>
        [Category("WFCAttr"), NotifyParentProperty(true), Description("是否使用默认样式")]
        public bool AutoTheme
        {
            get { return _AutoTheme; }
            set { _AutoTheme = value; }
        }
        /// <summary>
        /// 过滤显示的部门
        /// </summary>
        private string _filterID = "";
        /// <summary>
        /// Written verbatim into the client function getFilterId() in Render; the server code never
        /// filters by it.
        /// </summary>
        [NotifyParentProperty(true), Category("WFCAttr"), Description("过滤显示的部门名称")]
        public string FilterID
        {
            set { _filterID = value; }
            get { return this._filterID; }
        }
        /// <summary>
        /// 是否使用默认的脚本,true为使用，否则不使用，不对外使用
        /// </summary>
        private bool _defaultScript = true;
        /// <summary>
        /// When true, OnPreRender links the embedded PickerScript resource in the page header.
        /// </summary>
        [Category("WFCAttr"), NotifyParentProperty(true), Description("是否使用默认脚本")]
        public bool DefaultScript
        {
            get { return _defaultScript; }
            set { _defaultScript = value; }
        }
        /// <summary>
        /// Write-only private property; the value is read back through _scriptFile when the header
        /// script tag is added.
        /// </summary>
        [Browsable(false)]
        private string ScriptFile
        {
            set { _scriptFile = value; }
        }
        private string _webServiceUrlKey;

        /// <summary>
        /// App setting key for the picker web service URL; null or whitespace falls back to the
        /// base URL setting plus ServiceUrl.
        /// </summary>
        [Category("WFCAttr"), Description("WebServiceUrl在Webconfig的appsetting中的key值,通过ajax获取数据")]
        public string WebServiceUrlKey
        {
            get { return _webServiceUrlKey; }
            set { _webServiceUrlKey = value; }
        }
        private string _webServiceUrl;

        /// <summary>
        /// 已选部门值
        /// </summary>
        [NotifyParentProperty(true), Browsable(false)]
        public ListItemCollection SelectedValues
        {
            // Returns the live Items collection of the right ListBox, so adding here (as
            // LoadPostData does) changes what the list renders.
            get
            {
                EnsureChildControls();
                return _selectedDepart.Items;
            }
        }

        /// <summary>
        /// 顶级部门ID
        /// </summary>
        private string _dpid = "";
        /// <summary>
        /// Passed to the web service's GetDepartInfo as the root of the fetched department tree.
        /// </summary>
        [Category("WFCAttr"), Description("控件中部门树的顶级部门ID")]
        public string RoofDPID
        {
            set { _dpid = value; }
            get { return this._dpid; }
        }

        /// <summary>
        /// 输出数据的XSLT文件
        /// </summary>
        [Browsable(false), Category("WFCAttr"), Description("选中项的XSLT文件路径")]
        public virtual string XslDepartFile
        {
            // Reads and writes go straight to the left pane's XslFile, so child controls are
            // created on demand.
            get
            {
                EnsureChildControls();
                return this._departLabel.XslFile;
            }
            set
            {
                EnsureChildControls();
                this._departLabel.XslFile = value;
            }
        }

        /// <summary>
        /// 左边列表标题
        /// </summary>
        private string _leftTitle = "待选部门";
        [Category("WFCAttr"), Description("左边部门控件单元的标题")]
        public string LeftTitle
        {
            get { return _leftTitle; }
            set { _leftTitle = value; }
        }

        /// <summary>
        /// 右边列表标题
        /// </summary>
        private string _rightTitle = "已选部门";
        [Category("WFCAttr"), Description("右边部门控件单元的标题")]
        public string RightTitle
        {
            get { return _rightTitle; }
            set { _rightTitle = value; }
        }
        /// <summary>
        /// 选择项数量限制
        /// 0：表示多选
        /// 1：表示单选
        /// 2：表示只能选2个，以此类推
        /// </summary>
        private int _selectedCount = 0;
        /// <summary>
        /// Render throws when this is non-zero and more items are selected, e.g. 2 with 3 posted
        /// items; it is also passed to the client as a string.
        /// </summary>
        [Category("WFCAttr"), Description("DepartmentPicker的选择模式，0：表示多选；1：表示单选；2：表示只能选两个，如此类推")]
        public int MaxSelectedCount
        {
            get { return _selectedCount; }
            set { _selectedCount = value; }
        }

        private string _maxErrorMsg = "只能选择{0}个部门";
        [Category("WFCAttr"),Description("限选的错误提示信息")]
        public string MaxErrorMsg
        {
            // Formats the stored message with the limit, e.g. 3 gives "只能选择3个部门". A custom message
            // containing braces other than {0} will make string.Format throw.
            get { return string.Format(_maxErrorMsg, _selectedCount); }
            set { _maxErrorMsg = value; }
        }


        #endregion


        #region  数据
        /// <summary>
        /// 创建组合子控件
        /// </summary>
        protected override void CreateChildControls()
        {
            //清除所有控件
            this.Controls.Clear();

            // Rebuilds every child on each call; the fixed IDs keep postback keys and ClientIDs
            // stable across requests.
            _departLabel = new WFXslRender();
            _selectedDepart = new ListBox();
            _selectedHidden = new HtmlInputHidden();
                       
            //默认的
            _departLabel.ID = "WFDP";
            _selectedDepart.ID = "selectedWFDP";
            _selectedHidden.ID = "selectedHidden";

            // "DP" is the list id shared with GetXSLT's placeholder replacement and with every
            // client-side call ('DP' arguments), so these must stay in step.
            _departLabel.ListId = "DP";
            _departLabel.ParentID = UniqueID;
            _selectedDepart.EnableViewState = true;
            _selectedDepart.Width = new Unit("100%");
            _selectedDepart.Height = new Unit("100%");
            // Fourteen visible rows with multi-select, so the '<' button script can act on several
            // chosen items at once.
            _selectedDepart.Rows = 14;
            _selectedDepart.SelectionMode = ListSelectionMode.Multiple;

            _selectTextBox = new TextBox();
            _selectTextBox.ID = "selecttxt";
            _selectTextBox.CssClass = "PickerTxtStyle";
            _selectTextBox.Width = new Unit(250);
            
            //添加到集合
            this.Controls.Add(_departLabel);
            this.Controls.Add(_selectedHidden);
            this.Controls.Add(_selectedDepart);

            this.Controls.Add(_selectTextBox);
        }
        #endregion

        /// <summary>
        /// Order matters here: InitData must set the XML before ReRender, and GetXSLT needs the
        /// final ClientID, which is why this work runs in pre-render rather than at creation.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            
            //加载XML数据只部门树
            InitData();
            // View state is saved after pre-render, so turning it off here affects this request.
            // The right list is then expected to be rebuilt from the hidden field in LoadPostData
            // on each postback.
            this.EnableViewState = false;

            // Same URL choice as GetDefaultDataSource; null or blank key means base setting plus
            // ServiceUrl, otherwise the key is looked up directly.
            if (WebServiceUrlKey == null || "" == WebServiceUrlKey.Trim())
                _webServiceUrl = ConfigurationManager.AppSettings["K2WorkStation"] + ServiceUrl;
            else
            {
                _webServiceUrl = ConfigurationManager.AppSettings[_webServiceUrlKey];
            }

            //使用默认CSS风格
            if (AutoTheme)
                _cssFile = GetUrl(DefaultUICSS);

            //使用默认脚本
            if (DefaultScript)
                ScriptFile = GetUrl(DefaultUIScript);

            //在上面的已选部门改变时重新动态渲染部门信息，如果不指定则显示所有的已选部门
            _selectedDepart.Attributes.Add("Onchange", "javascript:picker.ClickUserLB(this,'DP','" + _selectedHidden.ClientID + "',1);");
            
            //获取用户列表XSLT，并生产XslCompiledTransform对象
            _departLabel.XslTrans = GetXSLT(_departLabel.ListId);

            //应用XSLT到数据
            _departLabel.ReRender();

            // Page.Header is null unless the page head is a server control, so these additions
            // require a head with runat="server".
            if (null != this._cssFile && _cssFile!="")
            {
                Page.Header.Controls.Add(new LiteralControl("<link rel=\"stylesheet\" " +
                    "href=\"" + this._cssFile + "\" " + "type=\"text/css\" />"));
            }
            if (null != this._scriptFile && _scriptFile!="")
            {
                Page.Header.Controls.Add(new LiteralControl("<script type=\"text/javascript\" "
                    + "src=\"" + this._scriptFile + "\">var c</script>"));
            }
        }
   
        #region   输出

        /// <summary>
        ///渲染输出
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            // Accessing SelectedValues forces child creation; a limit of 0 disables the check
            // entirely.
            if (MaxSelectedCount != 0 && SelectedValues.Count > MaxSelectedCount)
            {
                throw new Exception("已选部门数超出限制，请修改设置");
            }
            // Emits helper functions the client script calls to learn this picker's ClientID,
            // filter, limit and error text; the values are concatenated into quoted JavaScript
            // strings.
            writer.Write(
          "<script type=\"text/javascript\" >" +
          "function getDPClientID()" +
          "{return '" + this.ClientID + "'} " +
          "function getFilterId()" +
          "{return '" + FilterID + "'} " +
          "function getMaxSelectedCount()" +
          "{ return '" + MaxSelectedCount + "'} " +
          "function getMaxErrorMsg()" +
          "{return '" + MaxErrorMsg + "'}" +
          "</script>");
            // Sets the client-side list of [id, name] pairs used by the search button's
            // SelectDepartByName.
            writer.Write("<script>javascript:departpicker.departArray = new Array(" + scriptArray + ");</script>");
            // Gives the posted form a field named with this control's UniqueID, which lets ASP.NET
            // route postback data to LoadPostData.
            writer.Write("<input type=\"hidden\" name=" + UniqueID + ">");
            // Rendered outside the table with its own ClientID and UniqueID, so the client script
            // and LoadPostData address the same field.
            _selectedHidden.RenderControl(writer);
            #region  输出

            // 外框
            writer.AddAttribute("class", TableCssClass);
            writer.AddAttribute(HtmlTextWriterAttribute.Border, "0",false);
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0", false);
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0", false);
            // Outer table has two rows: a search row spanning three cells, then a row with the
            // left pane, the middle buttons and the right pane.
            writer.RenderBeginTag(HtmlTextWriterTag.Table);

            // 查找行
            writer.AddAttribute("class", SelectRowCssClass);
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            writer.AddAttribute("class", SelectCellCssClass);
            // Spans all three cells of the display row below.
            writer.AddAttribute(HtmlTextWriterAttribute.Colspan, "3");
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            writer.Write("部门名称：&nbsp;&nbsp;");
            _selectTextBox.RenderControl(writer);
            // The query button passes the text box's ClientID and the 'DP' list id to the client
            // search function.
            writer.Write("&nbsp;&nbsp;&nbsp;&nbsp;<input id=\"departSelectButton\" class=\"selectButton\" type=\"button\" value=\"查询\" onclick=\"javascript:departpicker.SelectDepartByName('"
                    + _selectTextBox.ClientID + "','DP')\" />");
            writer.RenderEndTag();
            writer.RenderEndTag();

            // 显示行
            writer.AddAttribute("class", ShowRowCssClass);
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            writer.AddAttribute("class", ShowCCssClass);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);

            //控件
            writer.AddAttribute("class", ControlCssClass);
            writer.AddAttribute(HtmlTextWriterAttribute.Border, "0",false);
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0",false);
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0",false);
            // Nested table for the left pane: a title row with LeftTitle, then a scrolling div
            // holding the XSLT output.
            writer.RenderBeginTag(HtmlTextWriterTag.Table);

            //标题行
            writer.AddAttribute("class", ControlHeadStyle);
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            writer.AddAttribute("class", ColStyle);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            writer.AddAttribute("class", ControlTitle);
            writer.RenderBeginTag(HtmlTextWriterTag.Span);
            writer.Write(LeftTitle);
            writer.RenderEndTag();
            writer.RenderEndTag();
            writer.RenderEndTag();

            //列表行
            writer.AddAttribute("class", ControlBodyStyle);
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            writer.AddAttribute("class", ColStyle);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            // The hidden testspan and the fixed 250x198 scrolling box are written as literal
            // markup, so the CssClass properties do not affect them.
            writer.Write("<span id=\"testspan\" style=\"visibility:hidden;\"></span><div style=\" OVERFLOW: auto; background-color:white; width:250px; HEIGHT: 198px;border-style:inset;border-width:2px;\">");
            _departLabel.RenderControl(writer);
            writer.Write("</div>");
            writer.RenderEndTag();
            writer.RenderEndTag();
            // Closes the nested table and then the left cell of the display row.
            writer.RenderEndTag();
            writer.RenderEndTag();

            //中间的操作按钮控件
            writer.AddAttribute("class", ShowMCCssClass);
            writer.AddAttribute(HtmlTextWriterAttribute.Width, "20px",false);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            // Both buttons call departmentMove on the 'DP' list, with mode 1 for '<' and mode 3
            // for '<<'.
            writer.Write("<input class=\"moveButtonStyle\" type=\"button\" value=\"<\"  onclick=\"javascript:departpicker.departmentMove('DP',1)\" />" +
                "<br /><br />" +
                "<input class=\"moveButtonStyle\" type=\"button\" value=\"<<\"  onclick=\"javascript:departpicker.departmentMove('DP',3)\" />");
            writer.RenderEndTag();

            //已选列表
            writer.AddAttribute("class", ShowCCssClass);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            //控件
            writer.AddAttribute("class", ControlCssClass);
            writer.AddAttribute(HtmlTextWriterAttribute.Border, "0", false);
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0", false);
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0", false);
            // The right pane mirrors the left one, with RightTitle and the ListBox in place of the
            // XSLT output.
            writer.RenderBeginTag(HtmlTextWriterTag.Table);

            //标题行
            writer.AddAttribute("class", ControlHeadStyle);
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            writer.AddAttribute("class", ColStyle);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            writer.AddAttribute("class", ControlTitle);
            writer.RenderBeginTag(HtmlTextWriterTag.Span);
            writer.Write(RightTitle);
            writer.RenderEndTag();
            writer.RenderEndTag();
            writer.RenderEndTag();

            //列表行
            writer.AddAttribute("class", ControlBodyStyle);
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            writer.AddAttribute("class", ColStyle);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            writer.Write("<div style=\" background-color:white;OVERFLOW: auto; width:250px; HEIGHT: 198px;\">");
            this._selectedDepart.RenderControl(writer);
            writer.Write("</div>");
            writer.RenderEndTag();
            writer.RenderEndTag();
            writer.RenderEndTag();

            // Closes the right cell, then the display row, then the outer table opened at the top.
            writer.RenderEndTag();
            writer.RenderEndTag();
            writer.RenderEndTag();// End Add OutSide Table
            #endregion
        }

        #endregion


        #region   功能实现

        /// <summary>
        ///获取文件url
        /// </summary>
        private string GetUrl(string type)
        {
            // Resolves the embedded resource URL and turns '&' into '&amp;' because the result is
            // written into HTML attribute values.
            try
            {
                return Page.ClientScript.GetWebResourceUrl(Assembly.GetExecutingAssembly().GetType("Framework.workflow.UI.WFDepartmentPicker"), type).Replace("&", "&amp;");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        ///加载XSLT
        /// </summary>
        /// <returns>
        /// XslCompiledTransform
        /// </returns>
        private XslCompiledTransform GetXSLT(string lid)
        {

            // Loads the embedded XSLT as XML, swaps its text placeholders, reparses it, then
            // compiles it.
            Stream stream = null;
            XmlDocument xd = null;
            XslCompiledTransform xslt = new XslCompiledTransform();

            try
            {
                //从资源文件中获取

                Assembly asm = Assembly.GetExecutingAssembly();
                stream = asm.GetManifestResourceStream(DefaultUIAdvanceXSLT);

                xd = new XmlDocument();
                xd.Load(stream);

                //替换文件中的值以实现升级XSLT无须重新编译控件
                StringBuilder text = new StringBuilder();
                text.Append(xd.InnerXml);
                text.Replace("__$departListDiv$__", lid);
                // With ClientID "ctl00_P1" and lid "DP", the div id becomes "ctl00_P1_DP", so each
                // picker on a page gets distinct element ids.
                text.Replace("__$departPickerDivId$__", this.ClientID+ "_" + lid);
                xd = new XmlDocument();
                // 根据控件的ID 生成唯一的链接ID，这样在多次使用此控件的情况下才不会出错。
                xd.LoadXml(text.ToString());
                xslt.Load(xd);

                return xslt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The resource stream is closed on both success and failure; a missing resource
                // name leaves stream null and makes Load throw.
                if (null != stream)
                    stream.Close();
                xd = null;
            }
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitData()
        {
            try
            {
                // A caller-supplied XmlDataSource suppresses the web service call and the
                // departArray script data.
                if (null == XmlDataSource)
                {
                    GetDefaultDataSource();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        //因原服务器上无法读取文件，所以返回值保存在控件实例的变量中，每次请求各自取回
        private XmlDocument _tempDoc =null;
        private XmlNode _tempNode = null;

        /// <summary>
        /// 获取绑定源
        /// </summary>
        private void GetDefaultDataSource()
        {
            // On the first call it queries the service and wraps the returned node's children in a
            // <tree formtype="window"> root. Both the wrapped document and the raw node are cached
            // on this instance.
            XmlDocument xd = null;

            try
            {
                // Only the first call on an instance contacts the service; later calls reuse
                // _tempDoc and _tempNode.
                if (null == _tempDoc)
                {
                    using (WFStationService.PickerService ss = new WFStationService.PickerService())
                    {
                        if (WebServiceUrlKey == null || "" == WebServiceUrlKey.Trim())
                            ss.Url = ConfigurationManager.AppSettings["K2WorkStation"] + ServiceUrl;
                        else
                        {
                            ss.Url = ConfigurationManager.AppSettings[_webServiceUrlKey];
                        }
                        // A null reply still yields a document: an empty <tree formtype="window"/>
                        // root, and an empty script array.
                        XmlNode departNode = ss.GetDepartInfo(RoofDPID);
                        xd = new XmlDocument();
                        XmlElement element = xd.CreateElement("tree");
                        XmlAttribute xa = xd.CreateAttribute("formtype");
                        xa.InnerText = "window";
                        element.Attributes.Append(xa);
                        if (null != departNode)
                            element.InnerXml = departNode.InnerXml;
                        xd.AppendChild(element);
                        _tempDoc = xd;
                        _tempNode = departNode;
                    }
                }

                this.scriptArray = GetScriptArray(_tempNode);
                // Assigning through the property also pushes the document into the left pane.
                XmlDataSource = _tempDoc;

            }
            catch (Exception E)
            {
                throw E;
            }
            finally
            {
                xd = null;
            }
        }

        /// <summary>
        /// Requires an XmlElement. It walks every descendant "folder" element and writes
        /// ['id','name'] pairs joined by commas with no trailing comma. Example: two folders (1,A)
        /// and (2,B) give "['1','A'],['2','B']"; null input or no folders give "".
        /// </summary>
        private string GetScriptArray(XmlNode xn)
        {
            StringBuilder sb = new StringBuilder();
            if (xn != null)
            {
                XmlNodeList xnl = ((XmlElement)xn).GetElementsByTagName("folder");
                if (xnl != null && xnl.Count > 0)
                {
                    int i = 0;
                    foreach (XmlNode node in xnl)
                    {
                        // The last folder is detected by index so that no trailing comma is added.
                        if (i == xnl.Count - 1)
                        {
                            // Each folder must carry both id and name attributes; a missing one
                            // makes the Attributes lookup null and the Value read throws.
                            sb.Append("['" + node.Attributes["id"].Value + "','" +
                                node.Attributes["name"].Value + "']");
                        }
                        else
                        {
                            sb.Append("['" + node.Attributes["id"].Value + "','" +
                               node.Attributes["name"].Value + "'],");
                        }
                        i++;
                    }
                }
            }
            return sb.ToString();
        }
        #endregion

        #region IPostBackDataHandler 成员

        /// <summary>
        /// Reads the hidden field, not postDataKey. Entries are split on ';' and each on '|' into
        /// text then value, so "Sales|12;HR|7" adds two items. An entry with no '|' throws on
        /// items[1], and empty or whitespace input adds nothing.
        /// </summary>
        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            EnsureChildControls();
            string selectedValue = postCollection[_selectedHidden.UniqueID];
            if (null != selectedValue && selectedValue.Trim()!="")
            {
                string[] listitems = selectedValue.Split(';');
                foreach (string s in listitems)
                {
                    string[] items = s.Split('|');
                    SelectedValues.Add(new ListItem(items[0], items[1]));
                }
            }
            // Always returning true makes ASP.NET call RaisePostDataChangedEvent, which does
            // nothing.
            return true;
        }

        public void RaisePostDataChangedEvent()
        {
        }

        #endregion
    }
}
