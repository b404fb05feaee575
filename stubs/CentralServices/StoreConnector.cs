// Stand-in for the group's per-store connector, the program that stays connected to the inter-store
// hub for its store as "JaltadexConnect" + its store ID (the clients that the store lists of Inter
// Store Transfer Out and Average Discount show) and answers the hub's callback SetData by running the
// query on that store's database (StoreDSN in this program's App.config) and returning its first
// result set.
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.ServiceModel;

namespace CentralServices
{
    [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    public class StoreConnector : IHLSServiceCallback
    {
        public DataTable SetData(string query)
        {
            DataTable table = new DataTable("Table");
            using (SqlDataAdapter adapter = new SqlDataAdapter(query, ConfigurationManager.ConnectionStrings["StoreDSN"].ConnectionString))
                adapter.Fill(table);
            return table;
        }

        /// <summary>
        /// Connects the store to the hub and keeps it connected until Enter is pressed.
        /// </summary>
        public static void Run(NetTcpBinding binding, string storeID, string groupName, string pharmacyName)
        {
            Client client = new Client { ID = "JaltadexConnect" + storeID, NcpdpID = storeID, GroupName = groupName, PharmacyName = pharmacyName, IsJaltadexClient = true };
            using (DuplexChannelFactory<IHLSService> factory = new DuplexChannelFactory<IHLSService>(new InstanceContext(new StoreConnector()),
                binding, ConfigurationManager.AppSettings["HLSServiceAddress"]))
            {
                IHLSService hub = factory.CreateChannel();
                hub.Connect(client);
                Console.WriteLine("Store " + storeID + " of group " + groupName + " connected to " + ConfigurationManager.AppSettings["HLSServiceAddress"]);
                Console.WriteLine("Press Enter to disconnect.");
                Console.ReadLine();
                hub.Disconnect(client, true);
            }
        }
    }
}
