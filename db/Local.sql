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
-- The web approval of a K3 bill (its K3 internal ID and bill type): accepted (1) or refused (0).
create table Web_BillCheck (HInterID bigint, HBillType bigint, HAccept bit, HCheckDate datetime, primary key (HInterID, HBillType))
go
create procedure h_p_Web_WebAccept @InterID bigint, @BillType bigint as
delete from Web_BillCheck where HInterID=@InterID and HBillType=@BillType;
insert into Web_BillCheck (HInterID, HBillType, HAccept, HCheckDate) values (@InterID, @BillType, 1, getdate())
go
create procedure h_p_Web_WebRefuse @InterID bigint, @BillType bigint as
delete from Web_BillCheck where HInterID=@InterID and HBillType=@BillType;
insert into Web_BillCheck (HInterID, HBillType, HAccept, HCheckDate) values (@InterID, @BillType, 0, getdate())
go

-- == K3 stock bills ==
