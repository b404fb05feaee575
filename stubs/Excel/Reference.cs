// Stand-in for Office's Excel interop types (the first commit's part: Range, Font, Interior, Sheets).
namespace Microsoft.Office.Interop.Excel {
    using System;
    using System.Runtime.InteropServices;
    using System.Collections;
    
    
    /// <summary>
    ///The wrapper class for the COM DispInterface Application.Range
    ///Application.Range
    ///</summary>
    [Guid("00020846-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport()]
    public interface Range : IEnumerable {
        
        /// <summary>
        /// This stub declares only Columns, ColumnWidth, Font, the default indexer, Interior,
        /// AutoFit and BorderAround, while Excel's Range interface also has many other members such
        /// as Cells, Rows and Value, so code compiled against this stub can use only the members
        /// listed here.
        /// </summary>
        [DispId(241)]
        Range Columns {
            [DispId(241)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(242)]
        object ColumnWidth {
            [DispId(242)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [DispId(242)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }
        
        [DispId(146)]
        Font Font {
            [DispId(146)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [System.Runtime.CompilerServices.IndexerName("_Default")]
        [DispId(0)]
        object this[[In(), Optional(), MarshalAs(UnmanagedType.Struct)] object RowIndex, [In(), Optional(), MarshalAs(UnmanagedType.Struct)] object ColumnIndex] {
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [DispId(0)]
            [param: In()]
            [param: Optional()]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }
        
        [DispId(129)]
        Interior Interior {
            [DispId(129)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(237)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object AutoFit();
        
        [DispId(1067)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object BorderAround([In(), Optional(), MarshalAs(UnmanagedType.Struct)] object LineStyle, [In(), Optional(), DefaultParameterValue(XlBorderWeight.xlThin)] XlBorderWeight Weight, [In(), Optional(), DefaultParameterValue(XlColorIndex.xlColorIndexAutomatic)] XlColorIndex ColorIndex, [In(), Optional(), MarshalAs(UnmanagedType.Struct)] object Color);
    }
    
    /// <summary>
    ///The wrapper class for the COM DispInterface Application.Font
    ///Application.Font
    ///</summary>
    [Guid("0002084D-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport()]
    public interface Font {
        
        [DispId(96)]
        object Bold {
            [DispId(96)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [DispId(96)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }
        
        [DispId(99)]
        object Color {
            [DispId(99)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [DispId(99)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }
    }
    
    /// <summary>
    ///The wrapper class for the COM DispInterface Application.Interior
    ///Application.Interior
    ///</summary>
    [Guid("00020870-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport()]
    public interface Interior {
        
        [DispId(99)]
        object Color {
            [DispId(99)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [DispId(99)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }
    }
    
    /// <summary>
    ///The object for the COM library Application.Sheets class.
    ///Application.Sheets
    ///</summary>
    [Guid("000208D7-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport()]
    public interface Sheets : IEnumerable {
        
        /// <summary>
        /// This stub gives Sheets only the default indexer, get_Item and enumeration, while Excel's
        /// Sheets collection also has members such as Count and Add.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("_Default")]
        [DispId(0)]
        object this[[In(), MarshalAs(UnmanagedType.Struct)] object Index] {
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
        object get_Item(object Index);
        
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }
}
