/*
 * A composite ASP.NET control that lets a user either approve a workflow work item or start a new
 * process instance from inside a dialog window. OnInit reads the request's query string and
 * resolves the current activity name, and CreateChildControls builds the buttons, labels, comment
 * box, saved-comment drop-down, action list box, validators and any attached WFSubParamC controls.
 * Clicks on the child controls go to private handlers. Some of these first add, update or delete
 * saved comments through WFHelper, and each one then raises a public event stored in the control's
 * Events list. On submit, ApproveWorkListItem finishes the item (act "d") or starts a process (act
 * "s"). A startup script then passes a semicolon-delimited summary back to the window that opened
 * the dialog and closes the dialog. Render draws everything as a two-column table and re-applies
 * the style properties on every pass.
 */
using System;
using System.Collections;
using System.Text;
using System.ComponentModel;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Framework.workflow.WFContract;
using Framework.workflow.WFContract.WFCore;
using Framework.workflow.WFContract.WFManager;

namespace Framework.workflow.UI
{
	/// <summary>
	/// 工作项审批处理控件。
	/// </summary>
	[ToolboxData("<{0}:WFDisposeC runat=\"server\" ></{0}:WFDisposeC>")]
    public class WFDisposeC : CompositeControl, System.Web.UI.IPostBackDataHandler
	{
		#region Private Declarations
		/// <summary>
		/// Manifest resource name of the embedded stylesheet. GetUrl turns it into a web resource
		/// URL, and Render links it only while AutoTheme is true.
		/// </summary>
		private const string DefaultUICSS = "Framework.workflow.UI.CSS.workflowUI.css";
		//外界参数
		private string fullname;     //全称，主要用于发起工作项
		private string sn;           //序列号，主要用于处理工作项
		private string act;          //链接页面是干什么，"s"为发起，"d"为处理
		private string loginid;       //登录账户
		private string folio;        //流程标题，主要用于发起工作项
		/// <summary>
		/// Stays zero until ApproveWorkListItem succeeds on the current request, so the summary
		/// built in approvedButton_Click always reads the value set just before it.
		/// </summary>
		private int    pid;          //流程实例Id，用于处理工作项
		/// <summary>
		/// GetArgs parses this as "name:value" pairs separated by ';' and turns them into process
		/// data fields.
		/// </summary>
		private string startParams;  //传进来的Active过程变量名称与值
		//控件内基本控件
		private TextBox commentTextBox;      //处理意见文本框
		private TextBox commentNameTextBox;  //添加常用意见名称文本框
		private System.Web.UI.WebControls.ListBox actionListBox;    //选择操作框
		private LinkButton saveCommentLB;    //保存常用意见的link btn
		private LinkButton delCommentLB;     //删除常用意见的link btn
		private Label commentTitle;          //“处理意见”标题
		private Label actionTitle;           //“选择操作”标题
		private DropDownList commentddlist;  //常用意见下拉框
		private Button approvedButton;       //提交button
		private Button cancelButton;         //退出button
		private Button saveActionBtn;        //保存常用动作button
		private Button selectActionBtn;      //选择常用动作button
		private ValidationSummary vs;        //验证汇总
		private RequiredFieldValidator rfv;  //用于验证用户是否选择操作
		/// <summary>
		/// Filled through the SubControls getter, which creates it on first access so that page
		/// markup can add inner items.
		/// </summary>
		private WFSubParamCCollection _subControls;  //附加子控件集合
		private Style _labelStyle;           //Label 样式
		private Style _buttonStyle;			 //button 样式
		private Style _multiTextBoxStyle;	 //意见输入框样样式
		private Style _dropDownListStyle;    //常用意见下拉框样式
		private Style _listBoxStyle;	     //ListBox样式
		private Style _linkButtonStyle;		 //LinkButton样式		

		/// <summary>
		/// Set only by InitWFData during OnInit, so it is available to page code from then on.
		/// </summary>
		private string _activityName;	 //当前节点
		/// <summary>
		/// Returned by Comment whenever the text box is blank after trimming. The Comment setter
		/// replaces it.
		/// </summary>
		private string _comment = "同意";	 //默认处理意见

		#endregion
		#region 控件属性
		/// <summary>
		///  附加参数
		/// </summary>
		[Category("WFCAttr"), Description("附加参数项"), PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility( DesignerSerializationVisibility.Content), Editor(typeof(System.ComponentModel.Design.CollectionEditor),typeof(System.Drawing.Design.UITypeEditor))]
		public WFSubParamCCollection SubControls{
			// The getter creates an empty collection on first use, so callers and the loops in
			// this class never see null here.
			get{
				if (null == _subControls)
					_subControls = new WFSubParamCCollection();
				return _subControls;
			}
		}

		#region 控件跟踪样式
		private string _tableCssClass = "WFDisposeC_T";
		/// <summary>
		/// 审批控件的的样式
		/// </summary>
		[Category("控件样式"), Description("审批控件的CssClass")]
		public string TableCssClass{
			get{
				return _tableCssClass;
			}
			set{
				_tableCssClass = value;
			}
		}
		private string _rowCssClass = "WFDisposeC_Row";
		/// <summary>
		/// 审查控件行的的样式
		/// </summary>
		[Category("控件样式"), Description("审批控件行CssClass")]
		public string RowCssClass{
			get{
				return _rowCssClass;
			}
			set{
				_rowCssClass = value;
			}
		}
		/// <summary>
		/// These CssClass settings are plain fields, not view state. A value assigned from code on
		/// one request must therefore be assigned again on the next, while values declared in
		/// markup are reapplied automatically.
		/// </summary>
		private string _cellCssClass = "WFRedirectC_Cell";
		/// <summary>
		/// 审查控件格的样式
		/// </summary>
		[Category("控件样式"), Description("审批控件单元格CssClass")]
		public string CellCssClass{
			get{
				return _cellCssClass;
			}
			set{
				_cellCssClass = value;
			}
		}
		private string _cell_TCssClass = "WFRedirectC_CT";
		/// <summary>
		/// 控件格内表格的整体样式
		/// </summary>
		[Category("控件样式"), Description("单元格内表格的整体CssClass")]
		public string Cell_TCssClass{
			get{
				return _cell_TCssClass;
			}
			set{
				_cell_TCssClass = value;
			}
		}
		private string _cell_HRCssClass = "WFRedirectC_CHR";
		/// <summary>
		/// 控件格内表格的标题行的样式
		/// </summary>
		[Category("控件样式"), Description("单元格内表格的标题行CssClass")]
		public string Cell_HRCssClass{
			get{
				return _cell_HRCssClass;
			}
			set{
				_cell_HRCssClass = value;
			}
		}
		private string _cell_HCCssClass = "WFRedirectC_CHC";
		/// <summary>
		/// 控件格内表格的标题格的样式
		/// </summary>
		[Category("控件样式"), Description("单元格内表格的标题格CssClass")]
		public string Cell_HCCssClass{
			get{
				return _cell_HCCssClass;
			}
			set{
				_cell_HCCssClass = value;
			}
		}
		private string _cell_CRCssClass = "WFRedirectC_CCR";
		/// <summary>
		/// 控件格内表格的内容部分行的样式
		/// </summary>
		[Category("控件样式"), Description("单元格内表格的内容部分行CssClass")]
		public string Cell_CRCssClass{
			get{
				return _cell_CRCssClass;
			}
			set{
				_cell_CRCssClass = value;
			}
		}
		private string _cell_CCCssClass = "WFRedirectC_CCC";
		/// <summary>
		/// 控件格内表格的内容部分格的样式
		/// </summary>
		[Category("控件样式"), Description("单元格内表格的内容部分格CssClass")]
		public string Cell_CCCssClass{
			get{
				return _cell_CCCssClass;
			}
			set{
				_cell_CCCssClass = value;
			}
		}

