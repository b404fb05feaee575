/*
 * Checks the supplier account procedures and the screens' C# source against each other. Procedures
 * come from the parsed database script through SalesTests.Procedure, and screen code is read as
 * plain text. The tests compare the whitespace-free text of a procedure, the names of the columns
 * it returns, and the names that regular expressions pull out of the source.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Xunit;

namespace GARLADOR.Tests
{
    public class SupplierAccountTests
    {
        /// <summary>
        /// Paths are relative to TORLETOR/src under DatabaseScriptTests.Root().
        /// </summary>
        private static string Source(string file)
        {
            return File.ReadAllText(Path.Combine(DatabaseScriptTests.Root(), "TORLETOR", "src", file));
        }

        /// <summary>
        /// Takes names from the procedure's single SELECT, as the receipt test does: the alias, or
        /// else the last part of the column reference.
        /// </summary>
        private static List<string> Columns(CreateProcedureStatement proc)
        {
            QuerySpecification query = (QuerySpecification)proc.StatementList.Statements
                .SelectMany(SalesTests.Flatten).OfType<SelectStatement>().Single().QueryExpression;
            return query.SelectElements.OfType<SelectScalarExpression>()
                .Select(c => c.ColumnName != null ? c.ColumnName.Value
                    : ((ColumnReferenceExpression)c.Expression).MultiPartIdentifier.Identifiers.Last().Value).ToList();
        }

        /// <summary>
        /// The expected strings below are written in this compact form, and matching them is
        /// case-sensitive.
        /// </summary>
        private static string Text(TSqlFragment fragment)
        {
            return string.Concat(Enumerable.Range(fragment.FirstTokenIndex, fragment.LastTokenIndex - fragment.FirstTokenIndex + 1)
                .Select(i => fragment.ScriptTokenStream[i]).Where(t => t.TokenType != TSqlTokenType.WhiteSpace).Select(t => t.Text));
        }

        // Supplier Account Management lists RXP_VendorAccountPayable: per supplier, the NetAmt of
        // its purchase bills (tType 'PB') less what Rx_VendorPayment holds, and reads its cells by name.
        [Fact]
        public void Supplier_due_is_the_purchase_bills_less_the_payments_and_has_the_columns_the_screen_reads()
        {
            CreateProcedureStatement proc = SalesTests.Procedure("RXP_VendorAccountPayable");
            string text = Text(proc);
            // Purchase bills count as positive amounts, and an empty or null NetAmt counts as 0;
            // "AS Amount FROM dbo.RX_InventoryMgmt i" compacts to the text checked here.
            Assert.Contains("CONVERT(money,ISNULL(NULLIF(i.NetAmt,''),'0'))ASAmountFROMdbo.RX_InventoryMgmtiWHEREi.tType='PB'", text);
            // Payments enter as 0 minus the amount, so they subtract from the bills.
            Assert.Contains("0-CONVERT(money,ISNULL(NULLIF(p.Amount,''),'0'))FROMdbo.Rx_VendorPaymentp", text);

            // Captures each name used as Cells["X"] or Columns["X"]; names with characters outside
            // \w are not captured.
            List<string> read = Regex.Matches(Source("VendorFile/SupplierAccountManagement.xaml.cs"), @"(?:Cells|Columns)\[""(\w+)""\]")
                .Cast<Match>().Select(m => m.Groups[1].Value).Distinct().ToList();
            Assert.Contains("TotalDue", read);
            // Every name the screen reads must be a returned column; only Select is accepted
            // without one.
            Assert.Empty(read.Except(Columns(proc).Concat(new[] { "Select" })));
        }

        // Paid Bills hands RXP_VendorPaidBills to VendorChargeAccBills, whose double-click reads
        // SNo, Recordid and VendorID and opens the Rx_VendorPayment rows whose RefID is that Recordid:
        // the Rx_VendorPaymentHistory row the payment wrote.
        [Fact]
        public void Paid_bills_are_the_supplier_payments_that_their_bills_refer_to()
        {
            CreateProcedureStatement proc = SalesTests.Procedure("RXP_VendorPaidBills");
            Assert.Empty(new[] { "SNo", "Recordid", "VendorID" }.Except(Columns(proc)));
            string text = Text(proc);
            Assert.Contains("h.RecordIDASRecordid", text);
            Assert.Contains("FROMdbo.Rx_VendorPaymentHistoryh", text);
            // The exact text, spacing included, must appear in the payment details source.
            Assert.Contains("RefID = \" + refIdValue", Source("VendorFile/ChargeAccPaymentDetails.xaml.cs"));
        }

        // A fresh database has every column that the supplier payment inserts and updates.
        [Fact]
        public void Supplier_payment_writes_only_columns_of_the_script_tables()
        {
            IList<ParseError> errors;
            // Names are lowercased so that lookups ignore case; a table created twice makes
            // ToDictionary throw.
            Dictionary<string, List<string>> tables = ((TSqlScript)DatabaseScriptTests.Parse(out errors)).Batches
                .SelectMany(b => b.Statements).OfType<CreateTableStatement>().ToDictionary(
                    t => t.SchemaObjectName.BaseIdentifier.Value.ToLower(),
                    t => t.Definition.ColumnDefinitions.Select(c => c.ColumnIdentifier.Value.ToLower()).ToList());

            string code = Source("PopUp/VendorChargeAccPayment.xaml.cs");
            // Each insert gives one pair per column, so "insert into T (a,b)" gives [T,a] and
            // [T,b]; the column list must have no spaces, and each update contributes only its
            // first SET column.
            List<string[]> written = Regex.Matches(code, @"insert into (\w+) \(([\w,]+)\)", RegexOptions.IgnoreCase).Cast<Match>()
                .SelectMany(m => m.Groups[2].Value.Split(',').Select(c => new[] { m.Groups[1].Value, c }))
                .Concat(Regex.Matches(code, @"update (\w+) set (\w+) =", RegexOptions.IgnoreCase).Cast<Match>()
                    .Select(m => new[] { m.Groups[1].Value, m.Groups[2].Value })).ToList();
            // Exactly 17 distinct pairs must be found, so a change that makes the patterns match
            // fewer fails here.
            Assert.Equal(17, written.Select(w => w[0].ToLower() + "." + w[1].ToLower()).Distinct().Count());
            Assert.DoesNotContain(written, w => !tables.ContainsKey(w[0].ToLower()) || !tables[w[0].ToLower()].Contains(w[1].ToLower()));
        }
    }
}
