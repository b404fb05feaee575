using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Xunit;

namespace GARLADOR.Tests
{
    public class PurchaseReturnsTests
    {
        private class Tables : TSqlFragmentVisitor
        {
            public readonly Dictionary<string, List<string>> Columns = new Dictionary<string, List<string>>(System.StringComparer.OrdinalIgnoreCase);
            public override void Visit(CreateTableStatement node)
            {
                Columns[node.SchemaObjectName.BaseIdentifier.Value] = node.Definition.ColumnDefinitions.Select(c => c.ColumnIdentifier.Value).ToList();
            }
        }

        private static Tables Script()
        {
            string dir = Path.GetDirectoryName(new System.Uri(typeof(PurchaseReturnsTests).Assembly.CodeBase).LocalPath);
            while (!File.Exists(Path.Combine(dir, "database", "GARLADOR.sql")))
                dir = Path.GetDirectoryName(dir);
            IList<ParseError> errors;
            Tables tables = new Tables();
            using (StreamReader reader = new StreamReader(Path.Combine(dir, "database", "GARLADOR.sql")))
                new TSql160Parser(true).Parse(reader, out errors).Accept(tables);
            return tables;
        }

        /// <summary>
        /// The columns the mended jobs read on a fresh database: the imported invoice lines that
        /// PurchaseTransaction loads, the order mail settings AdminSetup saves, the store/item
        /// mappings MAPItems stores for the transfer-in queue, and the cash types Bank_Reconcile reads.
        /// </summary>
        [Theory]
        [InlineData("Temp_RX_InventoryMgmt", "UniqueFileID,ItemNo,VendorID,VendorName,POBillNo,Batch,Expiry,QtyIn,FQty,MRP,Rate,Disc")]
        [InlineData("StoreSetting", "EmailFrom,OrderEmail,EmailFromPassword,SMTPServer,SMTPPort")]
        [InlineData("VendorItemMapping", "RecordID,VendorID,VendorItemCode,ItemNumber")]
        [InlineData("InterStore_InventoryTransferIn", "ItemName,ItemNumber,FromStoreID,IsMapped,IsUsed,ServerRecordID")]
        [InlineData("POS_CashPaymentReconcile", "PayType,CashDeposit,DepositDate,Remark")]
        public void Columns_the_jobs_read_are_created(string table, string columns)
        {
            Tables tables = Script();
            Assert.True(tables.Columns.ContainsKey(table), table);
            Assert.Empty(columns.Split(',').Except(tables.Columns[table], System.StringComparer.OrdinalIgnoreCase));
        }
    }
}
