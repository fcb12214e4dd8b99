// 替身：框架的流程附加信息、用户和常用意见管理（Framework.workflow.WFContract.WFManager / WFK2BP.WFManager）。
// 用户与流程定义取自数据文件，常用意见按用户保存在内存里。
using System;
using System.Collections.Generic;
using Framework.workflow.WFK2BP.WFCore;
using Framework.workflow.WFK2BP.WFManager;

namespace Framework.workflow.WFContract.WFManager
{
    /// <summary>
    /// 流程定义附加信息
    /// </summary>
    public class CProcessInfo
    {
        public string ProCName { get; private set; }

        /// <summary>
        /// 未注册的流程返回 null
        /// </summary>
        public static CProcessInfo Create(string systemId, string account, string password, string loginId, string fullName)
        {
            ProcessDef def = Store.FindProcess(fullName);
            return null == def ? null : new CProcessInfo { ProCName = def.CName };
        }
    }

    /// <summary>
    /// 用户信息
    /// </summary>
    public class CUser
    {
        public string Userid { get; private set; }
        public string Loginid { get; private set; }
        public string Username { get; private set; }

        /// <summary>
        /// field 为 loginid 或 userid；没有该用户时返回 null
        /// </summary>
        public static CUser Create(string systemId, string account, string password, string loginId, string field, string value)
        {
            UserDef u = Store.FindUser(field, value);
            return null == u ? null : new CUser { Userid = u.Id, Loginid = u.LoginId, Username = u.Name };
        }
    }

    /// <summary>
    /// 某用户的常用意见
    /// </summary>
    public class COftenComments
    {
        private List<IOftenComment> _comments;

        public List<IOftenComment> Comment
        {
            get { return _comments; }
        }

        public IOftenComment this[string id]
        {
            get { return _comments.Find(c => c.ID == id); }
        }

        public static COftenComments Create(string systemId, string account, string password, string loginId)
        {
            lock (Store.Lock)
                return new COftenComments { _comments = WFOftenComment.All.FindAll(c => c.LoginId == loginId).ConvertAll(c => (IOftenComment)c.Copy()) };
        }
    }
}

namespace Framework.workflow.WFK2BP.WFManager
{
    using Framework.workflow.WFContract.WFManager;

    /// <summary>
    /// 常用意见
    /// </summary>
    public class WFOftenComment : IOftenComment
    {
        internal static readonly List<WFOftenComment> All = new List<WFOftenComment>();
        private static int _lastId = 0;

        public WFOftenComment(string systemId, string account, string password, string loginId)
        {
            LoginId = loginId;
        }

        public string ID { get; private set; }
        public string LoginId { get; set; }
        public string OComment { get; set; }

        internal WFOftenComment Copy()
        {
            return (WFOftenComment)MemberwiseClone();
        }

        public bool AddComment()
        {
            lock (Store.Lock)
            {
                ID = (++_lastId).ToString();
                All.Add(Copy());
                return true;
            }
        }

        public bool UpdateComment()
        {
            lock (Store.Lock)
            {
                WFOftenComment c = All.Find(x => x.ID == ID);
                if (null == c)
                    return false;
                c.OComment = OComment;
                return true;
            }
        }

        public bool DeleteComment()
        {
            lock (Store.Lock)
                return All.RemoveAll(x => x.ID == ID) > 0;
        }
    }
}