		/// <summary>
		/// Label样式
		/// </summary>
		[ Category("控件样式"), Description("Label样式"), DefaultValue(null),NotifyParentProperty( true ), DesignerSerializationVisibility( DesignerSerializationVisibility.Content ), ReadOnly(false), PersistenceMode(PersistenceMode.InnerProperty) ]
		public Style LabelStyle
		{
			// The style is created on first read with a default CSS class. If the control is
			// already tracking view state, the new Style starts tracking too, so later changes are
			// recorded in the same phase as the control's own changes.
			get
			{
				if ( null == _labelStyle )
				{
					_labelStyle = new Style();
					_labelStyle.CssClass = "WFControlLabel";
					if (IsTrackingViewState)
						((IStateManager)_labelStyle).TrackViewState();
				}
				return _labelStyle;
			}
		}
		/// <summary>
		/// button样式
		/// </summary>
		[ Category("控件样式"), Description("按钮样式"), DefaultValue( null ), NotifyParentProperty( true ), DesignerSerializationVisibility( DesignerSerializationVisibility.Content ), ReadOnly( false ), PersistenceMode( PersistenceMode.InnerProperty ) ]
		public Style ButtonStyle
		{
			// Uses the same lazy pattern as LabelStyle. Because every style getter returns an
			// instance, the null checks in SetProperties and SetSubProperties always pass.
			get
			{
				if ( null == _buttonStyle )
				{
					_buttonStyle = new Style();
					_buttonStyle.CssClass = "WFDisposeCButton";
					if (IsTrackingViewState)
						((IStateManager)_buttonStyle).TrackViewState();
				}
				return _buttonStyle;
			}
		}
		/// <summary>
		/// 意见输入框样式
		/// </summary>
		[ Category("控件样式"), Description("意见输入框样式"), DefaultValue( null ), NotifyParentProperty( true ), DesignerSerializationVisibility( DesignerSerializationVisibility.Content ), ReadOnly( false ), PersistenceMode( PersistenceMode.InnerProperty ) ]
		public Style MultiTextBoxStyle
		{
			get
			{
				if ( null == _multiTextBoxStyle )
				{
					_multiTextBoxStyle = new Style();
					_multiTextBoxStyle.CssClass = "WFControlTextBox";
					if (IsTrackingViewState)
						((IStateManager)_multiTextBoxStyle).TrackViewState();
				}
				return _multiTextBoxStyle;
			}
		}
		/// <summary>
		/// “常用意见”下拉框样式
		/// </summary>
		[ Category("控件样式"), Description("常用意见下拉框样式"), DefaultValue( null ), NotifyParentProperty( true ), DesignerSerializationVisibility( DesignerSerializationVisibility.Content ), ReadOnly( false ), PersistenceMode( PersistenceMode.InnerProperty ) ]
		public Style DropDownListStyle
		{
			get
			{
				if ( null == _dropDownListStyle )
				{
					_dropDownListStyle = new Style();
					_dropDownListStyle.CssClass = "WFDropDownList";
					if (IsTrackingViewState)
						((IStateManager)_dropDownListStyle).TrackViewState();
				}
				return _dropDownListStyle;
			}
		}
		/// <summary>
		/// ListBox样式
		/// </summary>
		[ Category("控件样式"), Description("ListBox框样式"), DefaultValue( null ), NotifyParentProperty( true ), DesignerSerializationVisibility( DesignerSerializationVisibility.Content ), ReadOnly( false ), PersistenceMode( PersistenceMode.InnerProperty ) ]
		public Style ListBoxStyle
		{
			get
			{
				if ( null == _listBoxStyle )
				{
					_listBoxStyle = new Style();
					_listBoxStyle.CssClass = "WFListBox";
					if (IsTrackingViewState)
						((IStateManager)_listBoxStyle).TrackViewState();
				}
				return _listBoxStyle;
			}
		}
		/// <summary>
		/// lbtn样式
		/// </summary>
		[ Category("控件样式"), Description("LinkButton框样式"), DefaultValue( null ), NotifyParentProperty( true ), DesignerSerializationVisibility( DesignerSerializationVisibility.Content ), ReadOnly( false ), PersistenceMode( PersistenceMode.InnerProperty ) ]
		public Style LinkButtonStyle
		{
			get
			{
				if ( null == _linkButtonStyle )
				{
					_linkButtonStyle = new Style();
					_linkButtonStyle.CssClass = "WFLinkButton";
					if (IsTrackingViewState)
						((IStateManager)_linkButtonStyle).TrackViewState();
				}
				return _linkButtonStyle;
			}
		}
		#endregion

		#endregion
		#region 控件事件

		#region 附加控件验证事件 
		/// <summary>
		/// 服务器端验证的事件
		/// </summary>
		[Description("服务器端验证的事件")]
		public event ServerValidateEventHandler SubCustomValidate{
			// Handlers are kept in the control's shared Events list under a static key object, so
			// an event uses no storage until something subscribes.
			add{
				Events.AddHandler(SubCustomValidatorKey, value);
			}
			remove{
				Events.RemoveHandler(SubCustomValidatorKey, value);
			}
		}
		private static readonly object SubCustomValidatorKey = new object();
		/// <summary>
		/// 激发ServerValidate事件（约定命名format: 访问修饰符(Dialog控件class内部:default) static?  event-handler-return-type  name-of-event  base-class）
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnSubCustomValidate(ServerValidateEventArgs e){
			// Called only from SubCustomValidator_ServerValidate. The validator's own args object
			// is passed through, so a handler that sets IsValid decides the outcome of that
			// attached control's validation. With no subscribers, args is left unchanged.
			ServerValidateEventHandler _handlers = (ServerValidateEventHandler) Events[SubCustomValidatorKey];
			if(null != _handlers)
				_handlers(this, e);
		}
		#endregion

