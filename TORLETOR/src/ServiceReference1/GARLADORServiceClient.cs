namespace TORLETOR.ServiceReference1 {
    using System.Data;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Threading.Tasks;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class GARLADORServiceClient : System.ServiceModel.DuplexClientBase<IHLSService>, IHLSService {
        
        public GARLADORServiceClient(System.ServiceModel.InstanceContext callbackInstance) : 
                base(callbackInstance) {
        }
        
        public GARLADORServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) : 
                base(callbackInstance, endpointConfigurationName) {
        }
        
        public GARLADORServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public GARLADORServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public GARLADORServiceClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, binding, remoteAddress) {
        }
        
        public bool Connect(Client client) {
            return base.Channel.Connect(client);
        }
        
        public System.Threading.Tasks.Task<bool> ConnectAsync(Client client) {
            return base.Channel.ConnectAsync(client);
        }
        
        public void AlertToAllClients(string msg, string ID) {
            base.Channel.AlertToAllClients(msg, ID);
        }
        
        public System.Threading.Tasks.Task AlertToAllClientsAsync(string msg, string ID) {
            return base.Channel.AlertToAllClientsAsync(msg, ID);
        }
        
        public void Say(Message msg) {
            base.Channel.Say(msg);
        }
        
        public System.Threading.Tasks.Task SayAsync(Message msg) {
            return base.Channel.SayAsync(msg);
        }
        
        public void Whisper(Message msg, Client receiver) {
            base.Channel.Whisper(msg, receiver);
        }
        
        public System.Threading.Tasks.Task WhisperAsync(Message msg, Client receiver) {
            return base.Channel.WhisperAsync(msg, receiver);
        }
        
        public bool SendMessage(Message msg, string NCPDPID) {
            return base.Channel.SendMessage(msg, NCPDPID);
        }
        
        public System.Threading.Tasks.Task<bool> SendMessageAsync(Message msg, string NCPDPID) {
            return base.Channel.SendMessageAsync(msg, NCPDPID);
        }
        
        public System.Data.DataTable ExecuteQuery(string Query) {
            return base.Channel.ExecuteQuery(Query);
        }
        
        public System.Threading.Tasks.Task<DataTable> ExecuteQueryAsync(string Query) {
            return base.Channel.ExecuteQueryAsync(Query);
        }
        
        public System.Data.DataTable GetClientData(string Query, string NCPDP) {
            return base.Channel.GetClientData(Query, NCPDP);
        }
        
        public System.Threading.Tasks.Task<DataTable> GetClientDataAsync(string Query, string NCPDP) {
            return base.Channel.GetClientDataAsync(Query, NCPDP);
        }
        
        public string GetInterStoreClientData(string MsgType, string TransferToNCPDP, string TransferUser, string RecordID, string ClientNCPDP) {
            return base.Channel.GetInterStoreClientData(MsgType, TransferToNCPDP, TransferUser, RecordID, ClientNCPDP);
        }
        
        public System.Threading.Tasks.Task<string> GetInterStoreClientDataAsync(string MsgType, string TransferToNCPDP, string TransferUser, string RecordID, string ClientNCPDP) {
            return base.Channel.GetInterStoreClientDataAsync(MsgType, TransferToNCPDP, TransferUser, RecordID, ClientNCPDP);
        }
        
        public Client[] GetClients(bool IsJaltadexClient, string GroupName) {
            return base.Channel.GetClients(IsJaltadexClient, GroupName);
        }
        
        public System.Threading.Tasks.Task<Client[]> GetClientsAsync(bool IsJaltadexClient, string GroupName) {
            return base.Channel.GetClientsAsync(IsJaltadexClient, GroupName);
        }
        
        public void IsWriting(Client client) {
            base.Channel.IsWriting(client);
        }
        
        public System.Threading.Tasks.Task IsWritingAsync(Client client) {
            return base.Channel.IsWritingAsync(client);
        }
        
        public bool SendFile(FileMessage fileMsg, Client receiver) {
            return base.Channel.SendFile(fileMsg, receiver);
        }
        
        public System.Threading.Tasks.Task<bool> SendFileAsync(FileMessage fileMsg, Client receiver) {
            return base.Channel.SendFileAsync(fileMsg, receiver);
        }
        
        public void Disconnect(Client client, bool IsRefreshClients) {
            base.Channel.Disconnect(client, IsRefreshClients);
        }
        
        public System.Threading.Tasks.Task DisconnectAsync(Client client, bool IsRefreshClients) {
            return base.Channel.DisconnectAsync(client, IsRefreshClients);
        }
    }
}
