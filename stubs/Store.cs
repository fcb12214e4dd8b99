// 替身：K2 工作流服务器的数据与状态。定义、部门和用户取自一个数据文件（appSetting "WFDataFile"，
// 相对站点根目录），运行状态按进程保存在内存里，由一把锁保护。
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Xml;

namespace Framework.workflow.WFK2BP.WFCore
{
    internal class UserDef
    {
        public string Id, LoginId, Name;
    }

    internal class ActionDef
    {
        public string Name, Next;
    }

    internal class ActivityDef
    {
        public string Name, Destination;
        public int Limit;
        public List<ActionDef> Actions = new List<ActionDef>();
    }

    internal class ProcessDef
    {
        public string FullName, CName;
        public List<ActivityDef> Activities = new List<ActivityDef>();

        public ActivityDef Find(string name)
        {
            return Activities.Find(a => a.Name == name);
        }
    }

    internal static class Store
    {
        internal static readonly object Lock = new object();
        internal static readonly List<ProcessInstance> Instances = new List<ProcessInstance>();
        private static XmlDocument _data;

        internal static XmlDocument Data
        {
            get
            {
                lock (Lock)
                {
                    if (null == _data)
                    {
                        _data = new XmlDocument();
                        _data.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["WFDataFile"]));
                    }
                    return _data;
                }
            }
        }

        internal static bool CheckSystem(string systemId, string account, string password)
        {
            XmlElement s = (XmlElement)Data.SelectSingleNode("/wfdata/system");
            return s.GetAttribute("id") == systemId && s.GetAttribute("account") == account && s.GetAttribute("password") == password;
        }

        internal static UserDef FindUser(string field, string value)
        {
            string attr = field.ToLower() == "userid" ? "id" : "loginid";
            foreach (XmlElement u in Data.SelectNodes("//user"))
                if (u.GetAttribute(attr) == value)
                    return new UserDef { Id = u.GetAttribute("id"), LoginId = u.GetAttribute("loginid"), Name = u.GetAttribute("name") };
            return null;
        }

        internal static ProcessDef FindProcess(string fullName)
        {
            foreach (XmlElement p in Data.SelectNodes("/wfdata/process"))
            {
                if (p.GetAttribute("fullname") != fullName)
                    continue;
                ProcessDef def = new ProcessDef { FullName = fullName, CName = p.GetAttribute("cname") };
                foreach (XmlElement a in p.SelectNodes("activity"))
                {
                    ActivityDef act = new ActivityDef { Name = a.GetAttribute("name"), Destination = a.GetAttribute("destination"), Limit = Convert.ToInt32(a.GetAttribute("limit")) };
                    foreach (XmlElement x in a.SelectNodes("action"))
                        act.Actions.Add(new ActionDef { Name = x.GetAttribute("name"), Next = x.GetAttribute("next") });
                    def.Activities.Add(act);
                }
                return def;
            }
            return null;
        }
    }
}
