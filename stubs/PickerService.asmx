<%@ WebService Language="C#" Class="PickerService" %>
// 替身：选人服务（K2WorkStation 的 /WebService/PickerService.asmx），读取与引擎替身相同的数据文件 wfdata.xml。
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Web.Services;
using System.Xml;

[WebService(Namespace = "http://tempuri.org/")]
public class PickerService : WebService
{
    private static XmlDocument Data()
    {
        XmlDocument doc = new XmlDocument();
        doc.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["WFDataFile"]));
        return doc;
    }

    private static bool TypeOk(XmlElement user, string userTypes)
    {
        return string.IsNullOrEmpty(userTypes) || Array.IndexOf(userTypes.Split(','), user.GetAttribute("type")) >= 0;
    }

    private static XmlElement Users(XmlDocument doc, IEnumerable<XmlElement> users)
    {
        XmlElement result = doc.CreateElement("users");
        foreach (XmlElement u in users)
            result.AppendChild(u.CloneNode(false));
        return result;
    }

    /// <summary>
    /// 部门 dpid 的子树（部门与其中的用户），dpid 为空时为整棵树
    /// </summary>
    [WebMethod]
    public XmlNode GetDepartInfo(string dpid)
    {
        XmlDocument doc = Data();
        XmlElement result = doc.CreateElement("departs");
        foreach (XmlElement f in doc.SelectNodes(string.IsNullOrEmpty(dpid) ? "/wfdata/folder" : "//folder[@id='" + dpid.Replace("'", "") + "']"))
            result.AppendChild(f.CloneNode(true));
        return result;
    }

    /// <summary>
    /// 部门的用户，isChild 时含下级部门；userTypes 为逗号分隔的用户类型，空为全部
    /// </summary>
    [WebMethod]
    public XmlNode GetUsers(string dpid, bool isChild, string userTypes)
    {
        XmlDocument doc = Data();
        List<XmlElement> list = new List<XmlElement>();
        foreach (XmlElement u in doc.SelectNodes("//folder[@id='" + (dpid ?? "").Replace("'", "") + "']/" + (isChild ? "/" : "") + "user"))
            if (TypeOk(u, userTypes))
                list.Add(u);
        return Users(doc, list);
    }

    /// <summary>
    /// 按中文名、数字工号、Portal帐号、部门名称查询用户（包含即匹配，空条件不限）
    /// </summary>
    [WebMethod]
    public XmlNode GetUserByParams(string cname, string code, string portal, string depart, string userTypes)
    {
        XmlDocument doc = Data();
        List<XmlElement> list = new List<XmlElement>();
        foreach (XmlElement u in doc.SelectNodes("//user"))
        {
            string dname = ((XmlElement)u.ParentNode).GetAttribute("name");
            if (u.GetAttribute("name").Contains(cname ?? "") && u.GetAttribute("code").Contains(code ?? "")
                && u.GetAttribute("loginid").Contains(portal ?? "") && dname.Contains(depart ?? "") && TypeOk(u, userTypes))
                list.Add(u);
        }
        return Users(doc, list);
    }

    /// <summary>
    /// 按中文名列表（逗号、换行分隔）取得用户
    /// </summary>
    [WebMethod]
    public XmlNode ConvertToUserId(string names)
    {
        XmlDocument doc = Data();
        List<XmlElement> list = new List<XmlElement>();
        foreach (string n in (names ?? "").Split(new char[] { ',', '，', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            foreach (XmlElement u in doc.SelectNodes("//user"))
                if (u.GetAttribute("name") == n.Trim())
                    list.Add(u);
        return Users(doc, list);
    }
}
