// Stand-in for Crystal Reports' CrystalDecisions.Shared.ExportFormatType: only the formats the
// program names.
namespace CrystalDecisions.Shared
{
    public enum ExportFormatType
    {
        WordForWindows = 3,
        PortableDocFormat = 5,
        HTML40 = 7
    }
}
