-- The product's own database ("Local"): the tables, views and procedures the jobs of this
-- library use, in plain T-SQL. Batches are separated by "go" lines.

-- Local bill IDs: the last HInterID handed out for each bill type (ClsPub.CreateBillID).
create table Xt_BillID (HBillType varchar(50) primary key, HMaxID int not null)
go

-- == Source-bill lists ==
create table Xs_SellPlanBillMain (HInterID int primary key, HBillNo varchar(50), HDate datetime, HCusName varchar(100), HChecker varchar(50))
go
create table Xs_SellPlanBillSub (HInterID int, HEntryID int, HMaterID int, HQty decimal(18,4), HRelationQty decimal(18,4), primary key (HInterID, HEntryID))
go
create view h_v_Xs_SellPlanBillList as
select a.HInterID hmainid, b.HEntryID hsubid, a.HBillNo 单据号, a.HDate 日期, a.HCusName 客户, a.HChecker 审核人,
  b.HMaterID 物料, b.HQty 数量, b.HRelationQty 关联数量
from Xs_SellPlanBillMain a inner join Xs_SellPlanBillSub b on a.HInterID=b.HInterID
go
create table Kf_POInStockBillMain (HInterID int primary key, HBillNo varchar(50), HDate datetime, HSupName varchar(100), HChecker varchar(50))
go
create table Kf_POInStockBillSub (HInterID int, HEntryID int, HMaterID int, HQty decimal(18,4), primary key (HInterID, HEntryID))
go
-- Purchase receipts that nobody has checked yet.
create view h_v_K3_UnCheckPOInStockBillList_Lite as
select a.HInterID hmainid, b.HEntryID hsubid, a.HBillNo 单据号, a.HDate 日期, a.HSupName 供应商, b.HMaterID 物料, b.HQty 数量
from Kf_POInStockBillMain a inner join Kf_POInStockBillSub b on a.HInterID=b.HInterID
where isnull(a.HChecker,'')=''
go
create table Xs_CustomsInvoiceBillMain (HInterID int primary key, HBillNo varchar(50), HDate datetime, HCusName varchar(100),
  HChecker varchar(50), HCloseMan varchar(50), HDeleteMan varchar(50))
go
create table Xs_CustomsInvoiceBillSub (HInterID int, HEntryID int, HMaterID int, HQty decimal(18,4), HRelationQty decimal(18,4), primary key (HInterID, HEntryID))
go
create view h_v_Xs_CustomsInvoiceBillList as
select a.HInterID hmainid, b.HEntryID hsubid, a.HBillNo 单据号, a.HDate 日期, a.HCusName 客户, a.HChecker 审核人,
  a.HCloseMan 关闭人, a.HDeleteMan 作废人, b.HMaterID 物料, b.HQty 数量, b.HRelationQty 关联数量
from Xs_CustomsInvoiceBillMain a inner join Xs_CustomsInvoiceBillSub b on a.HInterID=b.HInterID
go

-- == Look-ups ==

-- == Basic data ==

-- == Local bills ==

-- == K3 bills ==

-- == K3 stock bills ==
-- Warehouse lines of the K3 stock bills, one row per line taken from a K3 source bill line. A line
-- waits with HInterID 0 until the bill it goes into takes it.
create table Kf_ICSTJGBillSub_WMS (HItemID int identity(1,1) primary key, HInterID int, HEntryID int, HBillType varchar(10),
  HMaterID int, HProcID int, HWhID int, HGroupID int, HQty decimal(18,4), HBarCode varchar(100), HAddr varchar(100),
  HMaker varchar(50), HMakeDate datetime, HSourceInterID int, HSourceEntryID int, HSourceBillType varchar(10),
  HSourceBillNo varchar(50), HSourceItemID int)
