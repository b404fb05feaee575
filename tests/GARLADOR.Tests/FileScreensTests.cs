using Xunit;

namespace GARLADOR.Tests
{
    public class FileScreensTests
    {
        [Fact]
        public void Saving_a_drug_leaves_the_quantity_it_was_added_with()
        {
            // The drug file calls UpdateDrugTable right after RXP_Drug wrote the row. The test DSN
            // has no server behind it, so any statement (such as recomputing QOH from an empty
            // inventory) would throw here.
            ClsGeneral.UpdateDrugTable("1");
        }
    }
}
