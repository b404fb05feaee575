-- GARLADOR database: tables, function, procedures and seed data.
-- Apply once with sqlcmd to an empty database.
SET ANSI_NULLS ON;
SET QUOTED_IDENTIFIER ON;
GO

CREATE TABLE dbo.[AutoAuditItem]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY
);
GO

CREATE TABLE dbo.[AutoAuditOtherSetting]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [CycleStartCount] varchar(50) NULL,
    [RepeatCycleInDays] varchar(50) NULL,
    [TotalItem] varchar(50) NULL
);
GO

CREATE TABLE dbo.[AutoAuditSetting]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [CreatedBy] varchar(200) NULL,
    [CreatedDate] datetime NULL,
    [ItemCategoryID] varchar(200) NULL,
    [UserID] varchar(200) NULL
);
GO

CREATE TABLE dbo.[AutoUpdateSetting]
(
    [WCFHost] varchar(200) NULL,
    [WCFPort] varchar(50) NULL
);
GO

CREATE TABLE dbo.[Customer_ChargeAcc]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [Batch] varchar(200) NULL,
    [BillAmt] varchar(50) NULL,
    [BillNo] varchar(200) NULL,
    [CreatedBy] varchar(200) NULL,
    [CreatedDate] datetime NULL,
    [IsPayment] varchar(50) NULL,
    [ItemNo] varchar(200) NULL,
    [ModifiedBy] varchar(200) NULL,
    [ModifiedDate] datetime NULL,
    [PatientID] varchar(200) NULL,
    [PayAmt] varchar(50) NULL,
    [PayMode] varchar(200) NULL,
    [Qty] varchar(50) NULL
);
GO

CREATE TABLE dbo.[Deleted_Inventory]
(
    [DeletedInvRecordid] varchar(200) NULL
);
GO

CREATE TABLE dbo.[DiscountAmountMaster]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [Amount] varchar(50) NULL,
    [DiscPercent] varchar(50) NULL,
    [AmountToShow] varchar(200) NULL,
    [CreatedDate] datetime NULL,
    [CreatedBy] varchar(200) NULL
);
GO

CREATE TABLE dbo.[DiscountMaster]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [ApplyItemWise] varchar(50) NULL,
    [CreatedBy] varchar(200) NULL,
    [CreatedDate] datetime NULL,
    [Discount] varchar(50) NULL,
    [DiscountID] varchar(50) NULL,
    [DiscountMasterID] varchar(50) NULL,
    [DiscountType] varchar(50) NULL,
    [LastModifiedDate] datetime NULL,
    [TypeDesc] varchar(200) NULL
);
GO

CREATE TABLE dbo.[ExpiriedItemQ]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [Batch] varchar(200) NULL,
    [BillNo] varchar(200) NULL,
    [CreatedBy] varchar(200) NULL,
    [CreatedDate] datetime NULL,
    [Expiry] varchar(50) NULL,
    [IsManual] varchar(50) NULL,
    [ItemNo] varchar(200) NULL,
    [MRP] varchar(50) NULL,
    [NetAmt] varchar(50) NULL,
    [PurchaseRate] varchar(50) NULL,
    [QOH] varchar(50) NULL,
    [ReturnQty] varchar(50) NULL,
    [Unit] varchar(50) NULL,
    [VendorID] varchar(200) NULL
);
GO

CREATE TABLE dbo.[InterStore_InventoryTransfer]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [Batch] varchar(200) NULL,
    [BillNo] varchar(200) NULL,
    [CreatedDate] datetime NULL,
    [Discount] varchar(50) NULL,
    [Expiry] varchar(50) NULL,
    [FromStateID] varchar(200) NULL,
    [FromStoreID] varchar(200) NULL,
    [FromStoreName] varchar(200) NULL,
    [GroupName] varchar(200) NULL,
    [IsAck] varchar(50) NULL,
    [IsSentToClient] varchar(50) NULL,
    [ItemName] varchar(200) NULL,
    [ItemNumber] varchar(200) NULL,
    [MRP] varchar(50) NULL,
    [NetAmt] varchar(50) NULL,
    [PurchaseRate] varchar(50) NULL,
    [Qty] varchar(50) NULL,
    [Remark] varchar(max) NULL,
    [ToStoreID] varchar(200) NULL,
    [ToStoreName] varchar(200) NULL,
    [Unit] varchar(50) NULL,
    [VAT] varchar(50) NULL
);
GO

CREATE TABLE dbo.[InterStore_InventoryTransferIn]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [Batch] varchar(200) NULL,
    [BillNo] varchar(200) NULL,
    [CreatedDate] datetime NULL,
    [Discount] varchar(50) NULL,
    [Expiry] varchar(50) NULL,
    [FromStoreID] varchar(200) NULL,
    [FromStoreName] varchar(200) NULL,
    [IsMapped] varchar(50) NULL,
    [IsUsed] varchar(50) NULL,
    [ItemName] varchar(200) NULL,
    [ItemNumber] varchar(200) NULL,
    [MRP] varchar(50) NULL,
    [NetAmt] varchar(50) NULL,
    [PurchaseRate] varchar(50) NULL,
    [Qty] varchar(50) NULL,
    [Remark] varchar(max) NULL,
    [ServerRecordID] varchar(200) NULL,
    [Unit] varchar(50) NULL,
    [VAT] varchar(50) NULL
);
GO

CREATE TABLE dbo.[InterStore_InventoryTransferOut]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [Batch] varchar(200) NULL,
    [BillNo] varchar(200) NULL,
    [CreatedBy] varchar(200) NULL,
    [CreatedDate] datetime NULL,
    [Discount] varchar(50) NULL,
    [Expiry] varchar(50) NULL,
    [InvRecordID] varchar(200) NULL,
    [IsAck] varchar(50) NULL,
    [IsUsed] varchar(50) NULL,
    [ItemNumber] varchar(200) NULL,
    [MRP] varchar(50) NULL,
    [NetAmt] varchar(50) NULL,
    [PurchaseRate] varchar(50) NULL,
    [Qty] varchar(50) NULL,
    [Remark] varchar(max) NULL,
    [ServerRecordID] varchar(200) NULL,
    [ToStore] varchar(200) NULL,
    [ToStoreID] varchar(200) NULL,
    [Unit] varchar(50) NULL,
    [VAT] varchar(50) NULL
);
GO

CREATE TABLE dbo.[Item_SaltMaster]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [SaltName] varchar(200) NULL
);
GO

CREATE TABLE dbo.[mModuleConfig]
(
    [Active] varchar(50) NULL,
    [ID] int NOT NULL PRIMARY KEY,
    [ModuleMaster] varchar(200) NULL,
    [ModuleName] varchar(200) NULL,
    [otherinfo] varchar(max) NULL,
    [Rights] varchar(max) NULL
);
GO

CREATE TABLE dbo.[mOrderReason]
(
    [ID] int NOT NULL PRIMARY KEY,
    [Reason] varchar(200) NULL
);
GO

CREATE TABLE dbo.[mOrderStatus]
(
    [ID] int NOT NULL PRIMARY KEY,
    [Status] varchar(50) NULL
);
GO

CREATE TABLE dbo.[POS_CashLedger]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [BillNo] varchar(200) NULL,
    [ComputerID] varchar(200) NULL,
    [CreatedBy] varchar(200) NULL,
    [CreatedDate] datetime NULL,
    [Credit] varchar(50) NULL,
    [DailyBatchClosedDate] datetime NULL,
    [DailyBatchOpenDate] datetime NULL,
    [Debit] varchar(50) NULL,
    [Description] varchar(max) NULL,
    [DrugID] varchar(200) NULL,
    [IsDailyBatchClosed] varchar(50) NULL,
    [ItemDesc] varchar(max) NULL,
    [ItemNo] varchar(200) NULL,
    [PaymentModeDesc] varchar(200) NULL
);
GO

CREATE TABLE dbo.[POS_CashPaymentReconcile]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [CashDeposit] varchar(50) NULL,
    [CreatedBy] varchar(200) NULL,
    [CreatedDate] datetime NULL,
    [DepositDate] datetime NULL,
    [ModifiedBy] varchar(200) NULL,
    [ModifiedDate] datetime NULL,
    [PayType] varchar(200) NULL,
    [Remark] varchar(max) NULL,
    [Status] varchar(50) NULL
);
GO

CREATE TABLE dbo.[POS_OnHoldBillDetail]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [Batch] varchar(200) NULL,
    [BillNo] varchar(200) NULL,
    [BoxNo] varchar(200) NULL,
    [ComputerName] varchar(200) NULL,
    [CreatedBy] varchar(200) NULL,
    [CreatedDate] datetime NULL,
    [Discount] varchar(50) NULL,
    [DiscountAmt] varchar(50) NULL,
    [DrugID] varchar(200) NULL,
    [Expiry] varchar(50) NULL,
    [ItemName] varchar(200) NULL,
    [ItemNumber] varchar(200) NULL,
    [MRP] varchar(50) NULL,
    [NetAmount] varchar(50) NULL,
    [PatientID] varchar(200) NULL,
    [PrescriberID] varchar(200) NULL,
    [Qty] varchar(50) NULL,
    [SC] varchar(50) NULL,
    [SCAmt] varchar(50) NULL,
    [TaxableAmt] varchar(50) NULL,
    [Unit] varchar(50) NULL,
    [VAT] varchar(50) NULL,
    [VATAmt] varchar(50) NULL
);
GO

CREATE TABLE dbo.[POS_Payment]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [Amount] varchar(50) NULL,
    [CreatedDate] datetime NULL,
    [IsReturned] varchar(50) NULL,
    [PaymentType] varchar(50) NULL,
    [POSID] varchar(200) NULL
);
GO

CREATE TABLE dbo.[POS_Pos]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [AmountToCollect] varchar(50) NULL,
    [BillNo] varchar(200) NULL,
    [ComputerName] varchar(200) NULL,
    [CreatedBy] varchar(200) NULL,
    [CreatedDate] datetime NULL,
    [CustomerName] varchar(200) NULL,
    [Discount] varchar(50) NULL,
    [DoctorName] varchar(200) NULL,
    [HoldBillNo] varchar(200) NULL,
    [InUse] varchar(200) NULL,
    [IsReturn] varchar(50) NULL,
    [ModifiedBy] varchar(200) NULL,
    [ModifiedDate] datetime NULL,
    [PatientID] varchar(200) NULL,
    [PrescriberID] varchar(200) NULL,
    [SCAmt] varchar(50) NULL,
    [TaxableAmt] varchar(50) NULL,
    [TotalItem] varchar(50) NULL,
    [TotalNetAmt] varchar(50) NULL,
    [VAT] varchar(50) NULL
);
GO

CREATE TABLE dbo.[POS_PosDetail]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [Batch] varchar(200) NULL,
    [BillNo] varchar(200) NULL,
    [BoxNo] varchar(200) NULL,
    [ChargeAcc] varchar(50) NULL,
    [ComputerName] varchar(200) NULL,
    [CreatedBy] varchar(200) NULL,
    [CreatedDate] datetime NULL,
    [CustomerName] varchar(200) NULL,
    [Discount] varchar(50) NULL,
    [DiscountAmt] varchar(50) NULL,
    [DoctorName] varchar(200) NULL,
    [DrugID] varchar(200) NULL,
    [Expiry] varchar(50) NULL,
    [IsDeleted] varchar(50) NULL,
    [IsReturn] varchar(50) NULL,
    [ItemName] varchar(200) NULL,
    [ItemNumber] varchar(200) NULL,
    [ModifiedBy] varchar(200) NULL,
    [ModifiedDate] datetime NULL,
    [MRP] varchar(50) NULL,
    [NetAmount] varchar(50) NULL,
    [PatientID] varchar(200) NULL,
    [PaymentModeDesc] varchar(200) NULL,
    [PrescriberID] varchar(200) NULL,
    [PurchaseRate] varchar(50) NULL,
    [Qty] varchar(50) NULL,
    [SC] varchar(50) NULL,
    [SCAmt] varchar(50) NULL,
    [TaxableAmt] varchar(50) NULL,
    [Unit] varchar(50) NULL,
    [VAT] varchar(50) NULL,
    [VATAmt] varchar(50) NULL
);
GO

CREATE TABLE dbo.[POS_tTransation]
(
    [CreateBy] varchar(200) NULL,
    [CreateDate] datetime NULL,
    [Description] varchar(max) NULL,
    [ItemDesc] varchar(max) NULL,
    [RefID] varchar(200) NULL,
    [TransationId] varchar(200) NULL
);
GO

CREATE TABLE dbo.[RX_Drug]
(
    RecordID bigint NOT NULL PRIMARY KEY,
    [Barcode] varchar(200) NULL,
    [BoxNo] varchar(200) NULL,
    [CreatedBy] varchar(200) NULL,
    [CreatedDate] datetime NULL,
    [Discount] varchar(50) NULL,
    [DPC] varchar(50) NULL,
    [FixedDiscount] varchar(50) NULL,
    [Generic] varchar(50) NULL,
    [IsEditSuggestedQty] varchar(50) NULL,
    [IsFixedDiscount] varchar(50) NULL,
    [IsItemWiseDiscount] varchar(50) NULL,
    [ItemCategory] varchar(200) NULL,
    [ItemDiscount] varchar(50) NULL,
    [ItemName] varchar(200) NULL,
    [ItemNumber] varchar(200) NULL,
    [ItemSaltCode] varchar(200) NULL DEFAULT '0',
    [ItemSaltStrength] varchar(200) NULL DEFAULT '0',
    [ItemType] varchar(200) NULL,
    [LastModifiedDate] datetime NULL,
    [Manufacturer] varchar(200) NULL,
    [Mfg] varchar(200) NULL,
    [MfgID] varchar(200) NULL,
    [ModifiedBy] varchar(200) NULL,
    [ModifiedDate] datetime NULL,
    [MRP] varchar(50) NULL,
    [Pack] varchar(50) NULL,
    [PackSize] varchar(50) NULL,
    [ProductNo] varchar(200) NULL,
    [PurchaseRate] varchar(50) NULL,
    [PurchaseSurcharge] varchar(50) NULL,
    [QOH] varchar(50) NULL,
    [Remark] varchar(max) NULL,
    [SalesSurcharge] varchar(50) NULL,
    [SaltCode] varchar(200) NULL,
    [ScheduleH] varchar(50) NULL,
    [Size] varchar(50) NULL,
    [Status] varchar(50) NULL,
    [SuggestedQOH] varchar(50) NULL,
    [Unit] varchar(50) NULL,
    [VAT] varchar(50) NULL
);
GO

