using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Xunit;

namespace GARLADOR.Tests
{
    public class SalesTests
    {
        private static CreateProcedureStatement Procedure(string name)
        {
            string dir = Path.GetDirectoryName(new System.Uri(typeof(SalesTests).Assembly.CodeBase).LocalPath);
            while (!File.Exists(Path.Combine(dir, "database", "GARLADOR.sql")))
                dir = Path.GetDirectoryName(dir);
            IList<ParseError> errors;
            using (StreamReader reader = new StreamReader(Path.Combine(dir, "database", "GARLADOR.sql")))
            {
                TSqlScript script = (TSqlScript)new TSql160Parser(true).Parse(reader, out errors);
                return script.Batches.SelectMany(b => b.Statements).OfType<CreateProcedureStatement>()
                    .Single(p => p.ProcedureReference.Name.BaseIdentifier.Value == name);
            }
        }

        // The payment's save: POSParent.InsertPos sends these to POS_InsertPos, and InsertPosDetail
        // these to POS_InsertPosDetail_new for each line; the bill lands in POS_Pos, its lines in
        // POS_PosDetail and the stock going out in RX_InventoryMgmt.
        [Theory]
        [InlineData("POS_InsertPos", "SCAmt,TaxableAmt,TotalNetAmt,Discount,VAT,AmountToCollect,TotalItem,CreatedDate,ModifiedDate,CreatedBy,ModifiedBy,PatientID,PrescriberID,CustomerName,DoctorName,ComputerName,HoldBillNo,RecordId", "POS_Pos")]
        [InlineData("POS_InsertPosDetail_new", "BillNo,PatientID,PrescriberID,DrugID,ItemNumber,ItemName,BoxNo,Batch,Expiry,Qty,Unit,MRP,Discount,DiscountAmt,VAT,VATAmt,SC,SCAmt,TaxableAmt,NetAmount,CreatedDate,ModifiedDate,CreatedBy,ModifiedBy,CustomerName,DoctorName,ComputerName,ChargeAcc,PaymentModeDesc", "POS_PosDetail,RX_InventoryMgmt")]
        public void Sale_is_saved_through_the_procedures_the_payment_calls(string name, string sent, string tables)
        {
            CreateProcedureStatement proc = Procedure(name);
            IEnumerable<string> declared = proc.Parameters.Select(p => p.VariableName.Value.TrimStart('@'));
            Assert.Empty(sent.Split(',').Except(declared, System.StringComparer.OrdinalIgnoreCase));

            IEnumerable<string> written = proc.StatementList.Statements.SelectMany(Flatten).OfType<InsertStatement>()
                .Select(i => ((NamedTableReference)i.InsertSpecification.Target).SchemaObject.BaseIdentifier.Value);
            Assert.Empty(tables.Split(',').Except(written, System.StringComparer.OrdinalIgnoreCase));
        }

        [Fact]
        public void New_bill_number_comes_back_to_the_payment()
        {
            ProcedureParameter id = Procedure("POS_InsertPos").Parameters.Single(p => p.VariableName.Value == "@RecordId");
            Assert.Equal(ParameterModifier.Output, id.Modifier);
        }

        // Reciept_Reprint.GetBill prints the bill from these columns of POS_GetBill.
        [Fact]
        public void Receipt_reads_the_columns_POS_GetBill_returns()
        {
            QuerySpecification query = (QuerySpecification)Procedure("POS_GetBill").StatementList.Statements
                .SelectMany(Flatten).OfType<SelectStatement>().Single().QueryExpression;
            List<string> columns = query.SelectElements.OfType<SelectScalarExpression>()
                .Select(c => c.ColumnName != null ? c.ColumnName.Value
                    : ((ColumnReferenceExpression)c.Expression).MultiPartIdentifier.Identifiers.Last().Value).ToList();
            Assert.Empty(new[] { "description", "TotalAmount", "Name", "Address", "City", "State", "Zip", "Phone" }
                .Except(columns, System.StringComparer.OrdinalIgnoreCase));
        }

        private static IEnumerable<TSqlStatement> Flatten(TSqlStatement statement)
        {
            BeginEndBlockStatement block = statement as BeginEndBlockStatement;
            return block == null ? new[] { statement } : block.StatementList.Statements.SelectMany(Flatten);
        }
    }
}
