/*
 * Checks stored procedures in the parsed database script against what the sales code sends to them
 * and reads back. Procedure finds one procedure by name, and Flatten opens its BEGIN...END blocks
 * so that top-level statements become visible. The tests then compare parameter names, the tables
 * and procedures a body inserts into or executes, the columns a SELECT returns, and the
 * whitespace-free text of one expression. SupplierAccountTests reuses Procedure and Flatten.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Xunit;

namespace GARLADOR.Tests
{
    public class SalesTests
    {
        /// <summary>
        /// Parses the script again on each call and returns the single CREATE PROCEDURE whose base
        /// name equals name exactly, case included; Single throws if none or more than one match,
        /// so a duplicate definition fails the test.
        /// </summary>
        internal static CreateProcedureStatement Procedure(string name)
        {
            IList<ParseError> errors;
            TSqlScript script = (TSqlScript)DatabaseScriptTests.Parse(out errors);
            return script.Batches.SelectMany(b => b.Statements).OfType<CreateProcedureStatement>()
                .Single(p => p.ProcedureReference.Name.BaseIdentifier.Value == name);
        }

        // The payment's save: POSParent.InsertPos sends these to POS_InsertPos (the new bill number
        // comes back in RecordId), and InsertPosDetail these to POS_InsertPosDetail_new for each
        // line; the bill lands in POS_Pos, its lines in POS_PosDetail, the stock going out in
        // RX_InventoryMgmt, and the drug's QOH is worked out again.
        [Theory]
        [InlineData("POS_InsertPos", "SCAmt,TaxableAmt,TotalNetAmt,Discount,VAT,AmountToCollect,TotalItem,CreatedDate,ModifiedDate,CreatedBy,ModifiedBy,PatientID,PrescriberID,CustomerName,DoctorName,ComputerName,HoldBillNo,RecordId OUTPUT", "POS_Pos")]
        [InlineData("POS_InsertPosDetail_new", "BillNo,PatientID,PrescriberID,DrugID,ItemNumber,ItemName,BoxNo,Batch,Expiry,Qty,Unit,MRP,Discount,DiscountAmt,VAT,VATAmt,SC,SCAmt,TaxableAmt,NetAmount,CreatedDate,ModifiedDate,CreatedBy,ModifiedBy,CustomerName,DoctorName,ComputerName,ChargeAcc,PaymentModeDesc", "POS_PosDetail,RX_InventoryMgmt,RXP_UpdateQTYInHand")]
        // Each line of an edited bill (POSParent.InsertPosEditBillDetail) does the work of a sold line.
        [InlineData("POS_InsertPosEditBillDetail", "BillNo,PatientID,PrescriberID,DrugID,ItemNumber,ItemName,BoxNo,Batch,Expiry,Qty,Unit,MRP,Discount,DiscountAmt,VAT,VATAmt,SC,SCAmt,TaxableAmt,NetAmount,CreatedDate,ModifiedDate,CreatedBy,ModifiedBy,CustomerName,DoctorName,ComputerName,ChargeAcc,PaymentModeDesc", "POS_InsertPosDetail_new")]
        public void Sale_is_saved_through_the_procedures_the_payment_calls(string name, string sent, string writes)
        {
            CreateProcedureStatement proc = Procedure(name);
            // Declared names lose their @, and output parameters gain " OUTPUT", so "RecordId
            // OUTPUT" in sent matches only an output parameter.
            IEnumerable<string> declared = proc.Parameters.Select(p => p.VariableName.Value.TrimStart('@')
                + (p.Modifier == ParameterModifier.Output ? " OUTPUT" : ""));
            // Every sent name must be declared, ignoring case; declared parameters that are not
            // sent are allowed.
            Assert.Empty(sent.Split(',').Except(declared, System.StringComparer.OrdinalIgnoreCase));

            // Only BEGIN...END blocks are opened, so an INSERT or EXEC inside an IF or WHILE body
            // is not seen by the checks below.
            List<TSqlStatement> body = proc.StatementList.Statements.SelectMany(Flatten).ToList();
            // INSERT targets and EXEC procedure names go into one list, so writes may name either;
            // the edited-bill line passes by calling POS_InsertPosDetail_new. An INSERT whose
            // target is not a named table makes the cast throw.
            IEnumerable<string> written = body.OfType<InsertStatement>()
                .Select(i => ((NamedTableReference)i.InsertSpecification.Target).SchemaObject.BaseIdentifier.Value)
                .Concat(body.OfType<ExecuteStatement>().Select(e => ((ExecutableProcedureReference)e.ExecuteSpecification.ExecutableEntity)
                    .ProcedureReference.ProcedureReference.Name.BaseIdentifier.Value));
            Assert.Empty(writes.Split(',').Except(written, System.StringComparer.OrdinalIgnoreCase));
        }

        // InsertPosEditBillDetail sends these to POS_EditPosBill before the bill's lines; it takes back
        // what the earlier save wrote, so that the lines, sold stock, ledger and payments are held
        // once, and the bill is no longer in use.
        [Fact]
        public void Edited_bill_header_takes_back_the_earlier_save_and_frees_the_bill()
        {
            CreateProcedureStatement proc = Procedure("POS_EditPosBill");
            Assert.Empty("BillNo,TotalNetAmt,Discount,VAT,AmountToCollect,TotalItem,CreatedDate,ModifiedDate,CreatedBy,ModifiedBy,PatientID,PrescriberID,CustomerName,DoctorName,ComputerName"
                .Split(',').Except(proc.Parameters.Select(p => p.VariableName.Value.TrimStart('@')), System.StringComparer.OrdinalIgnoreCase));

            List<TSqlStatement> body = proc.StatementList.Statements.SelectMany(Flatten).ToList();
            IEnumerable<string> deleted = body.OfType<DeleteStatement>()
                .Select(d => ((NamedTableReference)d.DeleteSpecification.Target).SchemaObject.BaseIdentifier.Value);
            // This Except is case-sensitive, unlike the parameter checks, so table names must
            // match exactly.
            Assert.Empty(new[] { "POS_PosDetail", "RX_InventoryMgmt", "POS_CashLedger", "Customer_ChargeAcc", "POS_Payment" }.Except(deleted));
            // The stock recount must be an EXEC inside the body of a top-level WHILE loop.
            Assert.Contains(body.OfType<WhileStatement>().SelectMany(w => Flatten(w.Statement)).OfType<ExecuteStatement>(), e => ((ExecutableProcedureReference)e.ExecuteSpecification.ExecutableEntity)
                .ProcedureReference.ProcedureReference.Name.BaseIdentifier.Value == "RXP_UpdateQTYInHand");

            UpdateSpecification header = body.OfType<UpdateStatement>().Single().UpdateSpecification;
            Assert.Equal("POS_Pos", ((NamedTableReference)header.Target).SchemaObject.BaseIdentifier.Value);
            AssignmentSetClause inUse = header.SetClauses.OfType<AssignmentSetClause>()
                .Single(c => c.Column.MultiPartIdentifier.Identifiers.Last().Value == "InUse");
            // InUse must be set from the quoted literal '0'; an unquoted 0 parses as an integer
            // literal and the cast throws.
            Assert.Equal("0", ((StringLiteral)inUse.NewValue).Value);
        }

        // Reciept_Reprint.GetBill prints a bill from these columns of POS_GetBill, and a bill
        // return's receipt (SalesPayment.GetBillReturn) from those of POS_GetBillReturn.
        [Theory]
        [InlineData("POS_GetBill")]
        [InlineData("POS_GetBillReturn")]
        public void Receipt_reads_the_columns_the_procedure_returns(string name)
        {
            // The flattened body must hold exactly one SELECT, and it must be a plain query
            // specification rather than a UNION.
            QuerySpecification query = (QuerySpecification)Procedure(name).StatementList.Statements
                .SelectMany(Flatten).OfType<SelectStatement>().Single().QueryExpression;
            // A column is named by its alias, or else by the last part of its column reference, so
            // c.Name gives Name; an unaliased expression that is not a column reference makes the
            // cast throw, and SELECT * elements are skipped.
            List<string> columns = query.SelectElements.OfType<SelectScalarExpression>()
                .Select(c => c.ColumnName != null ? c.ColumnName.Value
                    : ((ColumnReferenceExpression)c.Expression).MultiPartIdentifier.Identifiers.Last().Value).ToList();
            Assert.Empty(new[] { "description", "TotalAmount", "Name", "Address", "City", "State", "Zip", "Phone" }
                .Except(columns, System.StringComparer.OrdinalIgnoreCase));
        }

        // Store Summary shows the Ratio column of POS_GetStoreSummary under "Purchase / Sale Ratio".
        [Fact]
        public void Store_summary_ratio_is_purchase_over_sale()
        {
            SelectScalarExpression ratio = Procedure("POS_GetStoreSummary").StatementList.Statements.SelectMany(Flatten)
                .OfType<SelectStatement>().Select(s => s.QueryExpression).OfType<QuerySpecification>()
                .SelectMany(q => q.SelectElements).OfType<SelectScalarExpression>().Single(c => c.ColumnName?.Value == "Ratio");
            // Joins the column's tokens with whitespace dropped, so "@PurchaseAmount /
            // @TotalSaleAmount" becomes "@PurchaseAmount/@TotalSaleAmount"; the ordinal check
            // still depends on case and on which variable comes first.
            string text = string.Concat(Enumerable.Range(ratio.FirstTokenIndex, ratio.LastTokenIndex - ratio.FirstTokenIndex + 1)
                .Select(i => ratio.ScriptTokenStream[i]).Where(t => t.TokenType != TSqlTokenType.WhiteSpace).Select(t => t.Text));
            Assert.Contains("@PurchaseAmount/@TotalSaleAmount", text);
        }

        /// <summary>
        /// Opens nested BEGIN...END blocks recursively and returns every other statement, IF and
        /// WHILE included, unchanged.
        /// </summary>
        internal static IEnumerable<TSqlStatement> Flatten(TSqlStatement statement)
        {
            BeginEndBlockStatement block = statement as BeginEndBlockStatement;
            return block == null ? new[] { statement } : block.StatementList.Statements.SelectMany(Flatten);
        }
    }
}
