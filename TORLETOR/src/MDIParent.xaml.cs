/*
 * Runs the program's main window, where menu and button handlers each construct a new screen
 * control and place it in the grid2 work area. Most handlers go through CheckMdiChildren, which
 * records the screen with the shared openform field addform and then adds it to the grid. A few
 * handlers add straight to grid2, and one shows a popup instead. Window_Loaded uses IsAdmin, which
 * the caller sets beforehand, to pick the first screen. The Open Windows button lists what addform
 * has recorded. Exit and Window_Closed end the program unless the SwitchingUser flag was set by
 * Switch User.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GARLADOR;
using GlobalData;
using TORLETOR.Administration;
using TORLETOR.Patients;

namespace TORLETOR
{
    /// <summary>
    ///     Interaction logic for MDIParent.xaml
    /// </summary>
    public partial class MDIParent : Window
    {
        public MDIParent()
        {
            // InitializeComponent loads the XAML and assigns the named elements, so MainMdiGrid is
            // null until it has run; reading it any earlier would store null in _mainParent.
            InitializeComponent();
            _mainParent = MainMdiGrid;
        }

        /// <summary>
        /// Public so the caller can set it before the window loads; Window_Loaded reads it once,
        /// and only the value 1 selects the Administration screen, while any other value opens
        /// sales.
        /// </summary>
        public int IsAdmin = 0;

        /// <summary>
        /// Static, so it refers to the grid of whichever MDIParent was constructed last.
        /// </summary>
        public static Grid _mainParent;
        private Control[] ctrls;


        public string NewsId = "0";

        private void Show_Sale(object sender, RoutedEventArgs e)
        {
            SalesTransaction frm = new SalesTransaction();
            // Added straight to grid2 rather than through CheckMdiChildren, so addcontrol is never
            // called for it and it does not appear in the Open Windows list; each click adds
            // another SalesTransaction.
            grid2.Children.Add(frm);
        }

        private void Show_Patient(object sender, RoutedEventArgs e)
        {
            Patient frm = new Patient();
            addform.addcontrol(grid2, frm);
            CheckMdiChildren(frm);
        }

        private void Add_Item(object sender, RoutedEventArgs e)
        {
            // tlstripMenuDrug_Click opens the same Drug screen by the same path.
            Drug.Drug frm = new Drug.Drug();
            CheckMdiChildren(frm);
        }

        private void Pur_tran(object sender, RoutedEventArgs e)
        {
            PurchaseTransaction frm = new PurchaseTransaction();
            CheckMdiChildren(frm);
        }

        private void Pur_challan(object sender, RoutedEventArgs e)
        {
            Purchase_Challan frm = new Purchase_Challan();
            CheckMdiChildren(frm);
        }

        private void tlstripMenuPatient_Click(object sender, RoutedEventArgs e)
        {
            Patient frm = new Patient();
            CheckMdiChildren(frm);
        }

        //purchase via challan

        private void purchaseViaChallanToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Purchase_Challan frm = new Purchase_Challan();
            CheckMdiChildren(frm);
        }


        //purchase via sales challan

        private void purchaseViaSaleChallanToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            SaleChalan frm = new SaleChalan();
            // Shown through ClsGeneral.BackGroundPopup rather than placed in grid2, so this screen
            // is neither part of the work area nor recorded by addform.
            ClsGeneral.BackGroundPopup(frm);
        }

        //purchase return

        private void purchaseReturnToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            InventoryReturn frm = new InventoryReturn();
            CheckMdiChildren(frm);
        }


        //modify purchase

        private void modifyPurchaseTransactToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            EditPurchaseTransaction frm = new EditPurchaseTransaction();
            CheckMdiChildren(frm);
        }



        private void toolStripMenuItem97_Click(object sender, RoutedEventArgs e)
        {
            Audit_Inventory frm = new Audit_Inventory();

            CheckMdiChildren(frm);
        }




        //end of the day process

        private void endOfTheDayProcessToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            EndOfDayProcess frm = new EndOfDayProcess();
            CheckMdiChildren(frm);
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            Doctor frm = new Doctor();
            CheckMdiChildren(frm);
        }

        private void retailRxToolStripMenuItem1_Click(object sender, RoutedEventArgs e)
        {
            Customer_Profile frm = new Customer_Profile();
            CheckMdiChildren(frm);
        }

        private void expiredBreakageItemReturnToolStripMenuItem1_Click(object sender, RoutedEventArgs e)
        {
            ExpiredItemReturn frm = new ExpiredItemReturn();
            CheckMdiChildren(frm);
        }


        private void tlstripMenuDrug_Click(object sender, RoutedEventArgs e)
        {
            Drug.Drug frm = new Drug.Drug();
            CheckMdiChildren(frm);

        }

        private void salesTransactionToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            SalesTransaction frm = new SalesTransaction();
            CheckMdiChildren(frm);
        }

        private void purchaseTransactionToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            PurchaseTransaction frm = new PurchaseTransaction();
            CheckMdiChildren(frm);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }


        private void toolStripMenuItem1_Click(object sender, RoutedEventArgs e)
        {
            Pending_Inventory frm = new Pending_Inventory();

            CheckMdiChildren(frm);
        }


        private void autoAuditReportToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Auto_Audit_Report frm = new Auto_Audit_Report();
            CheckMdiChildren(frm);
        }

        private void InvoiceImport_Click(object sender, RoutedEventArgs e)
        {
            Invoice_Import frm = new Invoice_Import();
            CheckMdiChildren(frm);
        }


        //create po

        private void tsMenu_Craete_po_Click(object sender, RoutedEventArgs e)
        {
            Create_Po frm = new Create_Po();
            CheckMdiChildren(frm);
        }


        private void tlstripMenuSupplierAccountManagement_Click(object sender, RoutedEventArgs e)
        {
            VendorFile.SupplierAccountManagement frm = new VendorFile.SupplierAccountManagement();
            CheckMdiChildren(frm);



        }

        private void tlstripMenuSupplierPaymentHistoy_Click(object sender, RoutedEventArgs e)
        {
            Supplier_Payment_History frm = new Supplier_Payment_History();
            CheckMdiChildren(frm);

        }
        //vendor payment report
        private void tlstripMenuSupplierPaymentReport_Click(object sender, RoutedEventArgs e)
        {
            Supplier_Payment_Report frm = new Supplier_Payment_Report();
            CheckMdiChildren(frm);
        }

        private void vendorCompanyListToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Supplier_Company_List frm = new Supplier_Company_List();
            CheckMdiChildren(frm);
        }


        private void toolStripMenuItem34_Click(object sender, RoutedEventArgs e)
        {
            VenderFile frm = new VenderFile();
            CheckMdiChildren(frm);
        }



        //
        // supplier preference order
        // //

        private void supplierPreferenceOrderToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Supplier_Preference_Order frm = new Supplier_Preference_Order();
            CheckMdiChildren(frm);
        }

        //
        //on hold bill
        //

        private void onHoldBillToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            POS.On_Hold_Bill frm = new POS.On_Hold_Bill();
            CheckMdiChildren(frm);
        }



        //
        //reprint
        //


        private void receiptsReprintToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Reciept_Reprint frm = new Reciept_Reprint();
            CheckMdiChildren(frm);
        }



        //
        //Bank Reconcile
        //

        private void BankReconcilationToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Bank_Reconcile frm = new Bank_Reconcile();
            CheckMdiChildren(frm);
        }



        //
        //Return Bill
        //

        private void tlstripMenureturn_Click(object sender, RoutedEventArgs e)
        {
            Return_Bill frm = new Return_Bill();
            CheckMdiChildren(frm);
        }

        private void itemHistoryToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Item_History frm = new Item_History();
            CheckMdiChildren(frm);
        }



        //
        //Sale History
        //

        private void salesHistoryToolStripMenuItem1_Click(object sender, RoutedEventArgs e)
        {
            Sale_History_Report frm = new Sale_History_Report();
            CheckMdiChildren(frm);
        }


        private void exchangeBillReportToolStripMenuItem1_Click(object sender, RoutedEventArgs e)
        {
            Exchange_Bill_Report frm = new Exchange_Bill_Report();
            CheckMdiChildren(frm);
        }


        //
        //Bill Payment Report
        //

        private void billPaymentReportToolStripMenuItem1_Click(object sender, RoutedEventArgs e)
        {
            Recieve_Payment_Report frm = new Recieve_Payment_Report();
            CheckMdiChildren(frm);
        }


        //
        // Return Bill Report
        //

        private void returnedBillReportToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Return_Bill_Report frm = new Return_Bill_Report();
            CheckMdiChildren(frm);
        }


        //
        //concise sales report
        //

        private void salesReportToolStripMenuItem1_Click(object sender, RoutedEventArgs e)
        {
            Sale_Tax_Report frm = new Sale_Tax_Report();
            CheckMdiChildren(frm);
        }

        //
        //purchase History
        //

        private void purchaseHistoryToolStripMenuItem1_Click(object sender, RoutedEventArgs e)
        {
            Purchase_History frm = new Purchase_History();
            CheckMdiChildren(frm);
        }


        //
        //Inventory Report
        //

        private void inventoryReportToolStripMenuItem2_Click(object sender, RoutedEventArgs e)
        {
            Inventory_Report frm = new Inventory_Report();
            CheckMdiChildren(frm);
        }


        //
            // Ordered Inventory
        //

        private void orderedInventoryReportToolStripMenuItem1_Click(object sender, RoutedEventArgs e)
        {
            Order_Inventory_Report frm = new Order_Inventory_Report();
            CheckMdiChildren(frm);
        }

        //
        //Audit Inventory Report
        //

        private void auditInventoryReportToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Audit_Inventory_Report frm = new Audit_Inventory_Report();
            CheckMdiChildren(frm);
        }


        //
        //User Action History
        //

        private void userActionHistoryToolStripMenuItem1_Click(object sender, RoutedEventArgs e)
        {
            User_Action_History frm = new User_Action_History();
            CheckMdiChildren(frm);
        }



        //
        // Profit Report
        //

        private void profitReportToolStripMenuItem2_Click(object sender, RoutedEventArgs e)
        {
            ProfitReport frm = new ProfitReport();
            CheckMdiChildren(frm);
        }

        //
        //Average Discount Report
        //

        private void avgDiscountToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Avg_Discount frm = new Avg_Discount();
            CheckMdiChildren(frm);
        }


        //
        //Item Location Report
        //

        private void ItemLocationReportToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            ItemLocationUpdate frm = new ItemLocationUpdate();
            CheckMdiChildren(frm);
        }

        //
        //Customer Usage Report
        //

        private void customerUsageReportToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Customer_Data frm = new Customer_Data();
            CheckMdiChildren(frm);
        }

        //
        //Fast Moving Items
        //

        private void fastMovingItemsToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Fast_Moving_Item frm = new Fast_Moving_Item();
            CheckMdiChildren(frm);
        }




        //
        //Store Summary
        //

        private void StoreSummaryToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Store_Summary frm = new Store_Summary();
            CheckMdiChildren(frm);
        }




        //
        //Rx Reminder Report
        //

        private void rxReminderToolStripMenuItem1_Click(object sender, RoutedEventArgs e)
        {
            RxReminderReport frm = new RxReminderReport();
            CheckMdiChildren(frm);
        }

        private void modifySalesTransactionToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            EditSaleTransaction frm = new EditSaleTransaction();
            CheckMdiChildren(frm);
        }

        private void tlstripMenuAdminstration_Click(object sender, RoutedEventArgs e)
        {
           
            // The Administration screen is constructed before the password check, but it reaches
            // the work area only when the check passes; otherwise the instance is dropped.
            AdminSetup frm = new AdminSetup();
            AdminCredential frmPop = new AdminCredential();
            frmPop.txtPassword.Focus();
            // Selecting the password text means that typing replaces whatever the box already
            // holds.
            frmPop.txtPassword.SelectAll();
            ClsGeneral.BackGroundPopup(frmPop);
            // resp is read as soon as BackGroundPopup returns; when it is false nothing is added
            // and the work area stays as it was.
            if (frmPop.resp)
            {
                CheckMdiChildren(frm);
            }

           
        }

        /// <summary>
        /// Places a screen in grid2, or brings one already there to the front. Contains compares
        /// this exact instance, so for the freshly constructed controls the handlers pass it is
        /// false, and the else branch records the control with addform and adds it. When the
        /// instance is already a child, each child of the same type is removed and added back,
        /// which moves it to the end of Children; in a Grid, later children with equal ZIndex draw
        /// over earlier ones, so that raises it.
        /// </summary>
        private void CheckMdiChildren(UserControl controls)
        {
            if (grid2.Children.Contains(controls))
            {
                foreach (UserControl of in grid2.Children)
                {
                    if (of.GetType() == controls.GetType())
                    {
                        grid2.Children.Remove(of);
                        grid2.Children.Add(of);
                    }
                }
            }
            else
            {
                addform.addcontrol(grid2, controls);

                grid2.Children.Add(controls);
            }
        }

        private void exitToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Ends the program at once, whatever windows remain open, including the hidden login.
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Set by Switch User, whose closing of this window must not end the program.
        /// </summary>
        private bool SwitchingUser = false;

        /// <summary>
        /// Closing the main window (its title-bar X too) ends the program, as Exit does, since the
        /// login window is only hidden.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            // Closed fires however the window is closed, including the Close call from Switch
            // User, which is why the flag is checked here.
            if (!SwitchingUser)
                Application.Current.Shutdown();
        }

        /// <summary>
        /// Returns to the login for another user: the session's hidden login window is closed, a
        /// new one is shown and this window closes.
        /// </summary>
        private void switchUserToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Every open Login window is closed, including the hidden one from the current
            // sign-in, before a fresh Login is shown.
            foreach (Window window in Application.Current.Windows.OfType<Login>().ToList())
                window.Close();
            // Must be set before Close, because Close raises Closed and Window_Closed would
            // otherwise shut the whole program down.
            SwitchingUser = true;
            new Login().Show();
            Close();
        }

        /// <summary>
        /// Backs the database up into the store setting's backup folder.
        /// </summary>
        private void dailyBackupToolStripMenuItem1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The wait cursor is set before the backup and set back to Arrow on both the
                // success path and the catch path, so a failed backup does not leave it showing.
                Cursor = Cursors.Wait;
                // The string BackupDatabase returns is shown to the user after "Backup saved to".
                string file = ClsGeneral.BackupDatabase(GlobalVariables.DataBaseBackupPath);
                Cursor = Cursors.Arrow;
                GARLADOR.Validation.v.MsgBox("Backup saved to " + file);
            }
            catch (Exception ex)
            {
                Cursor = Cursors.Arrow;
                GARLADOR.Validation.v.MsgBox(ex.Message);
                // The failure is logged under this class and method name, with the message and
                // stack trace.
                GARLADOR.BLL.Errorlog.WriteError("MDIParent", "dailyBackupToolStripMenuItem1_Click", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Places frm in grid2 or moves it to the front. Remove does nothing when frm is not a
        /// child, and Add then puts it last in Children, drawn above earlier children. Unlike
        /// CheckMdiChildren, it does not record the screen with addform.
        /// </summary>
        public void LoadForm(UserControl frm)
        {
            // The shared GlobalVariables flag is cleared each time a screen is loaded here.
            GlobalVariables.ControlRemoved = false;

            // A null Tag becomes false; an existing Tag is kept as it is, so a Tag of true stays
            // true.
            frm.Tag = (frm.Tag == null) ? false : frm.Tag;

            // Any exception from Remove or Add is swallowed, and finally restores the arrow cursor
            // either way.
            try
            {
                Cursor = Cursors.Wait;
                grid2.Children.Remove(frm);
                grid2.Children.Add(frm);
            }
            catch
            {
            }
            finally
            {
                Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// One openform per window. CheckMdiChildren and Show_Patient record screens through
        /// addcontrol, and OpenWindows_Click reads them back through getcontrols.
        /// </summary>
        private openform addform = new openform();

        /// <summary>
        /// Reads the screens registered with addform and builds one MenuItem per row, using the
        /// row's "name" column as its header (the class name where the screen has no name). The
        /// items drop down under the Open Windows button.
        /// </summary>
        private void OpenWindows_Click(object sender, RoutedEventArgs e)
        {
            DataTable dt = new DataTable();
            dt = addform.getcontrols();
            // A new menu is built on every click, so it reflects the screens recorded at that
            // moment.
            ContextMenu menu = new ContextMenu();
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    MenuItem tsmi = new MenuItem();
                    // A non-empty name wins; for example, a row with name "" and controlname
                    // "Patient" gets the header Patient.
                    tsmi.Header = dt.Rows[i]["name"].ToString() != "" ? dt.Rows[i]["name"].ToString() : dt.Rows[i]["controlname"].ToString();
                    menu.Items.Add(tsmi);
                }
            }
            // PlacementTarget anchors the menu to the clicked button. IsOpen opens it even when no
            // rows were read, which gives an empty menu.
            menu.PlacementTarget = sender as UIElement;
            menu.IsOpen = true;
        }

        #region InterStore

        private void interStoreTransferInQToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            TORLETOR.InterStore.InterTransferInQueue frm = new TORLETOR.InterStore.InterTransferInQueue();
            CheckMdiChildren(frm);
        }

        private void interStoreTransferOutToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            TORLETOR.InterStore.InterTransferOut frm = new TORLETOR.InterStore.InterTransferOut();
            CheckMdiChildren(frm);
        }

        private void interStoreTransferOutReportToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            TORLETOR.InterStore.InterStoreTransferOutReport frm = new TORLETOR.InterStore.InterStoreTransferOutReport();
            CheckMdiChildren(frm);
        }

        private void interStoreQOHLookUpToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            TORLETOR.InterStore.InterStoreQOHLookUp frm = new TORLETOR.InterStore.InterStoreQOHLookUp();
            CheckMdiChildren(frm);
        }

        private void interStoreCustomerSearchToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            TORLETOR.InterStore.InterStoreCustomerSearch frm = new TORLETOR.InterStore.InterStoreCustomerSearch();
            CheckMdiChildren(frm);
        }
        private void nonMovingItemReportToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            TORLETOR.InterStore.InterStoreDrugHistory frm = new TORLETOR.InterStore.InterStoreDrugHistory();
            CheckMdiChildren(frm);
        }
        #endregion

        /// <summary>
        /// A sales screen is placed in the work area as soon as the window loads, so it is the
        /// first screen shown. The admin's window (IsAdmin 1, whose sign-in loads none of the
        /// settings the sales screen reads) opens Administration instead.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Returning here stops the sales screen from being constructed at all for the admin
            // window.
            if (IsAdmin == 1)
            {
                CheckMdiChildren(new AdminSetup());
                return;
            }
            SalesTransaction frm = new SalesTransaction();
            CheckMdiChildren(frm);
        }

        private void tooltripDoctor_Click(object sender, RoutedEventArgs e)
        {
            Doctor frm = new Doctor();
            // MenuItem_Click opens Doctor through CheckMdiChildren; this path adds straight to
            // grid2, so the screen is not recorded with addform and each click adds another
            // instance.
            grid2.Children.Add(frm);
        }

        private void manufactureToolStripMenuItem1_Click(object sender, RoutedEventArgs e)
        {
            Manufac frm = new Manufac();
            // Added directly like the Doctor screen above, without addform recording it.
            grid2.Children.Add(frm);
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            HomePage frm = new HomePage();
            // The home button and the home menu item both add a new HomePage directly to grid2
            // each time, outside addform's list.
            grid2.Children.Add(frm);
        }

        private void homeToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            HomePage frm = new HomePage();
            grid2.Children.Add(frm);
            
        }

        private void PayLeterToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            TORLETOR.Patients.CustomerAccMgmt frm = new Patients.CustomerAccMgmt();
            // CustomerAccMgmt is added directly, like the home page, so it does not appear under
            // Open Windows.
            grid2.Children.Add(frm);
        }
    }
}