go
create table Kf_ZPStockBillSub_WMS (HItemID int identity(1,1) primary key, HInterID int, HEntryID int, HBillType varchar(10),
  HMaterID int, HProcID int, HWhID int, HGroupID int, HQty decimal(18,4), HBarCode varchar(100), HAddr varchar(100),
  HMaker varchar(50), HMakeDate datetime, HSourceInterID int, HSourceEntryID int, HSourceBillType varchar(10),
  HSourceBillNo varchar(50), HSourceItemID int)
go
create table Kf_POStockBillSub_WMS (HItemID int identity(1,1) primary key, HInterID int, HEntryID int, HBillType varchar(10),
  HMaterID int, HProcID int, HWhID int, HGroupID int, HQty decimal(18,4), HBarCode varchar(100), HAddr varchar(100),
  HMaker varchar(50), HMakeDate datetime, HSourceInterID int, HSourceEntryID int, HSourceBillType varchar(10),
  HSourceBillNo varchar(50), HSourceItemID int)
go
-- One source line of a K3 bill taken into the waiting warehouse lines of bill type @HBillType.
create procedure h_p_Kf_ICSTJGBillSub_WMS_RowInsert @HSourceInterID int, @HSourceEntryID int, @HBillType varchar(10) as
insert into Kf_ICSTJGBillSub_WMS (HInterID, HEntryID, HBillType, HMaterID, HProcID, HWhID, HGroupID, HQty, HBarCode, HAddr,
  HMaker, HMakeDate, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo, HSourceItemID)
select 0, 0, @HBillType, e.FItemID, isnull(e.FOperID,0), isnull(e.FDCStockID,e.FSCStockID), 0, e.Fauxqty, '', '', '', getdate(), e.FInterID,
  e.FEntryID, h.FTranType, h.FBillNo, e.FEntryID
from K3.dbo.ICSTJGBillEntry e inner join K3.dbo.ICSTJGBill h on h.FInterID=e.FInterID
where e.FInterID=@HSourceInterID and e.FEntryID=@HSourceEntryID
go
create procedure h_p_Kf_ZPStockBillSub_WMS_RowInsert @HSourceInterID int, @HSourceEntryID int, @HBillType varchar(10) as
insert into Kf_ZPStockBillSub_WMS (HInterID, HEntryID, HBillType, HMaterID, HProcID, HWhID, HGroupID, HQty, HBarCode, HAddr,
  HMaker, HMakeDate, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo, HSourceItemID)
select 0, 0, @HBillType, e.FItemID, 0, e.FDCStockID, 0, e.Fauxqty, '', '', '', getdate(), e.FInterID,
  e.FEntryID, h.FTranType, h.FBillNo, e.FEntryID
from K3.dbo.ZPStockBillEntry e inner join K3.dbo.ZPStockBill h on h.FInterID=e.FInterID
where e.FInterID=@HSourceInterID and e.FEntryID=@HSourceEntryID
go
create procedure h_p_Kf_POStockBillSub_WMS_RowInsert @HSourceInterID int, @HSourceEntryID int, @HBillType varchar(10) as
insert into Kf_POStockBillSub_WMS (HInterID, HEntryID, HBillType, HMaterID, HProcID, HWhID, HGroupID, HQty, HBarCode, HAddr,
  HMaker, HMakeDate, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo, HSourceItemID)
select 0, 0, @HBillType, e.FItemID, 0, e.FDCStockID, 0, e.Fauxqty, '', '', '', getdate(), e.FInterID,
  e.FEntryID, h.FTranType, h.FBillNo, e.FEntryID
from K3.dbo.POStockBillEntry e inner join K3.dbo.POStockBill h on h.FInterID=e.FInterID
where e.FInterID=@HSourceInterID and e.FEntryID=@HSourceEntryID
go
-- The waiting warehouse lines of bill type @HBillType become the lines of bill @HInterID, numbered on.
create procedure h_p_Kf_ICSTJGBillSub_WMS_Insert @HInterID int, @HBillType varchar(10), @HBillNo varchar(50) as
update Kf_ICSTJGBillSub_WMS set HEntryID=(select isnull(max(b.HEntryID),0) from Kf_ICSTJGBillSub_WMS b where b.HInterID=@HInterID
  and b.HBillType=@HBillType) + (select count(*) from Kf_ICSTJGBillSub_WMS w where w.HInterID=0 and w.HBillType=@HBillType
  and w.HItemID<=Kf_ICSTJGBillSub_WMS.HItemID)