CREATE TABLE dbo.[RX_InventoryMgmt]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [AuditQty] varchar(50) NULL,
    [Batch] varchar(200) NULL,
    [BillDate] datetime NULL,
    [BillNo] varchar(200) NULL,
    [ChallanDate] datetime NULL,
    [ChallanNo] varchar(200) NULL,
    [ChallanType] varchar(200) NULL,
    [ChallanUsed] varchar(200) NULL,
    [CreatedBy] varchar(200) NULL,
    [CreatedDate] datetime NULL,
    [Discount] varchar(50) NULL,
    [DiscountAmt] varchar(50) NULL,
    [DrugID] varchar(200) NULL,
    [DueDate] datetime NULL,
    [Expiry] varchar(50) NULL,
    [FQty] varchar(50) NULL,
    [InUse] varchar(200) NULL,
    [InventoryType] varchar(200) NULL,
    [IsAmountPaid] varchar(50) NULL,
    [IsOnHold] varchar(50) NULL,
    [ModifiedBy] varchar(200) NULL,
    [ModifiedDate] datetime NULL,
    [MRP] varchar(50) NULL,
    [NetAmt] varchar(50) NULL,
    [POBillNo] varchar(200) NULL,
    [Ptrate] varchar(50) NULL,
    [PurchaseRate] varchar(50) NULL,
    [QtyIn] varchar(50) NULL,
    [QtyOut] varchar(50) NULL,
    [QtyPurchase] varchar(50) NULL,
    [ReceiveDate] datetime NULL,
    [RefRecordid] varchar(200) NULL,
    [Remark] varchar(max) NULL,
    [ReturnAdjustment] varchar(200) NULL,
    [ReturnedQty] varchar(50) NULL,
    [SC] varchar(50) NULL,
    [SCAmt] varchar(50) NULL,
    [SchemeAmt] varchar(50) NULL,
    [SoldBillNo] varchar(200) NULL,
    [Status] varchar(50) NULL,
    [TaxableAmt] varchar(50) NULL,
    [TransferQty] varchar(50) NULL,
    [tType] varchar(50) NULL,
    [Unit] varchar(50) NULL,
    [VAT] varchar(50) NULL,
    [VATAmt] varchar(50) NULL,
    [VendorID] varchar(200) NULL
);
GO

CREATE TABLE dbo.[Rx_LabelDesign]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY
);
GO

CREATE TABLE dbo.[Rx_Manufacture]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [Manufacture] varchar(200) NULL
);
GO

CREATE TABLE dbo.[RX_Master]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [Code] varchar(200) NULL,
    [Description] varchar(max) NULL,
    [IsAutoUpdate] varchar(50) NULL,
    [Status] varchar(50) NULL,
    [Type] varchar(200) NULL
);
GO

CREATE TABLE dbo.[Rx_OrderList]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [DrugName] varchar(200) NULL,
    [OrderDate] datetime NULL,
    [OrderedQty] varchar(50) NULL,
    [OrderStatus] varchar(50) NULL,
    [PatientName] varchar(200) NULL,
    [PhoneNo] varchar(200) NULL,
    [ProductNo] varchar(200) NULL,
    [Reason] varchar(200) NULL
);
GO

CREATE TABLE dbo.[RX_Patient]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [Address] varchar(max) NULL,
    [AdmissionDate] datetime NULL,
    [Age] varchar(50) NULL,
    [AlternatePhysician] varchar(200) NULL,
    [ApplyTax] varchar(50) NULL,
    [AttendingPhysician] varchar(200) NULL,
    [ChargeAcc] varchar(50) NULL,
    [City] varchar(200) NULL,
    [CreatedBy] varchar(200) NULL,
    [CreatedDate] datetime NULL,
    [CustAccNo] varchar(200) NULL,
    [Delivery] varchar(50) NULL,
    [DiscCategory] varchar(50) NULL,
    [EmailID] varchar(200) NULL,
    [Gender] varchar(50) NULL,
    [Mob1] varchar(200) NULL,
    [Mob2] varchar(200) NULL,
    [ModifiedBy] varchar(200) NULL,
    [ModifiedDate] datetime NULL,
    [PName] varchar(200) NULL,
    [Remark] varchar(max) NULL,
    [ResidencePhone] varchar(200) NULL,
    [State] varchar(200) NULL,
    [Status] varchar(50) NULL,
    [Telephone] varchar(200) NULL,
    [Zip] varchar(200) NULL
);
GO

CREATE TABLE dbo.[RX_Pharmacy]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [Address] varchar(max) NULL,
    [ChargeAccMgmt] varchar(200) NULL,
    [City] varchar(200) NULL,
    [CreatedDate] datetime NULL,
    [DL_No] varchar(200) NULL,
    [Email] varchar(200) NULL,
    [GroupName] varchar(200) NULL,
    [IsCSMS] varchar(50) NULL,
    [IsDrugOnWeb] varchar(50) NULL,
    [IsInterStore] varchar(50) NULL,
    [IsOrderOnWeb] varchar(50) NULL,
    [LastModified] datetime NULL,
    [LockApplication] varchar(50) NULL,
    [ModifiedBy] varchar(200) NULL,
    [ModifiedDate] datetime NULL,
    [OfficePhone] varchar(200) NULL,
    [Remark] varchar(max) NULL,
    [RPH] varchar(200) NULL,
    [RPH_DL_No] varchar(200) NULL,
    [RPH_Phone] varchar(200) NULL,
    [State] varchar(200) NULL,
    [StoreID] varchar(200) NULL,
    [StoreName] varchar(200) NULL,
    [Telephone] varchar(200) NULL,
    [TIN_No] varchar(200) NULL,
    [UnitLocation] varchar(200) NULL,
    [UnitName] varchar(200) NULL,
    [VendorAccMgmt] varchar(200) NULL,
    [Zip] varchar(200) NULL
);
GO

CREATE TABLE dbo.[RX_Prescriber]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [Address] varchar(max) NULL,
    [City] varchar(200) NULL,
    [ClinicName] varchar(200) NULL,
    [CreatedBy] varchar(200) NULL,
    [CreatedDate] datetime NULL,
    [DoctorAccNo] varchar(200) NULL,
    [DoctorName] varchar(200) NULL,
    [EmailID] varchar(200) NULL,
    [Mob1] varchar(200) NULL,
    [Mob2] varchar(200) NULL,
    [ModifiedBy] varchar(200) NULL,
    [ModifiedDate] datetime NULL,
    [OfficePhone] varchar(200) NULL,
    [Remark] varchar(max) NULL,
    [ResidencePhone] varchar(200) NULL,
    [State] varchar(200) NULL,
    [Status] varchar(50) NULL,
    [Zip] varchar(200) NULL
);
GO

CREATE TABLE dbo.[Rx_PrintDefaultDesign]
(
    [CrLeft] varchar(200) NULL,
    [CrTop] varchar(200) NULL,
    [Font] varchar(200) NULL,
    [IsBold] varchar(50) NULL,
    [IsVertical] varchar(50) NULL,
    [IsVisible] varchar(50) NULL,
    [ItemId] varchar(200) NULL,
    [ItemName] varchar(200) NULL,
    [LineLength] varchar(200) NULL
);
GO

CREATE TABLE dbo.[Rx_PrintDesign]
(
    [CreatedDate] datetime NULL,
    [CrLeft] varchar(200) NULL,
    [CrTop] varchar(200) NULL,
    [Font] varchar(200) NULL,
    [IsBold] varchar(50) NULL,
    [IsVertical] varchar(50) NULL,
    [IsVisible] varchar(50) NULL,
    [ItemId] varchar(200) NULL,
    [ItemName] varchar(200) NULL,
    [LineLength] varchar(200) NULL
);
GO

CREATE TABLE dbo.[Rx_SubmittedOrderList]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [CreatedBy] varchar(200) NULL,
    [DrugID] varchar(200) NULL,
    [SubmittedDate] datetime NULL,
    [SubmittedQty] varchar(50) NULL,
    [VendorID] varchar(200) NULL
);
GO

CREATE TABLE dbo.[Rx_SuggestedOrderList]
(
    [Batch] varchar(200) NULL,
    [BillNo] varchar(200) NULL,
    [CreatedBy] varchar(200) NULL,
    [CreatedDate] datetime NULL,
    [DrugID] varchar(200) NULL,
    [Expiry] varchar(50) NULL,
    [MRP] varchar(50) NULL,
    [PurchaseRate] varchar(50) NULL,
    [Qty] varchar(50) NULL
);
GO

CREATE TABLE dbo.[RX_TestLabelDesign]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY
);
GO

CREATE TABLE dbo.[RX_User]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [Address] varchar(max) NULL,
    [AdminPass] varchar(200) NULL,
    [Allowed_add_update] varchar(200) NULL,
    [AltPhone] varchar(200) NULL,
    [City] varchar(200) NULL,
    [Created_Date] datetime NULL,
    [EmailID] varchar(200) NULL,
    [Fax] varchar(200) NULL,
    [FirstName] varchar(200) NULL,
    [LastLogin] datetime NULL,
    [LastName] varchar(200) NULL,
    [MasterPass] varchar(200) NULL,
    [Modified_Date] datetime NULL,
    [Pass] varchar(200) NULL,
    [PCChargeUserID] varchar(200) NULL,
    [Permission] varchar(50) NULL,
    [Phone] varchar(200) NULL,
    [Preferences] varchar(50) NULL,
    [Product_ID_Qualifier] varchar(200) NULL,
    [ProviderID] varchar(200) NULL,
    [Rph_Initials] varchar(200) NULL,
    [State] varchar(200) NULL,
    [State_license] varchar(200) NULL,
    [Status] varchar(50) NULL,
    [UserAccNumber] varchar(200) NULL,
    [UserID] varchar(200) NULL,
    [Username] varchar(200) NULL,
    [UserType] varchar(50) NULL,
    [Zip] varchar(200) NULL
);
GO

CREATE TABLE dbo.[RX_Vendor]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [Address] varchar(max) NULL,
    [ApplyTax] varchar(50) NULL,
    [City] varchar(200) NULL,
    [ContactPerson1] varchar(200) NULL,
    [ContactPerson2] varchar(200) NULL,
    [CreatedBy] varchar(200) NULL,
    [CreatedDate] datetime NULL,
    [CSTNo] varchar(200) NULL,
    [DLNo1] varchar(200) NULL,
    [DLNo2] varchar(200) NULL,
    [EmailID] varchar(200) NULL,
    [InterStoreID] varchar(200) NULL,
    [LSTNo] varchar(200) NULL,
    [Mob1] varchar(200) NULL,
    [Mob2] varchar(200) NULL,
    [ModifiedBy] varchar(200) NULL,
    [ModifiedDate] datetime NULL,
    [OfficePhone] varchar(200) NULL,
    [PAN] varchar(200) NULL,
    [Remark] varchar(max) NULL,
    [State] varchar(200) NULL,
    [Status] varchar(50) NULL,
    [Telephone] varchar(200) NULL,
    [TINNo] varchar(200) NULL,
    [VendorAccNo] varchar(200) NULL,
    [VendorName] varchar(200) NULL,
    [Zip] varchar(200) NULL
);
GO

CREATE TABLE dbo.[Rx_VendorMfg]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [CreatedBy] varchar(200) NULL,
    [CreatedDate] datetime NULL,
    [MfgID] varchar(200) NULL,
    [ModifiedBy] varchar(200) NULL,
    [ModifiedDate] datetime NULL,
    [Status] varchar(50) NULL,
    [VendorID] varchar(200) NULL
);
GO

CREATE TABLE dbo.[Rx_VendorPayment]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [Amount] varchar(50) NULL,
    [BillNo] varchar(200) NULL,
    [CreatedBy] varchar(200) NULL,
    [CreatedDate] datetime NULL,
    [Description] varchar(max) NULL,
    [ModifiedBy] varchar(200) NULL,
    [ModifiedDate] datetime NULL,
    [PayMode] varchar(200) NULL,
    [POBillNo] varchar(200) NULL,
    [RefID] varchar(200) NULL,
    [VendorID] varchar(200) NULL
);
GO

CREATE TABLE dbo.[Rx_VendorPaymentHistory]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [Amount] varchar(50) NULL,
    [AmtPaidRem] varchar(50) NULL,
    [PaymentDate] datetime NULL,
    [PaymentType] varchar(50) NULL,
    [VendorID] varchar(200) NULL
);
GO

CREATE TABLE dbo.[Rx_VendorScheme]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [AdjustmentAmt] varchar(50) NULL,
    [BillAmt] varchar(50) NULL,
    [BillNo] varchar(200) NULL,
    [CreatedBy] varchar(200) NULL,
    [CreatedDate] datetime NULL,
    [Discount] varchar(50) NULL,
    [ModifiedBy] varchar(200) NULL,
    [ModifiedDate] datetime NULL,
    [NetAmount] varchar(50) NULL,
    [ScAmount] varchar(50) NULL,
    [SchemeAmt] varchar(50) NULL,
    [VAT] varchar(50) NULL
);
GO

CREATE TABLE dbo.[StorePrinterSetting]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [BarcodeLabelPrinter] varchar(200) NULL,
    [BarcodeLabelPrinterTray] varchar(200) NULL,
    [BillReceiptPrinter] varchar(200) NULL,
    [ComputerID] varchar(200) NULL,
    [ComputerName] varchar(200) NULL,
    [ReportPrinter] varchar(50) NULL,
    [ReportPrinterTray] varchar(50) NULL
);
GO

CREATE TABLE dbo.[StoreSetting]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [AmtBaseDiscStructure] varchar(50) NULL,
    [BarcodeImagePath] varchar(max) NULL,
    [BarcodeRxPath] varchar(max) NULL,
    [BCCTo] varchar(200) NULL,
    [BillMessage] varchar(max) NULL,
    [BusinessCardMessage] varchar(max) NULL,
    [CalculateMRP] varchar(50) NULL,
    [CCTo] varchar(200) NULL,
    [CounterSaleDiscSetting] varchar(50) NULL,
    [DBBackupPath] varchar(max) NULL,
    [DisplayBackupWarning] varchar(200) NULL,
    [EmailFrom] varchar(200) NULL,
    [EmailFromPassword] varchar(200) NULL,
    [EnableSSL] varchar(200) NULL,
    [EODEmail] varchar(200) NULL,
    [EODMobileNo] varchar(200) NULL,
    [LineDisplayPole] varchar(200) NULL,
    [MinimumAmtForCounterSale] varchar(50) NULL,
    [MinimumAmtForNonCounterSale] varchar(50) NULL,
    [NonCounterSaleDiscSetting] varchar(50) NULL,
    [NoOfBill] varchar(200) NULL,
    [OrderEmail] varchar(200) NULL,
    [PurchaseAdjustmentAmt] varchar(50) NULL,
    [SaleTargetPerMonth] varchar(200) NULL,
    [ShowGPMsg] varchar(200) NULL,
    [SMTPPort] varchar(50) NULL,
    [SMTPServer] varchar(200) NULL
);
GO

CREATE TABLE dbo.[SupplierFileFormat]
(
    [mCol] varchar(200) NULL,
    [mField] varchar(200) NULL,
    [mFormat] varchar(200) NULL,
    [mName] varchar(200) NULL,
    [mRow] varchar(200) NULL,
    [Status] varchar(50) NULL
);
GO

CREATE TABLE dbo.[temp_InterStore_InventoryTransferOut]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [Batch] varchar(200) NULL,
    [BillNo] varchar(200) NULL,
    [CreatedBy] varchar(200) NULL,
    [CreatedDate] datetime NULL,
    [Discount] varchar(50) NULL,
    [DrugID] varchar(200) NULL,
    [Expiry] varchar(50) NULL,
    [InvRecordID] varchar(200) NULL,
    [IsAck] varchar(50) NULL,
    [IsUsed] varchar(50) NULL,
    [ItemName] varchar(200) NULL,
    [ItemNumber] varchar(200) NULL,
    [MRP] varchar(50) NULL,
    [NetAmt] varchar(50) NULL,
    [PurchaseRate] varchar(50) NULL,
    [QOH] varchar(50) NULL,
    [Qty] varchar(50) NULL,
    [Remark] varchar(max) NULL,
    [ServerRecordID] varchar(200) NULL,
    [ToStore] varchar(200) NULL,
    [ToStoreID] varchar(200) NULL,
    [Unit] varchar(50) NULL,
    [VAT] varchar(50) NULL
);
GO

