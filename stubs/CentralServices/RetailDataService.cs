// Stand-in for the group's central web service that the program's JaltadexWebRef1 calls (SOAP 1.1,
// document/literal, namespace http://tempuri.org/, action http://tempuri.org/GetRetailData).
// GetRetailData takes the query as the program sends it, encoded as ClsGeneral.EncodePassword
// writes it (Base64 of its UTF-8 text), runs it on the database that OnlineDSN in this program's
// App.config names and returns its first result set.
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.ServiceModel;
using System.Text;

namespace CentralServices
{
    [ServiceContract(Namespace = "http://tempuri.org/")]
    [XmlSerializerFormat]
    public interface IRetailDataService
    {
        [OperationContract(Action = "http://tempuri.org/GetRetailData")]
        DataTable GetRetailData(string Query, string UserName, string Password);
    }

    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    public class RetailDataService : IRetailDataService
    {
        public DataTable GetRetailData(string Query, string UserName, string Password)
        {
            DataTable table = new DataTable("Table");
            using (SqlDataAdapter adapter = new SqlDataAdapter(Encoding.UTF8.GetString(Convert.FromBase64String(Query)),
                ConfigurationManager.ConnectionStrings["OnlineDSN"].ConnectionString))
                adapter.Fill(table);
            return table;
        }
    }
}
