namespace WSValvalixConsole.WsUpdate
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Web.Services;
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [GeneratedCode("System.Web.Services", "4.0.30319.1"), DebuggerStepThrough, DesignerCategory("code")]
    [WebServiceBinding(Name = "UpdateServiceSoap", Namespace = "http://tempuri.org/")]
    public partial class UpdateService : SoapHttpClientProtocol
    {
        public UpdateService()
        {
            this.Url = global::WSValvalixConsole.Properties.Settings.Default.WSValvalixConsole_WSUpdate_UpdateService;
        }

        [SoapDocumentMethod("http://tempuri.org/RemoteLogInfo", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void RemoteLogInfo(string code, string message)
        {
            this.Invoke("RemoteLogInfo", new object[] { code, message });
        }

        [SoapDocumentMethod("http://tempuri.org/CheckForActions", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public Action[] CheckForActions(string code)
        {
            object[] results = this.Invoke("CheckForActions", new object[] { code });
            return ((Action[])(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/SetActionResults", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void SetActionResults(string code, ActionResult[] results)
        {
            this.Invoke("SetActionResults", new object[] { code, results });
        }

        [SoapDocumentMethod("http://tempuri.org/CheckForUpdateNew", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool CheckForUpdateNew(string code, string version, out string url)
        {
            object[] results = this.Invoke("CheckForUpdateNew", new object[] { code, version });
            url = ((string)(results[1]));
            return ((bool)(results[0]));
        }
    }

    [GeneratedCode("System.Xml", "4.0.30319.1"), DebuggerStepThrough, DesignerCategory("code")]
    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class Action
    {
        public int ID { get; set; }

        public ActionType Type { get; set; }

        public string Parameters { get; set; }
    }

    [GeneratedCode("System.Xml", "4.0.30319.1"), DebuggerStepThrough, DesignerCategory("code")]
    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class ActionResult
    {
        public int ID { get; set; }

        public string Result { get; set; }

        public bool IsErrorMsg { get; set; }
    }

    [GeneratedCode("System.Xml", "4.0.30319.1")]
    [XmlType(Namespace = "http://tempuri.org/")]
    public enum ActionType
    {
        GetConfigurationValues,
        SetConfigurationValues,
        ExecuteBatch,
        GetLogPart,
        GetSettingsXml,
        GetWorkingFolderFiles
    }
}