where HInterID=0 and HBillType=@HBillType;
update Kf_ICSTJGBillSub_WMS set HInterID=@HInterID where HInterID=0 and HBillType=@HBillType
go
create procedure h_p_Kf_ZPStockBillSub_WMS_Insert @HInterID int, @HBillType varchar(10), @HBillNo varchar(50) as
update Kf_ZPStockBillSub_WMS set HEntryID=(select isnull(max(b.HEntryID),0) from Kf_ZPStockBillSub_WMS b where b.HInterID=@HInterID
  and b.HBillType=@HBillType) + (select count(*) from Kf_ZPStockBillSub_WMS w where w.HInterID=0 and w.HBillType=@HBillType
  and w.HItemID<=Kf_ZPStockBillSub_WMS.HItemID)
where HInterID=0 and HBillType=@HBillType;
update Kf_ZPStockBillSub_WMS set HInterID=@HInterID where HInterID=0 and HBillType=@HBillType
go
create procedure h_p_Kf_POStockBillSub_WMS_Insert @HInterID int, @HBillType varchar(10), @HBillNo varchar(50) as
update Kf_POStockBillSub_WMS set HEntryID=(select isnull(max(b.HEntryID),0) from Kf_POStockBillSub_WMS b where b.HInterID=@HInterID
  and b.HBillType=@HBillType) + (select count(*) from Kf_POStockBillSub_WMS w where w.HInterID=0 and w.HBillType=@HBillType
  and w.HItemID<=Kf_POStockBillSub_WMS.HItemID)
where HInterID=0 and HBillType=@HBillType;
update Kf_POStockBillSub_WMS set HInterID=@HInterID where HInterID=0 and HBillType=@HBillType
go
-- A K3 source bill with a line taken into the warehouse lines is partly related (FStatus 2).
create procedure h_p_K3_STJGIn_Status_UPDate @HSourceInterID int, @HSourceEntryID int, @HBillType varchar(10) as
update K3.dbo.ICSTJGBill set FStatus=2 where FInterID=@HSourceInterID and FInterID in (select HSourceInterID
  from Kf_ICSTJGBillSub_WMS where HSourceInterID=@HSourceInterID and HSourceEntryID=@HSourceEntryID and HBillType=@HBillType)
go
create procedure h_p_K3_STJGOut_Status_UPDate @HSourceInterID int, @HSourceEntryID int, @HBillType varchar(10) as
update K3.dbo.ICSTJGBill set FStatus=2 where FInterID=@HSourceInterID and FInterID in (select HSourceInterID
  from Kf_ICSTJGBillSub_WMS where HSourceInterID=@HSourceInterID and HSourceEntryID=@HSourceEntryID and HBillType=@HBillType)
go
create procedure h_p_K3_MoveStock_Status_UPDate @HSourceInterID int, @HSourceEntryID int, @HBillType varchar(10) as
update K3.dbo.ZPStockBill set FStatus=2 where FInterID=@HSourceInterID and FInterID in (select HSourceInterID
  from Kf_ZPStockBillSub_WMS where HSourceInterID=@HSourceInterID and HSourceEntryID=@HSourceEntryID and HBillType=@HBillType);
update K3.dbo.POStockBill set FStatus=2 where FInterID=@HSourceInterID and FInterID in (select HSourceInterID
  from Kf_POStockBillSub_WMS where HSourceInterID=@HSourceInterID and HSourceEntryID=@HSourceEntryID and HBillType=@HBillType)
go
