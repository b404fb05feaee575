// Stand-in for Office's Excel interop types that the first commit's Reference.cs does not hold:
// only the members the program calls. There is no Excel behind them: starting the application
// fails as it does where Excel is not installed.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        /// <summary>
        /// Throws the COM error "class not registered", as on a machine without Excel.
        /// </summary>
        public Application()
        {
            throw new COMException("Excel is not installed on this machine.", unchecked((int)0x80040154));
        }

        public Workbooks Workbooks { get; }

        public void Quit()
        {
        }
    }

    public interface Workbooks
    {
        Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
            object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter,
            object Editable, object Notify, object Converter, object AddToMru, object Local, object CorruptLoad);

        Workbook Add(object Template);
    }

    public interface _Workbook
    {
        Sheets Sheets { get; }

        Sheets Worksheets { get; }

        void Save();

        void Close([Optional] object SaveChanges, [Optional] object Filename, [Optional] object RouteWorkbook);
    }

    public interface Workbook : _Workbook
    {
    }

    public interface _Worksheet
    {
        Range Cells { get; }

        Range get_Range(object Cell1, object Cell2);

        void Select();
    }

    public interface Worksheet : _Worksheet
    {
    }

    public enum XlPlatform
    {
        xlWindows = 2
    }

    public enum XlWBATemplate
    {
        xlWBATWorksheet = -4167
    }

    public enum XlLineStyle
    {
        xlContinuous = 1
    }

    public enum XlBorderWeight
    {
        xlThin = 2
    }

    public enum XlColorIndex
    {
        xlColorIndexAutomatic = -4105
    }
}
