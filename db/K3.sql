-- The product's own procedures (h_p_*) that live in the K3 database, in plain T-SQL. Batches are
-- separated by "go" lines. A procedure that reads the product's own database names it Local.dbo.

-- == Basic data ==

-- == K3 bills ==

-- == K3 stock bills ==
-- Handheld postings: the lines of the bill posted under @FInterID are built from its warehouse lines in
-- the product's own database, one K3 line per warehouse line, in place of the lines it had.
create procedure h_p_Kf_STJGInBillSub_Insert_K3 @FInterID int, @FBillNo varchar(50) as
delete from ICSTJGBillEntry where FInterID=@FInterID;
insert into ICSTJGBillEntry (FInterID, FEntryID, FBrNo, FMapNumber, FMapName, FItemID, FAuxPropID, FUnitID, FBatchNo,
  FSecCoefficient, Fauxqty, FQty, FSecQty, FKFPeriod, FDCStockID, FDCSPID, FNote, FSourceBillNo, FSourceTranType, FSourceInterID,
  FSourceEntryID)
select @FInterID, HEntryID, '0', '', '', HMaterID, 0, 0, '', 0, HQty, HQty, 0, 0, HWhID, 0, '', HSourceBillNo, HSourceBillType,
  HSourceInterID, HSourceEntryID
from Local.dbo.Kf_ICSTJGBillSub_WMS where HInterID=@FInterID and HBillType='92'
go
create procedure h_p_Kf_STJGOutBillSub_Insert_K3 @FInterID int, @FBillNo varchar(50) as
delete from ICSTJGBillEntry where FInterID=@FInterID;
insert into ICSTJGBillEntry (FInterID, FEntryID, FBrNo, FMapNumber, FMapName, FItemID, FAuxPropID, FUnitID, FBatchNo,
  FSecCoefficient, Fauxqty, FQty, FSecQty, FKFPeriod, FSCStockID, FAuxQtyMust, FOperSN, FOperID, FICMOBillNo, FICMOInterID,
  FDCSPID, FNote, FSourceBillNo, FSourceTranType, FSourceInterID, FSourceEntryID)
select @FInterID, HEntryID, '0', '', '', HMaterID, 0, 0, '', 0, HQty, HQty, 0, 0, HWhID, HQty, 0, HProcID, '', 0,
  0, '', HSourceBillNo, HSourceBillType, HSourceInterID, HSourceEntryID
from Local.dbo.Kf_ICSTJGBillSub_WMS where HInterID=@FInterID and HBillType='137'
go
create procedure h_p_Kf_VirtualStockInBillSub_Insert_K3 @FInterID int, @FBillNo varchar(50) as
delete from ZPStockBillEntry where FInterID=@FInterID;
insert into ZPStockBillEntry (FInterID, FEntryID, FBrNo, FMapNumber, FMapName, FItemID, FAuxPropID, FUnitID, FBatchNo,
  FSecCoefficient, Fauxqty, FQty, FSecQty, FKFPeriod, FDCStockID, FDCSPID, FNote, FSourceBillNo, FSourceTranType, FSourceInterID,
  FSourceEntryID)
select @FInterID, HEntryID, '0', '', '', HMaterID, 0, 0, '', 0, HQty, HQty, 0, 0, HWhID, 0, '', HSourceBillNo, HSourceBillType,
  HSourceInterID, HSourceEntryID
from Local.dbo.Kf_ZPStockBillSub_WMS where HInterID=@FInterID and HBillType='6'
go
create procedure h_p_Kf_VirtualStockOutBillSub_Insert_K3 @FInterID int, @FBillNo varchar(50) as
delete from ZPStockBillEntry where FInterID=@FInterID;
insert into ZPStockBillEntry (FInterID, FEntryID, FBrNo, FMapNumber, FMapName, FItemID, FAuxPropID, FUnitID, FBatchNo,
  FSecCoefficient, Fauxqty, FQty, FSecQty, FKFPeriod, FDCStockID, FDCSPID, FNote, FSourceBillNo, FSourceTranType, FSourceInterID,
  FSourceEntryID)
