/*
 * Holds a department id, user id and count as strings, set once by the constructor and exposed
 * read-only without checks.
 */
namespace Framework.workflow.UI.Module
{
	public class WFUI_User
	{
		private string _dpid;
		private string _userid;
		private string _count;

		public WFUI_User(string dpid, string userid, string count)
		{
			_dpid = dpid;
			_userid=userid;
			_count = count;
		}

		public string DepartID
		{
			get
			{
				return _dpid;
			}
		}

		public string UserID
		{
			get
			{
				return _userid;
			}
		}

		public string Count
		{
			get
			{
				return _count;
			}
		}
	}
}
