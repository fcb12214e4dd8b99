// 替身：工作流框架的契约程序集（Framework.workflow.WFContract.*），K2 之外的框架部分在此处不可得。
// 只含 Framework.workflow.UI 调用到的成员；实现见 WFK2BP.cs，数据见 Store.cs。
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace Framework.workflow.WFContract.WFCommon
{
    public enum WFStatusEnum
    {
        WFAPPTYPE_RUNNING,
        WFAPPTYPE_FINISHED
    }

    public enum WFCategoryEnum
    {
        WFCATEGORY_OWN
    }

    /// <summary>
    /// 流程实例查询条件
    /// </summary>
    public class WFCriteria
    {
        private WFStatusEnum _status;

        public WFCriteria(WFStatusEnum status)
        {
            _status = status;
        }

        public WFStatusEnum Status
        {
            get { return _status; }
        }
    }
}

namespace Framework.workflow.WFContract.WFCore
{
    public enum WFProcessInstanceStatus
    {
        ipsRunning,
        ipsFinished,
        ipsStopped
    }

    /// <summary>
    /// 数据字段
    /// </summary>
    public class WFDataField
    {
        public object Value { get; set; }
    }

    /// <summary>
    /// 数据字段集合，按名称取字段，没有时创建
    /// </summary>
    public class WFDataFields
    {
        private Dictionary<string, WFDataField> _fields = new Dictionary<string, WFDataField>();

        public WFDataField this[string name]
        {
            get
            {
                lock (_fields)
                {
                    WFDataField f;
                    if (!_fields.TryGetValue(name, out f))
                        _fields[name] = f = new WFDataField();
                    return f;
                }
            }
        }
    }

    public interface IWFAction
    {
        string Name { get; }
    }

    public interface IWFActions : IEnumerable
    {
        int Count { get; }
    }

    public interface IWFActDestInst
    {
        string Name { get; }
        WFDataFields DataFields { get; }
    }

    public interface IWFWorklistEntry
    {
        string ActivityName { get; }
    }

    public interface IWFWorklistItem
    {
        string SerialNumber { get; }
        IWFActDestInst ActDestInst { get; }
        IWFProcessInstance ProcessInstance { get; }
        IWFActions Actions { get; }
        bool Finish(string action, string comment);
        bool Redirect(string destination, string comment);
    }

    public interface IWFProcessInstance
    {
        int ID { get; }
        string FullName { get; }
        string CName { get; }
        string Folio { get; set; }
        string Originator { get; }
        DateTime StartDate { get; }
        WFProcessInstanceStatus Status { get; }
        WFDataFields DataFields { get; }
        IList<IWFWorklistEntry> Worklist { get; }
        DataSet GetComments();
    }

    public interface IWFProcessInstances : IEnumerable
    {
    }
}

namespace Framework.workflow.WFContract.WFManager
{
    /// <summary>
    /// 常用意见
    /// </summary>
    public interface IOftenComment
    {
        string ID { get; }
        string LoginId { get; set; }
        string OComment { get; set; }
        bool AddComment();
        bool UpdateComment();
        bool DeleteComment();
    }
}