select @FInterID, HEntryID, '0', '', '', HMaterID, 0, 0, '', 0, HQty, HQty, 0, 0, HWhID, 0, '', HSourceBillNo, HSourceBillType,
  HSourceInterID, HSourceEntryID
from Local.dbo.Kf_ZPStockBillSub_WMS where HInterID=@FInterID and HBillType='26'
go
create procedure h_p_Kf_VirtualStockMoveBillSub_Insert_K3 @FInterID int, @FBillNo varchar(50) as
delete from POStockBillEntry where FInterID=@FInterID;
insert into POStockBillEntry (FInterID, FEntryID, FBrNo, FItemID, FAuxPropID, FUnitID, FBatchNo, FSecCoefficient, Fauxqty, FQty,
  FSecQty, Fauxprice, Famount, FKFPeriod, FDCStockID, FDCSPID, FSCStockID, FSCSPID, FNote, FSourceBillNo, FSourceTranType,
  FSourceInterID, FSourceEntryID)
select @FInterID, HEntryID, '0', HMaterID, 0, 0, '', 0, HQty, HQty, 0, 0, 0, 0, HWhID, 0, 0, 0, '', HSourceBillNo, HSourceBillType,
  HSourceInterID, HSourceEntryID
from Local.dbo.Kf_POStockBillSub_WMS where HInterID=@FInterID and HBillType='74'
go
-- Relation data of a handheld posting: the source bills its lines were taken from are fully related
-- (FStatus 3); a back posting releases them again (FStatus 1).
create procedure h_p_K3_UpdateBillRelateData_STJGIn_Back_New @FInterID int as
update ICSTJGBill set FStatus=1 where FInterID in (select e.FSourceInterID from ICSTJGBillEntry e
  inner join ICSTJGBill h on h.FInterID=e.FInterID where e.FInterID=@FInterID and h.FTranType=92)
go
create procedure h_p_K3_UpdateBillRelateData_STJGOut_Back_New @FInterID int as
update ICSTJGBill set FStatus=1 where FInterID in (select e.FSourceInterID from ICSTJGBillEntry e
  inner join ICSTJGBill h on h.FInterID=e.FInterID where e.FInterID=@FInterID and h.FTranType=137)
go
create procedure h_p_K3_UpdateBillRelateData_MoveStock_New @FInterID int as
update ZPStockBill set FStatus=3 where FInterID in (select FSourceInterID from ZPStockBillEntry where FInterID=@FInterID);
update POStockBill set FStatus=3 where FInterID in (select FSourceInterID from POStockBillEntry where FInterID=@FInterID)
go
create procedure h_p_K3_UpdateBillRelateData_MoveStock_Back_New @FInterID int as
update ZPStockBill set FStatus=1 where FInterID in (select FSourceInterID from ZPStockBillEntry where FInterID=@FInterID);
update POStockBill set FStatus=1 where FInterID in (select FSourceInterID from POStockBillEntry where FInterID=@FInterID)
go
-- Checks the posted bill: its biller becomes its checker.
create procedure h_p_Kf_STJGInBill_Check_K3 @FInterID int as
update ICSTJGBill set FStatus=1, FCheckerID=FBillerID, FCheckDate=getdate() where FInterID=@FInterID and FTranType=92
go
create procedure h_p_Kf_STJGOutBill_Check_K3 @FInterID int as
update ICSTJGBill set FStatus=1, FCheckerID=FBillerID, FCheckDate=getdate() where FInterID=@FInterID and FTranType=137
go
create procedure h_p_Kf_VirtualStockInBill_Check_K3 @FInterID int as
update ZPStockBill set FStatus=1, FCheckerID=FBillerID, FCheckDate=getdate() where FInterID=@FInterID and FTranType=6
go
create procedure h_p_Kf_VirtualStockOutBill_Check_K3 @FInterID int as
update ZPStockBill set FStatus=1, FCheckerID=FBillerID, FCheckDate=getdate() where FInterID=@FInterID and FTranType=26
go
create procedure h_p_Kf_VirtualStockMoveBill_Check_K3 @FInterID int as
update POStockBill set FStatus=1, FCheckerID=FBillerID, FCheckDate=getdate() where FInterID=@FInterID and FTranType=74
go
