-- Plain stand-in for the K3 host (not K3 itself): K3's own tables and procedures, with only the
-- columns this library uses, so that the jobs can run without a K3 installation. Plain T-SQL;
-- batches are separated by "go" lines.

create table t_User (FUserID int primary key, FName varchar(80))
go
-- K3 keeps the last internal ID of each bill table here.
create table ICMaxNum (FTableName varchar(50) primary key, FMaxNum int not null)
go
-- Hands out the next internal ID of the table named.
create procedure GetICMaxNum @TableName varchar(50), @FInterID int output, @Increment int = 1, @UserID int = 0 as
update ICMaxNum set FMaxNum=FMaxNum+@Increment where FTableName=@TableName;
insert into ICMaxNum (FTableName, FMaxNum) select @TableName, @Increment where not exists (select FTableName from ICMaxNum where FTableName=@TableName);
select @FInterID=FMaxNum from ICMaxNum where FTableName=@TableName
go
-- K3 links a written bill to its source bills here; the stand-in keeps no such links.
create procedure p_UpdateBillRelateData @FTranType int, @FInterID int, @HeadTable varchar(50), @EntryTable varchar(50) as
return
go

-- == Local bills ==
-- On-hand stock: the quantity of a material in a warehouse (read by the Local h_p_Kf_Get_ICInventoryQty).
create table ICInventory (FItemID int, FStockID int, FQty decimal(18,4))
go

-- == Basic data ==
-- K3's items of every class (1 customer, 5 warehouse, ...), as a coded tree; FDetail marks a leaf.
create table t_Item (FItemID int identity(1,1) primary key, FItemClassID int, FNumber varchar(80), FName varchar(255),
  FShortNumber varchar(80), FParentID int, FLevel int, FDetail bit, FDeleted bit)
go
-- K3's warehouses: the warehouse data of the class 5 items.
create table t_Stock (FItemID int primary key, FNumber varchar(80), FName varchar(255), FEmpID int, FAddress varchar(255),
  FPhone varchar(40), FSPGroupID int, FUnderStock bit)
go

-- == K3 bills ==
-- Purchase orders (FTranType 71).
create table POOrder (FInterID int primary key, FBillNo varchar(50), FBrNo varchar(10), FTranType int, FCancellation bit,
  FStatus int, FSupplyID int, Fdate datetime, FCurrencyID int, FCheckDate datetime, FMangerID int, FDeptID int, FEmpID int,
  FBillerID int, FExchangeRate decimal(18,4), FPOStyle int, FRelateBrID int, FMultiCheckDate1 datetime,
  FMultiCheckDate2 datetime, FMultiCheckDate3 datetime, FMultiCheckDate4 datetime, FMultiCheckDate5 datetime,
  FMultiCheckDate6 datetime, FSelTranType int, FBrID int, FExplanation varchar(255), FSettleID int, FSettleDate datetime,
  FAreaPS int, FPOOrdBillNo varchar(50), FManageType int, FSysStatus int, FValidaterName varchar(80), FConsignee int,
  FVersionNo varchar(20), FChangeDate datetime, FChangeUser int, FChangeCauses varchar(255), FChangeMark varchar(255),
  FPrintCount int, FFetchAdd varchar(255))
go
create table POOrderEntry (FInterID int, FEntryID int, FBrNo varchar(10), FMapNumber varchar(80), FMapName varchar(255),
  FItemID int, FAuxPropID int, FQty decimal(18,4), FUnitID int, Fauxqty decimal(18,4), FSecCoefficient decimal(18,4),
  FSecQty decimal(18,4), Fauxprice decimal(18,4), FAuxTaxPrice decimal(18,4), Famount decimal(18,4), FTaxRate decimal(18,4),
  FAuxPriceDiscount decimal(18,4), FDescount decimal(18,4), FCess decimal(18,4), FTaxAmount decimal(18,4),
  FAllAmount decimal(18,4), Fdate datetime, Fnote varchar(255), FSourceBillNo varchar(50), FSourceTranType int,
  FSourceInterID int, FSourceEntryID int, FContractBillNo varchar(50), FContractInterID int, FContractEntryID int,
  FAuxQtyInvoice decimal(18,4), FSecInvoiceQty decimal(18,4), FQtyInvoice decimal(18,4), FMrpLockFlag int,
  FReceiveAmountFor_Commit decimal(18,4), FPlanMode int, FMTONo varchar(50), primary key (FInterID, FEntryID))