CREATE TABLE dbo.[temp_InventoryMgmtInsert]
(
    RecordID bigint NULL,
    [Batch] varchar(200) NULL,
    [Challan] varchar(50) NULL,
    [ComputerID] varchar(200) NULL,
    [Discount] varchar(50) NULL,
    [DiscountAmt] varchar(50) NULL,
    [DrugID] varchar(200) NULL,
    [Expiry] varchar(50) NULL,
    [FQty] varchar(50) NULL,
    [ItemName] varchar(200) NULL,
    [ItemNumber] varchar(200) NULL,
    [MRP] varchar(50) NULL,
    [NetAmt] varchar(50) NULL,
    [POBillNo] varchar(200) NULL,
    [Ptrate] varchar(50) NULL,
    [PurchaseRate] varchar(50) NULL,
    [Qty] varchar(50) NULL,
    [SC] varchar(50) NULL,
    [SCAmt] varchar(50) NULL,
    [SNo] varchar(200) NULL,
    [TotalQty] varchar(50) NULL,
    [tType] varchar(50) NULL,
    [Unit] varchar(50) NULL,
    [Updated] varchar(200) NULL,
    [UserID] varchar(200) NULL,
    [VAT] varchar(50) NULL,
    [VATAmt] varchar(50) NULL,
    [VendorID] varchar(200) NULL,
    [VendorName] varchar(200) NULL
);
GO

CREATE TABLE dbo.[Temp_RX_InventoryMgmt]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [Batch] varchar(200) NULL,
    [BillDate] varchar(200) NULL,
    [ComputerFileId] varchar(200) NULL,
    [ComputerName] varchar(200) NULL,
    [ComputerUniqueID] varchar(200) NULL,
    [Disc] varchar(50) NULL,
    [Expiry] varchar(50) NULL,
    [FQty] varchar(50) NULL,
    [HalfQty] varchar(50) NULL,
    [ItemName] varchar(200) NULL,
    [ItemNo] bigint NULL,
    [MRP] varchar(50) NULL,
    [POBillNo] varchar(200) NULL,
    [QtyIn] varchar(50) NULL,
    [Rate] varchar(50) NULL,
    [UniqueFileID] varchar(200) NULL,
    [Unit] varchar(50) NULL,
    [VendorID] varchar(200) NULL,
    [VendorItemId] varchar(200) NULL,
    [VendorName] varchar(200) NULL
);
GO

CREATE TABLE dbo.[TempDel_RX_InventoryMgmt]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [Batch] varchar(200) NULL,
    [BillDate] varchar(200) NULL,
    [ComputerFileId] varchar(200) NULL,
    [ComputerName] varchar(200) NULL,
    [ComputerUniqueID] varchar(200) NULL,
    [Disc] varchar(50) NULL,
    [Expiry] varchar(50) NULL,
    [FQty] varchar(50) NULL,
    [HalfQty] varchar(50) NULL,
    [ItemName] varchar(200) NULL,
    [ItemNo] varchar(200) NULL,
    [MRP] varchar(50) NULL,
    [POBillNo] varchar(200) NULL,
    [QtyIn] varchar(50) NULL,
    [Rate] varchar(50) NULL,
    [UniqueFileID] varchar(200) NULL,
    [Unit] varchar(50) NULL,
    [VendorID] varchar(200) NULL,
    [VendorItemId] varchar(200) NULL,
    [VendorName] varchar(200) NULL
);
GO

-- Invoice_Import fills this table with SqlBulkCopy by column order: the sheet's columns come first.
CREATE TABLE dbo.[tempExcel_Rx_InventoryMgmt]
(
    [Column1] varchar(200) NULL,
    [Column2] varchar(200) NULL,
    [Column3] varchar(200) NULL,
    [Column4] varchar(200) NULL,
    [Column5] varchar(200) NULL,
    [Column6] varchar(200) NULL,
    [Column7] varchar(200) NULL,
    [Column8] varchar(200) NULL,
    [ComputerFileName] varchar(200) NULL,
    [ComputerName] varchar(200) NULL,
    [TempBillNo] varchar(200) NULL,
    RecordID bigint IDENTITY(1,1) PRIMARY KEY
);
GO

CREATE TABLE dbo.[Theme]
(
    [Backgroundcolor] varchar(200) NULL,
    [ButtonBgImageLayout] varchar(200) NULL,
    [ButtonFont] varchar(200) NULL,
    [ButtonFontSize] varchar(50) NULL,
    [ButtonForeColor] varchar(200) NULL,
    [ButtonHeight] varchar(200) NULL,
    [ButtonWidth] varchar(200) NULL,
    [DisabledButtonFont] varchar(200) NULL,
    [DisabledButtonForeColor] varchar(200) NULL,
    [DisabledFontsize] varchar(50) NULL,
    [GridAlternateRowColor] varchar(200) NULL,
    [GridRowColor] varchar(200) NULL,
    [GridSelectedRowColor] varchar(200) NULL,
    [GridSelectedRowForeColor] varchar(200) NULL,
    [HeaderColor] varchar(200) NULL,
    [MainMenuForeColor] varchar(200) NULL,
    [MDIBackColor] varchar(200) NULL,
    [SelectedButtonFont] varchar(200) NULL,
    [SelectedButtonFontsize] varchar(50) NULL,
    [SelectedButtonForeColor] varchar(200) NULL,
    [Theme] varchar(200) NULL
);
GO

CREATE TABLE dbo.[UserRights]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [AppID] varchar(200) NULL,
    [FullAccess] varchar(200) NULL,
    [IsReadOnly] varchar(50) NULL,
    [UserID] varchar(200) NULL
);
GO

CREATE TABLE dbo.[UserTrack]
(
    [ActionType] varchar(200) NULL,
    [CreatedDate] datetime NULL,
    [DoctorID] varchar(200) NULL,
    [DrugID] varchar(200) NULL,
    [PatientID] varchar(200) NULL,
    [PurchaseBillNo] varchar(200) NULL,
    [PurchaseDrugID] varchar(200) NULL,
    [SalesBillNo] varchar(200) NULL,
    [SalesDrugID] varchar(200) NULL,
    [SupplierID] varchar(200) NULL,
    [UserRecordID] varchar(200) NULL
);
GO

CREATE TABLE dbo.[VATMaster]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [Description] varchar(max) NULL,
    [Status] varchar(50) NULL,
    [VAT] varchar(50) NULL
);
GO

CREATE TABLE dbo.[VendorItemMapping]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [ItemNumber] varchar(200) NULL,
    [VendorID] varchar(200) NULL,
    [VendorItemCode] varchar(200) NULL
);
GO

CREATE TABLE dbo.[VendorReturnItemAdjustment]
(
    [CreatedBy] varchar(200) NULL,
    [CreatedDate] datetime NULL,
    [DrugID] varchar(200) NULL,
    [NetAmt] varchar(50) NULL,
    [RefRecordid] varchar(200) NULL,
    [VendorID] varchar(200) NULL
);
GO

CREATE TABLE dbo.[WalkInCustomer]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [Customer] varchar(200) NULL,
    [CustPhone] varchar(200) NULL,
    [Doctomer] varchar(200) NULL
);
GO

CREATE TABLE dbo.[WebServiceLogin]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [WebServicePassword] varchar(200) NULL,
    [WebServiceUser] varchar(200) NULL
);
GO

CREATE TABLE dbo.[AdditionalTax]
(
    RecordID bigint IDENTITY(1,1) PRIMARY KEY,
    [CreatedBy] varchar(200) NULL,
    [CreatedDate] datetime NULL,
    [PAdditionalTax] varchar(50) NULL,
    [SAdditionalTax] varchar(50) NULL,
    [StateID] varchar(200) NULL
);
GO

CREATE FUNCTION dbo.FormatPhoneNumber (@Phone varchar(200))
RETURNS varchar(200)
AS
BEGIN
    IF @Phone IS NOT NULL AND LEN(@Phone) = 10 AND @Phone NOT LIKE '%[^0-9]%'
        RETURN SUBSTRING(@Phone, 1, 3) + '-' + SUBSTRING(@Phone, 4, 3) + '-' + SUBSTRING(@Phone, 7, 4);
    RETURN @Phone;
END
GO

-- ===== First rows =====
-- Each block inserts its rows only when they are absent. MasterPass (the Administration menu) and
-- AdminPass (the supervisor check of short expiries and bill returns) are compared as typed.
SET IDENTITY_INSERT dbo.RX_User ON;
IF NOT EXISTS (SELECT 1 FROM dbo.RX_User WHERE Username = 'ADMIN')
INSERT INTO dbo.RX_User (RecordID, Username, FirstName, LastName, Status, Pass, MasterPass, AdminPass)
VALUES (1, 'ADMIN', 'ADMINISTRATOR', 'ACCOUNT', '1', 'jGl25bVBBBW96Qi9Te4V37Fnqchz/Eu4qB9vKrRIqRg=', 'master', 'admin');
SET IDENTITY_INSERT dbo.RX_User OFF;
GO

-- The rights that ClsGeneral.GetUserRights asks for, listed in Administration's User Rights tab
-- by category (ModuleMaster), screen (ModuleName) and action (Rights).
INSERT INTO dbo.mModuleConfig (ID, ModuleMaster, ModuleName, Rights, Active)
SELECT v.ID, v.ModuleMaster, v.ModuleName, v.Rights, '1'
FROM (VALUES
    (1, 'Sales', 'Sales Transaction', 'Open Screen'),
    (39, 'Sales', 'Sales Transaction', 'Reset All'),
    (40, 'Sales', 'Sales Transaction', 'Delete Item'),
    (42, 'Sales', 'Sales Transaction', 'Receipt Reprint'),
    (43, 'Sales', 'Sales Transaction', 'On Hold'),
    (44, 'Sales', 'Sales Transaction', 'Calculator'),
    (111, 'Sales', 'Sales Transaction', 'Edit Batch'),
    (112, 'Sales', 'Sales Transaction', 'Return Item'),
    (113, 'Sales', 'Sales Transaction', 'Edit Expiry'),
    (114, 'Sales', 'Sales Transaction', 'Edit MRP'),
    (115, 'Sales', 'Sales Transaction', 'Edit Discount'),
    (41, 'Purchase', 'Purchase Transaction', 'Return Item'),
    (50, 'Purchase', 'Purchase Transaction', 'Delete Item'),
    (51, 'Purchase', 'Purchase Transaction', 'Reset All'),
    (7, 'Purchase', 'Purchase via Challan', 'Open Screen'),
    (54, 'Purchase', 'Purchase via Challan', 'Delete Item'),
    (55, 'Purchase', 'Purchase via Challan', 'Reset All'),
    (56, 'Purchase', 'Purchase via Challan', 'Save'),
    (8, 'Purchase', 'Purchase via Sale Challan', 'Open Screen'),
    (62, 'Purchase', 'Purchase Return', 'Delete Item'),
    (63, 'Purchase', 'Purchase Return', 'Reset All'),
    (64, 'Purchase', 'Purchase Return', 'Save'),
    (73, 'Purchase', 'Expired / Breakage Item Return', 'Open Screen'),
    (74, 'Purchase', 'Expired / Breakage Item Return', 'Generate and Save'),
    (75, 'Purchase', 'Expired / Breakage Item Return', 'Send To Expiry Q and Print'),
    (76, 'Purchase', 'Expired / Breakage Item Return', 'Export Return Details'),
    (77, 'Purchase', 'Expired / Breakage Item Return', 'Delete Item'),
    (78, 'Purchase', 'Expired / Breakage Item Return', 'Return'),
    (16, 'Purchase', 'Modify Purchase Transaction', 'Open Screen'),
    (53, 'Purchase', 'Modify Purchase Transaction', 'Edit Bill'),
    (18, 'File', 'Doctor', 'Open Screen'),
    (19, 'File', 'Patient', 'Open Screen'),
    (20, 'File', 'Drug', 'Open Screen'),
    (59, 'Inventory', 'Audit Inventory', 'Delete Item'),
    (60, 'Inventory', 'Audit Inventory', 'Reset All'),
    (61, 'Inventory', 'Audit Inventory', 'Save'),
    (83, 'EOD', 'Receipts Reprint', 'Print'),
    (84, 'EOD', 'Receipts Reprint', 'Preview'),
    (85, 'EOD', 'End of the Day Process', 'End of Day'),
    (87, 'EOD', 'Bank Reconciliation', 'Payment'),
    (88, 'EOD', 'Bank Reconciliation', 'Generate'),
    (96, 'Inter Store', 'Inter Store Transfer Out', 'Open Screen'),
    (97, 'Inter Store', 'Inter Store Transfer Out', 'Transfer'),
    (98, 'Inter Store', 'Inter Store Transfer Out', 'Add Item'),
    (100, 'Inter Store', 'Inter Store Transfer Out Report', 'Refresh')
) v (ID, ModuleMaster, ModuleName, Rights)
WHERE NOT EXISTS (SELECT 1 FROM dbo.mModuleConfig m WHERE m.ID = v.ID);
GO

