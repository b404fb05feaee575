/*
 * Tests the static helpers of the general utility class with fixed inputs: the numeric checks, the
 * two-digit expiry month, adding a Select column to a table, the encode and decode pair, and
 * unique id generation. No database or file is touched.
 */
using System.Data;
using System.Linq;
using Xunit;

namespace GARLADOR.Tests
{
    public class ClsGeneralTests
    {
        [Theory]
        [InlineData("12.5", true, true)]
        [InlineData("0", true, false)]
        [InlineData("0.00", true, false)]
        [InlineData("", false, false)]
        [InlineData("1O", false, false)]
        public void Numeric_rules_tell_numbers_and_non_zero_numbers(string value, bool numeric, bool nonZero)
        {
            // "0.00" is numeric but zero, the empty string is neither, and "1O" ends in a letter
            // O, so it is rejected.
            Assert.Equal(numeric, value.IsNumeric());
            Assert.Equal(nonZero, ClsGeneral.IsNonZeroNumeric(value));
        }

        [Theory]
        [InlineData("5", "05")]
        [InlineData("12", "12")]
        [InlineData("13", "")]
        [InlineData("0", "")]
        [InlineData("ab", "")]
        public void Expiry_month_comes_back_as_two_digits_or_empty(string typed, string expected)
        {
            // Months 1 to 12 come back padded to two digits, so "5" gives "05". Out-of-range
            // values such as "13" or "0", and non-digits, give the empty string.
            Assert.Equal(expected, ClsGeneral.validateExPMonth(typed));
        }

        [Fact]
        public void ModifyTable_puts_a_select_box_in_front_of_each_row_of_the_table_given()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("SNo", typeof(string));
            dt.Columns.Add("Qty", typeof(decimal));
            dt.Rows.Add("", 2.5m);

            DataTable shown = ClsGeneral.modifyTable(dt, true);
            DataRow added = dt.NewRow();
            // This row is added after the call and must still read true, so the Select column has
            // to carry a default of true, not just values set on the rows that existed.
            dt.Rows.Add(added);

            Assert.Same(dt, shown);
            Assert.Equal("Select", dt.Columns[0].ColumnName);
            Assert.Equal(true, dt.Rows[0]["Select"]);
            Assert.Equal(true, added["Select"]);
            Assert.Equal(2.5m, dt.Rows[0]["Qty"]);

            // Screens bind the same table through modifyTable again (SalesTransaction's dtSales).
            Assert.Same(dt, ClsGeneral.modifyTable(dt, false));
            // The second call, given false, must not overwrite the true already in the existing
            // row.
            Assert.Equal(true, dt.Rows[0]["Select"]);
        }

        [Fact]
        public void Encoded_secret_decodes_to_the_same_text()
        {
            string connection = "Data Source=localhost;Initial Catalog=GARLADOR;Integrated Security=True";
            string encoded = ClsGeneral.EncodePassword(connection);

            Assert.NotEqual(connection, encoded);
            Assert.Equal(connection, ClsGeneral.DecodePassword(encoded));
        }

        [Fact]
        public void Unique_ids_are_long_enough_for_bill_numbers_and_differ()
        {
            // Screens take the first 5 digits as a bill number: "PA_" + id.Substring(0, 5).
            string first = ClsGeneral.GenerateUniqueIntegerID().ToString();
            string second = ClsGeneral.GenerateUniqueIntegerID().ToString();

            // Two calls made one right after the other must still give different ids.
            Assert.Equal(18, first.Length);
            Assert.NotEqual(first, second);
            Assert.True(ClsGeneral.GenerateUniqueStringId().Length >= 6);
        }
    }
}
