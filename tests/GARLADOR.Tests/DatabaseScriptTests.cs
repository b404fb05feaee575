/*
 * Checks the database creation script against what the application's screens expect. Each test
 * finds the script by climbing up from the test assembly, parses it with the T-SQL 160 parser, and
 * walks the tree with a Collector that gathers tables, procedures, inserts, SET clauses and column
 * references. Several tests also scan the screens' C# sources with regular expressions, then check
 * that each name found there exists in the parsed script. The tests share no state, and each one
 * parses the script again.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GARLADOR.Utils;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Xunit;

namespace GARLADOR.Tests
{
    public class DatabaseScriptTests
    {
        /// <summary>
        /// Starts at the folder the test assembly was built in and moves to the parent until a
        /// folder holds database/GARLADOR.sql. If none does, GetDirectoryName gives null above the
        /// root and Path.Combine throws.
        /// </summary>
        internal static string Root()
        {
            // CodeBase is where the test assembly was built, also when the runner shadow-copies it.
            string dir = Path.GetDirectoryName(new System.Uri(typeof(DatabaseScriptTests).Assembly.CodeBase).LocalPath);
            while (!File.Exists(Path.Combine(dir, "database", "GARLADOR.sql")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }

        /// <summary>
        /// Parses the whole script with quoted identifiers on. Errors come back through the out
        /// list, and only the first test inspects them.
        /// </summary>
        internal static TSqlFragment Parse(out IList<ParseError> errors)
        {
            using (StreamReader reader = new StreamReader(Path.Combine(Root(), "database", "GARLADOR.sql")))
                return new TSql160Parser(true).Parse(reader, out errors);
        }

        /// <summary>
        /// Visitor that records nodes as the walk reaches them. Tables and Bodies are keyed by the
        /// object's base name, so a repeated name keeps the last one, while Procedures keeps every
        /// occurrence. When it accepts a single procedure's node, it gathers only that procedure's
        /// inserts, SET clauses and columns.
        /// </summary>
        private class Collector : TSqlFragmentVisitor
        {
            public readonly List<string> Procedures = new List<string>();
            public readonly List<InsertStatement> Inserts = new List<InsertStatement>();
            public readonly Dictionary<string, CreateProcedureStatement> Bodies = new Dictionary<string, CreateProcedureStatement>();
            public readonly Dictionary<string, CreateTableStatement> Tables = new Dictionary<string, CreateTableStatement>();
            public override void Visit(CreateTableStatement node) { Tables[node.SchemaObjectName.BaseIdentifier.Value] = node; }
            public override void Visit(CreateProcedureStatement node)
            {
                Procedures.Add(node.ProcedureReference.Name.BaseIdentifier.Value);
                Bodies[node.ProcedureReference.Name.BaseIdentifier.Value] = node;
            }
            public override void Visit(InsertStatement node) { Inserts.Add(node); }
            public readonly List<AssignmentSetClause> Sets = new List<AssignmentSetClause>();
            public override void Visit(AssignmentSetClause node) { Sets.Add(node); }
            public readonly List<string> Columns = new List<string>();
            /// <summary>
            /// Keeps only the last part of a column name, so p.Barcode and Barcode both record
            /// Barcode.
            /// </summary>
            public override void Visit(ColumnReferenceExpression node) { if (node.MultiPartIdentifier != null) Columns.Add(node.MultiPartIdentifier.Identifiers.Last().Value); }
        }

        [Fact]
        public void Script_parses_without_errors()
        {
            IList<ParseError> errors;
            Parse(out errors);
            // The failure message lists at most the first five errors, each with its line number.
            Assert.True(errors.Count == 0, string.Join("\n", errors.Take(5).Select(e => e.Line + ": " + e.Message)));
        }

        [Fact]
        public void Script_creates_every_procedure_that_the_screens_call()
        {
            IList<ParseError> errors;
            Collector collector = new Collector();
            Parse(out errors).Accept(collector);

            string[] called =
            {
                "RXP_User", "RXP_GetUserData", "RXP_CheckOpeningBalence", "RXP_GetProductData", "RXP_GetData",
                "RXP_Drug", "RXP_Patient", "RXP_GetDataPatient", "RXP_Vendor", "RXP_Prescriber",
                "RXP_UpdateQTYInHand", "pos_eodreport", "POS_EODHistoryReport", "RXP_GetMTDPurchase",
                "POS_GetStoreSummary", "RXP_GetAutoAuditData", "RXP_CustomerAccountReceivable",
                "RXP_CustomerChargeAccStatement", "POS_GetBill", "POS_GetDataBy_POSID", "POS_InsertPos",
                "POS_InsertPosDetail_new", "POS_GetBillReturn"
            };
            // Passes when every called name is among the created procedures, ignoring case. A
            // procedure created twice still counts once.
            Assert.Empty(called.Except(collector.Procedures, System.StringComparer.OrdinalIgnoreCase));
        }

        [Fact]
        public void First_user_logs_in_with_the_password_as_the_program_sends_it()
        {
            IList<ParseError> errors;
            Collector collector = new Collector();
            Parse(out errors).Accept(collector);

            // Takes the first INSERT into RX_User that uses a VALUES list, then pairs its column
            // list with the first row's values by position.
            InsertSpecification admin = collector.Inserts.Select(i => i.InsertSpecification)
                .First(s => ((NamedTableReference)s.Target).SchemaObject.BaseIdentifier.Value == "RX_User"
                    && s.InsertSource is ValuesInsertSource);
            List<string> columns = admin.Columns.Select(c => c.MultiPartIdentifier.Identifiers.Last().Value).ToList();
            List<ScalarExpression> values = ((ValuesInsertSource)admin.InsertSource).RowValues[0].ColumnValues.ToList();

            Assert.Equal("1", ((Literal)values[columns.IndexOf("RecordID")]).Value);
            // Literal.Value holds the text without quotes, so the seeded Pass must equal the
            // encoded form exactly as the program sends it at login.
            Assert.Equal(Encrypt.encryptPassword("admin"), ((Literal)values[columns.IndexOf("Pass")]).Value);
        }

        [Fact]
        public void Every_right_that_the_screens_ask_for_has_a_module_row()
        {
            IList<ParseError> errors;
            Collector collector = new Collector();
            Parse(out errors).Accept(collector);

            // Single requires exactly one insert into mModuleConfig. Its rows come from an INSERT
            // ... SELECT over an inline VALUES table, and the first value of each row is taken as
            // the module id.
            InsertSpecification config = collector.Inserts.Select(i => i.InsertSpecification)
                .Single(s => ((NamedTableReference)s.Target).SchemaObject.BaseIdentifier.Value == "mModuleConfig");
            QuerySpecification rows = (QuerySpecification)((SelectInsertSource)config.InsertSource).Select;
            List<string> seeded = ((InlineDerivedTable)rows.FromClause.TableReferences[0]).RowValues
                .Select(r => ((Literal)r.ColumnValues[0]).Value).ToList();

            // Scans every .cs file under the screens' source folder for GetUserRights("digits")
            // calls and keeps each distinct id.
            List<string> asked = Directory.GetFiles(Path.Combine(Root(), "TORLETOR", "src"), "*.cs", SearchOption.AllDirectories)
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), @"GetUserRights\(""(\d+)""\)").Cast<Match>())
                .Select(m => m.Groups[1].Value).Distinct().ToList();
            // Without this check, a pattern that matched nothing would let the Except check pass
            // with nothing tested.
            Assert.NotEmpty(asked);
            Assert.Empty(asked.Except(seeded));
        }

        [Fact]
        public void Every_picker_that_the_screens_fill_from_RX_Master_has_an_active_row()
        {
            IList<ParseError> errors;
            Collector collector = new Collector();
            Parse(out errors).Accept(collector);

            InsertSpecification master = collector.Inserts.Select(i => i.InsertSpecification)
                .Single(s => ((NamedTableReference)s.Target).SchemaObject.BaseIdentifier.Value == "RX_Master");
            QuerySpecification rows = (QuerySpecification)((SelectInsertSource)master.InsertSource).Select;
            // Maps each row's first value to its second. ToDictionary throws if two rows share a
            // first value.
            Dictionary<string, string> seeded = ((InlineDerivedTable)rows.FromClause.TableReferences[0]).RowValues
                .ToDictionary(r => ((Literal)r.ColumnValues[0]).Value, r => ((Literal)r.ColumnValues[1]).Value);
            // The position of Status in the insert's column list picks the matching select
            // element, which must be the string literal '1'.
            int status = master.Columns.Select(c => c.MultiPartIdentifier.Identifiers.Last().Value).ToList().IndexOf("Status");
            Assert.Equal("1", ((StringLiteral)((SelectScalarExpression)rows.SelectElements[status]).Expression).Value);

            // The type names come from [type]='Name' filters in the screen sources, matched
            // ignoring case, plus every name of the MasterType enum.
            List<string> asked = Directory.GetFiles(Path.Combine(Root(), "TORLETOR", "src"), "*.cs", SearchOption.AllDirectories)
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), @"\[type\]='(\w+)'", RegexOptions.IgnoreCase).Cast<Match>())
                .Select(m => m.Groups[1].Value).Concat(System.Enum.GetNames(typeof(MasterType))).Distinct().ToList();
            Assert.Empty(asked.Except(seeded.Values, System.StringComparer.OrdinalIgnoreCase));
            // The state pickers of the store profile, customer and vendor screens preset RecordID 9.
            Assert.Equal("IndState", seeded["9"]);
        }

        [Fact]
        public void Online_stores_list_finds_every_column_it_hides_in_RX_Pharmacy()
        {
            IList<ParseError> errors;
            Collector collector = new Collector();
            Parse(out errors).Accept(collector);

            // btnOnlineStores_Click shows "select * from rx_pharmacy" and hides these columns of it.
            List<string> hidden = Regex.Matches(File.ReadAllText(Path.Combine(Root(), "TORLETOR", "src", "Administration", "AdminSetup.xaml.cs")),
                @"dgvOnlineStoreList\.Columns\[""(\w+)""\]").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
            Assert.NotEmpty(hidden);
            // Each hidden column name must be a column of the RX_Pharmacy CREATE TABLE, ignoring
            // case.
            Assert.Empty(hidden.Except(collector.Tables["RX_Pharmacy"].Definition.ColumnDefinitions.Select(c => c.ColumnIdentifier.Value), System.StringComparer.OrdinalIgnoreCase));
        }

        [Fact]
        public void A_new_drug_gets_the_salt_code_0_that_adding_a_salt_appends_to()
        {
            IList<ParseError> errors;
            Collector collector = new Collector(), add = new Collector();
            Parse(out errors).Accept(collector);
            // A second Collector that accepts only the RXP_Drug body gathers that procedure's
            // inserts alone.
            collector.Bodies["RXP_Drug"].Accept(add);

            foreach (string column in new[] { "ItemSaltCode", "ItemSaltStrength" })
            {
                ColumnDefinition definition = collector.Tables["RX_Drug"].Definition.ColumnDefinitions.Single(c => c.ColumnIdentifier.Value == column);
                // The default must be the string literal '0', and no insert in RXP_Drug may name
                // the column, so those inserts leave the default in place.
                Assert.Equal("0", ((StringLiteral)definition.DefaultConstraint.Expression).Value);
                Assert.DoesNotContain(add.Inserts.SelectMany(i => i.InsertSpecification.Columns), c => c.MultiPartIdentifier.Identifiers.Last().Value == column);
            }
        }

        [Fact]
        public void A_drug_update_that_sends_no_barcode_keeps_the_stored_one()
        {
            IList<ParseError> errors;
            Collector collector = new Collector(), update = new Collector();
            Parse(out errors).Accept(collector);
            collector.Bodies["RXP_Drug"].Accept(update);

            // The item file's update leaves Drug.BarCode null, so @Barcode comes as its default NULL.
            FunctionCall barcode = (FunctionCall)update.Sets.Single(s => s.Column.MultiPartIdentifier.Identifiers.Last().Value == "Barcode").NewValue;
            // ISNULL(@x, Barcode) returns the stored column when the parameter is null. The third
            // argument, true, makes the name comparison ignore case.
            Assert.Equal("ISNULL", barcode.FunctionName.Value, true);
            Assert.Equal("Barcode", ((ColumnReferenceExpression)barcode.Parameters[1]).MultiPartIdentifier.Identifiers.Last().Value);
        }

        [Fact]
        public void A_held_bill_is_written_listed_and_shown_through_the_columns_of_POS_OnHoldBillDetail()
        {
            IList<ParseError> errors;
            Collector collector = new Collector(), queries = new Collector();
            Parse(out errors).Accept(collector);
            List<string> table = collector.Tables["POS_OnHoldBillDetail"].Definition.ColumnDefinitions.Select(c => c.ColumnIdentifier.Value).ToList();

            // The sales screen's Hold writes the bill's lines; On Hold Bill lists the bills and a bill's lines.
            System.Func<string, string> source = f => Regex.Replace(File.ReadAllText(Path.Combine(Root(), "TORLETOR", "src", f)), "\"\\s*\\+\\s*\"", "");
            // Takes the parenthesised column list after the first POS_OnHoldBillDetail( in the
            // sales file and splits it on commas.
            List<string> used = Regex.Match(source("SalesTransaction.Buttons.cs"), @"POS_OnHoldBillDetail\(([^)]*)\)").Groups[1].Value.Split(',').Select(c => c.Trim()).ToList();
            List<string> sql = Regex.Matches(source(Path.Combine("POS", "On_Hold_Bill.xaml.cs")), @"""(select [^""]*)""").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
            // Exactly two quoted select statements must be found. Each is parsed on its own, and
            // its column references go into the same Collector.
            Assert.Equal(2, sql.Count);
            foreach (string query in sql)
            {
                new TSql160Parser(true).Parse(new StringReader(query), out errors).Accept(queries);
                Assert.Empty(errors);
            }
            Assert.Contains("NetAmount", queries.Columns);
            // Each column that the Hold insert writes, and each column that the two queries
            // reference, must exist in POS_OnHoldBillDetail, ignoring case.
            Assert.Empty(used.Concat(queries.Columns).Except(table, System.StringComparer.OrdinalIgnoreCase));

            // OnHoldBillDetails shows the lines the details query hands it.
            string lines = sql.Single(q => q.Contains("@BillNo"));
            // Each Columns["X"] name in the details screen, apart from Select, must appear as a
            // whole word in the query that takes @BillNo.
            Assert.DoesNotContain(Regex.Matches(source(Path.Combine("POS", "OnHoldBillDetails.xaml.cs")), @"Columns\[""(\w+)""\]").Cast<Match>()
                .Select(m => m.Groups[1].Value), c => c != "Select" && !Regex.IsMatch(lines, "\\b" + c + "\\b"));
        }

        [Fact]
        public void A_sold_line_links_its_stock_movement_to_the_bill_that_returns_find_it_by()
        {
            IList<ParseError> errors;
            Collector collector = new Collector(), sale = new Collector();
            Parse(out errors).Accept(collector);
            collector.Bodies["POS_InsertPosDetail_new"].Accept(sale);

            // Single requires exactly one insert into RX_InventoryMgmt inside
            // POS_InsertPosDetail_new.
            InsertSpecification stock = sale.Inserts.Select(i => i.InsertSpecification)
                .Single(s => ((NamedTableReference)s.Target).SchemaObject.BaseIdentifier.Value == "RX_InventoryMgmt");
            List<string> columns = stock.Columns.Select(c => c.MultiPartIdentifier.Identifiers.Last().Value).ToList();
            List<ScalarExpression> values = ((ValuesInsertSource)stock.InsertSource).RowValues[0].ColumnValues.ToList();

            // The exchange limit on the sales screen reads sold rows with BillNo '0'; the bill's
            // returns, sales history and the drug's history read the bill from RefRecordid and SoldBillNo.
            Assert.Equal("0", ((StringLiteral)values[columns.IndexOf("BillNo")]).Value);
            Assert.Equal("@BillNo", ((VariableReference)values[columns.IndexOf("RefRecordid")]).Name);
            Assert.Equal("@BillNo", ((VariableReference)values[columns.IndexOf("SoldBillNo")]).Name);
        }

        [Fact]
        public void A_charge_account_sale_is_the_customers_due_and_a_payment_lowers_it()
        {
            IList<ParseError> errors;
            Collector collector = new Collector();
            Parse(out errors).Accept(collector);
            List<string> table = collector.Tables["Customer_ChargeAcc"].Definition.ColumnDefinitions.Select(c => c.ColumnIdentifier.Value).ToList();

            // SalesPayment sends ChargeAcc "1" for a bill left on account; each line then goes to
            // Customer_ChargeAcc as its amount owed by the customer.
            IfStatement charge = ((BeginEndBlockStatement)collector.Bodies["POS_InsertPosDetail_new"].StatementList.Statements[0])
                .StatementList.Statements.OfType<IfStatement>().Single();
            Assert.Contains("1", ((InPredicate)charge.Predicate).Values.Cast<StringLiteral>().Select(l => l.Value));
            InsertSpecification sale = ((InsertStatement)charge.ThenStatement).InsertSpecification;
            List<string> columns = sale.Columns.Select(c => c.MultiPartIdentifier.Identifiers.Last().Value).ToList();
            List<ScalarExpression> values = ((ValuesInsertSource)sale.InsertSource).RowValues[0].ColumnValues.ToList();
            Assert.Equal("Customer_ChargeAcc", ((NamedTableReference)sale.Target).SchemaObject.BaseIdentifier.Value);
            // The then-branch must insert into Customer_ChargeAcc, with BillAmt taken from
            // @NetAmount and PatientID from @PatientID.
            Assert.Equal("@NetAmount", ((VariableReference)values[columns.IndexOf("BillAmt")]).Name);
            Assert.Equal("@PatientID", ((VariableReference)values[columns.IndexOf("PatientID")]).Name);

            // CustomerChargeAccPayment writes the payment's PayAmt into the same table.
            string payment = Regex.Match(File.ReadAllText(Path.Combine(Root(), "TORLETOR", "src", "CustomerChargeAccPayment.xaml.cs")),
                @"insert into Customer_ChargeAcc\(([^)]*)\)").Groups[1].Value;
            Assert.Contains("PayAmt", payment);
            // Each column written by the sale and by the payment screen must be a column of
            // Customer_ChargeAcc.
            Assert.Empty(columns.Concat(payment.Split(',').Select(c => c.Trim())).Except(table, System.StringComparer.OrdinalIgnoreCase));

            // Customer Accounts lists TotalDue: the customer's bill amounts less the payments.
            SelectStatement list = ((BeginEndBlockStatement)collector.Bodies["RXP_CustomerAccountReceivable"].StatementList.Statements[0])
                .StatementList.Statements.OfType<SelectStatement>().Single();
            // Follows the SELECT's first FROM item, a join, to its left side, which is a derived
            // query that must read Customer_ChargeAcc.
            QuerySpecification dues = (QuerySpecification)((QueryDerivedTable)((QualifiedJoin)((QuerySpecification)list.QueryExpression)
                .FromClause.TableReferences[0]).FirstTableReference).QueryExpression;
            Assert.Equal("Customer_ChargeAcc", ((NamedTableReference)dues.FromClause.TableReferences[0]).SchemaObject.BaseIdentifier.Value);
            BinaryExpression due = (BinaryExpression)dues.SelectElements.OfType<SelectScalarExpression>().Single(e => e.ColumnName?.Value == "TotalDue").Expression;
            // Rebuilds a fragment's source text by joining its tokens. A fragment that spans
            // tokens 10 to 12 gives the text of tokens 10, 11 and 12 run together.
            System.Func<TSqlFragment, string> text = f => string.Concat(Enumerable.Range(f.FirstTokenIndex, f.LastTokenIndex - f.FirstTokenIndex + 1).Select(i => f.ScriptTokenStream[i].Text));
            // TotalDue must be a subtraction at the top level, whose left side mentions BillAmt
            // and whose right side mentions PayAmt.
            Assert.Equal(BinaryExpressionType.Subtract, due.BinaryExpressionType);
            Assert.Contains("BillAmt", text(due.FirstExpression));
            Assert.Contains("PayAmt", text(due.SecondExpression));
        }
    }
}
