// Stand-in for the group's inter-store hub, the WCF duplex service that the program's
// ServiceReference1.IHLSService calls (net.tcp): only the members the program calls, with the
// contract names, namespaces and actions of that client code. It keeps the connected programs with
// their callbacks, lists those of a group, and hands a query for a store to the program connected
// with that store ID through its callback SetData, returning that program's answer.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace CentralServices
{
    [ServiceContract(Namespace = "http://tempuri.org/", CallbackContract = typeof(IHLSServiceCallback), SessionMode = SessionMode.Required)]
    public interface IHLSService
    {
        [OperationContract(Action = "http://tempuri.org/IHLSService/Connect", ReplyAction = "http://tempuri.org/IHLSService/ConnectResponse")]
        bool Connect(Client client);

        [OperationContract(Action = "http://tempuri.org/IHLSService/GetClientData", ReplyAction = "http://tempuri.org/IHLSService/GetClientDataResponse")]
        DataTable GetClientData(string Query, string NCPDP);

        [OperationContract(Action = "http://tempuri.org/IHLSService/GetClients", ReplyAction = "http://tempuri.org/IHLSService/GetClientsResponse")]
        Client[] GetClients(bool IsJaltadexClient, string GroupName);

        [OperationContract(IsOneWay = true, IsTerminating = true, Action = "http://tempuri.org/IHLSService/Disconnect")]
        void Disconnect(Client client, bool IsRefreshClients);
    }

    public interface IHLSServiceCallback
    {
        [OperationContract(Action = "http://tempuri.org/IHLSService/SetData", ReplyAction = "http://tempuri.org/IHLSService/SetDataResponse")]
        DataTable SetData(string query);
    }

    /// <summary>
    /// A connected program, as the program's ServiceReference1.Client sends it (its data contract
    /// namespace is the one that class's namespace gives it).
    /// </summary>
    [DataContract(Name = "Client", Namespace = "http://schemas.datacontract.org/2004/07/TORLETOR.ServiceReference1")]
    public class Client
    {
        [DataMember]
        public string ID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string NcpdpID { get; set; }

        [DataMember]
        public string GroupName { get; set; }

        [DataMember]
        public string PharmacyName { get; set; }

        [DataMember]
        public string SecurityCode { get; set; }

        [DataMember]
        public bool IsJaltadexClient { get; set; }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class HLSService : IHLSService
    {
        private readonly Dictionary<string, Tuple<Client, IHLSServiceCallback>> clients = new Dictionary<string, Tuple<Client, IHLSServiceCallback>>();

        public bool Connect(Client client)
        {
            lock (clients)
                clients[client.ID] = Tuple.Create(client, OperationContext.Current.GetCallbackChannel<IHLSServiceCallback>());
            return true;
        }

        public void Disconnect(Client client, bool IsRefreshClients)
        {
            lock (clients)
                clients.Remove(client.ID);
        }

        public Client[] GetClients(bool IsJaltadexClient, string GroupName)
        {
            return Connected().Select(c => c.Item1).Where(c => Same(c.GroupName, GroupName)).ToArray();
        }

        public DataTable GetClientData(string Query, string NCPDP)
        {
            Tuple<Client, IHLSServiceCallback> store = Connected().FirstOrDefault(c => Same(c.Item1.NcpdpID, NCPDP));
            if (store == null)
                throw new FaultException("Store " + NCPDP + " is not connected.");
            try
            {
                return store.Item2.SetData(Query);
            }
            catch (Exception ex)
            {
                throw new FaultException("Store " + NCPDP + ": " + ex.Message);
            }
        }

        /// <summary>
        /// The programs whose channel is still open.
        /// </summary>
        private List<Tuple<Client, IHLSServiceCallback>> Connected()
        {
            lock (clients)
                return clients.Values.Where(c => ((ICommunicationObject)c.Item2).State == CommunicationState.Opened).ToList();
        }

        private static bool Same(string a, string b)
        {
            return string.Equals((a ?? "").Trim(), (b ?? "").Trim(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
