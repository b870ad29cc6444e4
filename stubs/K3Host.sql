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

-- == Basic data ==

-- == K3 bills ==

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