-- The pickers of the patient, doctor (Type STATE, shown by Code), vendor, drug and store profile
-- screens; the state pickers preset RecordID 9.
SET IDENTITY_INSERT dbo.RX_Master ON;
INSERT INTO dbo.RX_Master (RecordID, [Type], Code, [Description], Status, IsAutoUpdate)
SELECT v.RecordID, v.[Type], v.Code, v.[Description], '1', '0'
FROM (VALUES
    (1, 'IndState', 'AN', 'Andaman and Nicobar Islands'), (2, 'IndState', 'AP', 'Andhra Pradesh'),
    (3, 'IndState', 'AR', 'Arunachal Pradesh'), (4, 'IndState', 'AS', 'Assam'), (5, 'IndState', 'BR', 'Bihar'),
    (6, 'IndState', 'CH', 'Chandigarh'), (7, 'IndState', 'CG', 'Chhattisgarh'),
    (8, 'IndState', 'DH', 'Dadra and Nagar Haveli and Daman and Diu'), (9, 'IndState', 'DL', 'Delhi'),
    (10, 'IndState', 'GA', 'Goa'), (11, 'IndState', 'GJ', 'Gujarat'), (12, 'IndState', 'HR', 'Haryana'),
    (13, 'IndState', 'HP', 'Himachal Pradesh'), (14, 'IndState', 'JK', 'Jammu and Kashmir'),
    (15, 'IndState', 'JH', 'Jharkhand'), (16, 'IndState', 'KA', 'Karnataka'), (17, 'IndState', 'KL', 'Kerala'),
    (18, 'IndState', 'LA', 'Ladakh'), (19, 'IndState', 'LD', 'Lakshadweep'), (20, 'IndState', 'MP', 'Madhya Pradesh'),
    (21, 'IndState', 'MH', 'Maharashtra'), (22, 'IndState', 'MN', 'Manipur'), (23, 'IndState', 'ML', 'Meghalaya'),
    (24, 'IndState', 'MZ', 'Mizoram'), (25, 'IndState', 'NL', 'Nagaland'), (26, 'IndState', 'OD', 'Odisha'),
    (27, 'IndState', 'PY', 'Puducherry'), (28, 'IndState', 'PB', 'Punjab'), (29, 'IndState', 'RJ', 'Rajasthan'),
    (30, 'IndState', 'SK', 'Sikkim'), (31, 'IndState', 'TN', 'Tamil Nadu'), (32, 'IndState', 'TS', 'Telangana'),
    (33, 'IndState', 'TR', 'Tripura'), (34, 'IndState', 'UP', 'Uttar Pradesh'), (35, 'IndState', 'UK', 'Uttarakhand'),
    (36, 'IndState', 'WB', 'West Bengal'),
    (37, 'STATE', 'AN', 'Andaman and Nicobar Islands'), (38, 'STATE', 'AP', 'Andhra Pradesh'),
    (39, 'STATE', 'AR', 'Arunachal Pradesh'), (40, 'STATE', 'AS', 'Assam'), (41, 'STATE', 'BR', 'Bihar'),
    (42, 'STATE', 'CH', 'Chandigarh'), (43, 'STATE', 'CG', 'Chhattisgarh'),
    (44, 'STATE', 'DH', 'Dadra and Nagar Haveli and Daman and Diu'), (45, 'STATE', 'DL', 'Delhi'),
    (46, 'STATE', 'GA', 'Goa'), (47, 'STATE', 'GJ', 'Gujarat'), (48, 'STATE', 'HR', 'Haryana'),
    (49, 'STATE', 'HP', 'Himachal Pradesh'), (50, 'STATE', 'JK', 'Jammu and Kashmir'),
    (51, 'STATE', 'JH', 'Jharkhand'), (52, 'STATE', 'KA', 'Karnataka'), (53, 'STATE', 'KL', 'Kerala'),
    (54, 'STATE', 'LA', 'Ladakh'), (55, 'STATE', 'LD', 'Lakshadweep'), (56, 'STATE', 'MP', 'Madhya Pradesh'),
    (57, 'STATE', 'MH', 'Maharashtra'), (58, 'STATE', 'MN', 'Manipur'), (59, 'STATE', 'ML', 'Meghalaya'),
    (60, 'STATE', 'MZ', 'Mizoram'), (61, 'STATE', 'NL', 'Nagaland'), (62, 'STATE', 'OD', 'Odisha'),
    (63, 'STATE', 'PY', 'Puducherry'), (64, 'STATE', 'PB', 'Punjab'), (65, 'STATE', 'RJ', 'Rajasthan'),
    (66, 'STATE', 'SK', 'Sikkim'), (67, 'STATE', 'TN', 'Tamil Nadu'), (68, 'STATE', 'TS', 'Telangana'),
    (69, 'STATE', 'TR', 'Tripura'), (70, 'STATE', 'UP', 'Uttar Pradesh'), (71, 'STATE', 'UK', 'Uttarakhand'),
    (72, 'STATE', 'WB', 'West Bengal'),
    (73, 'Gender', 'M', 'Male'), (74, 'Gender', 'F', 'Female'),
    (75, 'Drug_Unit', 'STRIP', 'Strip'), (76, 'Drug_Unit', 'BOTTLE', 'Bottle'), (77, 'Drug_Unit', 'TUBE', 'Tube'),
    (78, 'Drug_Unit', 'BOX', 'Box'), (79, 'Drug_Unit', 'NOS', 'Nos'),
    (80, 'Drug_Type', 'TAB', 'Tablet'), (81, 'Drug_Type', 'CAP', 'Capsule'), (82, 'Drug_Type', 'SYP', 'Syrup'),
    (83, 'Drug_Type', 'INJ', 'Injection'), (84, 'Drug_Type', 'OINT', 'Ointment'),
    (85, 'Drug_Category', 'MED', 'Medicine'), (86, 'Drug_Category', 'SURG', 'Surgical'),
    (87, 'Drug_Category', 'GEN', 'General'),
    (88, 'Discount_Category', 'REG', 'Regular'), (89, 'Discount_Category', 'SEN', 'Senior Citizen'),
    (90, 'Apply_Tax', 'VAT', 'VAT'), (91, 'Apply_Tax', 'CST', 'CST')
) v (RecordID, [Type], Code, [Description])
WHERE NOT EXISTS (SELECT 1 FROM dbo.RX_Master m WHERE m.RecordID = v.RecordID);
SET IDENTITY_INSERT dbo.RX_Master OFF;
GO

-- The VAT rates, in the order of the purchase bills' 0, 5 and 12 slots.
SET IDENTITY_INSERT dbo.VATMaster ON;
INSERT INTO dbo.VATMaster (RecordID, VAT, [Description], Status)
SELECT v.RecordID, v.VAT, v.[Description], '1'
FROM (VALUES (1, '0', 'VAT 0%'), (2, '5', 'VAT 5%'), (3, '12', 'VAT 12%')) v (RecordID, VAT, [Description])
WHERE NOT EXISTS (SELECT 1 FROM dbo.VATMaster m WHERE m.RecordID = v.RecordID);
SET IDENTITY_INSERT dbo.VATMaster OFF;
GO

SET IDENTITY_INSERT dbo.Rx_Manufacture ON;
INSERT INTO dbo.Rx_Manufacture (RecordID, Manufacture)
SELECT v.RecordID, v.Manufacture
FROM (VALUES (1, 'General')) v (RecordID, Manufacture)
WHERE NOT EXISTS (SELECT 1 FROM dbo.Rx_Manufacture m WHERE m.RecordID = v.RecordID);
SET IDENTITY_INSERT dbo.Rx_Manufacture OFF;
GO

SET IDENTITY_INSERT dbo.Item_SaltMaster ON;
INSERT INTO dbo.Item_SaltMaster (RecordID, SaltName)
SELECT v.RecordID, v.SaltName
FROM (VALUES (1, 'PARACETAMOL'), (2, 'IBUPROFEN'), (3, 'AMOXICILLIN'), (4, 'CETIRIZINE'), (5, 'METFORMIN')) v (RecordID, SaltName)
WHERE NOT EXISTS (SELECT 1 FROM dbo.Item_SaltMaster m WHERE m.RecordID = v.RecordID);
SET IDENTITY_INSERT dbo.Item_SaltMaster OFF;
GO

-- The amount-wise discount tiers: a bill below Amount gets DiscPercent, set in Administration.
SET IDENTITY_INSERT dbo.DiscountAmountMaster ON;
INSERT INTO dbo.DiscountAmountMaster (RecordID, Amount, AmountToShow, DiscPercent, CreatedDate, CreatedBy)
SELECT v.RecordID, v.Amount, v.AmountToShow, '0', GETDATE(), '1'
FROM (VALUES (1, '500', 'Below 500'), (2, '1000', '500 - 999'), (3, '2000', '1000 - 1999'), (4, '5000', '2000 - 4999'),
    (5, '10000', '5000 - 9999')) v (RecordID, Amount, AmountToShow)
WHERE NOT EXISTS (SELECT 1 FROM dbo.DiscountAmountMaster m WHERE m.RecordID = v.RecordID);
SET IDENTITY_INSERT dbo.DiscountAmountMaster OFF;
GO

INSERT INTO dbo.mOrderReason (ID, Reason)
SELECT v.ID, v.Reason
FROM (VALUES (1, 'Customer Request'), (2, 'Out Of Stock'), (3, 'Reorder Level')) v (ID, Reason)
WHERE NOT EXISTS (SELECT 1 FROM dbo.mOrderReason m WHERE m.ID = v.ID);
GO

INSERT INTO dbo.mOrderStatus (ID, Status)
SELECT v.ID, v.Status
FROM (VALUES (1, 'Pending'), (2, 'Ordered'), (3, 'Received'), (4, 'Cancelled')) v (ID, Status)
WHERE NOT EXISTS (SELECT 1 FROM dbo.mOrderStatus m WHERE m.ID = v.ID);
GO

-- Administration's bill print design starts from these (its Default button): each field of the
-- bill, one line below the other, visible, in font size 10.
INSERT INTO dbo.Rx_PrintDefaultDesign (ItemId, ItemName, CrTop, CrLeft, Font, IsVisible, IsBold, IsVertical, LineLength)
SELECT v.ItemId, v.ItemName, v.CrTop, '10', '10', '1', '0', '0', '40'
FROM (VALUES ('lblSaleInvoice', 'Sale Invoice', '10'),
        ('lblPharmacyName', 'Pharmacy Name', '30'),
        ('lblCompanyName', 'Company Name', '50'),
        ('lblPharmacyAddress', 'Pharmacy Address', '70'),
        ('lblPharmacyCity', 'Pharmacy City', '90'),
        ('lblPharmacyState', 'Pharmacy State', '110'),
        ('lblPharmacyZip', 'Pharmacy Zip', '130'),
        ('lblPharmacyTin', 'Pharmacy Tin', '150'),
        ('lblPharmacyDL', 'Pharmacy DL', '170'),
        ('lblCashMemoNo', 'Cash Memo No', '190'),
        ('lblDate', 'Date', '210'),
        ('lblCustomerName', 'Customer Name', '230'),
        ('lblCustomerAddress', 'Customer Address', '250'),
        ('lblDoctorName', 'Doctor Name', '270'),
        ('lblItemName', 'Item Name', '290'),
        ('lblItemBatch', 'Item Batch', '310'),
        ('lblItemExpiry', 'Item Expiry', '330'),
        ('lblTotalQty', 'Total Qty', '350'),
        ('lblTotalAmount', 'Total Amount', '370'),
        ('lblMRP', 'MRP', '390'),
        ('lblNoOfItems', 'No Of Items', '410'),
        ('lblTotalBillAMount', 'Total Bill AMount', '430'),
        ('lblBillDiscount', 'Bill Discount', '450'),
        ('lblAmountDue', 'Amount Due', '470'),
        ('lblPaymentType', 'Payment Type', '490'),
        ('lblRegdPharm', 'Regd Pharm', '510'),
        ('lblPharmacyEmail', 'Pharmacy Email', '530'),
        ('lblDisclaimer', 'Disclaimer', '550'),
        ('lblTelephone', 'Telephone', '570'),
        ('lblMobile', 'Mobile', '590'),
        ('lblFirstLine', 'First Line', '610'),
        ('lblSecondLine', 'Second Line', '630'),
        ('lblThirdLine', 'Third Line', '650'),
        ('lblFourthLine', 'Fourth Line', '670'),
        ('lblFifthLine', 'Fifth Line', '690'),
        ('lblSixthLine', 'Sixth Line', '710'),
        ('lblSeventhLine', 'Seventh Line', '730')) v (ItemId, ItemName, CrTop)
WHERE NOT EXISTS (SELECT 1 FROM dbo.Rx_PrintDefaultDesign d WHERE d.ItemId = v.ItemId);
GO

-- No Theme row: Administration reads only the theme 'Silver', whose images are resources the
-- program does not ship, so that row would stop Administration's loading; without it the defaults hold.
-- No NPILookUp or StateLICLookUp rows in mModuleConfig: no control of the doctor screen reads them.

-- Invoice Import's "MARG - EXCEL" format: the sheet "MARG Excel Report" goes into
-- tempExcel_Rx_InventoryMgmt by column order (Column1 quantity, 2 item, 3 batch, 4 MRP, 5 expiry,
-- 6 rate, 8 discount); item rows follow the row whose first cell holds "Qty", with no page breaks.
INSERT INTO dbo.SupplierFileFormat (mName, mField, mRow, mFormat, Status)
SELECT 'MARG - EXCEL', v.mField, v.mRow, v.mFormat, '1'
FROM (VALUES ('SKIP ROW', '0', ''), ('PAGE ROW', '99999', ''), ('ITEM', '1', 'QTY|0')) v (mField, mRow, mFormat)
WHERE NOT EXISTS (SELECT 1 FROM dbo.SupplierFileFormat f WHERE f.mName = 'MARG - EXCEL' AND f.mField = v.mField);
GO

-- The inter-store service that Login reads (App.config IP and PORT only when this read fails).
INSERT INTO dbo.AutoUpdateSetting (WCFHost, WCFPort)
SELECT 'localhost', '8523'
WHERE NOT EXISTS (SELECT 1 FROM dbo.AutoUpdateSetting);
GO

-- ===== Users and login =====
CREATE PROCEDURE dbo.RXP_User
    @RecordID bigint = NULL, @UserID varchar(200) = NULL, @FirstName varchar(200) = NULL, @LastName varchar(200) = NULL,
    @Username varchar(200) = NULL, @Rph_Initials varchar(200) = NULL, @Pass varchar(200) = NULL, @Address varchar(max) = NULL,
    @OldPassword varchar(200) = NULL, @City varchar(200) = NULL, @State varchar(200) = NULL, @Zip varchar(200) = NULL,
    @Phone varchar(200) = NULL, @Fax varchar(200) = NULL, @State_license varchar(200) = NULL, @EmailID varchar(200) = NULL,
    @Product_ID_Qualifier varchar(200) = NULL, @ProviderID varchar(200) = NULL, @Allowed_add_update varchar(200) = NULL,
    @Status varchar(50) = NULL, @PCChargeUserID bigint = NULL, @LastLogin datetime = NULL, @Created_Date datetime = NULL,
    @Modified_Date datetime = NULL, @UserType int = NULL, @func varchar(100) = NULL, @ErrorCode bigint = 0 OUTPUT,
    @Permission bigint = NULL, @Preferences bigint = NULL
