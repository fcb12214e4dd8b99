/*
 * Wraps the workflow engine client for the UI layer: starting, opening and finishing process
 * instances and worklist items, redirecting items, reading comments, user and process information,
 * and moving attachment files to and from storage. Engine credentials are read from application
 * settings at construction and combined with a user id. Connection-based methods share one cached
 * connection field; each obtains it through GetWFConnection, does its work and releases it in a
 * finally block through CloseWFConnection. The file methods are static and use upload settings and
 * the page response instead.
 */
using System;
using System.Text;
using System.Configuration;
using System.Collections;

using Framework.workflow.WFContract.WFCommon;
using Framework.workflow.WFContract.WFCore;
using Framework.workflow.WFK2BP.WFCore;
using Framework.workflow.WFCommon;
using Framework.workflow.WFCommon.Configuration;

using Framework.workflow.WFContract.WFManager;
using Framework.workflow.WFK2BP.WFManager;

using System.Net;

using System.Web.UI;
using System.IO;
using System.Web;
using System.Data;


namespace Framework.workflow.UI
{
    public class WFHelper
    {

        /// <summary>
        /// System id, account and password are read once in the constructor and passed to every
        /// engine factory call below; all of these except GetOftenComments also pass _userid.
        /// </summary>
        private string _userid;
        private string _sysid;
        private string _devid; 
        private string _devpw;

        /// <summary>
        /// Shared by all connection-based methods of one instance: null when no session is active,
        /// set by GetWFConnection and cleared by CloseWFConnection, so two such calls on the same
        /// instance must not overlap.
        /// </summary>
        private CWFConnection wfconn = null;

        /// <summary>
        /// A missing settings key leaves the matching field null; nothing is checked here.
        /// </summary>
        internal WFHelper(string userid)
        {    
             _userid = userid;
              
            _sysid = ConfigurationManager.AppSettings["__SystemID__"];
            
            _devid = ConfigurationManager.AppSettings["__SysAccount__"];
            _devpw = ConfigurationManager.AppSettings["__SysPassword__"];
        }

        /// <summary>
        /// 创建工作流连接对象
        /// </summary>
        /// <returns></returns>
        internal CWFConnection GetWFConnection()
        {
            try
            {
               
                // Reuses the cached object if one exists, otherwise creates it; Open is called in
                // both cases, so a cached connection is opened again on each call.
                if (null==this.wfconn)
                    wfconn=CWFConnection.Create(_sysid, _devid, _devpw, _userid);
                // Create is treated as able to return null; the message names system id, account
                // and user id but not the password.
                if (null==this.wfconn)
                    throw new Exception("不能创建连接,连接参数是：_sysid -- "+ _sysid+" _devid -- " + _devid+ " _userid -- " + _userid);
                
                wfconn.Open();
                return wfconn;
            }
            catch (Exception e)
            {
                // Rethrowing with throw e hands callers the same exception object with its stack
                // trace restarted here; most methods below repeat this pattern.
                throw e;
            }
        }

