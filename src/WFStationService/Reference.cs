/*
 * SOAP client proxy for a picker web service, plus event-argument types that carry asynchronous
 * call results. PickerService takes its endpoint URL from application settings and offers a
 * synchronous GetDepartInfo call that returns the first response value as an XmlNode. Each
 * event-args class keeps the raw result array and, when Result is read, first rethrows any
 * recorded error or cancellation and then casts element zero.
 */
namespace Framework.workflow.UI.WFStationService {
    using System.ComponentModel;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml;

    /// <summary>
    /// 选人服务（PickerService.asmx）的代理
    /// </summary>
    [WebServiceBinding(Name = "PickerServiceSoap", Namespace = "http://tempuri.org/")]
    public partial class PickerService : SoapHttpClientProtocol {

        public PickerService() {
            // The endpoint comes from the settings value on every construction, so moving the
            // service needs a settings change, not code.
            this.Url = global::Framework.workflow.UI.Properties.Settings.Default.Framework_workflow_UI_WFStationService_WFService;
        }

        /// <summary>
        /// 取得部门及其下级部门、用户
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/GetDepartInfo", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetDepartInfo(string dpid) {
            // Invoke sends dpid under the GetDepartInfo SOAP action declared above and returns the
            // response values in order; index zero is the return value.
            object[] results = this.Invoke("GetDepartInfo", new object[] { dpid });
            // Unchecked cast; a null element yields null.
            return ((XmlNode)(results[0]));
        }
    }

    public partial class GetUsersCompletedEventArgs : AsyncCompletedEventArgs {
        /// <summary>
        /// Raw response values, set once in the constructor; only element zero is read.
        /// </summary>
        private object[] results;
        /// <summary>
        /// Internal, so only code in this assembly can create these args.
        /// </summary>
        internal GetUsersCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// RaiseExceptionIfNecessary throws if the call failed or was cancelled, so reading Result
        /// after a failure throws instead of returning data.
        /// </summary>
        public XmlNode Result { get { this.RaiseExceptionIfNecessary(); return ((XmlNode)(this.results[0])); } }
    }

    public partial class GetDepartInfoCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal GetDepartInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public XmlNode Result { get { this.RaiseExceptionIfNecessary(); return ((XmlNode)(this.results[0])); } }
    }

    public partial class GetXsltCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal GetXsltCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// Unlike the other result types here, this one casts to string.
        /// </summary>
        public string Result { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[0])); } }
    }

    public partial class GetUserByParamsCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal GetUserByParamsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public XmlNode Result { get { this.RaiseExceptionIfNecessary(); return ((XmlNode)(this.results[0])); } }
    }

    public partial class ConvertToUserIdCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal ConvertToUserIdCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// Same pattern as the classes above.
        /// </summary>
        public XmlNode Result { get { this.RaiseExceptionIfNecessary(); return ((XmlNode)(this.results[0])); } }
    }
}
