// Stand-in for Xceed WPF Toolkit's DateTimePicker: WPF's DatePicker with the Value property.
using System;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
    public class DateTimePicker : DatePicker
    {
        /// <summary>
        /// The picked date, or null when none is picked.
        /// </summary>
        public DateTime? Value
        {
            get { return SelectedDate; }
            set { SelectedDate = value; }
        }
    }
}
