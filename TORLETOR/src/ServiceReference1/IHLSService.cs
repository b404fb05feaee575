namespace TORLETOR.ServiceReference1 {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ServiceReference1.IHLSService", CallbackContract=typeof(TORLETOR.ServiceReference1.IHLSServiceCallback), SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IHLSService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHLSService/Connect", ReplyAction="http://tempuri.org/IHLSService/ConnectResponse")]
        bool Connect(TORLETOR.ServiceReference1.Client client);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHLSService/Connect", ReplyAction="http://tempuri.org/IHLSService/ConnectResponse")]
        System.Threading.Tasks.Task<bool> ConnectAsync(TORLETOR.ServiceReference1.Client client);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IHLSService/AlertToAllClients")]
        void AlertToAllClients(string msg, string ID);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IHLSService/AlertToAllClients")]
        System.Threading.Tasks.Task AlertToAllClientsAsync(string msg, string ID);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IHLSService/Say")]
        void Say(TORLETOR.ServiceReference1.Message msg);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IHLSService/Say")]
        System.Threading.Tasks.Task SayAsync(TORLETOR.ServiceReference1.Message msg);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IHLSService/Whisper")]
        void Whisper(TORLETOR.ServiceReference1.Message msg, TORLETOR.ServiceReference1.Client receiver);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IHLSService/Whisper")]
        System.Threading.Tasks.Task WhisperAsync(TORLETOR.ServiceReference1.Message msg, TORLETOR.ServiceReference1.Client receiver);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHLSService/SendMessage", ReplyAction="http://tempuri.org/IHLSService/SendMessageResponse")]
        bool SendMessage(TORLETOR.ServiceReference1.Message msg, string NCPDPID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHLSService/SendMessage", ReplyAction="http://tempuri.org/IHLSService/SendMessageResponse")]
        System.Threading.Tasks.Task<bool> SendMessageAsync(TORLETOR.ServiceReference1.Message msg, string NCPDPID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHLSService/ExecuteQuery", ReplyAction="http://tempuri.org/IHLSService/ExecuteQueryResponse")]
        System.Data.DataTable ExecuteQuery(string Query);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHLSService/ExecuteQuery", ReplyAction="http://tempuri.org/IHLSService/ExecuteQueryResponse")]
        System.Threading.Tasks.Task<System.Data.DataTable> ExecuteQueryAsync(string Query);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHLSService/GetClientData", ReplyAction="http://tempuri.org/IHLSService/GetClientDataResponse")]
        System.Data.DataTable GetClientData(string Query, string NCPDP);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHLSService/GetClientData", ReplyAction="http://tempuri.org/IHLSService/GetClientDataResponse")]
        System.Threading.Tasks.Task<System.Data.DataTable> GetClientDataAsync(string Query, string NCPDP);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHLSService/GetInterStoreClientData", ReplyAction="http://tempuri.org/IHLSService/GetInterStoreClientDataResponse")]
        string GetInterStoreClientData(string MsgType, string TransferToNCPDP, string TransferUser, string RecordID, string ClientNCPDP);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHLSService/GetInterStoreClientData", ReplyAction="http://tempuri.org/IHLSService/GetInterStoreClientDataResponse")]
        System.Threading.Tasks.Task<string> GetInterStoreClientDataAsync(string MsgType, string TransferToNCPDP, string TransferUser, string RecordID, string ClientNCPDP);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHLSService/GetClients", ReplyAction="http://tempuri.org/IHLSService/GetClientsResponse")]
        TORLETOR.ServiceReference1.Client[] GetClients(bool IsJaltadexClient, string GroupName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHLSService/GetClients", ReplyAction="http://tempuri.org/IHLSService/GetClientsResponse")]
        System.Threading.Tasks.Task<TORLETOR.ServiceReference1.Client[]> GetClientsAsync(bool IsJaltadexClient, string GroupName);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IHLSService/IsWriting")]
        void IsWriting(TORLETOR.ServiceReference1.Client client);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IHLSService/IsWriting")]
        System.Threading.Tasks.Task IsWritingAsync(TORLETOR.ServiceReference1.Client client);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHLSService/SendFile", ReplyAction="http://tempuri.org/IHLSService/SendFileResponse")]
        bool SendFile(TORLETOR.ServiceReference1.FileMessage fileMsg, TORLETOR.ServiceReference1.Client receiver);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHLSService/SendFile", ReplyAction="http://tempuri.org/IHLSService/SendFileResponse")]
        System.Threading.Tasks.Task<bool> SendFileAsync(TORLETOR.ServiceReference1.FileMessage fileMsg, TORLETOR.ServiceReference1.Client receiver);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, IsTerminating=true, Action="http://tempuri.org/IHLSService/Disconnect")]
        void Disconnect(TORLETOR.ServiceReference1.Client client, bool IsRefreshClients);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, IsTerminating=true, Action="http://tempuri.org/IHLSService/Disconnect")]
        System.Threading.Tasks.Task DisconnectAsync(TORLETOR.ServiceReference1.Client client, bool IsRefreshClients);
    }
}
