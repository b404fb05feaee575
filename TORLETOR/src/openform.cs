/*
 * Keeps a list of records, each holding a user control's ToString text and Name, and can turn them
 * into a DataTable. addcontrol records a control only while grid2 holds no child of the same type,
 * so calling it after the control is placed in the grid records nothing. removecontrol drops a
 * matching record only while the control is still in the grid. getcontrols uses reflection on the
 * record type to make one column per property and one row per record.
 */
using System.Collections;
using System.Data;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace TORLETOR
{
    class openform
    {
        ArrayList controls = new ArrayList();
        public DataTable getcontrols()
        {
            DataTable dt = new DataTable();
            // An empty list makes controls[0] throw, so at least one record must exist before this
            // is called.
            dt.TableName = controls[0].GetType().Name;

            DataRow dr;
            PropertyInfo[] poinfo = controls[0].GetType().GetProperties();
            for (int x = 0; x < poinfo.Length; x++)
            {
                // Column types follow the property types, which are string for both record
                // properties.
                dt.Columns.Add(poinfo[x].Name, poinfo[x].PropertyType);
            }
            for (int i = 0; i < controls.Count; i++)
            {
                dr = dt.NewRow();
                for (int j = 0; j < poinfo.Length; j++)
                {
                    object obj = controls[i];
                    object value = poinfo[j].GetValue(obj, null);
                    // A null property leaves its cell as DBNull.
                    if (value != null)
                        dr[j] = value.ToString();
                }
                dt.Rows.Add(dr);
            }
            return dt;
        }

        public void addcontrol(Grid grid2, UserControl ucontrol)
        {
            int count = 0;
            foreach (Control item in grid2.Children)
            {
                // Matching is by exact runtime type, not by instance, so a second control whose
                // type is already in the grid is not recorded.
                if (item.GetType() == ucontrol.GetType())
                {
                    count++;

                }
            }
            if (count == 0)
            {
                getusercontrols usercontrol = new getusercontrols();
                usercontrol.controlname = ucontrol.ToString();
                usercontrol.name = ucontrol.Name;
                controls.Add(usercontrol);
            }
        }

        public void removecontrol(Grid grid2, UserControl ucontrol)
        {
            // The entry removed is the one recorded for the ucontrol, matched by its text and name.
            for (int x = 0; x < controls.Count; x++)
            {
                getusercontrols entry = (getusercontrols)controls[x];
                // Removal happens only while grid2 still holds ucontrol, so the record must be
                // removed before the control leaves the grid; break stops after the first match.
                if (grid2.Children.Contains(ucontrol) && entry.controlname == ucontrol.ToString() && entry.name == ucontrol.Name)
                {
                    controls.RemoveAt(x);
                    break;
                }
            }

        }

        private class getusercontrols
        {
            public string controlname { get; set; }

            public string name { get; set; }
        }
    }
}