        /// <summary>
        /// 释放连接
        /// </summary>
        /// <returns></returns>
        internal void CloseWFConnection()
        {
            try
            {
                if (null != this.wfconn)
                {
                    wfconn.Close();
                    // Clearing the field after Close makes the next GetWFConnection create a new
                    // connection rather than reopen this one.
                    this.wfconn = null;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }


         #region 取得流程处理的全部批复意见
        /// <summary>
        /// 取得流程处理的全部批复意见
        /// </summary>
        /// <param name="proInstId"></param>
        /// <returns></returns>
        internal DataSet GetComments(int proInstId)
        {
            try
            {
                wfconn = GetWFConnection();
                IWFProcessInstance pi = wfconn.OpenProcessInstance(proInstId);
                // The return value is computed before the finally block closes the connection, so
                // GetComments runs while the session is still open.
                return pi.GetComments();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                CloseWFConnection();
            }
        }
        #endregion

        /// <summary>
        /// 转办任务
        /// </summary>
        /// <param name="sn"></param>
        /// <param name="destUserId"></param>
        /// <param name="comment"></param>
        /// <returns></returns>
        internal bool Redirect(string sn, string destUserId, string comment)
        {
            try
            {
                wfconn = GetWFConnection();
                IWFWorklistItem wi = wfconn.OpenWorklistItem(sn);
                return wi.Redirect(destUserId, comment);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                CloseWFConnection();
            }
        }

         #region 完成任务       
        /// <summary>
        /// 完成任务 
        /// </summary>
        /// <param name="comment"></param>
        /// <param name="sn"></param>
        /// <param name="result"></param>        
        /// <param name="activityParam"></param>
        /// <param name="processParam"></param>
        /// <returns></returns>
        internal bool FinishWorklistItem(string comment, string sn, string result, Hashtable activityParam, Hashtable processParam)
        {
            try
            {
                wfconn = GetWFConnection();
                IWFWorklistItem wi = wfconn.OpenWorklistItem(sn);
                   
                // Each key is converted with ToString and trimmed before lookup, so a key " Amount
                // " sets the field Amount; values are assigned as given and a null table is
                // skipped. Activity fields are written before process fields, and Finish runs only
                // after both; within one table the order is whatever the Hashtable enumerates.
                if (null != activityParam)
                {
                    IDictionaryEnumerator e = activityParam.GetEnumerator();
                    while (e.MoveNext())
                    {
                        wi.ActDestInst.DataFields[e.Key.ToString().Trim()].Value = e.Value;
                    }
                }

                if (null != processParam)
                {
                    IDictionaryEnumerator e = processParam.GetEnumerator();
                    while (e.MoveNext())
                    {
                        wi.ProcessInstance.DataFields[e.Key.ToString().Trim()].Value = e.Value;
                    }
                }

                // result and comment go to Finish in the reverse of this method's parameter order.
                return wi.Finish(result, comment);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                CloseWFConnection();
            }

        }
        #endregion

         #region 发起流程

        /// <summary>
        /// 发起流程
        /// </summary>
        /// <param name="proFullName"></param>
        /// <param name="folio"></param>
        /// <param name="activityParam"></param>
        /// <returns></returns>
        internal int StartProcessInstance( string proFullName, string folio,Hashtable activityParam)
        {            
            try
            {
                wfconn = GetWFConnection();

                IWFProcessInstance pi = wfconn.CreateProcessInstance(proFullName);
                // A null instance becomes an exception naming the process; the catch rethrows it
                // and the finally still closes the connection.
                if (null == pi)
                    throw (new Exception("不能创建流程：被创建的流程是 " + proFullName));
                // Folio and data fields are set on the created instance before it is started, with
                // keys handled as in FinishWorklistItem.
                pi.Folio = folio;
                if (null != activityParam)
                {
                    IDictionaryEnumerator e = activityParam.GetEnumerator();
                    while (e.MoveNext())
                    {
                        pi.DataFields[e.Key.ToString().Trim()].Value = e.Value;                          
                    }
                }

                return wfconn.StartProcessInstance(pi);
            }
            catch (Exception e)
            {
                throw e;
            }           
            finally
            {
                CloseWFConnection();
            }
        }

        /// <summary>
        /// 发起流程
        /// </summary>
        /// <param name="pi"></param>
        /// <param name="activityParam"></param>
        /// <returns></returns>
        internal int StartProcessInstance(IWFProcessInstance pi, string folio, Hashtable activityParam)
        {
            try
            {
                // The connection is opened before pi is checked, so a null pi still opens a
                // connection that finally then closes. An instance from CreateProcessInstance was
                // made on a connection that call already closed; here it is started through this
                // new one.
                wfconn = GetWFConnection();
                if (null == pi)
                    throw new NullReferenceException("被指定用于发起的流程对象为空，参数：pi");
                    
                pi.Folio = folio;

                if (null != activityParam)
                {
                    IDictionaryEnumerator e = activityParam.GetEnumerator();
                    while (e.MoveNext())
                    {
                        pi.DataFields[e.Key.ToString().Trim()].Value = e.Value;
                    }
                }

                return wfconn.StartProcessInstance(pi);
            }
            catch (NullReferenceException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                CloseWFConnection();
            }
        }
        #endregion
        
        /// <summary>
        /// 打开流程对象
        /// </summary>
        /// <param name="pid"></param>
        /// <returns></returns>
        internal IWFProcessInstance OpenProcessInstance(int pid)
        {
            try
            {
                wfconn = GetWFConnection();
                // The connection is closed in finally before the caller receives the result, so
                // any later use of it happens after this helper's session has ended;
                // OpenWorklistItem and CreateProcessInstance below behave the same.
                return wfconn.OpenProcessInstance(pid);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                CloseWFConnection();
            }
        }

        /// <summary>
        /// 打开任务
        /// </summary>
        /// <param name="sn"></param>
        /// <returns></returns>
        internal IWFWorklistItem OpenWorklistItem(string sn)
        {
            try
            {
                wfconn = GetWFConnection();
                return wfconn.OpenWorklistItem(sn);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                CloseWFConnection();
            }
        }

        /// <summary>
        /// 创建流程实例
        /// </summary>
        /// <param name="fullname"></param>
        /// <returns></returns>
        internal IWFProcessInstance CreateProcessInstance(string fullname)
        {
            try
            {
                wfconn = GetWFConnection();
                return wfconn.CreateProcessInstance(fullname);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                CloseWFConnection();
            }
        }
        
        /// <summary>
        /// 取得流程定义附加信息
        /// </summary>
        /// <param name="fullname"></param>
        /// <returns></returns>
        internal CProcessInfo GetWFProcessInfo(string fullname)
        {
            try
            {
                // Does not use wfconn; the object is created directly from the stored credentials,
                // as are those in GetUserInfo, GetOftenComments and CreateOftenComment.
                return CProcessInfo.Create(_sysid, _devid, _devpw, _userid, fullname);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 取得已经完成的，但是处理意见没有填写的流程实例对象
        /// </summary>
        /// <param name="pid"></param>
        /// <param name="fullname"></param>
        /// <returns></returns>
        internal IWFProcessInstance GetFinishedPro(int pid, string fullname)
        {
            try
            {
                wfconn = GetWFConnection();
                //迭代器模式
                IWFProcessInstances pis = wfconn.GetProcessInstances(new WFCriteria(WFStatusEnum.WFAPPTYPE_FINISHED), 
                    WFCategoryEnum.WFCATEGORY_OWN);
                foreach (IWFProcessInstance pi in pis)
                    if ((pi.ID == pid) && (pi.FullName == fullname))
                        return pi;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                CloseWFConnection();
            }
            return null;
        }

        /// <summary>
        /// 返回用户信息对象
        /// </summary>
        /// <param name="field"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        internal CUser GetUserInfo(string field, string value)
        {
            return CUser.Create(_sysid, _devid, _devpw, _userid, field, value);
        }

         #region 上传附件相关函数

        internal static void UploadDataToFServer(string storedFileName, int fileSize, Byte[] input)
        {          
            // Credentials come from the upload settings on each call; the cache entry is
            // registered for the base server path with NTLM, so it applies to URLs under that
            // path.
            using (System.Net.WebClient req = new System.Net.WebClient())
            {
                System.Net.NetworkCredential nc = new NetworkCredential(WFConfigurationManagement.GetWFFileUploadValue("__FileFTPUserID__").ToString(),
                    WFConfigurationManagement.GetWFFileUploadValue("__FileFTPPwd__").ToString());

                System.Net.CredentialCache cc = new CredentialCache();
                cc.Add(new Uri(WFConfigurationManagement.GetWFFileUploadValue("__FileServerPath__").ToString()), "NTLM", nc);
                req.Credentials = cc;

                // The target URL is the base path with storedFileName appended directly, so the
                // base must end with a separator. The first fileSize bytes of input are sent by
                // PUT, and a fileSize larger than input throws; disposing the stream completes the
                // upload.
                using (Stream s = req.OpenWrite(WFConfigurationManagement.GetWFFileUploadValue("__FileServerPath__").ToString()+storedFileName, "PUT"))
                    s.Write(input, 0,fileSize);
            }
        }

        internal static void DownLoadData(string fileName, string originalFileName, Page page)
        {
            try
            {
                // Splits on '/' only: all segments but the last are rejoined as the directory and
                // the last is the file name. For "D:/att/a b.doc" this gives "D:/att" and "a
                // b.doc"; a name without '/' gives an empty directory and a path starting with
                // '/'.
                string[] fileDetail = fileName.Split('/');
                string dirName = "";
                string nfn = "";

                for (int i = 0; i < fileDetail.Length; i++)
                {
                    if (i != fileDetail.Length - 1)
                    {
                        if (i > 0)
                        {
                            dirName = dirName + "/" + fileDetail[i];
                        }
                        else
                        {
                            dirName = fileDetail[i];
                        }
                    }
                    else
                    {
                        nfn = fileDetail[i];
                    }
                }

                // The stored name is looked up in URL-encoded form: UTF-8 encoding turns spaces
                // into '+', which are put back as spaces, so "a b.doc" stays as it is while
                // non-ASCII characters become %XX sequences.
                nfn = HttpUtility.UrlEncode(nfn, System.Text.Encoding.UTF8).Replace('+', ' ');

                FileInfo TheFile = new FileInfo(dirName + "/" + nfn);

                // Reading Length on a missing file throws FileNotFoundException, which reaches the
                // catch before any header is added.
                page.Response.AddHeader("Content-Length", TheFile.Length.ToString());
                page.Response.AddHeader("content-type", "application/OCTET-STREAM;");
                // The download name is URL-encoded in UTF-8, so spaces in originalFileName appear
                // as '+'.
                page.Response.AddHeader("Content-Disposition", "attachment;filename=" + HttpUtility.UrlEncode(originalFileName, System.Text.Encoding.UTF8));

                page.Response.WriteFile(TheFile.FullName);

                // Response.End stops the request by throwing ThreadAbortException, which the
                // filtered catch below does not handle.
                page.Response.End();
            }
            catch (Exception e) when (e is FileNotFoundException || e is DirectoryNotFoundException)
            {
                // Only missing-file and missing-directory errors are handled, by a script that
                // shows an alert and closes the window; any other exception propagates.
                page.RegisterClientScriptBlock("alterscript", "<script language=javascript>alert(\"此文件不存在，请与管理员联系\");window.close();</script>");
            }

        }

        #endregion 上传附件相关函数

        #region 获得常用审批语
        /// <summary>
        /// 获得常用审批语
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        internal COftenComments GetOftenComments(string userid)
        {
            try
            {
               return COftenComments.Create(_sysid, _devid, _devpw, userid);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        internal IOftenComment CreateOftenComment()
        {
            try
            {
                return new WFOftenComment(_sysid, _devid, _devpw, _userid);
            }
            catch (Exception e)
            {
                throw e;
            }
        }                
        #endregion
    }
}
