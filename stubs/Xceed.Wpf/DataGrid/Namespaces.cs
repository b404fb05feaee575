// Stand-in for Xceed DataGrid for WPF: namespaces that the program only names in using lines.
namespace Xceed.Wpf.DataGrid.Export
{
    internal static class Placeholder
    {
    }
}

namespace Xceed.Wpf.DataGrid.Views
{
    internal static class Placeholder
    {
    }
}

namespace Xceed.Wpf.DataGrid.Print
{
    internal static class Placeholder
    {
    }
}

namespace Xceed.Wpf.DataGrid.ValidationRules
{
    internal static class Placeholder
    {
    }
}

namespace Xceed.Wpf.DataGrid.Converters
{
    internal static class Placeholder
    {
    }
}

namespace Xceed.Wpf.DataGrid.Settings
{
    internal static class Placeholder
    {
    }
}

namespace Xceed.Wpf.DataGrid.FilterCriteria
{
    internal static class Placeholder
    {
    }
}
