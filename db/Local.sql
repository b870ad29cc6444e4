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
-- Coded trees of the product's own master data (the lookup classes read them as they are).
create table Gy_Appeal (HItemID int identity(1,1) primary key, HNumber varchar(50), HName varchar(100), HShortNumber varchar(50), HParentID int, HLevel int,
  HEndFlag bit, HStopflag bit, HRemark varchar(200), HHelpCode varchar(50))
go
create table Gy_AreaUser (HItemID int identity(1,1) primary key, HNumber varchar(50), HName varchar(100), HShortNumber varchar(50), HParentID int, HLevel int,
  HEndFlag bit, HStopflag bit, HRemark varchar(200), HHelpCode varchar(50), HAddress varchar(200))
go
create table Gy_CusLevel (HItemID int identity(1,1) primary key, HNumber varchar(50), HName varchar(100), HShortNumber varchar(50), HParentID int, HLevel int,
  HEndFlag bit, HStopflag bit, HRemark varchar(200), HHelpCode varchar(50))
go
create table Gy_Duty (HItemID int identity(1,1) primary key, HNumber varchar(50), HName varchar(100), HShortNumber varchar(50), HParentID int, HLevel int,
  HEndFlag bit, HStopflag bit, HRemark varchar(200), HHelpCode varchar(50), HUserGroupID int)
go
create table Gy_SecCenter (HItemID int identity(1,1) primary key, HNumber varchar(50), HName varchar(100), HShortNumber varchar(50), HParentID int, HLevel int,
  HEndFlag bit, HStopflag bit, HRemark varchar(200), HHelpCode varchar(50), HOfficeID int)
go
create table Gy_WorkItem (HItemID int identity(1,1) primary key, HNumber varchar(50), HName varchar(100), HShortNumber varchar(50), HParentID int, HLevel int,
  HEndFlag bit, HStopflag bit, HRemark varchar(200), HHelpCode varchar(50), HEnglishName varchar(100))
go
-- Warehouse barcodes, and the production groups they are made by.
create table Gy_BarCodeBill (HItemID int identity(1,1) primary key, HNumber varchar(50), HName varchar(100), HStopflag bit, HBarCode varchar(100),
  HBarCodeType varchar(50), HBatchNo varchar(50), HMaterID int, HUnitID int, HQty decimal(18,4), HSupID int, HGroupID int, HRemark varchar(200),
  HSourceBillNo varchar(50), HSourceBillType varchar(50), HSourceInterID int, HSourceEntryID int)
go
create table Gy_Group (HItemID int primary key, HName varchar(100))
go
-- Local copies of the A3 and K3 master data that the h_v_A3_* / h_v_K3_* / h_v_IF_* views present.
create table A3_Material (HItemID int primary key, HNumber varchar(50), HName varchar(100), HModel varchar(100), HBarCode varchar(100),
  HStopflag bit, HRemark varchar(200))
go
create table A3_Supplier (HItemID int primary key, HNumber varchar(50), HName varchar(100), HBarCode varchar(100), HStopflag bit, HRemark varchar(200))
go
create table IF_StockPlace (HItemID int primary key, HNumber varchar(50), HName varchar(100), HStopflag bit)
go
-- A storage location lies in one warehouse (HWhID) and one location group (HSPGroupID).
create table K3_StockPlace (HItemID int primary key, HNumber varchar(50), HName varchar(100), HStopflag bit, HSPGroupID int, HWhID int)
go
create table K3_Material (HItemID int primary key, HNumber varchar(50), HName varchar(100), HModel varchar(100), HUnitNumber varchar(50),
  HUnitName varchar(50), HUnitID int, HPicNo varchar(50), HStopflag bit, HEndFlag bit, HRemark varchar(200), HhgNumber varchar(50),
  HBarCode varchar(100), HPhaseFlag bit, HQtyDecimal int, HPriceDecimal int, HProcID int, HBigPackPrice float, HColorMidPackPrice float,
  HWhiteMidPackPrice float, HColorSmlPackPrice float, HWhiteSmlPackPrice float, HPaperCardPrice float, HPlasticBagPrice float,
  HPlasticCardPrice float)
go
create table Crm_CustomerFileMain (HInterID int primary key, HCusID int, HCusName varchar(100), HCusShortName varchar(50), HCusType varchar(50),
  HName varchar(50))
go
create view h_v_A3_Material as
select HItemID, HNumber, HName, HModel, HBarCode, HStopflag, HRemark from A3_Material
go
-- Listed whole by the base picker (its SQLName is empty): ID, code and name come first.
create view h_v_A3_Supplier as
select HItemID, HNumber, HName, HBarCode, HStopflag, HRemark from A3_Supplier
go
create view h_v_IF_StockPlace as
select HItemID, HNumber, HName, HStopflag from IF_StockPlace
go
create view h_v_K3_StockPlace as
select HItemID, HNumber, HName, HStopflag, HSPGroupID from K3_StockPlace
go
create view h_v_K3_StockPlaceByWH as
select HItemID, HNumber, HName, HWhID from K3_StockPlace
go
-- The lookup dialog reads the first seven columns by position: ID, code, name, model, unit code,
-- unit name, unit ID.
create view h_v_K3_Material as
select HItemID, HNumber, HName, HModel, HUnitNumber, HUnitName, HUnitID, HPicNo, HStopflag, HEndFlag, HRemark, HhgNumber, HBarCode,
  HPhaseFlag, HQtyDecimal, HPriceDecimal, HProcID, HBigPackPrice, HColorMidPackPrice, HWhiteMidPackPrice, HColorSmlPackPrice,
  HWhiteSmlPackPrice, HPaperCardPrice, HPlasticBagPrice, HPlasticCardPrice