AS
BEGIN
    SET NOCOUNT ON;
    SET @ErrorCode = 0;
    IF @func IN ('Admins.Auth', 'Admins.Authenticate')
    BEGIN
        DECLARE @StoredPass varchar(200), @Found bigint;
        SELECT TOP 1 @Found = RecordID, @StoredPass = Pass FROM dbo.RX_User
        WHERE ISNULL(Status, '1') = '1'
          AND ((ISNULL(@UserID, '') <> '' AND CAST(RecordID AS varchar(50)) = @UserID)
            OR (ISNULL(@UserID, '') = '' AND Username = @Username AND (ISNULL(@Rph_Initials, '') = '' OR Rph_Initials = @Rph_Initials)));
        IF @Found IS NULL SET @ErrorCode = 1;
        ELSE IF ISNULL(@StoredPass, '') <> ISNULL(@Pass, '') SET @ErrorCode = 2;
    END
    ELSE IF @func = 'Admins.UpdateLastLogin'
        UPDATE dbo.RX_User SET LastLogin = GETDATE() WHERE RecordID = @RecordID;
    ELSE IF @func = 'Admins.UpdatePassword'
    BEGIN
        IF NOT EXISTS (SELECT 1 FROM dbo.RX_User WHERE Username = @Username AND Pass = @OldPassword) SET @ErrorCode = 2;
        ELSE UPDATE dbo.RX_User SET Pass = @Pass, Modified_Date = GETDATE() WHERE Username = @Username AND Pass = @OldPassword;
    END
    ELSE IF @func = 'Admins.SetPermissions'
        UPDATE dbo.RX_User SET Permission = @Permission WHERE RecordID = @RecordID;
    ELSE IF @func = 'Admins.SetPreferences'
        UPDATE dbo.RX_User SET Preferences = @Preferences WHERE RecordID = @RecordID;
    ELSE IF @func = 'Admins.Add'
    BEGIN
        IF EXISTS (SELECT 1 FROM dbo.RX_User WHERE Username = @Username) SET @ErrorCode = 12354;
        ELSE
        BEGIN
            INSERT INTO dbo.RX_User (FirstName, LastName, Username, Rph_Initials, Pass, Address, City, State, Zip, Phone, Fax,
                State_license, EmailID, Product_ID_Qualifier, ProviderID, Allowed_add_update, Status, PCChargeUserID, UserType,
                Permission, Preferences, Created_Date, Modified_Date)
            VALUES (@FirstName, @LastName, @Username, @Rph_Initials, @Pass, @Address, @City, @State, @Zip, @Phone, @Fax,
                @State_license, @EmailID, @Product_ID_Qualifier, @ProviderID, @Allowed_add_update, @Status, @PCChargeUserID, @UserType,
                @Permission, @Preferences, ISNULL(@Created_Date, GETDATE()), ISNULL(@Modified_Date, GETDATE()));
            SELECT SCOPE_IDENTITY();
        END
    END
    ELSE IF @func = 'Admins.Update'
        UPDATE dbo.RX_User SET FirstName = @FirstName, LastName = @LastName, Username = @Username, Rph_Initials = @Rph_Initials,
            Address = @Address, City = @City, State = @State, Zip = @Zip, Phone = @Phone, Fax = @Fax, State_license = @State_license,
            EmailID = @EmailID, Product_ID_Qualifier = @Product_ID_Qualifier, ProviderID = @ProviderID,
            Allowed_add_update = @Allowed_add_update, Status = @Status, PCChargeUserID = @PCChargeUserID, UserType = @UserType,
            Modified_Date = ISNULL(@Modified_Date, GETDATE())
        WHERE RecordID = @RecordID;
    ELSE IF @func = 'Admins.UpdateStatus'
        UPDATE dbo.RX_User SET Status = @Status, Modified_Date = GETDATE() WHERE RecordID = @RecordID;
    ELSE IF @func = 'Admins.GetMyPermissionOnRecID'
        SELECT ISNULL(CONVERT(bigint, Permission), 0) FROM dbo.RX_User WHERE RecordID = @RecordID;
    ELSE IF @func = 'Admins.GetMyPreferencesOnRecID'
        SELECT ISNULL(CONVERT(bigint, Preferences), 0) FROM dbo.RX_User WHERE RecordID = @RecordID;
    ELSE
        SET @ErrorCode = 12381;
END
GO

CREATE PROCEDURE dbo.RXP_GetUserData
    @argument1 varchar(max) = NULL, @argument2 varchar(max) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    SELECT RecordID, Rph_Initials, LastName, FirstName, UserAccNumber, Username
    FROM dbo.RX_User
    WHERE CAST(RecordID AS varchar(50)) = @argument1 AND Pass = @argument2;
END
GO

CREATE PROCEDURE dbo.RXP_CheckOpeningBalence
    @argument1 varchar(max) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    SELECT TOP 1 RecordID, ComputerID, DailyBatchOpenDate, DailyBatchClosedDate, ISNULL(IsDailyBatchClosed, '1') AS IsDailyBatchClosed
    FROM dbo.POS_CashLedger
    WHERE [Description] = '3' AND ComputerID = @argument1
    ORDER BY RecordID DESC;
END
GO

-- ===== Prescriber =====
CREATE PROCEDURE dbo.RXP_Prescriber
    @RecordID bigint = NULL, @DoctorName varchar(200) = NULL, @DoctorAccNo varchar(200) = NULL, @ClinicName varchar(200) = NULL,
    @Address varchar(max) = NULL, @City varchar(200) = NULL, @State varchar(200) = NULL, @Zip varchar(200) = NULL,
    @OfficePhone varchar(200) = NULL, @ResidencePhone varchar(200) = NULL, @Mob1 varchar(200) = NULL, @Mob2 varchar(200) = NULL,
    @EmailID varchar(200) = NULL, @Remark varchar(max) = NULL, @Status varchar(50) = NULL, @Createdby varchar(200) = NULL,
    @Modifiedby varchar(200) = NULL, @CreatedDate datetime = NULL, @ModifiedDate datetime = NULL, @SearchText varchar(200) = NULL,
    @func varchar(100) = NULL, @ErrorCode bigint = 0 OUTPUT
AS
BEGIN
    SET NOCOUNT ON;
    SET @ErrorCode = 0;
    IF @func = 'Prescriber.Add'
    BEGIN
        INSERT INTO dbo.RX_Prescriber (DoctorName, DoctorAccNo, ClinicName, Address, City, State, Zip, OfficePhone, ResidencePhone,
            Mob1, Mob2, EmailID, Remark, Status, CreatedBy, ModifiedBy, CreatedDate, ModifiedDate)
        VALUES (@DoctorName, @DoctorAccNo, @ClinicName, @Address, @City, @State, @Zip, @OfficePhone, @ResidencePhone,
            @Mob1, @Mob2, @EmailID, @Remark, @Status, @Createdby, @Modifiedby, ISNULL(@CreatedDate, GETDATE()), ISNULL(@ModifiedDate, GETDATE()));
        SELECT SCOPE_IDENTITY();
    END
    ELSE IF @func = 'Prescriber.Update'
        UPDATE dbo.RX_Prescriber SET DoctorName = @DoctorName, DoctorAccNo = @DoctorAccNo, ClinicName = @ClinicName, Address = @Address,
            City = @City, State = @State, Zip = @Zip, OfficePhone = @OfficePhone, ResidencePhone = @ResidencePhone, Mob1 = @Mob1,
            Mob2 = @Mob2, EmailID = @EmailID, Remark = @Remark, Status = @Status, ModifiedBy = @Modifiedby,
            ModifiedDate = ISNULL(@ModifiedDate, GETDATE())
        WHERE RecordID = @RecordID;
    ELSE IF @func IN ('Prescriber.Search', 'Prescriber.List')
        SELECT ROW_NUMBER() OVER (ORDER BY DoctorName) AS SNo, RecordID, DoctorName AS 'Prescriber Name', DoctorAccNo AS 'Acc No',
            ClinicName AS 'Clinic Name', Address, City, dbo.FormatPhoneNumber(OfficePhone) AS 'Office Phone',
            dbo.FormatPhoneNumber(Mob1) AS 'Mobile'
        FROM dbo.RX_Prescriber
        WHERE ISNULL(@SearchText, '') = ''
           OR CAST(RecordID AS varchar(50)) = @SearchText
           OR DoctorName LIKE @SearchText + '%'
           OR DoctorAccNo = @SearchText;
    ELSE IF @func = 'Prescriber.GetID'
        SELECT * FROM dbo.RX_Prescriber WHERE RecordID = @RecordID;
    ELSE
        SET @ErrorCode = 12381;
END
GO

-- ===== Vendor =====
CREATE PROCEDURE dbo.RXP_Vendor
    @RecordID bigint = NULL, @VendorAccNo varchar(200) = NULL, @VendorName varchar(200) = NULL, @ContactPerson1 varchar(200) = NULL,
    @ContactPerson2 varchar(200) = NULL, @Address varchar(max) = NULL, @City varchar(200) = NULL, @State varchar(200) = NULL,
    @Zip varchar(200) = NULL, @Telephone varchar(200) = NULL, @OfficePhone varchar(200) = NULL, @Mob1 varchar(200) = NULL,
    @Mob2 varchar(200) = NULL, @EmailID varchar(200) = NULL, @Remark varchar(max) = NULL, @ApplyTax varchar(50) = NULL,
    @Status varchar(50) = NULL, @DLNo1 varchar(200) = NULL, @DLNo2 varchar(200) = NULL, @LSTNo varchar(200) = NULL,
    @CSTNo varchar(200) = NULL, @TINNo varchar(200) = NULL, @PAN varchar(200) = NULL, @CreatedDate datetime = NULL,
    @ModifiedDate datetime = NULL, @CreatedBy varchar(200) = NULL, @ModifiedBy varchar(200) = NULL,
    @func varchar(100) = NULL, @ErrorCode bigint = 0 OUTPUT
AS
BEGIN
    SET NOCOUNT ON;
    SET @ErrorCode = 0;
    IF @func = 'Vendor.Add'
    BEGIN
        INSERT INTO dbo.RX_Vendor (VendorAccNo, VendorName, ContactPerson1, ContactPerson2, Address, City, State, Zip, Telephone,
            OfficePhone, Mob1, Mob2, EmailID, Remark, ApplyTax, Status, DLNo1, DLNo2, LSTNo, CSTNo, TINNo, PAN,
            CreatedDate, ModifiedDate, CreatedBy, ModifiedBy)
        VALUES (@VendorAccNo, @VendorName, @ContactPerson1, @ContactPerson2, @Address, @City, @State, @Zip, @Telephone,
            @OfficePhone, @Mob1, @Mob2, @EmailID, @Remark, @ApplyTax, @Status, @DLNo1, @DLNo2, @LSTNo, @CSTNo, @TINNo, @PAN,
            @CreatedDate, @ModifiedDate, @CreatedBy, @ModifiedBy);
        SELECT SCOPE_IDENTITY();
    END
    ELSE IF @func = 'Vendor.Update'
    BEGIN
        UPDATE dbo.RX_Vendor SET VendorAccNo = @VendorAccNo, VendorName = @VendorName, ContactPerson1 = @ContactPerson1,
            ContactPerson2 = @ContactPerson2, Address = @Address, City = @City, State = @State, Zip = @Zip, Telephone = @Telephone,
            OfficePhone = @OfficePhone, Mob1 = @Mob1, Mob2 = @Mob2, EmailID = @EmailID, Remark = @Remark, ApplyTax = @ApplyTax,
            Status = @Status, DLNo1 = @DLNo1, DLNo2 = @DLNo2, LSTNo = @LSTNo, CSTNo = @CSTNo, TINNo = @TINNo, PAN = @PAN,
            ModifiedDate = @ModifiedDate, ModifiedBy = @ModifiedBy
        WHERE RecordID = @RecordID;
        SELECT @RecordID;
    END
    ELSE IF @func = 'Vendor.Updatestatus'
    BEGIN
        UPDATE dbo.RX_Vendor SET Status = @Status, ModifiedDate = @ModifiedDate, ModifiedBy = @ModifiedBy WHERE RecordID = @RecordID;
        SELECT @RecordID;
    END
    ELSE
        SET @ErrorCode = 12381;
END
GO

-- ===== Patient =====
CREATE PROCEDURE dbo.RXP_Patient
    @RecordID bigint = NULL, @CustAccNo varchar(200) = NULL, @PName varchar(200) = NULL, @Address varchar(max) = NULL,
    @City varchar(200) = NULL, @State varchar(200) = NULL, @Zip varchar(200) = NULL, @Telephone varchar(200) = NULL,
    @ResidencePhone varchar(200) = NULL, @Mob1 varchar(200) = NULL, @Mob2 varchar(200) = NULL, @Age varchar(50) = NULL,
    @Gender varchar(50) = NULL, @AdmissionDate datetime = NULL, @EmailID varchar(200) = NULL, @AttendingPhysician varchar(200) = NULL,
    @AlternatePhysician varchar(200) = NULL, @Delivery int = NULL, @ChargeAcc int = NULL, @Status int = NULL,
    @DiscCategory varchar(200) = NULL, @ApplyTax varchar(50) = NULL, @Remark varchar(max) = NULL, @CreatedDate datetime = NULL,
    @ModifiedDate datetime = NULL, @CreatedBy varchar(200) = NULL, @ModifiedBy varchar(200) = NULL,
    @func varchar(100) = NULL, @ErrorCode bigint = 0 OUTPUT
AS
BEGIN
    SET NOCOUNT ON;
    SET @ErrorCode = 0;
    IF @func = 'Patient.Add'
    BEGIN
        INSERT INTO dbo.RX_Patient (CustAccNo, PName, Address, City, State, Zip, Telephone, ResidencePhone, Mob1, Mob2, Age, Gender,
            AdmissionDate, EmailID, AttendingPhysician, AlternatePhysician, Delivery, ChargeAcc, Status, DiscCategory, ApplyTax, Remark,
            CreatedDate, ModifiedDate, CreatedBy, ModifiedBy)
        VALUES (@CustAccNo, @PName, @Address, @City, @State, @Zip, @Telephone, @ResidencePhone, @Mob1, @Mob2, @Age, @Gender,
            @AdmissionDate, @EmailID, @AttendingPhysician, @AlternatePhysician, @Delivery, @ChargeAcc, @Status, @DiscCategory, @ApplyTax, @Remark,
            ISNULL(@CreatedDate, GETDATE()), ISNULL(@ModifiedDate, GETDATE()), @CreatedBy, @ModifiedBy);
        SELECT SCOPE_IDENTITY();
    END
    ELSE IF @func = 'Patient.Update'
    BEGIN
        UPDATE dbo.RX_Patient SET CustAccNo = @CustAccNo, PName = @PName, Address = @Address, City = @City, State = @State, Zip = @Zip,
            Telephone = @Telephone, ResidencePhone = @ResidencePhone, Mob1 = @Mob1, Mob2 = @Mob2, Age = @Age, Gender = @Gender,
            AdmissionDate = @AdmissionDate, EmailID = @EmailID, AttendingPhysician = @AttendingPhysician,
            AlternatePhysician = @AlternatePhysician, Delivery = @Delivery, ChargeAcc = @ChargeAcc, Status = @Status,
            DiscCategory = @DiscCategory, ApplyTax = @ApplyTax, Remark = @Remark, ModifiedDate = ISNULL(@ModifiedDate, GETDATE()),
            ModifiedBy = @ModifiedBy
        WHERE RecordID = @RecordID;
        SELECT @RecordID;
    END
    ELSE
        SET @ErrorCode = 12381;
END
GO

CREATE PROCEDURE dbo.RXP_GetDataPatient
    @func varchar(100) = NULL, @argument1 varchar(max) = NULL, @argument2 varchar(max) = NULL, @argument3 varchar(max) = NULL,
    @argument4 varchar(max) = NULL, @argument5 varchar(max) = NULL, @argument6 varchar(max) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    IF @func IN ('Patient.Search', 'Patient.AllList', 'Patient.SearchDisplayProfile')
        SELECT ROW_NUMBER() OVER (ORDER BY p.PName) AS SNo, p.RecordID, p.CustAccNo AS 'Acc No', p.PName AS 'Customer Name',
            p.Address, p.City, m.Code AS State, p.Zip AS ZIP, dbo.FormatPhoneNumber(p.ResidencePhone) AS ResidencePhone,
            dbo.FormatPhoneNumber(p.Mob1) AS Mobile
        FROM dbo.RX_Patient p
        LEFT JOIN dbo.RX_Master m ON CAST(m.RecordID AS varchar(50)) = p.State
        WHERE @func = 'Patient.AllList'
           OR ISNULL(@argument1, '') = ''
           OR CAST(p.RecordID AS varchar(50)) = @argument1
           OR p.PName LIKE @argument1 + '%'
           OR p.CustAccNo = @argument1;
    ELSE IF @func IN ('Patient.GetID', 'Patient.GetIDWithFamily')
        SELECT * FROM dbo.RX_Patient WHERE CAST(RecordID AS varchar(50)) = @argument1;
    ELSE IF @func = 'Patient.List'
        SELECT RecordID, PName FROM dbo.RX_Patient WHERE ISNULL(Status, '1') = '1' ORDER BY PName;
    ELSE IF @func = 'Patient.ListBlank'
        SELECT CAST(0 AS bigint) AS RecordID, '' AS PName
        UNION ALL
        SELECT RecordID, PName FROM dbo.RX_Patient WHERE ISNULL(Status, '1') = '1';
    ELSE IF @func = 'Patient.ListNames'
        SELECT RecordID, PName FROM dbo.RX_Patient ORDER BY PName;
    ELSE IF @func IN ('Group.GetID', 'Group.Search', 'Group.AllList')
        SELECT ROW_NUMBER() OVER (ORDER BY RecordID) AS SNo, RecordID, Code, [Description]
        FROM dbo.RX_Master
        WHERE [Type] = 'Discount_Category'
          AND (@func = 'Group.AllList' OR ISNULL(@argument1, '') = '' OR CAST(RecordID AS varchar(50)) = @argument1 OR Code LIKE @argument1 + '%');
