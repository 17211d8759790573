namespace WSValvalixConsole.WsValvalix
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Web.Services;
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [GeneratedCode("System.Web.Services", "4.0.30319.1"), DebuggerStepThrough, DesignerCategory("code")]
    [WebServiceBinding(Name = "TransferFilesSoap", Namespace = "http://tempuri.org/")]
    public partial class TransferFiles : SoapHttpClientProtocol
    {
        public TransferFiles()
        {
            this.Url = global::WSValvalixConsole.Properties.Settings.Default.WSValvalixConsole_WSValvalix_TransferFiles;
        }

        public ValvalixAuthHeader ValvalixAuthHeaderValue { get; set; }

        [SoapDocumentMethod("http://tempuri.org/GetTokenAuthenticated", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetTokenAuthenticated(string userid, string password)
        {
            object[] results = this.Invoke("GetTokenAuthenticated", new object[] { userid, password });
            return ((string)(results[0]));
        }

        [SoapHeader("ValvalixAuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/ListFiles", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string[] ListFiles(string fileMask, ref string message)
        {
            object[] results = this.Invoke("ListFiles", new object[] { fileMask, message });
            message = ((string)(results[1]));
            return ((string[])(results[0]));
        }

        [SoapHeader("ValvalixAuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/Download", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public byte[] Download(string fileName, ref string message)
        {
            object[] results = this.Invoke("Download", new object[] { fileName, message });
            message = ((string)(results[1]));
            return ((byte[])(results[0]));
        }

        [SoapHeader("ValvalixAuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/UpLoad", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool UpLoad(string nrProgressivo, byte[] buffer, string fileName, ref string message)
        {
            object[] results = this.Invoke("UpLoad", new object[] { nrProgressivo, buffer, fileName, message });
            message = ((string)(results[1]));
            return ((bool)(results[0]));
        }

        [SoapHeader("ValvalixAuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/UploadVendite", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool UploadVendite(byte[] buffer, string fileName, string fileTeste, string fileRighe, ref string message)
        {
            object[] results = this.Invoke("UploadVendite", new object[] { buffer, fileName, fileTeste, fileRighe, message });
            message = ((string)(results[1]));
            return ((bool)(results[0]));
        }

        [SoapHeader("ValvalixAuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/UploadVenditeCardFid", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string UploadVenditeCardFid(byte[] buffer, string fileName, string fileTeste, string fileRighe, ref string message)
        {
            object[] results = this.Invoke("UploadVenditeCardFid", new object[] { buffer, fileName, fileTeste, fileRighe, message });
            message = ((string)(results[1]));
            return ((string)(results[0]));
        }

        [SoapHeader("ValvalixAuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/UploadVenditeCardFidGiornaliero", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool UploadVenditeCardFidGiornaliero(byte[] buffer, string fileName, string fileTeste, string fileRighe, ref string message)
        {
            object[] results = this.Invoke("UploadVenditeCardFidGiornaliero", new object[] { buffer, fileName, fileTeste, fileRighe, message });
            message = ((string)(results[1]));
            return ((bool)(results[0]));
        }

        [SoapHeader("ValvalixAuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/UploadInfoCardFid", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string UploadInfoCardFid(byte[] buffer, string fileName, ref string message)
        {
            object[] results = this.Invoke("UploadInfoCardFid", new object[] { buffer, fileName, message });
            message = ((string)(results[1]));
            return ((string)(results[0]));
        }

        [SoapHeader("ValvalixAuthHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/XmlUploadVenditeCardFid", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string XmlUploadVenditeCardFid(string xml, ref string message)
        {
            object[] results = this.Invoke("XmlUploadVenditeCardFid", new object[] { xml, message });
            message = ((string)(results[1]));
            return ((string)(results[0]));
        }
    }

    [GeneratedCode("System.Xml", "4.0.30319.1"), DebuggerStepThrough, DesignerCategory("code")]
    [XmlType(Namespace = "http://tempuri.org/")]
    [XmlRoot(Namespace = "http://tempuri.org/", IsNullable = false)]
    public partial class ValvalixAuthHeader : SoapHeader
    {
        public string Username { get; set; }

        public string Password { get; set; }
    }
}