go
-- Purchase requisition lines, the source bills of the orders.
create table POrequestEntry (FInterID int, FEntryID int, FItemID int, FQty decimal(18,4), FAuxQty decimal(18,4),
  FCommitQty decimal(18,4), FAuxCommitQty decimal(18,4), FMRPClosed int, primary key (FInterID, FEntryID))
go
-- Purchase return notices (FTranType 73).
create table POInStock (FInterID int primary key, FBillNo varchar(50), FTranType int, Fdate datetime, FBillerID int,
  FCheckDate datetime, FCheckerID int, FPrintCount int, Fnote varchar(255), FSupplyID int, FFetchAdd varchar(255),
  FPOStyle int, FCurrencyID int, FExchangeRate decimal(18,4), FStockID int, FEmpID int, FFManagerID int, FDeptID int,
  FExplanation varchar(255))
go
create table POInStockEntry (FInterID int, FEntryID int, FItemID int, FAuxPropID int, FUnitID int, FKFDate datetime,
  FSecCoefficient decimal(18,4), FQty decimal(18,4), Fauxprice decimal(18,4), Famount decimal(18,4), FStockID int,
  FDCSPID int, Fnote varchar(255), FSourceInterID int, FSourceEntryID int, FSourceTranType int, FSourceBillNo varchar(50),
  primary key (FInterID, FEntryID))
go
-- Purchase invoices: ordinary (FTranType 76) and special (75).
create table ICPurchase (FInterID int primary key, FBillNo varchar(50), FTranType int, Fdate datetime, FBillerID int,
  FCheckDate datetime, FCheckerID int, Fnote varchar(255), FSupplyID int, FSettleDate datetime, FInvStyle int,
  FCussentAcctID int, FCurrencyID int, FExchangeRate decimal(18,4), FDeptID int, FManagerID int, FEmpID int,
  FBillerName varchar(80), FROB int, FBank int, FPOStyle int, FAddress varchar(255), FTaxNum varchar(50), FPosterID int,
  FHookerID int, FYearPeriod varchar(20))
go
create table ICPurchaseEntry (FInterID int, FEntryID int, FItemID int, FAuxPropID int, FUnitID int, Fauxqty decimal(18,4),
  Fauxprice decimal(18,4), FSecCoefficient decimal(18,4), FDiscountRate decimal(18,4), FAuxPriceDiscount decimal(18,4),
  Famount decimal(18,4), FStdAmount decimal(18,4), FAmtDiscount decimal(18,4), FStdAmtDiscount decimal(18,4),
  FTaxRate decimal(18,4), FTaxAmount decimal(18,4), FStdTaxAmount decimal(18,4), FAmountMust decimal(18,4),
  FNoMust decimal(18,4), FDeductTax decimal(18,4), Fnote varchar(255), FSourceInterID int, FSourceEntryID int,
  FSourceTranType int, FSourceBillNo varchar(50), FAuxTaxPrice decimal(18,4), FAllAmount decimal(18,4),
  primary key (FInterID, FEntryID))
go
-- Sales delivery (FTranType 83) and return (82) notices.
create table SEOutStock (FInterID int primary key, FBillNo varchar(50), FTranType int, Fdate datetime, FBillerID int,
  FCheckDate datetime, FCheckerID int, FPrintCount int, Fnote varchar(255), FCustID int, FFetchAdd varchar(255),
  FSalType int, FSettleID int, FCurrencyID int, FExchangeRate decimal(18,4), FStockID int, FEmpID int, FManagerID int,
  FDeptID int, FExplanation varchar(255))
go
create table SEOutStockEntry (FInterID int, FEntryID int, FItemID int, FAuxPropID int, FUnitID int, FFetchDate datetime,
  FSecCoefficient decimal(18,4), FQty decimal(18,4), Fauxprice decimal(18,4), Famount decimal(18,4), FStockID int,
  Fnote varchar(255), FSourceInterID int, FSourceEntryID int, FSourceTranType int, FSourceBillNo varchar(50),
  primary key (FInterID, FEntryID))
go
-- Sales invoices: ordinary (FTranType 86) and special (80).
create table ICSale (FInterID int primary key, FBillNo varchar(50), FTranType int, Fdate datetime, FBillerID int,
  FCheckDate datetime, FCheckerID int, Fnote varchar(255), FCustID int, FSettleDate datetime, FSaleStyle int,
  FCussentAcctID int, FCurrencyID int, FExchangeRate decimal(18,4), FDeptID int, FManagerID int, FEmpID int, FROB int,
  FBank int, FSettleID int, FAddress varchar(255), FTaxNum varchar(50))