END
GO

-- ===== Drug =====
CREATE PROCEDURE dbo.RXP_Drug
    @RecordID bigint = NULL, @ItemName varchar(200) = NULL, @Barcode varchar(200) = NULL, @ItemNumber varchar(200) = NULL,
    @MfgID varchar(200) = NULL, @Mfg varchar(200) = NULL, @BoxNo varchar(200) = NULL, @Unit varchar(50) = NULL,
    @ItemCategory varchar(200) = NULL, @ItemType varchar(200) = NULL, @Pack varchar(50) = NULL, @Size varchar(50) = NULL,
    @QOH varchar(50) = NULL, @IsEditSuggestedQty varchar(50) = NULL, @SuggestedQOH varchar(50) = NULL, @MRP varchar(50) = NULL,
    @PurchaseRate varchar(50) = NULL, @SalesSurcharge varchar(50) = NULL, @PurchaseSurcharge varchar(50) = NULL,
    @VAT varchar(50) = NULL, @Generic varchar(50) = NULL, @Discount varchar(50) = NULL, @IsFixedDiscount varchar(50) = NULL,
    @FixedDiscount varchar(50) = NULL, @Remark varchar(max) = NULL, @Status varchar(50) = NULL, @DPC varchar(50) = NULL,
    @ScheduleH varchar(50) = NULL, @PackSize varchar(200) = NULL, @CreatedDate datetime = NULL, @ModifiedDate datetime = NULL,
    @CreatedBy varchar(200) = NULL, @ModifiedBy varchar(200) = NULL, @func varchar(100) = NULL, @ErrorCode bigint = 0 OUTPUT
AS
BEGIN
    SET NOCOUNT ON;
    SET @ErrorCode = 0;
    IF @func = 'Drug.Add'
    BEGIN
        -- The item number is the new RecordID when it is a free number: the drug screen finds a drug by ItemNumber = RecordID.
        DECLARE @NewID bigint = TRY_CONVERT(bigint, @ItemNumber);
        IF @NewID IS NULL OR @NewID <= 0 OR EXISTS (SELECT 1 FROM dbo.RX_Drug WITH (UPDLOCK, HOLDLOCK) WHERE RecordID = @NewID)
            SELECT @NewID = ISNULL(MAX(RecordID), 0) + 1 FROM dbo.RX_Drug WITH (UPDLOCK, HOLDLOCK);
        INSERT INTO dbo.RX_Drug (RecordID, ItemName, Barcode, ItemNumber, MfgID, Mfg, BoxNo, Unit, ItemCategory, ItemType, Pack, [Size],
            QOH, IsEditSuggestedQty, SuggestedQOH, MRP, PurchaseRate, SalesSurcharge, PurchaseSurcharge, VAT, Generic, Discount,
            IsFixedDiscount, FixedDiscount, Remark, Status, DPC, ScheduleH, PackSize, CreatedDate, ModifiedDate, LastModifiedDate,
            CreatedBy, ModifiedBy)
        VALUES (@NewID, @ItemName, @Barcode, ISNULL(NULLIF(@ItemNumber, ''), CAST(@NewID AS varchar(50))), @MfgID, @Mfg, @BoxNo, @Unit,
            @ItemCategory, @ItemType, @Pack, @Size, ISNULL(@QOH, '0'), @IsEditSuggestedQty, @SuggestedQOH, @MRP, @PurchaseRate,
            @SalesSurcharge, @PurchaseSurcharge, @VAT, @Generic, @Discount, @IsFixedDiscount, @FixedDiscount, @Remark, @Status, @DPC,
            @ScheduleH, @PackSize, ISNULL(@CreatedDate, GETDATE()), ISNULL(@ModifiedDate, GETDATE()), GETDATE(), @CreatedBy, @ModifiedBy);
        SELECT @NewID;
    END
    ELSE IF @func = 'Drug.Update'
    BEGIN
        UPDATE dbo.RX_Drug SET ItemName = @ItemName, Barcode = ISNULL(NULLIF(@Barcode, ''), Barcode), ItemNumber = ISNULL(NULLIF(@ItemNumber, ''), ItemNumber),
            MfgID = @MfgID, Mfg = @Mfg, BoxNo = @BoxNo, Unit = @Unit, ItemCategory = @ItemCategory, ItemType = @ItemType, Pack = @Pack,
            [Size] = @Size, IsEditSuggestedQty = @IsEditSuggestedQty, SuggestedQOH = @SuggestedQOH, MRP = @MRP,
            PurchaseRate = @PurchaseRate, SalesSurcharge = @SalesSurcharge, PurchaseSurcharge = @PurchaseSurcharge, VAT = @VAT,
            Generic = @Generic, Discount = @Discount, IsFixedDiscount = @IsFixedDiscount, FixedDiscount = @FixedDiscount,
            Remark = @Remark, Status = @Status, DPC = @DPC, ScheduleH = @ScheduleH, PackSize = @PackSize,
            ModifiedDate = ISNULL(@ModifiedDate, GETDATE()), LastModifiedDate = GETDATE(), ModifiedBy = @ModifiedBy
        WHERE RecordID = @RecordID;
        SELECT @RecordID;
    END
    ELSE
        SET @ErrorCode = 12381;
END
GO

CREATE PROCEDURE dbo.RXP_UpdateQTYInHand
    @DrugID varchar(200) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    UPDATE d SET QOH = CONVERT(varchar(50),
        ISNULL((SELECT SUM(CONVERT(money, ISNULL(NULLIF(i.QtyIn, ''), '0'))) - SUM(CONVERT(money, ISNULL(NULLIF(i.QtyOut, ''), '0')))
                FROM dbo.RX_InventoryMgmt i WHERE i.DrugID IN (CAST(d.RecordID AS varchar(50)), d.ItemNumber)), 0))
    FROM dbo.RX_Drug d
    WHERE CAST(d.RecordID AS varchar(50)) = @DrugID OR d.ItemNumber = @DrugID;
END
GO

-- ===== Shared list/search dispatchers =====
CREATE PROCEDURE dbo.RXP_GetProductData
    @func varchar(100) = NULL, @argument1 varchar(max) = NULL, @argument2 varchar(max) = NULL, @argument3 varchar(max) = NULL,
    @argument4 varchar(max) = NULL, @argument5 varchar(max) = NULL, @argument6 varchar(max) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    IF @func = 'Admins.GetID'
        SELECT * FROM dbo.RX_User WHERE CAST(RecordID AS varchar(50)) = @argument1;
    ELSE IF @func = 'Admins.List'
        SELECT RecordID, Username, FirstName, LastName, Rph_Initials, Status FROM dbo.RX_User ORDER BY Username;
    ELSE IF @func IN ('Drug.ListAll', 'RegularDrug.List')
        SELECT RecordID, ItemNumber, ItemName, Mfg, PackSize, MRP, QOH FROM dbo.RX_Drug WHERE ISNULL(Status, '1') = '1' ORDER BY ItemName;
    ELSE IF @func IN ('Drug.List', 'Drug.Search', 'Drug.InventorySearch', 'RegularDrug.CommonList')
        SELECT RecordID, ItemNumber, ItemName, Mfg, PackSize, MRP, QOH, PurchaseRate, VAT FROM dbo.RX_Drug
        WHERE ItemName LIKE @argument1 + '%' OR ItemNumber = @argument1 OR Barcode = @argument1 ORDER BY ItemName;
    ELSE IF @func = 'Drug.OrderList'
        SELECT DISTINCT d.RecordID, d.ItemNumber, d.ItemName, d.Mfg, d.PackSize, d.MRP, d.QOH, d.PurchaseRate FROM dbo.RX_Drug d
        LEFT JOIN dbo.RX_InventoryMgmt i ON i.DrugID = CAST(d.RecordID AS varchar(50))
        WHERE d.ItemName LIKE @argument1 + '%' AND (ISNULL(@argument2, '') = '' OR i.VendorID = @argument2);
    ELSE IF @func = 'Drug.Getdata'
        SELECT *, QOH AS Current_Qty_on_Hand FROM dbo.RX_Drug WHERE CAST(RecordID AS varchar(50)) = @argument1;
    ELSE IF @func IN ('Vendor.List', 'Vendor.DisplayAll', 'Store.List', 'Vendor.Search', 'Vendor.GetID')
        SELECT ROW_NUMBER() OVER (ORDER BY VendorName) AS SNo, RecordID AS Recordid, VendorAccNo, VendorName,
            ContactPerson1 AS ContactName, Address, City, dbo.FormatPhoneNumber(Telephone) AS Telephone, dbo.FormatPhoneNumber(Mob1) AS Mob1
        FROM dbo.RX_Vendor
        WHERE (@func IN ('Vendor.List', 'Vendor.DisplayAll', 'Store.List'))
           OR (@func = 'Vendor.GetID' AND CAST(RecordID AS varchar(50)) = @argument1)
           OR (@func = 'Vendor.Search' AND (ISNULL(@argument1, '') = '' OR VendorName LIKE @argument1 + '%' OR VendorAccNo = @argument1));
END
GO

CREATE PROCEDURE dbo.RXP_GetData
    @func varchar(100) = NULL, @argument1 varchar(max) = NULL, @argument2 varchar(max) = NULL, @argument3 varchar(max) = NULL,
    @argument4 varchar(max) = NULL, @argument5 varchar(max) = NULL, @argument6 varchar(max) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    IF @func IN ('Admins.Username', 'Admins.ListCombo')
        SELECT RecordID, Username FROM dbo.RX_User WHERE ISNULL(Status, '1') = '1' ORDER BY Username;
    ELSE IF @func = 'Admins.Search'
        SELECT RecordID, Username, FirstName, LastName, Rph_Initials, Status FROM dbo.RX_User WHERE Username LIKE @argument1 + '%';
    ELSE IF @func = 'Master.List'
        SELECT RecordID, Code, [Description] FROM dbo.RX_Master WHERE [Type] = @argument1 AND ISNULL(Status, '1') = '1' ORDER BY Code;
    ELSE IF @func = 'Master.ListBlank'
        SELECT CAST(0 AS bigint) AS RecordID, '' AS Code, '' AS [Description]
        UNION ALL
        SELECT RecordID, Code, [Description] FROM dbo.RX_Master WHERE [Type] = @argument1 AND ISNULL(Status, '1') = '1';
    ELSE IF @func = 'Master.SearchWithCode'
        SELECT * FROM dbo.RX_Master WHERE [Type] = @argument1 AND Code = @argument2;
    ELSE IF @func = 'Master.Search'
        SELECT * FROM dbo.RX_Master WHERE Code = @argument1 AND [Type] = @argument2;
    ELSE IF @func IN ('Master.GetDescription', 'Master.GetID')
        SELECT * FROM dbo.RX_Master WHERE CAST(RecordID AS varchar(50)) = @argument1;
    ELSE IF @func = 'Master.GetRecordID'
        SELECT RecordID FROM dbo.RX_Master WHERE Code = @argument1;
    ELSE IF @func = 'Drug.GetName'
        SELECT RecordID, ItemName FROM dbo.RX_Drug WHERE CAST(RecordID AS varchar(50)) = @argument1;
    ELSE IF @func IN ('DrugName.List', 'Drug.ListAll')
        SELECT RecordID, ItemName, ItemNumber FROM dbo.RX_Drug ORDER BY ItemName;
    ELSE IF @func IN ('DrugPrice.PriceCheck', 'DrugForInventory.Search')
        SELECT RecordID, ItemNumber, ItemName, MRP, PurchaseRate, QOH FROM dbo.RX_Drug WHERE ItemName LIKE @argument1 + '%';
    ELSE IF @func IN ('DrugPrice.GetID', 'Drug.Price', 'DrugPrice.Search')
        SELECT RecordID, ItemNumber, ItemName, MRP, PurchaseRate, QOH FROM dbo.RX_Drug WHERE CAST(RecordID AS varchar(50)) = @argument1;
    ELSE IF @func IN ('Pharmacy.GetID', 'Pharmacy.List', 'Pharmacy.Search')
        SELECT * FROM dbo.RX_Pharmacy
        WHERE @func = 'Pharmacy.List'
           OR (@func = 'Pharmacy.GetID' AND CAST(RecordID AS varchar(50)) = @argument1)
           OR (@func = 'Pharmacy.Search' AND StoreName LIKE @argument1 + '%');
END
GO

-- ===== Point of sale =====
CREATE PROCEDURE dbo.POS_InsertPos
    @SCAmt varchar(50) = NULL, @TaxableAmt varchar(50) = NULL, @TotalNetAmt varchar(50) = NULL, @Discount varchar(50) = NULL,
    @VAT varchar(50) = NULL, @AmountToCollect varchar(50) = NULL, @TotalItem varchar(50) = NULL, @CreatedDate datetime = NULL,
    @ModifiedDate datetime = NULL, @CreatedBy varchar(200) = NULL, @ModifiedBy varchar(200) = NULL, @PatientID varchar(200) = NULL,
    @PrescriberID varchar(200) = NULL, @CustomerName varchar(200) = NULL, @DoctorName varchar(200) = NULL,
    @ComputerName varchar(200) = NULL, @HoldBillNo varchar(200) = NULL, @RecordId bigint = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON;
    INSERT INTO dbo.POS_Pos (SCAmt, TaxableAmt, TotalNetAmt, Discount, VAT, AmountToCollect, TotalItem, CreatedDate, ModifiedDate,
        CreatedBy, ModifiedBy, PatientID, PrescriberID, CustomerName, DoctorName, ComputerName, HoldBillNo, IsReturn, InUse)
    VALUES (@SCAmt, @TaxableAmt, @TotalNetAmt, @Discount, @VAT, @AmountToCollect, @TotalItem, ISNULL(@CreatedDate, GETDATE()),
        ISNULL(@ModifiedDate, GETDATE()), @CreatedBy, @ModifiedBy, @PatientID, @PrescriberID, @CustomerName, @DoctorName,
        @ComputerName, @HoldBillNo, '0', '0');
    SET @RecordId = SCOPE_IDENTITY();
    UPDATE dbo.POS_Pos SET BillNo = CAST(@RecordId AS varchar(50)) WHERE RecordID = @RecordId;