		#region 保存常用意见事件
		private static readonly object SaveLinkButtonKey = new object();
		/// <summary>
		/// 保存常用意见的事件
		/// </summary>
		[Description("保存常用意见的事件")]
		public event EventHandler SaveComment{
			add{
				Events.AddHandler(SaveLinkButtonKey, value);
			}
			remove{
				Events.RemoveHandler(SaveLinkButtonKey, value);
			}
		}
		/// <summary>
		/// 激发SaveComment事件（约定命名format: 访问修饰符(Dialog控件class内部:default) static?  event-handler-return-type  name-of-event  base-class）
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnSaveComment(EventArgs e){
			// Raised after the add or update attempt in saveCommentLB_Click, so handlers see the
			// drop-down already rebound. It is raised even when nothing was saved.
			EventHandler _handlers = (EventHandler) Events[SaveLinkButtonKey];
			if(null != _handlers)
				_handlers(this, e);
		}
		#endregion

		#region 提交事件
		private static readonly object approvedButtonKey = new object();
		/// <summary>
		/// 提交的事件
		/// </summary>
		[Description("提交的事件")]
		public event EventHandler Approve{
			add{
				Events.AddHandler(approvedButtonKey, value);
			}
			remove{
				Events.RemoveHandler(approvedButtonKey, value);
			}
		}
		/// <summary>
		/// 激发Approve事件（约定命名format: 访问修饰符(Dialog控件class内部:default) static?  event-handler-return-type  name-of-event  base-class）
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnApprove(EventArgs e){
			// Raised before ApproveWorkListItem, so handlers can still change Comment or the
			// selections before the work item is finished. It is also raised when the approval
			// that follows returns false.
			EventHandler _handlers = (EventHandler) Events[approvedButtonKey];
			if(null != _handlers)
				_handlers(this, e);
		}
		#endregion
		#region 操作改变时触发事件
		private static readonly object actionValueChangeKey = new object();
		/// <summary>
		/// 选择操作框值改变的事件
		/// </summary>
		[Description("选择操作框值改变的事件")]
		public event EventHandler ActionValueChange{
			add{
				Events.AddHandler(actionValueChangeKey, value);
			}
			remove{
				Events.RemoveHandler(actionValueChangeKey, value);
			}
		}
		/// <summary>
		/// 激发actionListBox控件值改变事件（约定命名format: 访问修饰符(Dialog控件class内部:default) static?  event-handler-return-type  name-of-event  base-class）
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnActionValueChange(EventArgs e){
			// Both action events come from the action list box. AutoPostBack is not set on that
			// box, so they fire only on a later postback caused by another control.
			EventHandler _handlers = (EventHandler) Events[actionValueChangeKey];
			if(null != _handlers)
				_handlers(this, e);
		}
		private static readonly object actionSelectedChangeKey = new object();
		/// <summary>
		/// 选择操作框选择改变的事件
		/// </summary>
		[Description("选择操作框选择改变的事件")]
		public event EventHandler ActionSelectedChange{
			add{
				Events.AddHandler(actionSelectedChangeKey, value);
			}
			remove{
				Events.RemoveHandler(actionSelectedChangeKey, value);
			}
		}
		/// <summary>
		///  激发actionListBox控件选中值改变事件（约定命名format: 访问修饰符(Dialog控件class内部:default) static?  event-handler-return-type  name-of-event  base-class）
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnActionSelectedChange(EventArgs e){
			EventHandler _handlers = (EventHandler) Events[actionSelectedChangeKey];
			if(null != _handlers)
				_handlers(this, e);
		}
		#endregion

		#region 删除常用意见事件
		private static readonly object DelLinkButtonKey = new object();
		/// <summary>
		/// 删除常用意见的事件
		/// </summary>
		[Description("删除常用意见的事件")]
		public event EventHandler DeleteComment{
			add{
				Events.AddHandler(DelLinkButtonKey, value);
			}
			remove{
				Events.RemoveHandler(DelLinkButtonKey, value);
			}
		}
		/// <summary>
		/// 激发DeleteComment事件（约定命名format: 访问修饰符(Dialog控件class内部:default) static?  event-handler-return-type  name-of-event  base-class）
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnDeleteComment(EventArgs e){
			// Raised at the end of delCommentLB_Click whether or not a saved comment was actually
			// removed.
			EventHandler _handlers = (EventHandler) Events[DelLinkButtonKey];
			if(null != _handlers)
				_handlers(this, e);
		}
		#endregion
		#region 保存常用动作事件
		private static readonly object SaveActionKey = new object();
		/// <summary>
		/// 保存常用动作的事件
		/// </summary>
		[Description("保存常用动作的事件")]
		public event EventHandler SaveAction{
			add{
				Events.AddHandler(SaveActionKey, value);
			}
			remove{
				Events.RemoveHandler(SaveActionKey, value);
			}
		}
		/// <summary>
		/// 激发保存常用动作事件（约定命名format: 访问修饰符(Dialog控件class内部:default) static?  event-handler-return-type  name-of-event  base-class）
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnSaveAction(EventArgs e){
			// Raised from a button with CausesValidation off, so handlers run even when no action
			// has been chosen.
			EventHandler _handlers = (EventHandler) Events[SaveActionKey];
			if(null != _handlers)
				_handlers(this, e);
		}
		#endregion

		#region 选择常用动作
		private static readonly object SelectActionKey = new object();
		/// <summary>
		/// 选择常用动作的事件
		/// </summary>
		[Description("选择常用动作的事件")]
		public event EventHandler SelectAction{
			add{
				Events.AddHandler(SelectActionKey, value);
			}
			remove{
				Events.RemoveHandler(SelectActionKey, value);
			}
		}
		/// <summary>
		/// 激发选择常用动作事件（约定命名format: 访问修饰符(Dialog控件class内部:default) static?  event-handler-return-type  name-of-event  base-class）
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnSelectAction(EventArgs e){
			EventHandler _handlers = (EventHandler) Events[SelectActionKey];
			if(null != _handlers)
				_handlers(this, e);
		}
		#endregion
		#endregion