go
create table ICSaleEntry (FInterID int, FEntryID int, FItemID int, FAuxPropID int, FUnitID int, Fauxqty decimal(18,4),
  FSecQty decimal(18,4), Fauxprice decimal(18,4), FSecCoefficient decimal(18,4), FDiscountRate decimal(18,4),
  FAmtDiscount decimal(18,4), FStdAmtDiscount decimal(18,4), FAuxPriceDiscount decimal(18,4), FBatchNo varchar(50),
  Famount decimal(18,4), FStdAmount decimal(18,4), FTaxRate decimal(18,4), FTaxAmount decimal(18,4),
  FStdTaxAmount decimal(18,4), FAllAmount decimal(18,4), FStdAllAmount decimal(18,4), Fnote varchar(255),
  FOrderInterID int, FOrderEntryID int, FOrderBillNo varchar(50), FSourceInterID int, FSourceEntryID int,
  FSourceTranType int, FSourceBillNo varchar(50), FAuxTaxPrice decimal(18,4), primary key (FInterID, FEntryID))
go
-- Receipts and payments. The payment/receipt classes (FClassTypeID) write and read the first column set; the
-- receipt document class (FTranType 1000) reads the second, from FInterID on.
create table t_RP_NewReceiveBill (FBillID int primary key, FNumber varchar(50), FBillNo varchar(50), FBillType int, FPre int,
  FRP int, FClassTypeID int, FDate datetime, FFincDate datetime, FItemClassID int, FRPBank_Pay varchar(255),
  FBankAcct_Pay varchar(80), FAccountID int, FRPBank varchar(255), FBankAcct varchar(80), FCurrencyID int,
  FExchangeRate decimal(18,4), FReceiveCyID int, FAmount decimal(18,4), FAmountFor decimal(18,4),
  FReceiveAmount decimal(18,4), FReceiveAmountFor decimal(18,4), FDiscountAmount decimal(18,4),
  FDiscountAmountFor decimal(18,4), FContractID int, FContractNo varchar(50), FCustomer int, FDepartment int,
  FEmployee int, FExplanation varchar(255),
  FInterID int, FTranType int, FBillerID int, FCheckDate datetime, FCheckerID int, FPrintCount int, Fnote varchar(255),
  FSupplyID int, FFetchAdd varchar(255), FPOStyle int, FStockID int, FEmpID int, FFManagerID int, FDeptID int)
go
create table t_rp_ARBillOfSH (FEntryID int identity(1,1) primary key, FBillID int, FContractNo varchar(50), FItemID int,
  FAuxPropID int, FUnitID int, FQuantity decimal(18,4), FTaxPrice decimal(18,4), FAccountID int, FReceiveCyID int,
  FReceiveCyName varchar(80), FReceiveExchangeRate decimal(18,4), FReceiveAmount decimal(18,4),
  FReceiveAmountFor decimal(18,4), FSettleCyID int, FSettleCyName varchar(80), FSettleExchangeRate decimal(18,4),
  FSettleQuantity decimal(18,4), FSettleAmount decimal(18,4), FSettleAmountFor decimal(18,4), FDiscount decimal(18,4),
  FDiscountFor decimal(18,4),
  FInterID int, FKFDate datetime, FSecCoefficient decimal(18,4), FQty decimal(18,4), Fauxprice decimal(18,4),
  Famount decimal(18,4), FStockID int, FDCSPID int, Fnote varchar(255), FSourceInterID int, FSourceEntryID int,
  FSourceTranType int, FSourceBillNo varchar(50))
go
-- Subcontract (entrust) orders (FTranType 1007105).
create table ICSubContract (FInterID int primary key, FBillNo varchar(50), FTranType int, Fdate datetime, FBillerID int,
  FCheckDate datetime, FCheckerID int, FSupplyID int, FCurrencyID int, FExchangeRate decimal(18,4), FEmployee int,
  FMangerID int, FDepartment int, FPOOrdBillNo varchar(50), FCancellation bit, FClosed bit)
go
create table ICSubContractEntry (FInterID int, FEntryID int, FItemID int, FUnitID int, FAuxQty decimal(18,4),
  FSecQty decimal(18,4), FQty decimal(18,4), Fauxprice decimal(18,4), FAuxTaxPrice decimal(18,4), Famount decimal(18,4),
  FDiscountRate decimal(18,4), FTaxRate decimal(18,4), FTaxAmount decimal(18,4), FAllAmount decimal(18,4),
  Fnote varchar(255), primary key (FInterID, FEntryID))
go