END
GO

CREATE PROCEDURE dbo.POS_InsertPosDetail_new
    @BillNo varchar(200) = NULL, @PatientID varchar(200) = NULL, @PrescriberID varchar(200) = NULL, @DrugID varchar(200) = NULL,
    @ItemNumber varchar(200) = NULL, @ItemName varchar(200) = NULL, @BoxNo varchar(200) = NULL, @Batch varchar(200) = NULL,
    @Expiry varchar(50) = NULL, @Qty varchar(50) = NULL, @Unit varchar(50) = NULL, @MRP varchar(50) = NULL,
    @Discount varchar(50) = NULL, @DiscountAmt varchar(50) = NULL, @VAT varchar(50) = NULL, @VATAmt varchar(50) = NULL,
    @SC varchar(50) = NULL, @SCAmt varchar(50) = NULL, @TaxableAmt varchar(50) = NULL, @NetAmount varchar(50) = NULL,
    @CreatedDate varchar(50) = NULL, @ModifiedDate varchar(50) = NULL, @CreatedBy varchar(200) = NULL, @ModifiedBy varchar(200) = NULL,
    @CustomerName varchar(200) = NULL, @DoctorName varchar(200) = NULL, @ComputerName varchar(200) = NULL,
    @ChargeAcc varchar(50) = NULL, @PaymentModeDesc varchar(200) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    INSERT INTO dbo.POS_PosDetail (BillNo, PatientID, PrescriberID, DrugID, ItemNumber, ItemName, BoxNo, Batch, Expiry, Qty, Unit, MRP,
        Discount, DiscountAmt, VAT, VATAmt, SC, SCAmt, TaxableAmt, NetAmount, CreatedDate, ModifiedDate, CreatedBy, ModifiedBy,
        CustomerName, DoctorName, ComputerName, ChargeAcc, PaymentModeDesc, IsReturn, IsDeleted, PurchaseRate)
    VALUES (@BillNo, @PatientID, @PrescriberID, @DrugID, @ItemNumber, @ItemName, @BoxNo, @Batch, @Expiry, @Qty, @Unit, @MRP,
        @Discount, @DiscountAmt, @VAT, @VATAmt, @SC, @SCAmt, @TaxableAmt, @NetAmount, GETDATE(), GETDATE(), @CreatedBy, @ModifiedBy,
        @CustomerName, @DoctorName, @ComputerName, @ChargeAcc, @PaymentModeDesc, '0', '0',
        (SELECT TOP 1 PurchaseRate FROM dbo.RX_Drug WHERE CAST(RecordID AS varchar(50)) = @DrugID));

    INSERT INTO dbo.RX_InventoryMgmt (DrugID, Batch, Expiry, MRP, QtyIn, QtyOut, Unit, Discount, DiscountAmt, VAT, VATAmt, SC, SCAmt,
        TaxableAmt, NetAmt, BillNo, SoldBillNo, RefRecordid, tType, InventoryType, CreatedBy, CreatedDate, ModifiedBy, ModifiedDate, Status)
    VALUES (@DrugID, @Batch, @Expiry, @MRP, '0', @Qty, @Unit, @Discount, @DiscountAmt, @VAT, @VATAmt, @SC, @SCAmt,
        @TaxableAmt, @NetAmount, '0', @BillNo, @BillNo, 'SB', 'Sold', @CreatedBy, GETDATE(), @ModifiedBy, GETDATE(), '1');

    INSERT INTO dbo.POS_CashLedger (BillNo, [Description], DrugID, ItemNo, Debit, Credit, CreatedDate, CreatedBy, ItemDesc,
        PaymentModeDesc, ComputerID)
    VALUES (@BillNo, '1', @DrugID, @ItemNumber, '0.00', @NetAmount, GETDATE(), @CreatedBy, @ItemName, @PaymentModeDesc, @ComputerName);

    IF @ChargeAcc IN ('1', 'True', 'Y')
        INSERT INTO dbo.Customer_ChargeAcc (PatientID, BillNo, ItemNo, Batch, Qty, BillAmt, PayAmt, PayMode, IsPayment, CreatedBy, CreatedDate)
        VALUES (@PatientID, @BillNo, @ItemNumber, @Batch, @Qty, @NetAmount, '0', @PaymentModeDesc, '0', @CreatedBy, GETDATE());

    EXEC dbo.RXP_UpdateQTYInHand @DrugID = @DrugID;
END
GO

-- An edited bill (Modify Sales Transaction) saved again under its own number (POS_Pos.RecordID):
-- the header takes the new totals and takes back the bill's earlier lines, their sold stock
-- rows, cash-ledger, charge-account and payment rows, so that POS_InsertPosEditBillDetail writes
-- the lines as edited and the payment is written again. The bill is no longer in use.
CREATE PROCEDURE dbo.POS_EditPosBill
    @BillNo varchar(200) = NULL, @TotalNetAmt varchar(50) = NULL, @Discount varchar(50) = NULL, @VAT varchar(50) = NULL,
    @AmountToCollect varchar(50) = NULL, @TotalItem varchar(50) = NULL, @CreatedDate datetime = NULL, @ModifiedDate datetime = NULL,
    @CreatedBy varchar(200) = NULL, @ModifiedBy varchar(200) = NULL, @PatientID varchar(200) = NULL, @PrescriberID varchar(200) = NULL,
    @CustomerName varchar(200) = NULL, @DoctorName varchar(200) = NULL, @ComputerName varchar(200) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    UPDATE dbo.POS_Pos SET TotalNetAmt = @TotalNetAmt, Discount = @Discount, VAT = @VAT, AmountToCollect = @AmountToCollect,
        TotalItem = @TotalItem, ModifiedDate = ISNULL(@ModifiedDate, GETDATE()), ModifiedBy = @ModifiedBy, PatientID = @PatientID,
        PrescriberID = @PrescriberID, CustomerName = @CustomerName, DoctorName = @DoctorName, ComputerName = @ComputerName, InUse = '0'
    WHERE CAST(RecordID AS varchar(50)) = @BillNo;

    DECLARE @Drugs TABLE (DrugID varchar(200));
    DELETE FROM dbo.POS_PosDetail WHERE BillNo = @BillNo;
    DELETE FROM dbo.RX_InventoryMgmt OUTPUT deleted.DrugID INTO @Drugs (DrugID)
    WHERE SoldBillNo = @BillNo AND BillNo = '0' AND tType = 'SB';
    DELETE FROM dbo.POS_CashLedger WHERE BillNo = @BillNo AND [Description] = '1';
    DELETE FROM dbo.Customer_ChargeAcc WHERE BillNo = @BillNo AND ISNULL(IsPayment, '0') = '0';
    DELETE FROM dbo.POS_Payment WHERE POSID = @BillNo;

    -- The stock on hand of the drugs the bill held before, one of which the edit may have left out.
    DECLARE @DrugID varchar(200) = (SELECT MIN(DrugID) FROM @Drugs);
    WHILE @DrugID IS NOT NULL
    BEGIN
        EXEC dbo.RXP_UpdateQTYInHand @DrugID = @DrugID;
        SET @DrugID = (SELECT MIN(DrugID) FROM @Drugs WHERE DrugID > @DrugID);
    END
END
GO

-- One line of an edited bill: the work of POS_InsertPosDetail_new under the bill's own number.
CREATE PROCEDURE dbo.POS_InsertPosEditBillDetail
    @BillNo varchar(200) = NULL, @PatientID varchar(200) = NULL, @PrescriberID varchar(200) = NULL, @DrugID varchar(200) = NULL,
    @ItemNumber varchar(200) = NULL, @ItemName varchar(200) = NULL, @BoxNo varchar(200) = NULL, @Batch varchar(200) = NULL,
    @Expiry varchar(50) = NULL, @Qty varchar(50) = NULL, @Unit varchar(50) = NULL, @MRP varchar(50) = NULL,
    @Discount varchar(50) = NULL, @DiscountAmt varchar(50) = NULL, @VAT varchar(50) = NULL, @VATAmt varchar(50) = NULL,
    @SC varchar(50) = NULL, @SCAmt varchar(50) = NULL, @TaxableAmt varchar(50) = NULL, @NetAmount varchar(50) = NULL,
    @CreatedDate varchar(50) = NULL, @ModifiedDate varchar(50) = NULL, @CreatedBy varchar(200) = NULL, @ModifiedBy varchar(200) = NULL,
    @CustomerName varchar(200) = NULL, @DoctorName varchar(200) = NULL, @ComputerName varchar(200) = NULL,
    @ChargeAcc varchar(50) = NULL, @PaymentModeDesc varchar(200) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    EXEC dbo.POS_InsertPosDetail_new @BillNo = @BillNo, @PatientID = @PatientID, @PrescriberID = @PrescriberID, @DrugID = @DrugID,
        @ItemNumber = @ItemNumber, @ItemName = @ItemName, @BoxNo = @BoxNo, @Batch = @Batch, @Expiry = @Expiry, @Qty = @Qty,
        @Unit = @Unit, @MRP = @MRP, @Discount = @Discount, @DiscountAmt = @DiscountAmt, @VAT = @VAT, @VATAmt = @VATAmt, @SC = @SC,
        @SCAmt = @SCAmt, @TaxableAmt = @TaxableAmt, @NetAmount = @NetAmount, @CreatedDate = @CreatedDate,
        @ModifiedDate = @ModifiedDate, @CreatedBy = @CreatedBy, @ModifiedBy = @ModifiedBy, @CustomerName = @CustomerName,
        @DoctorName = @DoctorName, @ComputerName = @ComputerName, @ChargeAcc = @ChargeAcc, @PaymentModeDesc = @PaymentModeDesc;
END
GO

CREATE PROCEDURE dbo.POS_GetBill
    @PosId varchar(200) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    SELECT d.RecordID, d.BillNo, d.DrugID, d.ItemNumber, d.ItemName AS [description], d.Batch, d.Expiry, d.Qty, d.MRP, d.Discount,
        d.DiscountAmt, d.VAT, d.VATAmt, d.NetAmount AS TotalAmount, d.CustomerName, d.DoctorName, d.CreatedDate,
        ph.StoreName AS Name, ph.Address, ph.City, ph.State, ph.Zip, ph.Telephone AS Phone
    FROM dbo.POS_PosDetail d
    OUTER APPLY (SELECT TOP 1 StoreName, Address, City, State, Zip, Telephone FROM dbo.RX_Pharmacy ORDER BY RecordID) ph
    WHERE d.BillNo = @PosId AND ISNULL(d.IsDeleted, '0') <> '1'
    ORDER BY d.RecordID;
END
GO

CREATE PROCEDURE dbo.POS_GetBillReturn
    @PosId varchar(200) = NULL, @PosDetailIDs varchar(max) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    SELECT d.RecordID, d.BillNo, d.DrugID, d.ItemNumber, d.ItemName AS [description], d.Batch, d.Expiry, d.Qty, d.MRP, d.Discount,
        d.DiscountAmt, d.VAT, d.VATAmt, d.NetAmount AS TotalAmount, d.CustomerName, d.DoctorName, d.CreatedDate,
        ph.StoreName AS Name, ph.Address, ph.City, ph.State, ph.Zip, ph.Telephone AS Phone
    FROM dbo.POS_PosDetail d
    OUTER APPLY (SELECT TOP 1 StoreName, Address, City, State, Zip, Telephone FROM dbo.RX_Pharmacy ORDER BY RecordID) ph
    WHERE d.BillNo = @PosId AND ISNULL(d.IsReturn, '0') <> '1'
      AND (ISNULL(@PosDetailIDs, '') = '' OR ',' + REPLACE(@PosDetailIDs, ' ', '') + ',' LIKE '%,' + CAST(d.RecordID AS varchar(50)) + ',%'
           OR ',' + REPLACE(@PosDetailIDs, ' ', '') + ',' LIKE '%,' + d.BillNo + ',%')
    ORDER BY d.RecordID;
END
GO

CREATE PROCEDURE dbo.POS_GetDataBy_POSID
    @POS_ID varchar(200) = NULL, @DrugID varchar(200) = NULL, @FromDate varchar(50) = NULL, @ToDate varchar(50) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    SELECT CAST(0 AS bit) AS [Select], ROW_NUMBER() OVER (ORDER BY p.RecordID DESC) AS SNo, p.RecordID AS BillNo,
        p.BillNo AS 'Bill#', CONVERT(varchar(20), p.CreatedDate, 101) AS 'Date', p.CustomerName AS 'Customer', p.TotalItem AS 'Items',
        p.Discount, p.VAT, p.AmountToCollect AS NetAmt
    FROM dbo.POS_Pos p
    WHERE ISNULL(p.IsReturn, '0') <> '1'
      AND (ISNULL(@POS_ID, '') = '' OR CAST(p.RecordID AS varchar(50)) = @POS_ID OR p.BillNo = @POS_ID)
      AND (ISNULL(@DrugID, '') = '' OR CAST(p.RecordID AS varchar(50)) IN (SELECT BillNo FROM dbo.POS_PosDetail WHERE DrugID = @DrugID))
      AND (ISNULL(@POS_ID, '') <> '' OR CONVERT(datetime, CONVERT(varchar(20), p.CreatedDate, 101)) BETWEEN CONVERT(datetime, @FromDate, 101) AND CONVERT(datetime, @ToDate, 101));

    SELECT CAST(0 AS bit) AS [Select], ROW_NUMBER() OVER (ORDER BY p.RecordID DESC) AS SNo, p.RecordID AS BillNo,
        p.BillNo AS 'Bill#', CONVERT(varchar(20), p.CreatedDate, 101) AS 'Date', p.CustomerName AS 'Customer', p.TotalItem AS 'Items',
        p.Discount, p.VAT, p.AmountToCollect AS NetAmt
    FROM dbo.POS_Pos p
    WHERE ISNULL(p.IsReturn, '0') = '1'
      AND (ISNULL(@POS_ID, '') = '' OR CAST(p.RecordID AS varchar(50)) = @POS_ID OR p.BillNo = @POS_ID)
      AND (ISNULL(@DrugID, '') = '' OR CAST(p.RecordID AS varchar(50)) IN (SELECT BillNo FROM dbo.POS_PosDetail WHERE DrugID = @DrugID))
      AND (ISNULL(@POS_ID, '') <> '' OR CONVERT(datetime, CONVERT(varchar(20), p.CreatedDate, 101)) BETWEEN CONVERT(datetime, @FromDate, 101) AND CONVERT(datetime, @ToDate, 101));
END
GO

