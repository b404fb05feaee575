using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Xunit;

namespace GARLADOR.Tests
{
    public class FileScreensTests
    {
        private class Collector : TSqlFragmentVisitor
        {
            public readonly List<CreateTableStatement> Tables = new List<CreateTableStatement>();
            public readonly List<CreateProcedureStatement> Procedures = new List<CreateProcedureStatement>();
            public readonly List<InsertSpecification> Inserts = new List<InsertSpecification>();
            public override void Visit(CreateTableStatement node) { Tables.Add(node); }
            public override void Visit(CreateProcedureStatement node) { Procedures.Add(node); }
            public override void Visit(InsertSpecification node) { Inserts.Add(node); }
        }

        [Fact]
        public void A_new_drug_starts_its_salt_lists_at_0_so_the_drug_file_can_append_a_salt()
        {
            // The drug file's salt Add appends "+code" to ItemSaltCode and "+strength" to
            // ItemSaltStrength; appended to NULL the first salt would be lost.
            string dir = Path.GetDirectoryName(new System.Uri(typeof(FileScreensTests).Assembly.CodeBase).LocalPath);
            while (!File.Exists(Path.Combine(dir, "database", "GARLADOR.sql")))
                dir = Path.GetDirectoryName(dir);
            IList<ParseError> errors;
            Collector script = new Collector(), add = new Collector();
            using (StreamReader reader = new StreamReader(Path.Combine(dir, "database", "GARLADOR.sql")))
                new TSql160Parser(true).Parse(reader, out errors).Accept(script);
            script.Procedures.Single(p => p.ProcedureReference.Name.BaseIdentifier.Value == "RXP_Drug").Accept(add);

            CreateTableStatement drug = script.Tables.Single(t => t.SchemaObjectName.BaseIdentifier.Value == "RX_Drug");
            List<string> inserted = add.Inserts.Single().Columns.Select(c => c.MultiPartIdentifier.Identifiers.Last().Value).ToList();
            foreach (string column in new[] { "ItemSaltCode", "ItemSaltStrength" })
            {
                ColumnDefinition definition = drug.Definition.ColumnDefinitions.Single(c => c.ColumnIdentifier.Value == column);
                Assert.Equal("0", (definition.DefaultConstraint?.Expression as StringLiteral)?.Value);
                Assert.DoesNotContain(column, inserted);
            }
        }
    }
}
