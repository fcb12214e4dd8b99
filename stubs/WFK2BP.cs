// 替身：框架对 K2 的实现程序集（Framework.workflow.WFK2BP.*）。流程按数据文件中的定义在内存中流转。
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Framework.workflow.WFContract.WFCommon;
using Framework.workflow.WFContract.WFCore;

namespace Framework.workflow.WFK2BP.WFCore
{
    internal class ProcessInstance : IWFProcessInstance
    {
        internal ProcessDef Def;
        internal List<WorklistItem> Items = new List<WorklistItem>();
        private WFDataFields _dataFields = new WFDataFields();

        public int ID { get; internal set; }
        public string FullName { get { return Def.FullName; } }
        public string CName { get { return Def.CName; } }
        public string Folio { get; set; }
        public string Originator { get; internal set; }
        public DateTime StartDate { get; internal set; }
        public WFProcessInstanceStatus Status { get; internal set; }
        public WFDataFields DataFields { get { return _dataFields; } }

        public IList<IWFWorklistEntry> Worklist
        {
            get
            {
                lock (Store.Lock)
                    return Items.FindAll(i => !i.Finished).ConvertAll(i => (IWFWorklistEntry)i);
            }
        }

        /// <summary>
        /// 新建一个工作项
        /// </summary>
        internal void AddItem(ActivityDef act)
        {
            Items.Add(new WorklistItem { Process = this, Activity = act, Destination = act.Destination, StartTime = DateTime.Now, SerialNumber = ID + "_" + (Items.Count + 1) });
        }

        public DataSet GetComments()
        {
            DataTable dt = new DataTable("Comments");
            foreach (string c in new string[] { "ActName", "Destination", "StartTime", "FinishTime", "ActionTime", "OverTime", "Comment" })
                dt.Columns.Add(c);
            lock (Store.Lock)
            {
                foreach (WorklistItem i in Items)
                {
                    if (!i.Finished)
                        continue;
                    UserDef u = Store.FindUser("loginid", i.Destination);
                    dt.Rows.Add(i.Activity.Name, null == u ? i.Destination : u.Name, i.StartTime, i.FinishTime,
                        Math.Round((i.FinishTime - i.StartTime).TotalSeconds), i.Activity.Limit, i.Comment);
                }
            }
            DataSet ds = new DataSet();
            ds.Tables.Add(dt);
            return ds;
        }
    }

    internal class WorklistItem : IWFWorklistItem, IWFActDestInst, IWFWorklistEntry
    {
        internal ProcessInstance Process;
        internal ActivityDef Activity;
        internal string Destination, Comment;
        internal DateTime StartTime, FinishTime;
        internal bool Finished;
        private WFDataFields _dataFields = new WFDataFields();

        public string SerialNumber { get; internal set; }
        public IWFActDestInst ActDestInst { get { return this; } }
        public IWFProcessInstance ProcessInstance { get { return Process; } }
        public string Name { get { return Activity.Name; } }
        public string ActivityName { get { return Activity.Name; } }
        public WFDataFields DataFields { get { return _dataFields; } }

        public IWFActions Actions
        {
            get { return new WFActions(Activity.Actions.ConvertAll(a => (IWFAction)new WFAction(a.Name))); }
        }

        public bool Finish(string action, string comment)
        {
            lock (Store.Lock)
            {
                ActionDef a = Activity.Actions.Find(x => x.Name == action);
                if (null == a || Finished)
                    return false;
                Finished = true;
                FinishTime = DateTime.Now;
                Comment = comment;
                ActivityDef next = string.IsNullOrEmpty(a.Next) ? null : Process.Def.Find(a.Next);
                if (null == next)
                    Process.Status = WFProcessInstanceStatus.ipsFinished;
                else
                    Process.AddItem(next);
                return true;
            }
        }

        public bool Redirect(string destination, string comment)
        {
            lock (Store.Lock)
            {
                if (Finished || null == Store.FindUser("loginid", destination))
                    return false;
                Destination = destination;
                return true;
            }
        }
    }

    internal class WFAction : IWFAction
    {
        private string _name;
        public WFAction(string name) { _name = name; }
        public string Name { get { return _name; } }
    }

    internal class WFActions : List<IWFAction>, IWFActions
    {
        public WFActions(IEnumerable<IWFAction> items) : base(items) { }
    }

    internal class WFProcessInstances : List<IWFProcessInstance>, IWFProcessInstances
    {
    }

    /// <summary>
    /// 工作流连接
    /// </summary>
    public class CWFConnection
    {
        private string _loginId;

        private CWFConnection(string loginId)
        {
            _loginId = loginId;
        }

        /// <summary>
        /// 系统帐号不符时返回 null
        /// </summary>
        public static CWFConnection Create(string systemId, string account, string password, string loginId)
        {
            return Store.CheckSystem(systemId, account, password) ? new CWFConnection(loginId) : null;
        }

        public void Open() { }

        public void Close() { }

        public IWFProcessInstance OpenProcessInstance(int id)
        {
            lock (Store.Lock)
            {
                ProcessInstance pi = Store.Instances.Find(p => p.ID == id);
                if (null == pi)
                    throw new Exception("流程实例不存在：" + id);
                return pi;
            }
        }

        /// <summary>
        /// 打开当前用户的待办工作项
        /// </summary>
        public IWFWorklistItem OpenWorklistItem(string sn)
        {
            lock (Store.Lock)
            {
                foreach (ProcessInstance pi in Store.Instances)
                    foreach (WorklistItem i in pi.Items)
                        if (i.SerialNumber == sn && !i.Finished && i.Destination == _loginId)
                            return i;
            }
            throw new Exception("没有找到用户 " + _loginId + " 的工作项：" + sn);
        }

        public IWFProcessInstance CreateProcessInstance(string fullName)
        {
            ProcessDef def = Store.FindProcess(fullName);
            return null == def ? null : new ProcessInstance { Def = def, Status = WFProcessInstanceStatus.ipsRunning };
        }

        public int StartProcessInstance(IWFProcessInstance pi)
        {
            ProcessInstance p = (ProcessInstance)pi;
            lock (Store.Lock)
            {
                p.ID = Store.Instances.Count + 1;
                p.Originator = _loginId;
                p.StartDate = DateTime.Now;
                p.AddItem(p.Def.Activities[0]);
                Store.Instances.Add(p);
                return p.ID;
            }
        }

        public IWFProcessInstances GetProcessInstances(WFCriteria criteria, WFCategoryEnum category)
        {
            WFProcessInstances list = new WFProcessInstances();
            lock (Store.Lock)
            {
                foreach (ProcessInstance p in Store.Instances)
                {
                    bool finished = p.Status != WFProcessInstanceStatus.ipsRunning;
                    if (p.Originator == _loginId && finished == (criteria.Status == WFStatusEnum.WFAPPTYPE_FINISHED))
                        list.Add(p);
                }
            }
            return list;
        }
    }
}