-- ===== End of day =====
CREATE PROCEDURE dbo.POS_EODHistoryReport
    @FromDate datetime = NULL, @ToDate datetime = NULL, @Computer varchar(200) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @From datetime = CONVERT(datetime, CONVERT(varchar(10), ISNULL(@FromDate, GETDATE()), 101), 101);
    DECLARE @To datetime = DATEADD(ms, -3, DATEADD(DAY, 1, CONVERT(datetime, CONVERT(varchar(10), ISNULL(@ToDate, GETDATE()), 101), 101)));
    DECLARE @MonthStart datetime = DATEADD(DAY, 1 - DAY(@To), CONVERT(datetime, CONVERT(varchar(10), @To, 101), 101));

    SELECT
        (SELECT TOP 1 StoreName FROM dbo.RX_Pharmacy ORDER BY RecordID) AS Name,
        (SELECT COUNT(*) FROM dbo.POS_Pos b
         WHERE (ISNULL(@Computer, '') = '' OR b.ComputerName = @Computer) AND b.CreatedDate BETWEEN @From AND @To
           AND ISNULL(b.IsReturn, '0') <> '1') AS CountOTC,
        (SELECT ISNULL(SUM(CONVERT(money, ISNULL(NULLIF(c.Credit, ''), '0'))), 0) FROM dbo.POS_CashLedger c
         WHERE c.[Description] = '3' AND (ISNULL(@Computer, '') = '' OR c.ComputerID = @Computer)
           AND c.DailyBatchOpenDate BETWEEN @From AND @To) AS TotalOpeningBalance,
        ISNULL(SUM(CASE WHEN t.PaymentType IN ('CASH', 'CHANGE') AND t.InRange = 1 THEN t.Amt END), 0) AS TotalCash,
        ISNULL(SUM(CASE WHEN t.PaymentType = 'CARD' AND t.InRange = 1 THEN t.Amt END), 0) AS TotalCC,
        ISNULL(SUM(CASE WHEN t.PaymentType = 'CHEQUE' AND t.InRange = 1 THEN t.Amt END), 0) AS TotalCheque,
        ISNULL(SUM(CASE WHEN t.PaymentType = 'COUPON' AND t.InRange = 1 THEN t.Amt END), 0) AS TotalCoupon,
        ISNULL(SUM(CASE WHEN t.PaymentType = 'DELIVERY' AND t.InRange = 1 THEN t.Amt END), 0) AS TotalDeliveryPending,
        (SELECT ISNULL(SUM(CONVERT(money, ISNULL(NULLIF(c.Credit, ''), '0'))), 0) FROM dbo.POS_CashLedger c
         WHERE c.[Description] = '3' AND (ISNULL(@Computer, '') = '' OR c.ComputerID = @Computer)
           AND c.DailyBatchOpenDate BETWEEN @From AND @To)
          + ISNULL(SUM(CASE WHEN t.PaymentType IN ('CASH', 'CHANGE') AND t.InRange = 1 THEN t.Amt END), 0) AS TotalTodayCash,
        ISNULL(SUM(CASE WHEN t.PaymentType = 'CARD' AND t.InRange = 1 THEN t.Amt END), 0) AS TotalTodayCC,
        ISNULL(SUM(CASE WHEN ISNULL(t.IsReturned, '0') <> '1' AND t.InRange = 1 THEN t.Amt END), 0) AS TotalOTCAmt,
        ISNULL(SUM(CASE WHEN ISNULL(t.IsReturned, '0') = '1' AND t.InRange = 1 THEN t.Amt END), 0) AS TotalOTCAmtRet,
        ISNULL(SUM(CASE WHEN t.PaymentType IN ('CASH', 'CHANGE') THEN t.Amt END), 0) AS MTDTotalCash,
        ISNULL(SUM(CASE WHEN t.PaymentType = 'CARD' THEN t.Amt END), 0) AS MTDTotalCC,
        ISNULL(SUM(CASE WHEN t.PaymentType = 'CHEQUE' THEN t.Amt END), 0) AS MTDTotalCheque
    FROM (SELECT UPPER(p.PaymentType) AS PaymentType, p.IsReturned, CONVERT(money, ISNULL(NULLIF(p.Amount, ''), '0')) AS Amt,
                 CASE WHEN p.CreatedDate BETWEEN @From AND @To THEN 1 ELSE 0 END AS InRange
          FROM dbo.POS_Payment p
          INNER JOIN dbo.POS_Pos b ON CAST(b.RecordID AS varchar(50)) = p.POSID
          WHERE (ISNULL(@Computer, '') = '' OR b.ComputerName = @Computer)
            AND (p.CreatedDate BETWEEN @From AND @To OR p.CreatedDate BETWEEN @MonthStart AND @To)) t;
END
GO

CREATE PROCEDURE dbo.pos_eodreport
    @Computer varchar(200) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @OpenDate datetime, @CloseDate datetime;
    SELECT TOP 1 @OpenDate = DailyBatchOpenDate, @CloseDate = ISNULL(DailyBatchClosedDate, GETDATE())
    FROM dbo.POS_CashLedger
    WHERE [Description] = '3' AND ComputerID = @Computer
    ORDER BY RecordID DESC;
    SET @OpenDate = ISNULL(@OpenDate, GETDATE());
    SET @CloseDate = ISNULL(@CloseDate, GETDATE());
    EXEC dbo.POS_EODHistoryReport @FromDate = @OpenDate, @ToDate = @CloseDate, @Computer = @Computer;
END
GO

CREATE PROCEDURE dbo.RXP_GetMTDPurchase
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @Today datetime = CONVERT(datetime, CONVERT(varchar(10), GETDATE(), 101), 101);
    DECLARE @MonthStart datetime = DATEADD(DAY, 1 - DAY(@Today), @Today);
    SELECT
        ISNULL(SUM(CASE WHEN CONVERT(datetime, CONVERT(varchar(10), ISNULL(BillDate, CreatedDate), 101), 101) = @Today
                        THEN CONVERT(money, ISNULL(NULLIF(NetAmt, ''), '0')) END), 0) AS DailyPurchase,
        ISNULL(SUM(CONVERT(money, ISNULL(NULLIF(NetAmt, ''), '0'))), 0) AS MTDPurchase
    FROM dbo.RX_InventoryMgmt
    WHERE tType = 'PB' AND ISNULL(BillDate, CreatedDate) >= @MonthStart;
END
GO

CREATE PROCEDURE dbo.POS_GetStoreSummary
    @MonthStartDate datetime = NULL, @MonthEndDate datetime = NULL
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @From datetime = CONVERT(datetime, CONVERT(varchar(10), @MonthStartDate, 101), 101);
    DECLARE @To datetime = DATEADD(ms, -3, DATEADD(DAY, 1, CONVERT(datetime, CONVERT(varchar(10), @MonthEndDate, 101), 101)));
    DECLARE @NoOfPurchaseBill int, @PurchaseAmount money, @TotalSaleBill int, @TotalSaleAmount money, @Cost money, @Target money;

    SELECT @NoOfPurchaseBill = COUNT(DISTINCT BillNo), @PurchaseAmount = ISNULL(SUM(CONVERT(money, ISNULL(NULLIF(NetAmt, ''), '0'))), 0)
    FROM dbo.RX_InventoryMgmt
    WHERE tType = 'PB' AND ISNULL(BillDate, CreatedDate) BETWEEN @From AND @To;

    SELECT @TotalSaleBill = COUNT(*), @TotalSaleAmount = ISNULL(SUM(CONVERT(money, ISNULL(NULLIF(AmountToCollect, ''), '0'))), 0)
    FROM dbo.POS_Pos
    WHERE CreatedDate BETWEEN @From AND @To AND ISNULL(IsReturn, '0') <> '1';

    SELECT @Cost = ISNULL(SUM(CONVERT(money, ISNULL(NULLIF(d.Qty, ''), '0')) * CONVERT(money, ISNULL(NULLIF(d.PurchaseRate, ''), '0'))
                              / ISNULL(NULLIF(CONVERT(money, ISNULL(NULLIF(d.Unit, ''), '1')), 0), 1)), 0)
    FROM dbo.POS_PosDetail d
    WHERE d.CreatedDate BETWEEN @From AND @To AND ISNULL(d.IsReturn, '0') <> '1';

    SELECT TOP 1 @Target = CONVERT(money, ISNULL(NULLIF(SaleTargetPerMonth, ''), '0')) FROM dbo.StoreSetting ORDER BY RecordID;
    SET @Target = ISNULL(@Target, 0);

    SELECT @NoOfPurchaseBill AS NoOfPurchaseBill, @PurchaseAmount AS PurchaseAmount, @TotalSaleBill AS TotalSaleBill,
        @TotalSaleAmount AS TotalSaleAmount,
        CASE WHEN @TotalSaleAmount = 0 THEN 0 ELSE CONVERT(money, @PurchaseAmount / @TotalSaleAmount) END AS Ratio,
        @TotalSaleAmount - @Cost AS Profit, @Target AS Target, @TotalSaleAmount - @Target AS TargetDiff;
END
GO

-- ===== Reports =====
CREATE PROCEDURE dbo.RXP_GetAutoAuditData
    @RPHID varchar(50) = NULL, @Date varchar(50) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @Day datetime = CONVERT(datetime, @Date, 101);
    DECLARE @TotalItem int, @RepeatDays int;
    SELECT TOP 1 @TotalItem = CONVERT(int, CONVERT(money, ISNULL(NULLIF(TotalItem, ''), '0'))),
                 @RepeatDays = CONVERT(int, CONVERT(money, ISNULL(NULLIF(RepeatCycleInDays, ''), '0')))
    FROM dbo.AutoAuditOtherSetting ORDER BY RecordID DESC;
    SET @TotalItem = ISNULL(NULLIF(@TotalItem, 0), 10);
    SET @RepeatDays = ISNULL(@RepeatDays, 0);

    SELECT ROW_NUMBER() OVER (ORDER BY x.UserID, x.ItemName) AS SNo, x.recordid, x.UserID, x.ItemNumber, x.ItemName,
        x.Pharmacist, x.QOH
    FROM (
        SELECT s.UserID, d.RecordID AS recordid, d.ItemNumber, d.ItemName, d.QOH,
            ISNULL(u.FirstName, '') + ' ' + ISNULL(u.LastName, '') AS Pharmacist,
            ROW_NUMBER() OVER (PARTITION BY s.UserID ORDER BY d.ItemName) AS RowNo
        FROM dbo.AutoAuditSetting s
        INNER JOIN dbo.RX_Drug d ON d.ItemCategory = s.ItemCategoryID
        LEFT JOIN dbo.RX_User u ON CAST(u.RecordID AS varchar(50)) = s.UserID
        WHERE (ISNULL(@RPHID, '0') = '0' OR s.UserID = @RPHID)
          AND ISNULL(d.Status, '1') = '1'
          AND CAST(d.RecordID AS varchar(50)) NOT IN (
              SELECT i.DrugID FROM dbo.RX_InventoryMgmt i
              WHERE i.tType = 'PA' AND i.DrugID IS NOT NULL
                AND i.CreatedDate >= DATEADD(DAY, -@RepeatDays, @Day) AND i.CreatedDate < DATEADD(DAY, 1, @Day))
    ) x
    WHERE x.RowNo <= @TotalItem;
END
GO

CREATE PROCEDURE dbo.RXP_CustomerAccountReceivable
    @PatientID varchar(50) = NULL, @ToDate varchar(50) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @To datetime = DATEADD(DAY, 1, CONVERT(datetime, @ToDate, 101));
    SELECT ROW_NUMBER() OVER (ORDER BY p.PName) AS SNo, p.RecordID AS PatientID, p.PName AS Customer, p.Address,
        dbo.FormatPhoneNumber(p.Telephone) AS Phone, dbo.FormatPhoneNumber(p.Mob1) AS Mobile, a.TotalDue
    FROM (
        SELECT c.PatientID,
            SUM(CONVERT(money, ISNULL(NULLIF(c.BillAmt, ''), '0'))) - SUM(CONVERT(money, ISNULL(NULLIF(c.PayAmt, ''), '0'))) AS TotalDue
        FROM dbo.Customer_ChargeAcc c
        WHERE c.CreatedDate < @To AND (ISNULL(@PatientID, '0') = '0' OR c.PatientID = @PatientID)
        GROUP BY c.PatientID
    ) a
    INNER JOIN dbo.RX_Patient p ON CAST(p.RecordID AS varchar(50)) = a.PatientID
    WHERE a.TotalDue <> 0;
END
GO

CREATE PROCEDURE dbo.RXP_CustomerChargeAccStatement
    @PatientID varchar(50) = NULL, @ToDate varchar(50) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @To datetime = DATEADD(DAY, 1, CONVERT(datetime, @ToDate, 101));
    SELECT ROW_NUMBER() OVER (ORDER BY c.CreatedDate, c.RecordID) AS SNo, CONVERT(varchar(20), c.CreatedDate, 101) AS 'Date',
        c.BillNo,
        CASE WHEN ISNULL(c.IsPayment, '0') = '1' THEN 'Payment ' + ISNULL(c.PayMode, '')
             ELSE ISNULL(d.ItemName, ISNULL(c.ItemNo, '')) END AS ItemName,
        c.Qty,
        CONVERT(money, ISNULL(NULLIF(c.BillAmt, ''), '0')) - CONVERT(money, ISNULL(NULLIF(c.PayAmt, ''), '0')) AS Amount
    FROM dbo.Customer_ChargeAcc c
    OUTER APPLY (SELECT TOP 1 ItemName FROM dbo.RX_Drug WHERE ItemNumber = c.ItemNo) d
    WHERE c.PatientID = @PatientID AND c.CreatedDate < @To;
END
GO

CREATE PROCEDURE dbo.RXP_VendorAccountPayable
    @VendorID varchar(50) = NULL, @ToDate varchar(50) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @To datetime = DATEADD(DAY, 1, CONVERT(datetime, @ToDate, 101));
    SELECT ROW_NUMBER() OVER (ORDER BY v.VendorName) AS SNo, v.RecordID AS VendorID, v.VendorName AS Supplier, v.Address,
        dbo.FormatPhoneNumber(v.Telephone) AS Phone, dbo.FormatPhoneNumber(v.Mob1) AS Mobile, a.TotalDue
    FROM (
        SELECT b.VendorID, SUM(b.Amount) AS TotalDue
        FROM (
            SELECT i.VendorID, CONVERT(money, ISNULL(NULLIF(i.NetAmt, ''), '0')) AS Amount
            FROM dbo.RX_InventoryMgmt i WHERE i.tType = 'PB' AND i.BillDate < @To
            UNION ALL
            SELECT p.VendorID, 0 - CONVERT(money, ISNULL(NULLIF(p.Amount, ''), '0'))
            FROM dbo.Rx_VendorPayment p WHERE p.CreatedDate < @To
        ) b
        WHERE ISNULL(@VendorID, '0') = '0' OR b.VendorID = @VendorID
        GROUP BY b.VendorID
    ) a
    INNER JOIN dbo.RX_Vendor v ON CAST(v.RecordID AS varchar(50)) = a.VendorID
    WHERE a.TotalDue <> 0;
END
GO

CREATE PROCEDURE dbo.RXP_VendorPaidBills
    @VendorID varchar(50)
AS
BEGIN
    SET NOCOUNT ON;
    SELECT ROW_NUMBER() OVER (ORDER BY h.PaymentDate DESC, h.RecordID DESC) AS SNo, h.RecordID AS Recordid, h.VendorID,
        v.VendorName AS Supplier, CONVERT(money, ISNULL(NULLIF(h.Amount, ''), '0')) AS Amount, h.PaymentType,
        CONVERT(varchar(30), h.PaymentDate, 101) AS PaymentDate
    FROM dbo.Rx_VendorPaymentHistory h
    LEFT JOIN dbo.RX_Vendor v ON CAST(v.RecordID AS varchar(50)) = h.VendorID
    WHERE h.VendorID = @VendorID
    ORDER BY SNo;
END
GO

