// Stand-in for the pharmacy group's central services, which these sources don't hold: it hosts the
// inter-store hub (HLSService.cs) and the web service GetRetailData (RetailDataService.cs) at the
// addresses its App.config names, until Enter is pressed. Started as
// "CentralServices.exe connect <StoreID> <GroupName> [<PharmacyName>]" it stands in for a store's
// connector to that hub instead (StoreConnector.cs).
using System;
using System.Configuration;
using System.ServiceModel;
using System.Xml;

namespace CentralServices
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            NetTcpBinding tcp = new NetTcpBinding { MaxReceivedMessageSize = int.MaxValue, ReaderQuotas = XmlDictionaryReaderQuotas.Max, ReceiveTimeout = TimeSpan.MaxValue };
            if (args.Length > 0)
            {
                if (args.Length < 3 || args[0] != "connect")
                    Console.WriteLine("Usage: CentralServices.exe connect <StoreID> <GroupName> [<PharmacyName>]");
                else
                    StoreConnector.Run(tcp, args[1], args[2], args.Length > 3 ? args[3] : "");
                return;
            }
            BasicHttpBinding http = new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue, ReaderQuotas = XmlDictionaryReaderQuotas.Max };
            using (ServiceHost hub = new ServiceHost(typeof(HLSService)))
            using (ServiceHost web = new ServiceHost(typeof(RetailDataService)))
            {
                hub.AddServiceEndpoint(typeof(IHLSService), tcp, ConfigurationManager.AppSettings["HLSServiceAddress"]);
                web.AddServiceEndpoint(typeof(IRetailDataService), http, ConfigurationManager.AppSettings["JaltadexWebServiceURL"]);
                hub.Open();
                web.Open();
                Console.WriteLine("Inter-store hub at " + ConfigurationManager.AppSettings["HLSServiceAddress"]);
                Console.WriteLine("GetRetailData at " + ConfigurationManager.AppSettings["JaltadexWebServiceURL"]);
                Console.WriteLine("Press Enter to stop.");
                Console.ReadLine();
            }
        }
    }
}
