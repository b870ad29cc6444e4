-- The product's own procedures (h_p_*) that live in the K3 database, in plain T-SQL. Batches are
-- separated by "go" lines. A procedure that reads the product's own database names it Local.dbo.

-- == Basic data ==
-- Adds a production resource to K3's items (class 1, the class its parents are looked up in), or
-- renames the one with this code; its parent becomes a non-leaf.
create procedure h_p_K3_Gy_AddSource @HLevel int, @HParentID int, @HShortNumber varchar(80), @HName varchar(255), @HNumber varchar(80) as
update t_Item set FName=@HName, FShortNumber=@HShortNumber, FParentID=@HParentID, FLevel=@HLevel
  where FItemClassID=1 and FDeleted=0 and FNumber=@HNumber;
insert into t_Item (FItemClassID, FNumber, FName, FShortNumber, FParentID, FLevel, FDetail, FDeleted)
  select 1, @HNumber, @HName, @HShortNumber, @HParentID, @HLevel, 1, 0
  where not exists (select FItemID from t_Item where FItemClassID=1 and FDeleted=0 and FNumber=@HNumber);
update t_Item set FDetail=0 where FItemID=@HParentID
go
-- Adds a warehouse to K3 (its item of class 5 and its t_Stock row), or changes the one with this
-- code; its parent becomes a non-leaf.
create procedure h_p_K3_Gy_AddWarehouse @HLevel int, @HEmpID int, @HAddress varchar(255), @HPhone varchar(40), @HName varchar(255),
  @HNumber varchar(80), @HParentID int, @HEndFlag bit, @HShortNumber varchar(80), @HSPGroupID int, @HUnderStock bit as
update t_Item set FName=@HName, FShortNumber=@HShortNumber, FParentID=@HParentID, FLevel=@HLevel, FDetail=@HEndFlag
  where FItemClassID=5 and FDeleted=0 and FNumber=@HNumber;
insert into t_Item (FItemClassID, FNumber, FName, FShortNumber, FParentID, FLevel, FDetail, FDeleted)
  select 5, @HNumber, @HName, @HShortNumber, @HParentID, @HLevel, @HEndFlag, 0
  where not exists (select FItemID from t_Item where FItemClassID=5 and FDeleted=0 and FNumber=@HNumber);
update t_Stock set FName=@HName, FEmpID=@HEmpID, FAddress=@HAddress, FPhone=@HPhone, FSPGroupID=@HSPGroupID, FUnderStock=@HUnderStock
  where FItemID=(select FItemID from t_Item where FItemClassID=5 and FDeleted=0 and FNumber=@HNumber);
insert into t_Stock (FItemID, FNumber, FName, FEmpID, FAddress, FPhone, FSPGroupID, FUnderStock)
  select FItemID, @HNumber, @HName, @HEmpID, @HAddress, @HPhone, @HSPGroupID, @HUnderStock from t_Item
  where FItemClassID=5 and FDeleted=0 and FNumber=@HNumber and not exists (select FItemID from t_Stock where t_Stock.FItemID=t_Item.FItemID);
update t_Item set FDetail=0 where FItemID=@HParentID
go

-- == K3 bills ==
-- After a purchase order is saved: its requisition source lines (FSourceTranType 70) get the
-- quantity committed to orders, summed over every order line drawn from them.
create procedure h_p_Cg_POOrderToUpdate_K3 @FInterID int as
update POrequestEntry set
  FCommitQty=(select sum(e.FQty) from POOrderEntry e where e.FSourceTranType=70 and e.FSourceInterID=POrequestEntry.FInterID and e.FSourceEntryID=POrequestEntry.FEntryID),
  FAuxCommitQty=(select sum(e.Fauxqty) from POOrderEntry e where e.FSourceTranType=70 and e.FSourceInterID=POrequestEntry.FInterID and e.FSourceEntryID=POrequestEntry.FEntryID)
where exists (select e.FEntryID from POOrderEntry e where e.FInterID=@FInterID and e.FSourceTranType=70 and e.FSourceInterID=POrequestEntry.FInterID and e.FSourceEntryID=POrequestEntry.FEntryID)
go

-- == K3 stock bills ==
-- Handheld postings: the lines of the bill posted under @FInterID are built from its warehouse lines in
-- the product's own database, one K3 line per warehouse line, in place of the lines it had. What the
-- warehouse line does not hold (unit, auxiliary property, batch, unit coefficient; for a transfer also
-- the out-warehouse, its location and the price) comes from the K3 source line it names; a warehouse
-- line whose source line is not found gets 0 / '' there.
create procedure h_p_Kf_STJGInBillSub_Insert_K3 @FInterID int, @FBillNo varchar(50) as
delete from ICSTJGBillEntry where FInterID=@FInterID;
insert into ICSTJGBillEntry (FInterID, FEntryID, FBrNo, FMapNumber, FMapName, FItemID, FAuxPropID, FUnitID, FBatchNo,
  FSecCoefficient, Fauxqty, FQty, FSecQty, FKFPeriod, FDCStockID, FDCSPID, FNote, FSourceBillNo, FSourceTranType, FSourceInterID,
  FSourceEntryID)
select @FInterID, HEntryID, '0', '', '', HMaterID, isnull(s.FAuxPropID,0), isnull(s.FUnitID,0), isnull(s.FBatchNo,''),
  isnull(s.FSecCoefficient,0), HQty, HQty, 0, 0, HWhID, 0, '', HSourceBillNo, HSourceBillType, HSourceInterID, HSourceEntryID
