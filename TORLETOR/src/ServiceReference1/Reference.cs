namespace TORLETOR.ServiceReference1 {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Client")]
    public partial class Client : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ID { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NcpdpID { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GroupName { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PharmacyName { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SecurityCode { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsJaltadexClient { get; set; }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Message")]
    public partial class Message : object {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="FileMessage")]
    public partial class FileMessage : object {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IHLSServiceCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IHLSService/RefreshClients")]
        void RefreshClients(TORLETOR.ServiceReference1.Client[] clients);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IHLSService/Receive")]
        void Receive(TORLETOR.ServiceReference1.Message msg);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IHLSService/ReceiveWhisper")]
        void ReceiveWhisper(TORLETOR.ServiceReference1.Message msg, TORLETOR.ServiceReference1.Client receiver);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IHLSService/IsWritingCallback")]
        void IsWritingCallback(TORLETOR.ServiceReference1.Client client);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IHLSService/ReceiverFile")]
        void ReceiverFile(TORLETOR.ServiceReference1.FileMessage fileMsg, TORLETOR.ServiceReference1.Client receiver);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IHLSService/UserJoin")]
        void UserJoin(TORLETOR.ServiceReference1.Client client);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IHLSService/UserLeave")]
        void UserLeave(TORLETOR.ServiceReference1.Client client);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IHLSService/ReceiveAlert")]
        void ReceiveAlert(string msg);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHLSService/SetData", ReplyAction="http://tempuri.org/IHLSService/SetDataResponse")]
        System.Data.DataTable SetData(string query);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHLSService/GetInterStoreData", ReplyAction="http://tempuri.org/IHLSService/GetInterStoreDataResponse")]
        string GetInterStoreData(string MsgType, string TransferToNCPDP, string TransferUser, string RecordID);
    }
}
