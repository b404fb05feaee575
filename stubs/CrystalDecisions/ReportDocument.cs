// Stand-in for Crystal Reports' report engine (CrystalDecisions.CrystalReports.Engine). It is not
// a renderer: a report keeps the file name, data source, parameter values and print options it is
// given, and printing or exporting it draws nothing.
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument
    {
        private readonly PrintOptions printOptions = new PrintOptions();
        private readonly Dictionary<string, object> parameterValues = new Dictionary<string, object>();
        private string fileName;
        private object dataSource;

        public string FileName
        {
            get { return fileName; }
        }

        public PrintOptions PrintOptions
        {
            get { return printOptions; }
        }

        public void Load(string filename)
        {
            fileName = filename;
        }

        public void SetDataSource(DataTable dataTable)
        {
            dataSource = dataTable;
        }

        public void SetDataSource(DataSet dataSet)
        {
            dataSource = dataSet;
        }

        public void SetParameterValue(string name, object val)
        {
            parameterValues[name] = val;
        }

        /// <summary>
        /// Prints nothing: there is no renderer.
        /// </summary>
        public void PrintToPrinter(int nCopies, bool collated, int startPageN, int endPageN)
        {
        }

        /// <summary>
        /// Writes nothing: there is no renderer.
        /// </summary>
        public void ExportToDisk(ExportFormatType formatType, string fileName)
        {
        }
    }

    /// <summary>
    /// The base of the program's typed reports.
    /// </summary>
    public class ReportClass : ReportDocument
    {
    }

    public class PrintOptions
    {
        public string PrinterName { get; set; }

        public PaperSource CustomPaperSource { get; set; }
    }
}
