/*
 * A server control that attaches files to a document identified by DocIDValue and keeps the
 * attachment list as a DataTable in ViewState. CreateChildControls builds a fixed nine-slot table
 * holding the file input, the upload and remove buttons and the attachment area, and later code
 * reads those slots by index. The upload handler saves the posted file under a fresh GUID name,
 * either locally or through WFHelper, adds a row and raises Uploaded. The remove handler drops the
 * rows whose ids arrive from the checked boxes and raises RemoveFile. OnPreRender renders the rows
 * with download and edit links, and OnInit answers a download postback. The control registers
 * itself as a page validator that fails when MustUpload is set and no attachment exists.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Xml;
using System.Data;

namespace Framework.workflow.UI
{
	/// <summary>
	/// Designer makes the design surface render MyFileUploadDesigner's HTML; ValidationProperty
	/// names MaxAttCount as the property that validators read.
	/// </summary>
	[
	Designer("Framework.workflow.UI.MyFileUploadDesigner,Framework.workflow.UI"),
	 ValidationProperty("MaxAttCount"),
	 ToolboxData("<{0}:WFUpLoadC runat='server'></{0}:WFUpLoadC>"),
	 DefaultProperty("ValueType")
	]
	public class WFUpLoadC:WebControl,INamingContainer,IValidator
	{	   
		/// <summary>
		/// Kept in a plain field, not ViewState, so markup must supply it on each request;
		/// ErrorMessage puts it in front of its default text.
		/// </summary>
		[Description("控件名称，验证输出时用到"),Category("EAPAttr")]
		private string _caption="";
		public string Caption
		{
			get
			{
				return _caption;
			}
			set
			{
				_caption=value;
			}
		}

		/// <summary>
		/// Reading this first runs IniDocID, so outside design mode a blank stored value is
		/// replaced with a new GUID before it is returned; the value persists through ViewState.
		/// </summary>
		[Description("保存或显示时用到的GUID"),Browsable(false)]
		public string DocIDValue
		{
			get
			{
				this.EnsureChildControls();

				IniDocID();
				return this.ViewState["DocIDValue"] as string;
			}
			set
			{
				this.EnsureChildControls();
				this.ViewState["DocIDValue"]=value;
			}
		}

		/// <summary>
		/// Assigns through the DocIDValue setter only when the stored value is missing or
		/// whitespace, and never in design mode.
		/// </summary>
		private void IniDocID()
		{
			object docIDvalue=this.ViewState["DocIDValue"];
			if((docIDvalue==null||docIDvalue.ToString().Trim().Length<=0)&&!this.DesignMode)
				DocIDValue=Framework.Assistant.Utility.GetGUID();
		}

		/// <summary>
		/// Returns an empty string when nothing is stored.
		/// </summary>
		[Description("GUID对应的子ID")]
		public string SubDocIDValue
		{
			get
			{
				this.EnsureChildControls();
				object subDocIDValue=this.ViewState["SubDocIDValue"];
				if(subDocIDValue==null) return "";
				return (string)subDocIDValue;
			}
			set
			{
				this.EnsureChildControls();
				this.ViewState["SubDocIDValue"]=value;
			}
		}

		/// <summary>
		/// Fallback used while ViewState holds nothing; the setter keeps it in step with ViewState.
		/// OnPreRender hides the file input and the upload button once the row count reaches this
		/// limit.
		/// </summary>
		private int m_maxAttachCount=200;
		[Description("最大的附件数")]
		public int MaxAttCount 
		{
			get
			{
				this.EnsureChildControls();
				object o=this.ViewState["MaxAttCount"];
				if(o==null) return m_maxAttachCount;
				return (int)o;
			}
			set
			{
				this.EnsureChildControls();
				this.ViewState["MaxAttCount"]=value;
				m_maxAttachCount=value;
			}
		}

		/// <summary>
		/// Chooses which extension check UploadButtonClicked applies. All starts at 1, and the last
		/// member checks against ValidExtExpressions instead of a fixed list.
		/// </summary>
		public enum validExtList
		{
			All=1,
			Image,
			Word,
			Excel,
			Xml,
			Visio,
			Compress,
			扩展验证
		}

		private validExtList m_validExt=validExtList.All;
		[Description("允许的附件格式")]
		public validExtList ValidExt
		{
			get
			{
				this.EnsureChildControls();
				object o=this.ViewState["ValidExt"];
				if(o==null) return m_validExt;
				return (validExtList)o;
			}
			set
			{
				this.EnsureChildControls();
				this.ViewState["ValidExt"]=value;
				m_validExt=value;
			}
		}

		/// <summary>
		/// When true, Validate fails while CountOfAttachments is zero or less.
		/// </summary>
		private bool m_mustupload=false;
		[Description("是否必须上传文件")]
		public bool MustUpload
		{
			get
			{
				this.EnsureChildControls();
				object o=this.ViewState["MustUpload"];
				if(o==null) return m_mustupload;
				return (bool)o;
			}
			set
			{
				this.EnsureChildControls();
				this.ViewState["MustUpload"]=value;
				m_mustupload=value;
			}
		}

		/// <summary>
		/// OnPreRender writes this from the row count of UploadFileDataSource, so on a postback it
		/// holds the count as last rendered, which Validate reads.
		/// </summary>
		private int m_countOfAttachments=0;
		[Browsable(false),Description("当前已经上传文件的数目")]
		public int CountOfAttachments
		{
			get
			{
				this.EnsureChildControls();
				object o=this.ViewState["CountOfAttachments"];
				if(o==null) return m_countOfAttachments;
				return (int)o;
			}
			set
			{
				this.EnsureChildControls();
				this.ViewState["CountOfAttachments"]=value;
				m_countOfAttachments=value;
			}
		}
		
		#region  扩展属性
		/// <summary>
		/// Reads as false when nothing is stored. Child controls are built once, so the file input
		/// and buttons exist only if this was false when EnsureChildControls first ran; the setter
		/// itself triggers that build before it stores the new value.
		/// </summary>
		[Description("是否为只读模式"),Category("EAPAttr")]
		public bool ReadOnly
		{
			get
			{
				this.EnsureChildControls();
				object o=this.ViewState["MyReadOnly"];
				if(o!=null&&(bool)o)
					return true;
				else
					return false;
			}
			set
			{
				this.EnsureChildControls();
				this.ViewState["MyReadOnly"]=value;
			}
		}

		/// <summary>
		/// When true, a row whose extension passes CheckAttachExtNameIsEdit gets a link that calls
		/// OpenAttachmentEditPage with the row's attid.
		/// </summary>
		[Description("是否允许编辑附件")]
		public bool AllowEditAttach
		{
			get
			{
				this.EnsureChildControls();
				object o=this.ViewState["AllowEditAttach"];
				if(o!=null&&(bool)o)
					return true;
				else
					return false;
			}
			set
			{
				this.EnsureChildControls();
				this.ViewState["AllowEditAttach"]=value;
			}
		}

		/// <summary>
		/// Comma-separated extensions without the dot, matched ignoring case, e.g. "doc,xls".
		/// </summary>
		[Description("允许编辑附件的格式")]
		public string AllowEditAttachExt
		{
			get
			{
				this.EnsureChildControls();
				object o=this.ViewState["AllowEditAttachExt"];
				if(o==null) return "";
				return (string)o;
			}
			set
			{
				this.EnsureChildControls();
				this.ViewState["AllowEditAttachExt"]=value;
			}
		}

		/// <summary>
		/// These three class names live in plain fields and go onto the file input, the upload
		/// button and the remove button when they are created.
		/// </summary>
		[Category("FSLAttr"),
		Description("文件选择样式(InputFile)")]
		public string InputFileClass
		{
			get
			{
				return _inputfile;
			}
			set
			{
				_inputfile=value;
			}
		}

		[Category("FSLAttr"),
		Description("选择上传按纽样式")]
		public string UploadButtonClass
		{
			get
			{
				return _uploadButton;
			}
			set
			{
				_uploadButton=value;
			}
		}
		[Category("FSLAttr"),
		Description("选择移除按纽样式")]
		public string RemoveButtonClass
		{
			get
			{
				return _removeButton;
			}
			set
			{
				_removeButton=value;
			}
		}

		/// <summary>
		/// Used only by the last validExtList member. Each entry is compared exactly with the
		/// lowercased extension including its dot, so ".pdf" matches while "PDF" cannot. Null
		/// counts as an empty list.
		/// </summary>
		[Category("FSLAttr"),DefaultValue(""),Description("扩展验证表达式"),
		Editor("System.Web.UI.Design.WebControls.DataFieldEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor)),
		TypeConverter(typeof(System.Web.UI.WebControls.StringArrayConverter))]
		public string[] ValidExtExpressions
		{
			get
			{
				return _validextexpressions;
			}
			set
			{
				_validextexpressions=value;
			}
		}

		/// <summary>
		/// Limit in KB; -1 turns the check off. The posted bytes are divided by 1024 before
		/// comparing, e.g. 2,100,000 bytes is about 2050.8 KB, which exceeds a limit of 2048.
		/// </summary>
		[Category("FSLAttr"),DefaultValue(-1),Description("允许最大附件上传大小,单位KB")]
		public double MaxUploadSize
		{
			get
			{
				return _maxUploadSize;
			}
			set
			{
				_maxUploadSize=value;
			}
		}
		#endregion
		/// <summary>
		/// Name of the embedded script resource that OnPreRender links in through GetUrl.
		/// </summary>
		private const string DefaultUploadScript = "Framework.workflow.UI.Script.FileUpload_Script.js";

		string _inputfile="CmTextBox";
		string _uploadButton="CmButton";
		string _removeButton="CmButton";
		private string[] _validextexpressions=null;
		double _maxUploadSize=-1;

		/// <summary>
		/// The file input created by CreateChildControls; it stays null in read-only mode.
		/// </summary>
		HtmlInputFile tempUpload=null;
			
		private string pid;
		private string sn;
		private LinkButton downloadB;

		private string _prefix="ful";

		/// <summary>
		/// Keys under which the two events' delegates are stored in the control's Events list.
		/// </summary>
		static readonly object UploadKey = new object ();
		static readonly object RemoveFileKey = new object ();

		/// <summary>
		/// ID carries the raw comma-separated list of checked attachment ids, or null when no box
		/// was checked.
		/// </summary>
		public class RemoveFileArgs:EventArgs
		{
			private string _id;
			public string ID
			{
				get 
				{
					return _id;
				}
			}

			internal RemoveFileArgs(string id)
			{
				_id=id;
			}
		}

		/// <summary>
		/// Built by DoEvent. ID is the first 32 characters of the stored name, FilePath is the
		/// directory prefix and FileSize is the byte count. The constructors are internal, so only
		/// this assembly creates instances.
		/// </summary>
		public class UploadedArgs:EventArgs
		{
			private string _id,_originalfileName,_filepath,_storedFileName;
			private int _fileSize;

			public string ID
			{
				get 
				{
					return _id;
				}
			}

			public string OriginalfileName
			{
				get
				{
					return _originalfileName;
				}
			}

			public string FilePath
			{
				get 
				{
					return _filepath;
				}
			}
 
			public string StoredFileName
			{
				get
				{
					return _storedFileName;
				}
			}

			public int FileSize
			{
				get
				{
					return _fileSize;
				}
			}

			internal UploadedArgs(string id)
			{
				_id=id;
			}

			internal UploadedArgs(string id,string originalfileName,string storedFileName,string filepath,int filesize)
			{
				_id=id;
				_originalfileName=originalfileName;
				_storedFileName=storedFileName;
				_filepath=filepath;
				_fileSize=filesize;
			}			
	
		}
		
		public delegate void UploadedHandle (object sender,UploadedArgs uploadArgs);						   

		[Description("上传后的事件")]
		public event UploadedHandle Uploaded
		{
			add
			{
				Events.AddHandler(UploadKey,value);
			}
			remove
			{
				Events.RemoveHandler(UploadKey,value);
			}
		}

		/// <summary>
		/// Both On methods look up the delegate by its key each time and do nothing when no handler
		/// is attached.
		/// </summary>
		protected virtual void OnUploaded(UploadedArgs e)
		{
			UploadedHandle handler=Events[UploadKey] as UploadedHandle;
			if(null!=handler)
				handler(this,e);
		}
	
		
		[Description("移除的事件")]
		public event RemoveFileHandle RemoveFile
		{
			add
			{
				Events.AddHandler(RemoveFileKey,value);
			}
			remove
			{
				Events.RemoveHandler(RemoveFileKey,value);
			}
		}

		protected virtual void OnRemoveFile(RemoveFileArgs e)
		{
			RemoveFileHandle handler=Events[RemoveFileKey] as RemoveFileHandle;
			if(null!=handler)
				handler(this,e);
		}
		


		public delegate void RemoveFileHandle (object sender,RemoveFileArgs removeFileArgs);						  

		/// <summary>
		/// Registers the control as a page validator, then answers download links. The posted
		/// argument is expected as action=_download&amp;filename=X&amp;originalfilename=Y. Both
		/// names were URL-encoded when rendered, so any '&amp;' or '=' inside them cannot break the
		/// split. Every instance on the page runs this check, whichever control posted back. The
		/// upload button's fixed argument contains no '&amp;', so it splits into one part and is
		/// skipped.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit (e);
			this.Page.Validators.Add(this);

			string eArg=this.Page.Request.Form["__EVENTARGUMENT"];//用于识别操作
			if(eArg!=null&&eArg.Trim()!="")
			{

				string[] evts=eArg.Split('&');
				if(evts.Length==3)
				{
					string[] para=evts[0].Split('=');
					if(para!=null && para.Length==2 && para[1].Trim().ToLower()=="_download")//调用文件下载处理函数
					{
						string fileNameStored=HttpUtility.UrlDecode(evts[1].Split('=')[1]);
						string originalFileName=HttpUtility.UrlDecode(evts[2].Split('=')[1]);
						
						// WFHelper.DownLoadData receives the stored path and the name shown to the
						// user.
						WFHelper.DownLoadData(fileNameStored,originalFileName,this.Page);
					}
				}                                            
			}
		}

		/// <summary>
		/// Undoes the validator registration made in OnInit.
		/// </summary>
		protected override void OnUnload(EventArgs e)
		{
			if(this.Page != null)
			{
				this.Page.Validators.Remove(this);
			}
			base.OnUnload (e);
		}
	
		/// <summary>
		/// The first read creates an empty table through InitUploadSource, so the getter does not
		/// return null. The table lives in ViewState and travels with the page across postbacks.
		/// </summary>
		[Browsable(false),NotifyParentProperty(true)]
		public DataTable UploadFileDataSource
		{
			get
			{
				if(null==ViewState["UploadFileDataSource"])
					ViewState["UploadFileDataSource"]=InitUploadSource();
				return (DataTable)ViewState["UploadFileDataSource"];	
			}
			set
			{
				ViewState["UploadFileDataSource"]=value;
			}
		}


		/// <summary>
		/// 以页面添加控件的方式显示界面,因此尽量在该函数内做显示的初始化工作，而不要在OnInit中
		/// </summary>		
		protected override void  CreateChildControls()
		{
			// Children are added in a fixed order that later code indexes: 0 table start, 1 file
			// input, 2 cell break, 3 upload button, 4 cell break, 5 remove button, 6 row break, 7
			// attachment list, 8 table end. Read-only mode puts empty literals at 1, 3 and 5 so
			// that every index stays the same. Any exception is caught and the remaining children
			// are not added.
			try
			{
				//先定义table然后再定义上传、移除控件，然后再定义附件显示
				this.Controls.Add(new LiteralControl("<TABLE id=\"Table1\" cellSpacing=\"2\" cellPadding=\"2\"  border=\"0\" class=\""+this.CssClass+"\"><TR><TD width=220>"));
	
				if(!this.ReadOnly)
				{
					tempUpload=new HtmlInputFile();
					tempUpload.Style["display"]="false";		
					tempUpload.Attributes.Add("class","" + this.InputFileClass + "");
					// Child IDs derive from this control's ID, so two instances on one page need
					// different IDs.
					tempUpload.ID=this.ID+"_innerUpload";
					this.Controls.Add(tempUpload);
				}
				else
				{
					this.Controls.Add(new LiteralControl(""));//使得该控件的占位符按照原有的算
				}
				this.Controls.Add(new LiteralControl("</TD><TD width=\"30\">"));

				if(!this.ReadOnly)
				{
					Button uploadButton=new Button();
					// The click also calls the client function __doPostBack2 with this control's
					// UniqueID and a fixed argument, while the server Click routes to
					// UploadButtonClicked. With CausesValidation off, uploading does not run the
					// page validators, this one included.
					uploadButton.OnClientClick="__doPostBack2('" + this.UniqueID + "','{7D3B1EFE-F7A2-4b0b-9F3E-A513F752F022}')";
					uploadButton.CssClass=""+this.UploadButtonClass+"";
					uploadButton.Text="上传";
					uploadButton.ID=this.ID+"_innerBtnUpload";
					uploadButton.CausesValidation=false;
					this.Controls.Add(uploadButton);
					uploadButton.Click+=new EventHandler(UploadButtonClicked);

				}
				else
				{
					this.Controls.Add(new LiteralControl(""));//使得该控件的占位符按照原有的算
				}
				this.Controls.Add(new LiteralControl("</TD><TD width=\"50\">"));

				if(!this.ReadOnly)
				{
					Button removeButton=new Button();
					removeButton.CssClass=""+this.RemoveButtonClass+"";
					removeButton.Text="移除附件";
					removeButton.ID=this.ID+"_innerBtnRemove";
					// Validation is skipped here too, so MustUpload does not block removing the
					// last attachment.
					removeButton.CausesValidation=false;
					this.Controls.Add(removeButton);
					removeButton.Click+=new EventHandler(RemoveButtonClicked);
				}
				else
				{
					this.Controls.Add(new LiteralControl(""));//使得该控件的占位符按照原有的算
				}
				this.Controls.Add(new LiteralControl("</TD></TR><TR><TD colSpan=\"4\">"));
				// Slot 7: OnPreRender replaces this literal's text with the attachment table.
				this.Controls.Add(new LiteralControl(""));//使得该控件的占位符按照原有的算
				this.Controls.Add(new LiteralControl("</TD></TR></TABLE>"));
			}
			catch
			{
			}
		}

		/// <summary>
		/// Runs after postback events, so uploads and removals made in this request are already in
		/// UploadFileDataSource when the list is rendered.
		/// </summary>
		protected override void OnPreRender(EventArgs e)
		{			
			// Slots 1, 3, 5 and 7 must exist before the indexing below.
			EnsureChildControls();

			//告诉客户端使用的脚本		
			this.Page.Header.Controls.Add(new LiteralControl("<script src=" + GetUrl(DefaultUploadScript) + " type=\"text/javascript\"></script>"));

			#region 呈现上传控件的框架
			// The browser sends the file body only when the form uses multipart encoding.
			if(null!=this.Page)
			{
				this.EnsureEncType();
			}

			//判断客户是否给valuemember的GUID赋值了，如果没给则自动赋值一个
			if(null==DocIDValue || DocIDValue=="")
			//原来的{00000000-0000-0000-0000-000000000000}取消，以判断是否是新上传的文件，是适应其他地方在判断空GUID需要用的
			{
				// Reading DocIDValue has already run IniDocID, so this is reached only when that
				// left the value blank, as in design mode.
				DocIDValue=Framework.Assistant.Utility.GetGUID();
			}

			// Without an id nothing more is rendered, and slot 7 stays empty.
			if(null==DocIDValue || DocIDValue=="") 
				return;

			//根据UploadFileDataSource显示附件
			CountOfAttachments = UploadFileDataSource.Rows.Count;
			// Setting CountOfAttachments just above also updated m_countOfAttachments, which
			// bounds the row loop below and is saved for Validate on the next postback.
			if(null!=UploadFileDataSource && 0<UploadFileDataSource.Rows.Count)
			{
				//拼附件明细的html
				System.Text.StringBuilder sb=new System.Text.StringBuilder();
				if(m_countOfAttachments>0)
				{
					sb.Append("<table border=0 cellspacing=2 cellpadding=2 width=100%>");

					for(int i=0;i<m_countOfAttachments;i++)
					{
						sb.Append("<tr style=\"font-size:9pt\"><td width=15>");
						// Editable rows start with a checkbox that is named after the control's ID
						// and holds the row's attid; RemoveButtonClicked reads the checked values
						// back under that name.
						if(!this.ReadOnly)
						{
							//加一个input用于记录附件ID
							sb.Append("<input id="+this.ID+" name="+this.ID+" type=checkbox value="+UploadFileDataSource.Rows[i]["attid"].ToString().Trim()+">");
							// The link posts the stored path and the original name, URL-encoded,
							// in the format OnInit parses, while the visible text is HTML-encoded.
							sb.Append("</td><td><a title=\"点击下载\" href='#' onclick=\"__doPostBack2('" + this.UniqueID + "','action=_download&filename=" + HttpUtility.UrlEncode(UploadFileDataSource.Rows[i]["filename"].ToString().Trim()) + "&originalfilename=" + HttpUtility.UrlEncode(UploadFileDataSource.Rows[i]["originalfilename"].ToString().Trim()) + "')\">" + HttpUtility.HtmlEncode(UploadFileDataSource.Rows[i]["originalfilename"].ToString().Trim()) + "</a></td>");
							// filesize is the byte count that DoEvent stored, shown as is.
							sb.Append("<td width=100 align=right>" + UploadFileDataSource.Rows[i]["filesize"].ToString().Trim() + "</td>");
							if(AllowEditAttach)
							{
								if(CheckAttachExtNameIsEdit(UploadFileDataSource.Rows[i]["originalfilename"].ToString().Trim()))
									sb.Append("<td width=80 align=right><a href=\"javascript:OpenAttachmentEditPage('" + UploadFileDataSource.Rows[i]["attid"].ToString() + "');\">编辑附件</a></td></tr>");
								else
									sb.Append("<td></td></tr>");
							}
							else
								sb.Append("<td></td></tr>");
						}
						else
						{
							// Read-only rows put a space where the checkbox would be, so the
							// columns still line up.
							sb.Append("&nbsp;");
							sb.Append("</td><td><a class='uploadReadonlyLink' title=\"点击下载\" href='#' onclick=\"__doPostBack2('" + this.UniqueID + "','action=_download&filename=" + HttpUtility.UrlEncode(UploadFileDataSource.Rows[i]["filename"].ToString().Trim()) + "&originalfilename=" + HttpUtility.UrlEncode(UploadFileDataSource.Rows[i]["originalfilename"].ToString().Trim()) + "')\">" + HttpUtility.HtmlEncode(UploadFileDataSource.Rows[i]["originalfilename"].ToString().Trim()) + "</a></td>");
							sb.Append("<td width=100 align=right>" + UploadFileDataSource.Rows[i]["filesize"].ToString().Trim() + "</td>");
							if(AllowEditAttach)
							{
								if(CheckAttachExtNameIsEdit(UploadFileDataSource.Rows[i]["originalfilename"].ToString().Trim()))
									sb.Append("<td width=80 align=right><a href=\"javascript:OpenAttachmentEditPage('" + UploadFileDataSource.Rows[i]["attid"].ToString() + "');\">编辑附件</a></td></tr>");
								else
									sb.Append("<td></td></tr>");
							}
							else
								sb.Append("<td></td></tr>");
						}
					}
					sb.Append("</table>");			
					// Slot 7 receives the finished table; slot 5 is the remove button or its empty
					// placeholder.
					LiteralControl attachmentsLabel=(LiteralControl)this.Controls[7];		
					attachmentsLabel.Text=sb.ToString();
					this.Controls[5].Visible = true;//在拼好附件显示信息时设置该行区域可见true
				}
				else
				{
					this.Controls[1].Visible = true;//在最后一个附件被remove掉时将最初拼表过程的上传控件显示出来
					this.Controls[3].Visible = true;//这两行用于满足在最后一个附件被remove掉时将最初拼表过程的删除控件显示出来
					this.Controls[5].Visible = false;
				}

				// These flags override the ones set above: read-only hides slots 1, 3 and 5, and
				// otherwise all three are shown.
				if(ReadOnly)
				{
					this.Controls[1].Visible = false;
					this.Controls[3].Visible = false;
					this.Controls[5].Visible = false;
				}
				else
				{
					this.Controls[1].Visible = true;
					this.Controls[3].Visible = true;
					this.Controls[5].Visible = true;
				}


				// At the limit only the file input and the upload button are hidden, so rows can
				// still be removed; e.g. MaxAttCount 3 with 3 rows hides both.
				if(m_countOfAttachments >= MaxAttCount)
				{
					this.Controls[1].Visible = false;
					this.Controls[3].Visible = false;
				}
			}
			#endregion

		}
	

		//为form添加属性,加该方法的原因是在删除了已经在界面上存在的附件之后，在点击上传会引发下列错误：试图计算集合中所有项目的总和但未找到任何项目。     
		//回溯到enctype属性未被重新添加到MyForm.
		//为MyForm添加enctype属性能保留有关文件上传的已渲染项，从而解决了错误。
		protected virtual void EnsureEncType()
		{
			//从父控件往上找，上面再无控件时，parent为null，跳出循环，若最终的parent不为null说明再往上是HtmlForm或Page
			Control parent=this.Parent;
			// If a Page is reached instead of a form, the cast below yields null and the encoding
			// is left unchanged.
			while (parent!=null && parent.GetType()!=typeof(HtmlForm) && parent.GetType()!=typeof(System.Web.UI.Page))
			{
				parent=parent.Parent;
			}
			
			HtmlForm form=parent as HtmlForm;
			if(form!=null)
			{
				form.Enctype="multipart/form-data";
			}
		}




		#region 控件单击事件、事件结果

		/// <summary>
		/// Checks run in this order: document id, size limit, a non-empty file name, extension,
		/// then saving. A failed check shows one alert and stops.
		/// </summary>
		private void UploadButtonClicked(object sender, EventArgs e)
		{
			IniDocID();

			if(null==DocIDValue || DocIDValue=="")
			{
				this.Page.RegisterStartupScript("alterscript", "<script language=javascript>alert(\"您还没有设置GUID的值\"); </script>");
				return;
			}

			// Slot 1 holds the file input whenever this handler can fire, because the input and
			// the upload button are both created only when ReadOnly is false.
			HtmlInputFile tempUpload=(HtmlInputFile)this.Controls[1];
			//验证上传文件大小
			if(MaxUploadSize!=-1&&MaxUploadSize<tempUpload.PostedFile.ContentLength/1024d)
			{
				ShowMessage("文件大小超过"+MaxUploadSize+"KB限制");
			}
			else
			{
				//取出上传文件名称
				if(tempUpload!=null && tempUpload.PostedFile.FileName!=null && tempUpload.PostedFile.FileName.Trim().Length!=0)
				{
					// Splitting on the backslash keeps the last segment, so a full client path
					// such as C:\docs\a.doc becomes a.doc.
					string[] uploadedFile=tempUpload.PostedFile.FileName.Split('\\');
					string originalFileName=uploadedFile[uploadedFile.Length-1]; 
					//取出文件后缀
					int dot=originalFileName.LastIndexOf(".");//获得文件名且判断文件类型是哪种
					string originalFileType = "";
					// dot>0 means a name starting with a dot, like .profile, gets no extension,
					// while report.v2.docx yields .docx.
					if(dot>0)
					{
						originalFileType = originalFileName.Substring(dot);
					}
			
					bool validateOk=false;
					string errMessage="";

					// errMessage lists the accepted extensions for the alert; it is filled even
					// when the check passes but is shown only on failure.
					switch(ValidExt)
					{
						case validExtList.All:
							validateOk=true;
							break;
						case validExtList.Excel:
							if(originalFileType.ToLower()==".xls" || originalFileType.ToLower()==".xlsx")
							{
								validateOk=true;
							}
							errMessage=".xls";
							break;
						case validExtList.Word:
							if(originalFileType.ToLower()==".doc" || originalFileType.ToLower()==".docx")
							{
								validateOk=true;
							}
							errMessage=".doc";
							break;
						case validExtList.Image:
							if(originalFileType.ToLower()==".bmp" || originalFileType.ToLower()==".gif" || originalFileType.ToLower()==".jpg" || originalFileType.ToLower()==".png")
							{
								validateOk=true;
							}
							errMessage=".bmp,.gif,.jpg,.png";
							break;
						case validExtList.Xml:
							if(originalFileType.ToLower()==".xml")
							{
								validateOk=true;
							}
							errMessage=".xml";
							break;
						case validExtList.Visio:
							if(originalFileType.ToLower()==".vsd")
							{
								validateOk=true;
							}
							errMessage=".vsd";
							break;
						case validExtList.Compress:
							if(originalFileType.ToLower()==".rar" || originalFileType.ToLower()==".zip")
							{
								validateOk=true;
							}
							errMessage=".rar,.zip";
							break;
						case validExtList.扩展验证:
							// Each expression is also appended to errMessage, giving e.g.
							// ".pdf,.txt" once the trailing comma is trimmed.
							foreach(string r in this.ValidExtExpressions ?? new string[0])
							{
								if(originalFileType.ToLower()==r)
								{
									validateOk=true;
								}
								errMessage=errMessage+r+",";
							}
							errMessage=errMessage.TrimEnd(',');
							break;
					}

					if(validateOk==false)
					{  
						ShowMessage("上传文件的格式不符合要求！正确格式应该是："+errMessage);
					}
					else
					{  
						// 保存的文件名 = 非重复 GUID + 文件后缀;
						string fileNameStored="";
						// GUID text with the dashes removed is 32 hex characters, which DoEvent
						// later takes as the attachment id; the original extension is appended
						// when there is one.
						if(originalFileType!="")
							fileNameStored = System.Guid.NewGuid().ToString().Replace("-","") + originalFileType;
						else																				   
							fileNameStored = System.Guid.NewGuid().ToString().Replace("-","");
						// The byte count of the posted file, recorded in the row and in the event.
						int iFileSize=tempUpload.PostedFile.ContentLength;
						string sFilepath="";
						//判断将文件放到临时文件服务器，还是由自己在程序前面控制文件路径，iis抛出即可
						if(Framework.workflow.WFCommon.Configuration.WFConfigurationManagement.GetWFFileUploadValue("__UploadType__")==null || Framework.workflow.WFCommon.Configuration.WFConfigurationManagement.GetWFFileUploadValue("__UploadType__").ToString().ToUpper()!="FILESERVER")
						{
							// Used only when __UploadType__ is missing or is not FILESERVER in any
							// letter case. The path is joined directly to the stored name, so it
							// must end with a separator.
							string moduleAddress = Convert.ToString(Framework.workflow.WFCommon.Configuration.WFConfigurationManagement.GetWFFileUploadValue("__UploadPath__")).Trim();
							if(moduleAddress==null || moduleAddress=="")
							{
								this.Page.RegisterStartupScript("alterscript", "<script language=javascript>alert(\"您还没有设置附件上传的路径!\"); </script>");
							}
							else
							{
								// The GUID name is what goes to disk; the original name survives
								// only in the row and the event.
								tempUpload.PostedFile.SaveAs(moduleAddress + fileNameStored);
								sFilepath=moduleAddress;
								//注册在服务器上的文件名
								DoEvent(originalFileName,fileNameStored,iFileSize,sFilepath);
							}
						}
						else
						{
							// File-server mode reads the posted stream into a buffer of
							// ContentLength bytes and passes it to WFHelper.UploadDataToFServer;
							// the row's path prefix comes from __FileServerPath__.
							byte[] buffer=new byte[iFileSize];
							Stream fs = tempUpload.PostedFile.InputStream;
							fs.Read(buffer,0,iFileSize);
							WFHelper.UploadDataToFServer(fileNameStored,iFileSize,buffer);
							sFilepath=Framework.workflow.WFCommon.Configuration.WFConfigurationManagement.GetWFFileUploadValue("__FileServerPath__").ToString();
							DoEvent(originalFileName,fileNameStored,iFileSize,sFilepath);
						}
					}
				}
			}				
		}

		/// <summary>
		/// Every alert in this control uses the key alterscript, and a startup script key is
		/// registered once per page, so only the first alert of a request appears.
		/// </summary>
		private void ShowMessage(string message)
		{
			string sScript="<script language=javascript>alert(\""+message+"\");</script>";
			this.Page.RegisterStartupScript("alterscript",sScript);
		}

		/// <summary>
		/// Adds one row: attid is the first 32 characters of the stored name, filename is the path
		/// prefix plus the stored name, and filesize is in bytes. Because the table lives in
		/// ViewState, the row persists to later postbacks. Uploaded is raised after the row is
		/// added.
		/// </summary>
		private void DoEvent(string originalFileName,string storedFileName,int fileSize,string filepath)
		{
			if(null==UploadFileDataSource)
				UploadFileDataSource=InitUploadSource();
			DataRow dr=UploadFileDataSource.NewRow();
			dr["attid"]=storedFileName.Substring(0,32);
			dr["filename"]=filepath+storedFileName;
			dr["filesize"]=fileSize;
			dr["originalfilename"]=originalFileName;

			UploadFileDataSource.Rows.Add(dr);
			OnUploaded(new UploadedArgs(storedFileName.Substring(0,32),originalFileName,storedFileName,filepath,fileSize));
		}

		private void SignFile(string originalFileName,string storedFileName,int fileSize,string filepath)
		{
		}

		/// <summary>
		/// Columns added by name alone are string-typed, which lets RemoveButtonClicked read attid
		/// with as string.
		/// </summary>
		private DataTable InitUploadSource()
		{
			DataTable uploadSource=new DataTable();
			uploadSource.Columns.Add("attid");
			uploadSource.Columns.Add("filename");
			uploadSource.Columns.Add("filesize");
			uploadSource.Columns.Add("originalfilename");
			return uploadSource;
		}

		/// <summary>
		/// Checkboxes that share the control's ID as their name post their checked values, which
		/// ASP.NET joins with commas, e.g. "id1,id2". Each id removes only the first matching row,
		/// and unknown ids are ignored. RemoveFile is raised even when no box was checked, with a
		/// null ID.
		/// </summary>
		private void RemoveButtonClicked(object sender, EventArgs e)
		{
			string controlID=this.ID;

			if(null!=UploadFileDataSource)
			{
				//先从request中获得附件ID
				string attachmentIDForRemove=this.Page.Request[controlID];
				//如果附件为空则无删除动作
				if(null!=attachmentIDForRemove)
				{
					//fileidList为附件ID数组
					string[] fileidList=attachmentIDForRemove.Split(',');
					//从数组中循环得到每个附件ID
					foreach  (string attachIDforRemove in fileidList)
					{
						//如果存在
						for(int i=0;i<UploadFileDataSource.Rows.Count;i++)
						{
							string attid=UploadFileDataSource.Rows[i]["attid"] as string;
							if(attid==attachIDforRemove)
							{
								//找到则从相应的table中移除
								UploadFileDataSource.Rows.Remove(UploadFileDataSource.Rows[i]);
								break;
							}
						}
					}
				}
				OnRemoveFile(new RemoveFileArgs(attachmentIDForRemove));
			}
		}


		private string m_downFilename="";
		private string m_downOriginalFilename="";
		/// <summary>
		/// Sends the file named by m_downFilename from __UploadPath__ as an attachment, using
		/// m_downOriginalFilename as the saved name. It does nothing while either field is empty,
		/// and any exception is caught and ignored.
		/// </summary>
		private void DownloadClicked(object sender, EventArgs e)
		{
			if(m_downFilename.Length!=0 && m_downOriginalFilename.Length!=0)
			{
				this.Page.Response.Buffer=true;
				this.Page.Response.Clear();

				try
				{     
					string ss=m_downFilename;    
					//编码文件名 特殊
					ss= HttpUtility.UrlEncode(ss).Replace('+',' ');//文件名包含汉字是不能下载成功，将generated.xls转换成xsl\xl\generated.xls此类路径

					string SavePath = Framework.workflow.WFCommon.Configuration.WFConfigurationManagement.GetWFFileUploadValue("__UploadPath__").ToString();

					System.IO.FileInfo file=new System.IO.FileInfo(SavePath+ss); 
					this.Page.Response.AddHeader("content-type", "application/x-msdownload;");

					this.Page.Response.AddHeader("Content-Disposition", "attachment;filename="+m_downOriginalFilename); 
					this.Page.Response.AddHeader("Content-Length", file.Length.ToString()); 
					this.Page.Response.WriteFile(file.FullName);                   
				}
				catch(Exception)
				{                    
				}
			}
		}

		#endregion

		#region 验证相关属性和方法

	    /// <summary>
	    /// Counts as valid until Validate stores a result.
	    /// </summary>
	    [Browsable(false)]
		public bool IsValid
		{
			get
			{
				this.EnsureChildControls();

				object bV=ViewState["IsValid"];
                if(bV==null) return true;
				return (bool)bV;
			}
			set
			{
				this.EnsureChildControls();
				ViewState["IsValid"]=value;
			}
		}

		/// <summary>
		/// With no stored message it returns Caption followed by fixed text saying the upload count
		/// cannot be zero.
		/// </summary>
		public string ErrorMessage
		{
			get
			{
				this.EnsureChildControls();

				object bV=ViewState["ErrorMessage"];
 				if(bV==null) return this.Caption+"上传文件的数目不能为零！";
				else
					return (string)bV;
			}
			set
			{
				this.EnsureChildControls();

				ViewState["ErrorMessage"]=value;
			}
		}

		/// <summary>
		/// Resets to valid first, then fails only when the control is enabled, has a document id,
		/// and MustUpload is set while CountOfAttachments is zero or less. Reading DocIDValue here
		/// can assign a new GUID through IniDocID.
		/// </summary>
		public virtual void Validate()
		{			
			IsValid=true;
			if(Enabled && DocIDValue!="")
			{
				if(MustUpload)
				{
					if(CountOfAttachments<=0)
						IsValid=false;
				}
			}
		}

		#endregion

		#region 特色功能
		/// <summary>
		/// Compares the file's extension, ignoring case, with each AllowEditAttachExt entry
		/// prefixed by a dot: with "doc,xls", Plan.DOC matches. Names without a dot never match. An
		/// empty setting splits into one empty entry, which matches only a name ending in a bare
		/// dot.
		/// </summary>
		private bool CheckAttachExtNameIsEdit(string orgname)
		{
			bool returnValue=false;
			int dot=orgname.LastIndexOf(".");//获得文件名且判断文件类型是哪种
			string originalFileType = "";
			if(dot>0)
			{
				originalFileType = orgname.Substring(dot);
			}          		
			string allowEditAttachExt=this.AllowEditAttachExt.Trim();
			string[] attachExt=allowEditAttachExt.Split(',');
			for(int i=0;i<attachExt.Length;i++)
			{
				if(originalFileType.Trim().ToUpper()=="."+attachExt[i].ToUpper())
				{
					returnValue=true;
				}
			}
			return returnValue;
			
		}
		#endregion

		/// <summary>
		/// Object view of DocIDValue; assigning a non-string stores null.
		/// </summary>
		[Description("保存或显示时用到的GUID"),Browsable(false)]
		public object Value
		{
			get
			{
				return DocIDValue;
			}
			set
			{
				DocIDValue=value as string;
			}
		}

		public string Prefix
		{
			get
			{
				return _prefix;
			}
			set
			{
				_prefix=value;
			}
		}

		/// <summary>
		/// Resolves the embedded resource through ClientScript using this control's type, then
		/// escapes &amp; as &amp;amp; because the URL is written into an HTML attribute.
		/// </summary>
		private string GetUrl(string type)
		{
			try
			{
				return this.Page.ClientScript.GetWebResourceUrl(System.Reflection.Assembly.GetExecutingAssembly().GetType("Framework.workflow.UI.WFUpLoadC"), type).Replace("&", "&amp;");
			}
			catch(Exception e)
			{
				throw e;
			}
		}

	}
}