-- == K3 stock bills ==
-- Entrusted-processing bills: receipts (FTranType 92) and issues (137).
create table ICSTJGBill (FInterID int primary key, FBillNo varchar(50), FBrNo varchar(10), FTranType int,
  FCancellation bit, FStatus int, FUpStockWhenSave bit, FROB int, Fdate datetime, FCheckDate datetime, FBillerID int,
  FMultiCheckDate1 datetime, FMultiCheckDate2 datetime, FMultiCheckDate3 datetime, FMultiCheckDate4 datetime,
  FMultiCheckDate5 datetime, FMultiCheckDate6 datetime, FSelTranType int, FCheckerID int, FCustID int, FDCStockID int,
  FDeptID int, Fuse varchar(255), FSCStockID int, FFManagerID int, FSManagerID int)
go
create table ICSTJGBillEntry (FInterID int, FEntryID int, FBrNo varchar(10), FMapNumber varchar(80), FMapName varchar(255),
  FItemID int, FAuxPropID int, FUnitID int, FBatchNo varchar(200), FSecCoefficient decimal(18,4), Fauxqty decimal(18,4),
  FQty decimal(18,4), FSecQty decimal(18,4), FKFDate datetime, FKFPeriod int, FPeriodDate datetime, FDCSPID int,
  FNote varchar(255), FSourceBillNo varchar(50), FSourceTranType int, FSourceInterID int, FSourceEntryID int,
  FDCStockID int, FAuxQtyMust decimal(18,4), FSCStockID int, FOperSN int, FOperID int, FICMOBillNo varchar(50),
  FICMOInterID int, primary key (FInterID, FEntryID))
go
-- Virtual-warehouse receipts (FTranType 6) and issues (26).
create table ZPStockBill (FInterID int primary key, FBillNo varchar(50), FBrNo varchar(10), FTranType int,
  FCancellation bit, FStatus int, FUpStockWhenSave bit, FROB int, Fdate datetime, FRelateBillInterID int,
  FCheckDate datetime, FBillerID int, FMultiCheckDate1 datetime, FMultiCheckDate2 datetime, FMultiCheckDate3 datetime,
  FMultiCheckDate4 datetime, FMultiCheckDate5 datetime, FMultiCheckDate6 datetime, FSelTranType int, FCheckerID int,
  FSupplyID int, FCustID int, FDeptID int, FEmpID int, FDCStockID int, FManagerID int, FFManagerID int,
  FSManagerID int, FExplanation varchar(255))
go
create table ZPStockBillEntry (FInterID int, FEntryID int, FBrNo varchar(10), FMapNumber varchar(80), FMapName varchar(255),
  FItemID int, FAuxPropID int, FUnitID int, FBatchNo varchar(200), FSecCoefficient decimal(18,4), Fauxqty decimal(18,4),
  FQty decimal(18,4), FSecQty decimal(18,4), FKFDate datetime, FKFPeriod int, FPeriodDate datetime, FDCSPID int,
  FNote varchar(255), FSourceBillNo varchar(50), FSourceTranType int, FSourceInterID int, FSourceEntryID int,
  FDCStockID int, primary key (FInterID, FEntryID))
go
-- Virtual-warehouse transfers (FTranType 74).
create table POStockBill (FInterID int primary key, FBillNo varchar(50), FBrNo varchar(10), FTranType int,
  FCancellation bit, FStatus int, FUpStockWhenSave bit, Fdate datetime, FCheckDate datetime, FBillerID int,
  FMultiCheckDate1 datetime, FMultiCheckDate2 datetime, FMultiCheckDate3 datetime, FMultiCheckDate4 datetime,
  FMultiCheckDate5 datetime, FMultiCheckDate6 datetime, FSelTranType int, FCheckerID int, FSCStockID int,
  FDCStockID int, FFManagerID int, FSManagerID int)
go
create table POStockBillEntry (FInterID int, FEntryID int, FBrNo varchar(10), FItemID int, FAuxPropID int, FUnitID int,
  FBatchNo varchar(200), FSecCoefficient decimal(18,4), Fauxqty decimal(18,4), FQty decimal(18,4), FSecQty decimal(18,4),
  FKFDate datetime, FKFPeriod int, FPeriodDate datetime, FDCSPID int, FNote varchar(255), FSourceBillNo varchar(50),
  FSourceTranType int, FSourceInterID int, FSourceEntryID int, Fauxprice decimal(18,4), Famount decimal(18,4),
  FDCStockID int, FSCStockID int, FSCSPID int, primary key (FInterID, FEntryID))
go