from Local.dbo.Kf_ICSTJGBillSub_WMS w left join ICSTJGBillEntry s on s.FInterID=w.HSourceInterID and s.FEntryID=w.HSourceEntryID
where HInterID=@FInterID and HBillType='92'
go
create procedure h_p_Kf_STJGOutBillSub_Insert_K3 @FInterID int, @FBillNo varchar(50) as
delete from ICSTJGBillEntry where FInterID=@FInterID;
insert into ICSTJGBillEntry (FInterID, FEntryID, FBrNo, FMapNumber, FMapName, FItemID, FAuxPropID, FUnitID, FBatchNo,
  FSecCoefficient, Fauxqty, FQty, FSecQty, FKFPeriod, FSCStockID, FAuxQtyMust, FOperSN, FOperID, FICMOBillNo, FICMOInterID,
  FDCSPID, FNote, FSourceBillNo, FSourceTranType, FSourceInterID, FSourceEntryID)
select @FInterID, HEntryID, '0', '', '', HMaterID, isnull(s.FAuxPropID,0), isnull(s.FUnitID,0), isnull(s.FBatchNo,''),
  isnull(s.FSecCoefficient,0), HQty, HQty, 0, 0, HWhID, HQty, 0, HProcID, '', 0, 0, '', HSourceBillNo, HSourceBillType,
  HSourceInterID, HSourceEntryID
from Local.dbo.Kf_ICSTJGBillSub_WMS w left join ICSTJGBillEntry s on s.FInterID=w.HSourceInterID and s.FEntryID=w.HSourceEntryID
where HInterID=@FInterID and HBillType='137'
go
create procedure h_p_Kf_VirtualStockInBillSub_Insert_K3 @FInterID int, @FBillNo varchar(50) as
delete from ZPStockBillEntry where FInterID=@FInterID;
insert into ZPStockBillEntry (FInterID, FEntryID, FBrNo, FMapNumber, FMapName, FItemID, FAuxPropID, FUnitID, FBatchNo,
  FSecCoefficient, Fauxqty, FQty, FSecQty, FKFPeriod, FDCStockID, FDCSPID, FNote, FSourceBillNo, FSourceTranType, FSourceInterID,
  FSourceEntryID)
select @FInterID, HEntryID, '0', '', '', HMaterID, isnull(s.FAuxPropID,0), isnull(s.FUnitID,0), isnull(s.FBatchNo,''),
  isnull(s.FSecCoefficient,0), HQty, HQty, 0, 0, HWhID, 0, '', HSourceBillNo, HSourceBillType, HSourceInterID, HSourceEntryID
from Local.dbo.Kf_ZPStockBillSub_WMS w left join ZPStockBillEntry s on s.FInterID=w.HSourceInterID and s.FEntryID=w.HSourceEntryID
where HInterID=@FInterID and HBillType='6'
go
create procedure h_p_Kf_VirtualStockOutBillSub_Insert_K3 @FInterID int, @FBillNo varchar(50) as
delete from ZPStockBillEntry where FInterID=@FInterID;
insert into ZPStockBillEntry (FInterID, FEntryID, FBrNo, FMapNumber, FMapName, FItemID, FAuxPropID, FUnitID, FBatchNo,
  FSecCoefficient, Fauxqty, FQty, FSecQty, FKFPeriod, FDCStockID, FDCSPID, FNote, FSourceBillNo, FSourceTranType, FSourceInterID,
  FSourceEntryID)
select @FInterID, HEntryID, '0', '', '', HMaterID, isnull(s.FAuxPropID,0), isnull(s.FUnitID,0), isnull(s.FBatchNo,''),
  isnull(s.FSecCoefficient,0), HQty, HQty, 0, 0, HWhID, 0, '', HSourceBillNo, HSourceBillType, HSourceInterID, HSourceEntryID
from Local.dbo.Kf_ZPStockBillSub_WMS w left join ZPStockBillEntry s on s.FInterID=w.HSourceInterID and s.FEntryID=w.HSourceEntryID
where HInterID=@FInterID and HBillType='26'
go
create procedure h_p_Kf_VirtualStockMoveBillSub_Insert_K3 @FInterID int, @FBillNo varchar(50) as
delete from POStockBillEntry where FInterID=@FInterID;
insert into POStockBillEntry (FInterID, FEntryID, FBrNo, FItemID, FAuxPropID, FUnitID, FBatchNo, FSecCoefficient, Fauxqty, FQty,
  FSecQty, Fauxprice, Famount, FKFPeriod, FDCStockID, FDCSPID, FSCStockID, FSCSPID, FNote, FSourceBillNo, FSourceTranType,
  FSourceInterID, FSourceEntryID)
select @FInterID, HEntryID, '0', HMaterID, isnull(s.FAuxPropID,0), isnull(s.FUnitID,0), isnull(s.FBatchNo,''),
  isnull(s.FSecCoefficient,0), HQty, HQty, 0, isnull(s.Fauxprice,0), isnull(s.Fauxprice,0)*HQty, 0, HWhID, 0,
  isnull(s.FSCStockID,0), isnull(s.FSCSPID,0), '', HSourceBillNo, HSourceBillType, HSourceInterID, HSourceEntryID
from Local.dbo.Kf_POStockBillSub_WMS w left join POStockBillEntry s on s.FInterID=w.HSourceInterID and s.FEntryID=w.HSourceEntryID
where HInterID=@FInterID and HBillType='74'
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