from K3_Material
go
create view h_v_Crm_CustomerFileList as
select HInterID HMainID, HCusID, HCusName 客户名称, HCusShortName 客户简称, HCusType 客户分类, HName 姓名 from Crm_CustomerFileMain
go
-- A barcode with the names of its material (and the material's unit), supplier and group.
create view h_v_Gy_BarCodeBill as
select b.HItemID, b.HBarCode, b.HBarCodeType, b.HBatchNo, b.HMaterID, m.HNumber HMaterNumber, m.HName HMaterName, m.HModel HMaterModel,
  b.HUnitID, m.HUnitName, b.HQty, b.HSupID, s.HName HSupName, b.HGroupID, g.HName HGroupName, b.HRemark, b.HSourceBillNo,
  b.HSourceBillType, b.HSourceInterID, b.HSourceEntryID
from Gy_BarCodeBill b left join K3_Material m on m.HItemID=b.HMaterID left join A3_Supplier s on s.HItemID=b.HSupID
  left join Gy_Group g on g.HItemID=b.HGroupID
go

-- == Basic data ==
-- Barcode extension of the A3 warehouses (ClsA3_WareHouse_Ctl).
create table A3_WareHouse_Extend (HItemID int primary key, HNumber varchar(50), HBarCode varchar(100))
go
-- Coded trees: a child's code starts with its parent's code and a '.'.
create table Gy_SecNet (HItemID int identity(1,1) primary key, HNumber varchar(50), HName varchar(100), HHelpCode varchar(50),
  HShortNumber varchar(50), HParentID int, HLevel int, HEndFlag bit, HStopflag bit, HRemark varchar(200), HOfficeID int)
go
create table Gy_SingleBuyer (HItemID int identity(1,1) primary key, HNumber varchar(50), HName varchar(100), HHelpCode varchar(50),
  HShortNumber varchar(50), HParentID int, HLevel int, HEndFlag bit, HStopflag bit, HRemark varchar(200), HEmpID int,
  HSex varchar(10), HBirthDay varchar(30), HAge varchar(10), HLinkPhone varchar(50), HEmail varchar(100), HQQ varchar(50),
  HIDCard varchar(50), HAreaUserID int, HBuildingNo varchar(50), HRoomNo varchar(50), HAddress varchar(200))
go
create table Gy_VirtualWarehouse (HItemID int identity(1,1) primary key, HNumber varchar(50), HName varchar(100), HHelpCode varchar(50),
  HShortNumber varchar(50), HParentID int, HLevel int, HEndFlag bit, HStopflag bit, HRemark varchar(200), HUseFlag varchar(50),
  HMakeEmp varchar(50), HEmpID int, HAddress varchar(200), HPhone varchar(50), HSPFlag bit, HVirtualSPGroupID int)
go
-- Local copies of K3 production resources and warehouse extensions, keyed by the K3 item ID.
create table K3_Source (HItemID int primary key, HNumber varchar(50), HName varchar(100), HBarCode varchar(100))
go
create table K3_Warehouse_Extend (HItemID int primary key, HNumber varchar(50), HhgNumber varchar(50), HBarCode varchar(100), HProcID int)
go
-- After a record's code changed: gives its children (codes starting with the old code and '.')
-- the new code in place of the old. Both numbers come with the trailing '.'.
create procedure h_p_Gy_UpdateNumber @HTableName varchar(50), @HNumber varchar(50), @HOldNumber varchar(50) as
update Gy_SecNet set HNumber=concat(@HNumber, substring(HNumber, len(@HOldNumber)+1, len(HNumber)))
  where @HTableName='Gy_SecNet' and substring(HNumber, 1, len(@HOldNumber))=@HOldNumber;
update Gy_SingleBuyer set HNumber=concat(@HNumber, substring(HNumber, len(@HOldNumber)+1, len(HNumber)))
  where @HTableName='Gy_SingleBuyer' and substring(HNumber, 1, len(@HOldNumber))=@HOldNumber;
update Gy_VirtualWarehouse set HNumber=concat(@HNumber, substring(HNumber, len(@HOldNumber)+1, len(HNumber)))
  where @HTableName='Gy_VirtualWarehouse' and substring(HNumber, 1, len(@HOldNumber))=@HOldNumber
go

-- == Local bills ==

-- == K3 bills ==

-- == K3 stock bills ==
