-- Stand-in for the drug masters of the group's central database, which these sources don't hold:
-- the drug file's Refresh (Drug.xaml.cs, btnRefresh_Click and GetOnlineNewItem) reads RX_Drug_UP
-- through GetRetailData for a store whose state is 28, RX_drug_haryana for any other. Their columns
-- are the ones the drug file reads, typed as in RX_Drug. Run this once on the database that OnlineDSN
-- in this stand-in's App.config names; InterStore_InventoryTransfer, the other central table that
-- the program reads, is created by database/GARLADOR.sql.

CREATE TABLE dbo.[RX_drug_haryana]
(
    [Barcode] varchar(200) NULL,
    [Discount] varchar(50) NULL,
    [DPC] varchar(50) NULL,
    [FixedDiscount] varchar(50) NULL,
    [Generic] varchar(50) NULL,
    [IsFixedDiscount] varchar(50) NULL,
    [ItemCategory] varchar(200) NULL,
    [ItemName] varchar(200) NULL,
    [ItemNumber] varchar(200) NULL,
    [ItemType] varchar(200) NULL,
    [LastModifiedDate] datetime NULL,
    [Mfg] varchar(200) NULL,
    [MfgID] varchar(200) NULL,
    [MRP] varchar(50) NULL,
    [Pack] varchar(50) NULL,
    [PackSize] varchar(50) NULL,
    [PurchaseRate] varchar(50) NULL,
    [PurchaseSurcharge] varchar(50) NULL,
    [Remark] varchar(max) NULL,
    [SalesSurcharge] varchar(50) NULL,
    [ScheduleH] varchar(50) NULL,
    [Size] varchar(50) NULL,
    [Unit] varchar(50) NULL,
    [VAT] varchar(50) NULL
);
GO

-- The other state's master has the same columns.
SELECT * INTO dbo.[RX_Drug_UP] FROM dbo.[RX_drug_haryana] WHERE 1 = 0;
GO
