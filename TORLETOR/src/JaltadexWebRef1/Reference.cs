namespace TORLETOR.JaltadexWebRef1 {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    public delegate void GetRetailDataCompletedEventHandler(object sender, GetRetailDataCompletedEventArgs e);
}
