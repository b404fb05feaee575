namespace TORLETOR.JaltadexWebRef1 {
    using System.Configuration;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="JaltadexWebServiceSoap", Namespace="http://tempuri.org/")]
    public partial class JaltadexWebService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks>The service address is the appSettings key "JaltadexWebServiceURL".</remarks>
        public JaltadexWebService() {
            this.Url = ConfigurationManager.AppSettings["JaltadexWebServiceURL"];
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetRetailData", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataTable GetRetailData(string Query, string UserName, string Password) {
            object[] results = this.Invoke("GetRetailData", new object[] {
                        Query,
                        UserName,
                        Password});
            return ((System.Data.DataTable)(results[0]));
        }
    }
    
    /// <remarks/>
    public partial class GetRetailDataCompletedEventArgs : System.EventArgs {
    }
}
