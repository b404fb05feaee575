using System.Collections.Generic;
using System.IO;
using System.Linq;
using GARLADOR.Utils;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Xunit;

namespace GARLADOR.Tests
{
    public class DatabaseScriptTests
    {
        private static TSqlFragment Parse(out IList<ParseError> errors)
        {
            // CodeBase is where the test assembly was built, also when the runner shadow-copies it.
            string dir = Path.GetDirectoryName(new System.Uri(typeof(DatabaseScriptTests).Assembly.CodeBase).LocalPath);
            while (!File.Exists(Path.Combine(dir, "database", "GARLADOR.sql")))
                dir = Path.GetDirectoryName(dir);
            using (StreamReader reader = new StreamReader(Path.Combine(dir, "database", "GARLADOR.sql")))
                return new TSql160Parser(true).Parse(reader, out errors);
        }

        private class Collector : TSqlFragmentVisitor
        {
            public readonly List<string> Procedures = new List<string>();
            public readonly List<InsertStatement> Inserts = new List<InsertStatement>();
            public override void Visit(CreateProcedureStatement node) { Procedures.Add(node.ProcedureReference.Name.BaseIdentifier.Value); }
            public override void Visit(InsertStatement node) { Inserts.Add(node); }
        }

        [Fact]
        public void Script_parses_without_errors()
        {
            IList<ParseError> errors;
            Parse(out errors);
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
            Assert.Empty(called.Except(collector.Procedures, System.StringComparer.OrdinalIgnoreCase));
        }

        [Fact]
        public void First_user_logs_in_with_the_password_as_the_program_sends_it()
        {
            IList<ParseError> errors;
            Collector collector = new Collector();
            Parse(out errors).Accept(collector);

            InsertSpecification admin = collector.Inserts.Select(i => i.InsertSpecification)
                .First(s => ((NamedTableReference)s.Target).SchemaObject.BaseIdentifier.Value == "RX_User"
                    && s.InsertSource is ValuesInsertSource);
            List<string> columns = admin.Columns.Select(c => c.MultiPartIdentifier.Identifiers.Last().Value).ToList();
            List<ScalarExpression> values = ((ValuesInsertSource)admin.InsertSource).RowValues[0].ColumnValues.ToList();

            Assert.Equal("1", ((Literal)values[columns.IndexOf("RecordID")]).Value);
            Assert.Equal(Encrypt.encryptPassword("admin"), ((Literal)values[columns.IndexOf("Pass")]).Value);
        }
    }
}