		#region 控件属性
		/// <summary>
		/// 节点名称
		/// </summary>
		[Browsable(false)]
		public string ActivityName{
			// Read-only. When processing an item it holds the destination activity's name; when
			// starting a process it holds the fixed start label.
			get{
				return _activityName;
			}
		}
		/// <summary>
		/// 处理意见
		/// </summary>
		[Browsable(false)]
		public string Comment{
			// EnsureChildControls makes sure the text box exists before it is read. A blank or
			// whitespace-only box yields the default, for example "   " gives back _comment. Any
			// other text is returned untrimmed.
			get
			{
				EnsureChildControls();
				if (commentTextBox.Text.Trim() != "")
					return commentTextBox.Text;
				else
					return _comment;
			}
			set
			{
				// The setter updates both the fallback and the visible text box, so a later read
				// returns this value even if the user clears the box.
				EnsureChildControls();
				_comment = value;
				commentTextBox.Text = _comment;
			}
		}
		/// <summary>
		/// 被选中“常用意见”项的值
		/// </summary>
		[Browsable(false)]
		public string SelectedCNValue{
			get
			{
				// Index 0 is the placeholder inserted as a plain string, so its value equals its
				// text. The handlers in this class treat that index as "no saved comment
				// selected".
				EnsureChildControls();
				return commentddlist.SelectedValue;
			}
		}
		/// <summary>
		/// 被选中操作项的值
		/// </summary>
		[Browsable(false)]
		public string SelectedActionValue{
			get
			{
				EnsureChildControls();
				return actionListBox.SelectedValue;
			}
		}
		/// <summary>
		/// 选中“常用意见”项的Index
		/// </summary>
		[Category("WFCAttr"), Description("选中的常用意见项的Index"),NotifyParentProperty( true )]
		public int SelectedCNIndex{
			get
			{
				EnsureChildControls();
				return commentddlist.SelectedIndex;
			}
			set
			{
				EnsureChildControls();
				commentddlist.SelectedIndex = value;
			}
		}
		/// <summary>
		/// Render checks this flag to decide whether to emit the link to the embedded stylesheet.
		/// </summary>
		private bool _AutoTheme = true;
		/// <summary>
		/// 是否默认css样式
		/// </summary>
		[Category("WFCAttr"), Description("是否使用默认样式"),NotifyParentProperty( true )]
		public bool AutoTheme
		{
			get
			{
				return _AutoTheme;
			}
			set
			{
				_AutoTheme = value;
			}
		}
		/// <summary>
		/// 常用意见名称集合
		/// </summary>
		[Browsable(false)]
		public ListItemCollection CommentNameItems{
			get
			{
				EnsureChildControls();
				return commentddlist.Items;
			}
		}
		/// <summary>
		/// 当前节点可执行操作集合
		/// </summary>
		[Browsable(false)]
		public ListItemCollection ActionItems{
			get
			{
				EnsureChildControls();
				return actionListBox.Items;
			}
		}
		/// <summary>
		/// 当前被选择的“常用意见”值
		/// </summary>
		[Browsable(false)]
		public ListItem CommentNameSelectedItem{
			get
			{
				EnsureChildControls();
				return commentddlist.SelectedItem;
			}
		}
		/// <summary>
		/// The visibility set here reaches the button only through SetProperties, which runs in
		/// CreateChildControls and again in Render.
		/// </summary>
		private bool _SaveABVisible = true;
		/// <summary>
		/// “保存常用动作”按钮是否可见
		/// </summary>
		[Category("WFCAttr"), Description("“保存常用动作”按钮是否可见"), NotifyParentProperty( true )]
		public bool SaveABVisible{
			get
			{
				return _SaveABVisible;
			}
			set
			{
				_SaveABVisible = value;
			}
		}
		private bool _SelectABVisible = true;
		/// <summary>
		/// “选择常用动作”按钮是否可见
		/// </summary>
		[Category("WFCAttr"), Description("“选择常用动作”按钮是否可见"), NotifyParentProperty( true )]
		public bool SelectABVisible{
			get
			{
				return _SelectABVisible;
			}
			set
			{
				_SelectABVisible = value;
			}
		}
		#endregion
		#region 控件方法
		/// <summary>
		/// Query-string values are null when their keys are absent. InitWFData has to run after
		/// these assignments because it depends on act and sn. For act "d" it opens the work item
		/// on every request, postbacks included.
		/// </summary>
		protected override void OnInit(EventArgs e){
			base.OnInit(e);
			fullname		= Page.Request.QueryString["fn"];
			sn				= Page.Request.QueryString["sn"];
			act				= Page.Request.QueryString["act"];
			loginid			= Page.Request.QueryString["user"];
			folio			= Page.Request.QueryString["folio"];
			// Carries the "name:value;..." string that GetArgs turns into process data fields on
			// submit.
			startParams		= Page.Request.QueryString["eventArgument"];

			//初始话工作项数据
			InitWFData();
		}

		//动态构造基本控件
		protected override void CreateChildControls()
		{
			// Clearing first keeps a rebuild from adding duplicate children. The fixed IDs let
			// posted values map back to the same controls on each postback.
			Controls.Clear();
			//提交button
			approvedButton			= new Button();
			approvedButton.ID		= "approvedBtn";
			approvedButton.Text		= "提交";
			approvedButton.Click	+= new EventHandler(approvedButton_Click);
			//退出button
			cancelButton			= new Button();
			cancelButton.ID			= "cancelBtn";
			cancelButton.Text		= "退出";
			//保存常用动作
			saveActionBtn			= new Button();
			saveActionBtn.ID		= "saveActionBtn";
			saveActionBtn.Text		= "保存常用动作";
			saveActionBtn.Click		+= new EventHandler(saveActionBtn_Click);
			// Turning validation off lets this button post back without the required-action check
			// blocking it. The comment link buttons below do the same.
			saveActionBtn.CausesValidation = false;
			//选择常用动作
			selectActionBtn			= new Button();
			selectActionBtn.ID		= "selectActionBtn";
			selectActionBtn.Text	= "选择常用动作";
			selectActionBtn.Click	+= new EventHandler(selectActionBtn_Click);
			selectActionBtn.CausesValidation = false;
			//"处理意见"
			commentTitle			= new Label();
			commentTitle.ID			= "commentLbl";
			commentTitle.Text		= "处理意见";
			//"选择操作"
			actionTitle				= new Label();
			actionTitle.ID			= "actionLbl";
			actionTitle.Text		= "选择操作";
			//保存常用意见
			saveCommentLB			= new LinkButton();
			saveCommentLB.ID		= "saveLbl";
			saveCommentLB.Text		= "保存常用意见：";
			saveCommentLB.CausesValidation = false;
			saveCommentLB.Click		+= new EventHandler(saveCommentLB_Click);
			//删除常用意见
			delCommentLB			= new LinkButton();
			delCommentLB.ID			= "delCommentLB";
			delCommentLB.Text		= "删除意见";
			delCommentLB.CausesValidation = false;
			delCommentLB.Click		+= new EventHandler(delCommentLB_Click);
			//操作选择框
			actionListBox		= new System.Web.UI.WebControls.ListBox();
			actionListBox.ID	= "actionlbx";
			actionListBox.TextChanged += new EventHandler(actionListBox_TextChanged);
			actionListBox.SelectedIndexChanged += new EventHandler(actionListBox_SelectedIndexChanged);
			actionListBox.Width = Unit.Pixel(300);
			actionListBox.Rows	= 9;
			//处理意见文本框
			commentTextBox		= new TextBox();
			commentTextBox.ID	= "commentTxt";
			commentTextBox.Width= Unit.Parse("300px");
			commentTextBox.Height= Unit.Parse("120px");
			commentTextBox.TextMode = TextBoxMode.MultiLine;
			//常用意见下拉选择框
			commentddlist		= new DropDownList();
			commentddlist.ID	= "commentDDL";
			commentddlist.Width	= Unit.Parse("150px");
			// The placeholder sits at index 0. InitComment and CommentNameDataBind both re-insert
			// it after binding so the index rule stays true.
			commentddlist.Items.Insert(0,"--请选择常用意见--");
			// Picking a saved comment posts back at once, so commentddlist_SelectedIndexChanged
			// can copy its text into the comment box.
			commentddlist.AutoPostBack = true;
			commentddlist.SelectedIndexChanged += new EventHandler(commentddlist_SelectedIndexChanged);

			//保存常用意见文本框
			commentNameTextBox	= new TextBox();
			commentNameTextBox.ID= "commentNameTxt";

			//验证
			vs				= new ValidationSummary();
			vs.ID			= "ValidationSummary1";
			//强制性选择操作项
			rfv				= new RequiredFieldValidator();
			rfv.ID			= "rfv1";
			rfv.ErrorMessage= "请选择操作";
			// This refers to the action list box by its ID, so renaming actionListBox.ID means
			// this must change too. Display None leaves the message to the ValidationSummary.
			rfv.ControlToValidate= "actionlbx";
			rfv.Display		= ValidatorDisplay.None;
			// The comparison here is exact and does not lower-case the value. Only "s" disables
			// the validator. Any other value, including null or "S", leaves it at its default
			// enabled state.
			if (null != act && act.Trim() == "s")
				rfv.Enabled = false;
			else if (null != act && act.Trim()=="d")
				rfv.Enabled = true;
			
			//Add各种控件
			Controls.Add(approvedButton);
			Controls.Add(cancelButton);
			Controls.Add(saveActionBtn);
			Controls.Add(commentTitle);
			Controls.Add(actionTitle);
			Controls.Add(saveCommentLB);
			Controls.Add(actionListBox);
			Controls.Add(commentTextBox);
			Controls.Add(commentddlist);
			Controls.Add(delCommentLB);
			Controls.Add(selectActionBtn);
			Controls.Add(vs);
			Controls.Add(rfv);

			// Each attached control becomes a child here so that it takes part in postback and
			// validation, and its validator is routed to the SubCustomValidate event.
			if (SubControls != null && SubControls.Count > 0)
			{
				foreach (WFSubParamC subC in SubControls){
					InitSubControls(subC);
				}
			}
		

			// Styles and button visibility are applied right after building. Render applies them
			// again to pick up changes made later in the page cycle.
			SetProperties();
		}
		//选择改变“常用意见下拉框”的值时触发
		private void commentddlist_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Any index above 0 is a real saved comment: its text replaces the box and the delete
			// link gets a confirmation prompt. Index 0 clears the box and the prompt.
			if (commentddlist.SelectedIndex > 0){
				delCommentLB.Attributes.Add("OnClick", "javascript:return confirm(\"你确定要删除当前选定的意见吗？\");");
				commentTextBox.Text = commentddlist.SelectedItem.Text;
			}
			else if (commentddlist.SelectedIndex == 0){
				commentTextBox.Text = "";
				delCommentLB.Attributes.Add("OnClick", "");
			}
		}
		//删除常用意见
		private void delCommentLB_Click(object sender, EventArgs e)
		{
			// The saved comment is looked up by the trimmed selected value, which is the ID bound
			// in InitComment. The drop-down entry is removed only when DeleteComment reports
			// success, using the index captured before the call.
			WFHelper helper = new WFHelper(loginid);
			if (commentddlist.SelectedIndex > 0){
				COftenComments comments = helper.GetOftenComments(loginid);
				if ( null != comments){
					IOftenComment item = comments[commentddlist.SelectedValue.Trim()];
					if (null != item)
					{
						int index = commentddlist.SelectedIndex;
						if(item.DeleteComment())//删除该常用意见的数据库表操作需要模块方面支持
						{ 
							commentddlist.Items.RemoveAt(index);//驱动列表框重新绘制					
						}
					}
				}
			}
			OnDeleteComment(e); 
		}
		//保存常用动作
		private void saveActionBtn_Click(object sender, EventArgs e)
		{
			OnSaveAction(e); 
		}
		//选中常用动作
		private void selectActionBtn_Click(object sender, EventArgs e)
		{
			OnSelectAction(e); 
		}
		//选择的操作改变时触刷新页面
		private void actionListBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			OnActionSelectedChange(e); 
		}
		//选择的操作值改变时触刷新页面
		private void actionListBox_TextChanged(object sender, EventArgs e)
		{
			OnActionValueChange(e);
		}
		//服务器端验证附加字段
		private void SubCustomValidator_ServerValidate(object source, ServerValidateEventArgs args)
		{	
			OnSubCustomValidate(args); 
		}
		//提交
		private void approvedButton_Click(object sender, EventArgs e)
		{
			OnApprove(e);
			// When approval returns false, no script is registered and the dialog stays open.
			if (ApproveWorkListItem()){//成功处理WorkListItem
				StringBuilder returnValueProc = new StringBuilder();
				// Example: pid 42, comment "ok", action "Agree" and one sub-field "Users" with
				// items a and b give "ProInstId:42;Comment:ok;Action:Agree;Users:a,b,;". Every
				// sub-field value is followed by a comma. The comment text is not escaped, so ':'
				// or ';' inside it appears as typed.
				returnValueProc.Append("ProInstId:" + pid + ";");
				returnValueProc.Append("Comment:" + Comment + ";");
				returnValueProc.Append("Action:");
				// When a process is being started the action list is empty, so this part becomes
				// "Action:;".
				if (actionListBox.Items.Count > 0 && actionListBox.SelectedIndex >= 0)
					returnValueProc.Append(actionListBox.SelectedValue + ";");
				else
					returnValueProc.Append( ";");
				if (SubControls.Count > 0){					
					foreach (WFSubParamC sbc in SubControls) {
						// Only attached controls whose right-hand list has items add a segment to
						// the summary.
						if (sbc.RightListBox.Items.Count > 0){
							returnValueProc.Append(sbc.FieldName + ":");
							foreach (System.Web.UI.WebControls.ListItem item in sbc.RightListBox.Items) {						
								returnValueProc.Append(item.Value + ",");
							}
							returnValueProc.Append(";");
						}				
					}
				}
				// Each value goes inside a single-quoted script string, so it is encoded with
				// JavaScriptStringEncode. The fixed key "disposeControl" registers the script at
				// most once per request. It calls disposeReturnMsg, which Render emits.
				Page.ClientScript.RegisterStartupScript(this.GetType(), "disposeControl", 
					"<script>javascript:disposeReturnMsg('" 
					+ HttpUtility.JavaScriptStringEncode(Page.Request.QueryString["_DialogControlID_"]) + "','" 
					+ HttpUtility.JavaScriptStringEncode(Page.Request.QueryString["commPickerUniqueID"]) + "','"
					+ HttpUtility.JavaScriptStringEncode(Page.Request.QueryString["AutoPostBack"]) + "','"
					+ HttpUtility.JavaScriptStringEncode(returnValueProc.ToString()) + "','');</script>");
			}
		}
		private void saveCommentLB_Click(object sender, EventArgs e)
		{
			// A placeholder selection with non-blank text adds a new saved comment. Every other
			// case takes the update branch, which only acts when the selected value matches a
			// saved comment.
			WFHelper helper = new WFHelper(loginid);
			//保存常用意见
			if (commentddlist.SelectedIndex == 0 && commentTextBox.Text.Trim() != ""){
				IOftenComment ioft = helper.CreateOftenComment();
				ioft.LoginId = loginid;
				ioft.OComment = commentTextBox.Text.Trim();
				// On success InitComment rebinds the whole list and selects the placeholder again.
				if (ioft.AddComment())
					InitComment();//驱动列表框重新绘制		
			}
				//更新常用意见
			else{
				COftenComments comments = helper.GetOftenComments(loginid);
				if ( null != comments){
					IOftenComment item = comments[commentddlist.SelectedValue.Trim()];
					if (null != item)
					{
						int index = commentddlist.SelectedIndex;
						item.OComment = commentTextBox.Text.Trim();
						if(item.UpdateComment())//更新该常用意见的数据库表操作需要模块方面支持
						{ 
							// InitComment resets the selection to 0, so the old index is restored
							// afterwards. It points at the updated comment only if the rebound
							// list keeps the same order.
							InitComment();
							commentddlist.SelectedIndex = index;//驱动列表框重新绘制					
						}
					}
				}
			}
			OnSaveComment(e);
		}
		#region 渲染
		/// <summary>
		/// Render calls SetProperties again so that style or visibility changes made after
		/// CreateChildControls are applied to the output.
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
			SetProperties();
			// The hidden field posts a value under this control's UniqueID. That makes ASP.NET
			// call LoadPostData on this control during postback.
			writer.Write("<input type=\"hidden\" name=" + UniqueID + ">");
			if (AutoTheme)
				new LiteralControl("<link rel=\"stylesheet\" href=" + GetUrl(DefaultUICSS) + " type=\"text/css\" />").RenderControl(writer);
			// Client helper that toggles the element with id saveCommentDIV between hidden and
			// shown. It returns false so the triggering click does nothing else.
			new LiteralControl("<script>function showSaveCommentDIV() { var sbtxt = document.getElementById('saveCommentDIV'); if( (null!=sbtxt && sbtxt.style.display == 'none')){ sbtxt.style.display = 'block'; return false;} if( (null!=sbtxt && sbtxt.style.display == 'block')){ sbtxt.style.display = 'none'; return false;}  }</script>").RenderControl(writer);
			// Client helper called by the startup script. It writes the summary into the opener's
			// "<id>_valueHidden" field and the text into "<id>_textHidden" in the first form of
			// the window that opened the dialog, then closes the dialog.
			new LiteralControl("<script>function disposeReturnMsg(_DialogControlID_,commPickerUniqueID,AutoPostBack,_value,_text) { var obj = window.dialogArguments.document.forms[0]; var ctrlText = obj[_DialogControlID_ + \"_textHidden\"] ; var ctrlValue = obj[_DialogControlID_ + \"_valueHidden\"] ;  ctrlText.value = _text; ctrlValue.value = _value; window.close();  }</script>").RenderControl(writer);
			// The validators render ahead of the table. The summary shows the "choose an action"
			// message because rfv itself displays nothing.
			vs.RenderControl(writer);
			rfv.RenderControl(writer);

			// The outer table's first row holds two cells: the comment area on the left and the
			// action list on the right. Attached controls, a spacer row and the button row follow.
			writer.AddAttribute(HtmlTextWriterAttribute.Class, TableCssClass);
			writer.AddAttribute(HtmlTextWriterAttribute.Border, "0", false);
			writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "5", false);
			writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "5", false);
			writer.RenderBeginTag(HtmlTextWriterTag.Table);
		
			writer.AddAttribute(HtmlTextWriterAttribute.Class, RowCssClass);
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);

			//“处理意见”格子
			writer.AddAttribute(HtmlTextWriterAttribute.Class, CellCssClass);
			writer.RenderBeginTag(HtmlTextWriterTag.Td);

			//内部表格
			writer.AddAttribute(HtmlTextWriterAttribute.Class, Cell_TCssClass);
			writer.AddAttribute(HtmlTextWriterAttribute.Border, "0", false);
			writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0", false);
			writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0", false);
			writer.RenderBeginTag(HtmlTextWriterTag.Table);
			//行
			writer.AddAttribute(HtmlTextWriterAttribute.Class, Cell_HRCssClass);
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			//"处理意见"标题
			writer.AddAttribute(HtmlTextWriterAttribute.Class, Cell_HCCssClass);
			writer.RenderBeginTag(HtmlTextWriterTag.Td);			
			commentTitle.RenderControl(writer);
			writer.RenderEndTag();//td

			writer.RenderEndTag();//tr
			//行
			writer.AddAttribute(HtmlTextWriterAttribute.Class, Cell_CRCssClass);
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			//"处理意见"文本框
			writer.AddAttribute(HtmlTextWriterAttribute.Class, Cell_CCCssClass);
			writer.RenderBeginTag(HtmlTextWriterTag.Td);	
			commentTextBox.RenderControl(writer);

			writer.RenderEndTag();//td
			writer.RenderEndTag();//tr
			//行
			writer.AddAttribute(HtmlTextWriterAttribute.Class, Cell_CRCssClass);
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			//常用意见相关
			writer.AddAttribute(HtmlTextWriterAttribute.Class, Cell_CCCssClass);
			writer.RenderBeginTag(HtmlTextWriterTag.Td);			
			saveCommentLB.RenderControl(writer);
			commentddlist.RenderControl(writer);
			delCommentLB.RenderControl(writer);
			
			writer.RenderEndTag();//td
			writer.RenderEndTag();//tr

			writer.RenderEndTag();//table(内部)
			writer.RenderEndTag();//td(内部)
		
			//“选择操作”格子
			writer.AddAttribute(HtmlTextWriterAttribute.Class, CellCssClass);
			writer.RenderBeginTag(HtmlTextWriterTag.Td);

			//内部表格
			writer.AddAttribute(HtmlTextWriterAttribute.Class, Cell_TCssClass);
			writer.AddAttribute(HtmlTextWriterAttribute.Border, "0", false);
			writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0", false);
			writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0", false);
			writer.RenderBeginTag(HtmlTextWriterTag.Table);
			//行
			writer.AddAttribute(HtmlTextWriterAttribute.Class, Cell_HRCssClass);
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			//个格子title
			writer.AddAttribute(HtmlTextWriterAttribute.Class, Cell_HCCssClass);
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			actionTitle.RenderControl(writer);

			writer.RenderEndTag();//td
			writer.RenderEndTag();//行
			//行
			writer.AddAttribute(HtmlTextWriterAttribute.Class, Cell_CRCssClass);
			writer.AddAttribute(HtmlTextWriterAttribute.Rowspan, "2");
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			//"选择操作"列表框
			writer.AddAttribute(HtmlTextWriterAttribute.Class, Cell_CCCssClass);
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			actionListBox.RenderControl(writer);

			writer.RenderEndTag();//td
			writer.RenderEndTag();//tr

			writer.RenderEndTag();//table(内部)
			writer.RenderEndTag();//td(内部)

			
			writer.RenderEndTag();//content line

			// Attached controls are laid out two per row, and the row count is the count divided
			// by two, rounded up. Example: 5 controls give 3 rows holding indices 0–1, 2–3 and 4,
			// so the last row has a single cell.
			if (SubControls != null && SubControls.Count > 0)
			{
				int row = 0;//主行
				int midcolumn = 0;//内部表格对应该起始列位置
				int subcount = SubControls.Count;//附加字段个数

				if (subcount > 0){
					int sc = 0;//要显示的附加内部行数
					if (subcount % 2 ==0)//内部行显示附加个数
						sc = subcount/2;
					else
						sc = (subcount/2) + 1;
					for( row = 0; row < sc; row++)//一行能容下2个附加字段，所以行使劲1/2缩放
					{
						writer.AddAttribute(HtmlTextWriterAttribute.Class, RowCssClass);
						writer.RenderBeginTag(HtmlTextWriterTag.Tr);
						// midcolumn runs from row*2 to just before (row+1)*2. The check against
						// subcount stops the last row early when the count is odd.
						midcolumn = row*2;
						for (; midcolumn < (row+1)*2 && midcolumn < subcount; midcolumn++)
						{
							writer.AddAttribute(HtmlTextWriterAttribute.Class, CellCssClass);
							writer.RenderBeginTag(HtmlTextWriterTag.Td);

							// Label and list styles are pushed onto each attached control just
							// before it renders, so style changes made late in the page cycle
							// still apply.
							SetSubProperties(SubControls[midcolumn]);
							SubControls[midcolumn].RenderControl(writer);
							writer.RenderEndTag();//td
						}
						writer.RenderEndTag();//tr
				
					}
				}
			}
			// This is an empty 25-pixel row that spans both columns and separates the fields from
			// the buttons.
			writer.AddAttribute(HtmlTextWriterAttribute.Class, RowCssClass);
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			writer.AddAttribute(HtmlTextWriterAttribute.Class, CellCssClass);
			writer.AddAttribute(HtmlTextWriterAttribute.Colspan, "2");
			writer.AddAttribute(HtmlTextWriterAttribute.Height, "25px");
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			writer.RenderEndTag();//td
			writer.RenderEndTag();//tr

			writer.AddAttribute(HtmlTextWriterAttribute.Class, RowCssClass);
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			//button行
			writer.AddAttribute(HtmlTextWriterAttribute.Class, CellCssClass);
			writer.AddAttribute(HtmlTextWriterAttribute.Colspan, "2");
			writer.RenderBeginTag(HtmlTextWriterTag.Td);

			approvedButton.RenderControl(writer);
			writer.Write("&nbsp;&nbsp;");
			cancelButton.RenderControl(writer);
			writer.Write("&nbsp;&nbsp;");
			saveActionBtn.RenderControl(writer);
			writer.Write("&nbsp;&nbsp;");
			selectActionBtn.RenderControl(writer);

			writer.RenderEndTag();//td
			writer.RenderEndTag();//tr
			writer.RenderEndTag();//表格
		}
		#endregion
		/// <summary>
		/// 绑定事件之前先做的操作
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPreRender(EventArgs e)
		{
			// Items are loaded only on the first request. On postbacks the action list and saved
			// comments come back through view state, which keeps the user's selection intact.
			base.OnPreRender(e);
			//非提交状态刷新页面时不会再重载常用意见列表和当前节点可操作动作列表
			if (!Page.IsPostBack)
			{
				commentddlist.SelectedIndex = SelectedCNIndex;
				//获取当前工作项可执行动作集
				foreach (ListItem item in GetActionNames()) {
					actionListBox.Items.Add(item);
				}			
				InitComment();//得到所有常用意见记录
			}
			//取消按钮退出
			Page.Header.Controls.Add(new LiteralControl("<base target=\"_self\"/>"));
			// The cancel button closes the window on the client side through this attribute. No
			// server handler is attached to it.
			cancelButton.Attributes.Add("OnClick", "javascript:window.close();");
		}
		/// <summary>
		/// 刷新常用意见下拉选择框
		/// </summary>
		public void CommentNameDataBind()
		{
			// This is for callers that set their own DataSource. Contains matches on both text and
			// value, and the placeholder inserted as a string has equal text and value, so it is
			// added again only when missing.
			commentddlist.DataBind();
			if (!commentddlist.Items.Contains(new ListItem("--请选择常用意见--")))
				commentddlist.Items.Insert(0, new ListItem("--请选择常用意见--"));
		}
		//处理风格属性方法
		private void SetProperties()
		{
			if (null != LabelStyle)
			{
				commentTitle.ApplyStyle( LabelStyle );
				actionTitle.ApplyStyle( LabelStyle );
			}
			if (null != ButtonStyle)
			{
				approvedButton.ApplyStyle( ButtonStyle );
				cancelButton.ApplyStyle( ButtonStyle );
				saveActionBtn.ApplyStyle( ButtonStyle );
				selectActionBtn.ApplyStyle( ButtonStyle );
			}
			if (null != MultiTextBoxStyle)
			{
				commentTextBox.ApplyStyle( MultiTextBoxStyle );
				// commentNameTextBox gets the multi-line style, but it is not added to Controls
				// and Render never draws it.
				commentNameTextBox.ApplyStyle( MultiTextBoxStyle );
			}
			if (null != DropDownListStyle)
			{
				commentddlist.ApplyStyle( DropDownListStyle );
			}
			if (null != ListBoxStyle)
			{
				actionListBox.ApplyStyle( ListBoxStyle );
			}
			if (null != LinkButtonStyle)
			{
				saveCommentLB.ApplyStyle( LinkButtonStyle );
			}
			// Visibility is copied on every call, so changing SaveABVisible or SelectABVisible
			// takes effect at the next render.
			saveActionBtn.Visible = SaveABVisible;
			selectActionBtn.Visible = SelectABVisible;
		}

		/// <summary>
		/// Actions load only when processing (act "d", case-insensitive) with a non-blank serial
		/// number. Each action name is used as both text and value, and that value is later passed
		/// to FinishWorklistItem.
		/// </summary>
		private ListItemCollection GetActionNames(){//得到当前节点工作项所有可执行操作
			ListItemCollection items = new ListItemCollection();
			if (null != act && act.Trim().ToLower() == "d" && null != sn && sn.Trim() != "")
			{
				WFHelper helper = new WFHelper(loginid);
				IWFWorklistItem item = helper.OpenWorklistItem(sn);
				if (null != item.Actions && item.Actions.Count > 0)
				{
					foreach (IWFAction action in item.Actions)
						items.Add(new ListItem(action.Name, action.Name));
				}
			}
			return items;
		}

		//初始化附加控件
		private void InitSubControls(WFSubParamC subC)
		{
			// Null entries are skipped. Each remaining control is added to the tree and hooked to
			// the shared validation event once per CreateChildControls call.
			if (null != subC){
				Controls.Add(subC);
				subC.SubCustomValidator.ServerValidate +=new ServerValidateEventHandler(SubCustomValidator_ServerValidate);			
			}
		}
		//为WFSubParamC（附加控件）属性赋值
		private void SetSubProperties(WFSubParamC subC)
		{
			if (null != subC)
			{
				if (null != LabelStyle)
				{
					subC.SubTitle.ApplyStyle( LabelStyle );
				}
				if (null != ListBoxStyle)
				{
					subC.LeftListBox.ApplyStyle( ListBoxStyle );
					subC.RightListBox.ApplyStyle( ListBoxStyle );
				}
			}
		}
		//得到资源文件路径
		private string GetUrl(string type)
		{
			try
			{
				// The resource is looked up against this control's type in the executing assembly.
				// '&' is escaped as "&amp;" because the URL is written into an HTML attribute.
				return Page.ClientScript.GetWebResourceUrl( Assembly.GetExecutingAssembly().GetType( "Framework.workflow.UI.WFDisposeC" ), type ).Replace("&","&amp;");
			} 
			catch (Exception ex)
			{
				throw ex;
			}
		}
		//初始化工作项数据
		private void InitWFData()
		{
			// Uses the same processing test as GetActionNames. Any other combination, including a
			// missing act, is treated as starting a process.
			if ( null != act && act.Trim().ToLower() == "d" && null != sn && sn.Trim() != "")
			{//处理工作项的时候初始化环境数据
				WFHelper helper = new WFHelper(loginid);
				IWFWorklistItem item = helper.OpenWorklistItem(sn);
				_activityName = item.ActDestInst.Name;

			}
			else//发起工作项
				_activityName = "开始";
		}

		//写入所有常用意见记录
		private void InitComment()
		{
			// The drop-down is rebuilt only when both the comment collection and its Comment list
			// exist; otherwise the existing items stay. Text is bound from OComment, value from
			// ID, and the placeholder is re-inserted and selected.
			WFHelper helper = new WFHelper(loginid);
			COftenComments comments = helper.GetOftenComments(loginid);
			if( null != comments)
			{
				if (null != comments.Comment)
				{
					commentddlist.Items.Clear();
					commentddlist.DataSource = comments.Comment; 
					commentddlist.DataTextField = "OComment"; 
					commentddlist.DataValueField = "ID";
					commentddlist.DataBind();
					commentddlist.Items.Insert(0,"--请选择常用意见--");
					commentddlist.SelectedIndex = 0;
				}
			}
		}

		//提交WorkListItem时所做的操作根据操作流程是否新建与否进行分支处理
		private bool ApproveWorkListItem()
		{
			// Returns false when neither branch applies, for example when act is "s" but fn is
			// blank. Throws ArgumentNullException when starting without a folio. Either branch
			// sets pid for the summary.
			bool retb = false;
			WFHelper helper = new WFHelper(loginid);
			Hashtable processHt = new Hashtable();
			Hashtable activeHt = new Hashtable();
			// Both tables are filled before branching. Only the processing branch passes the
			// activity table on.
			GetArgs(startParams, ref processHt, ref activeHt);
			
			if (null != act && act.Trim().ToLower() == "d" && null != sn && sn.Trim() != "")
			{//处理工作项的时候遍历附加的posts去生成dataFields以及处理当前工作项
				// The work item is opened only to read its process instance ID for the summary.
				// FinishWorklistItem's boolean result decides success.
				pid = helper.OpenWorklistItem(sn).ProcessInstance.ID;
				retb = helper.FinishWorklistItem(Comment, sn, actionListBox.SelectedValue, activeHt, processHt);
			}
			else if (null != act && act.Trim().ToLower() == "s" && null != fullname && fullname.Trim() != "" )
			{//发起工作项的时候判断是否可以发起工作项
				if (folio == null || "" == folio.Trim())
					throw new System.ArgumentNullException("没有流程标题");
				// Starting counts as success as soon as StartProcessInstance returns the new
				// instance ID.
				pid = helper.StartProcessInstance(fullname, folio, processHt); 
				retb = true;
			}
			return retb;
		}
		//从URL参数及附加控件中取得流程与节点参数
		private void GetArgs(string sps, ref Hashtable processArgs, ref Hashtable activityArgs)
		{
			// Only entries containing ':' are used. The name is the text before the first ':' and
			// the value is the text up to the next one. Example: "a:1;b:2:3;c" gives a=1 and b=2,
			// and c is skipped. A repeated name makes Hashtable.Add throw ArgumentException.
			if (null !=sps && sps.Trim() != ""){
				string[] psps = sps.Split(';');
				foreach(string va in psps){
					if (va.Contains(":"))
						processArgs.Add(va.Split(':')[0], va.Split(':')[1]);
				}
			}
			if (null != SubControls && SubControls.Count > 0){							
				foreach (WFSubParamC sbc in SubControls) {
					string selItems = string.Empty;
					if (null != sbc.RightListBox.Items && sbc.RightListBox.Items.Count > 0){
						// Values are joined with commas and no trailing comma, for example items a
						// and b give "a,b". The summary built in approvedButton_Click does end
						// with a comma.
						int i = 0; 						
						foreach (System.Web.UI.WebControls.ListItem item in sbc.RightListBox.Items) {						
							if (i == sbc.RightListBox.Items.Count - 1)
								selItems = selItems + item.Value;
							else
								selItems = selItems + item.Value + ",";
							i++;
						}
					}
					// An empty right-hand list still adds the field with an empty string. A
					// FieldName already present from the URL string makes Add throw. Field types
					// other than these two are ignored.
					if (sbc.FieldType == WFSubParamC.DataFieldType.Process)
						processArgs.Add(sbc.FieldName, selItems);
					else if (sbc.FieldType == WFSubParamC.DataFieldType.Activity)
						activityArgs.Add(sbc.FieldName, selItems);
				}
			}
		}
		/// <summary>
		/// Returning true makes ASP.NET queue RaisePostDataChangedEvent for this control, and that
		/// method does nothing.
		/// </summary>
		public bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
		{
			return true;
		}

		public void RaisePostDataChangedEvent()
		{
		}
        #endregion
    }
}
