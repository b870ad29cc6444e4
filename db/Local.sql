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
create table K3_SeOrderBill_CheckExtend (HItemID int identity(1,1) primary key, HInterID int, HBillNo varchar(50), HCusID int,
  HCusNumber varchar(50), HBacker varchar(50), HBackDate datetime, HDataChecker varchar(50), HDataCheckDate datetime,
  HDataCheckNote varchar(255), HOverRateChecker varchar(50), HOverRateCheckDate datetime, HOverRateCheckNote varchar(255),
  HProdAbilityChecker varchar(50), HProdAbilityCheckDate datetime, HProdAbilityCheckNote varchar(255), HCostChecker varchar(50),
  HCostCheckDate datetime, HCostCheckNote varchar(255), HAccAgeChecker varchar(50), HAccAgeCheckDate datetime,
  HAccAgeCheckNote varchar(255), HStatus int)
go
create table OF_EmpTempRoomQuitBillMain (HYear int, HPeriod int, HBillType varchar(50), HBillSubType varchar(50), HInterID int primary key,
  HDate datetime, HBillNo varchar(50), HBillStatus int, HCheckItemNowID int, HCheckItemNextID int, HCheckFlowID int, HRemark varchar(255),
  HBackDate datetime, HBacker varchar(50), HCheckDate datetime, HChecker varchar(50), HMaker varchar(50), HMakeDate datetime,
  HUpDateDate datetime, HUpDater varchar(50), HCloseDate datetime, HCloseMan varchar(50), HCloseType bit, HDeleteDate datetime,
  HDeleteMan varchar(50), HManagerID int, HKeepID int, HRequestNote varchar(255), HMainSourceBillType varchar(50), HMainSourceInterID int,
  HMainSourceEntryID int, HMainSourceBillNo varchar(50))
go
create table OF_EmpTempRoomQuitBillSub (HInterID int, HEntryID int, HSourceInterID int, HSourceEntryID int, HSourceBillType varchar(50),
  HSourceBillNo varchar(50), HRelationQty decimal(18,4), HRelationMoney decimal(18,4), HCloseMan varchar(50), HCloseType bit,
  HEntryCloseDate datetime, HRemark varchar(255), HEmpName varchar(50), HCompName varchar(50), HLinkPhone varchar(50), HDeptID int,
  HBuildingID int, HHouseTypeID int, HDormID int, primary key (HInterID, HEntryID))
go
create table Kf_ICStockBillMain (HInterID int primary key, HBillNo varchar(50), HDate datetime not null, HYear int, HPeriod int,
  HRemark varchar(255), HDeptID int, HEmpID int, HManagerID int, HSupID int, HSecManagerID int, HWHID int, HKeeperID int,
  HExplanation varchar(255), HRedBlueFlag bit not null, HInnerBillNo varchar(50), HSCWHID int, HMaker varchar(50), HMakeDate datetime,
  HUpDateDate datetime, HUpDater varchar(50), HCheckDate datetime, HChecker varchar(50), HCloseDate datetime, HCloseMan varchar(50),
  HDeleteDate datetime, HDeleteMan varchar(50))
go
create table Kf_ICStockBillSub (HInterID int, HEntryID int, HMaterID int, HPropertyID int, HUnitID int, HSecUnitID int,
  HSecUnitRate decimal(18,4), HWHID int, HSCWHID int, HRemark varchar(255), HQty decimal(18,4), HQtyMust decimal(18,4),
  HPrice decimal(18,4), HMoney decimal(18,4), HCloseMan varchar(50), HCloseType bit not null, HSourceInterID int, HSourceEntryID int,
  HSourceBillType varchar(50), HSourceBillNo varchar(50), HSeOrderInterID int, HSeOrderEntryID int, HSeOrderBillNo varchar(50),
  HPOOrderBillNo varchar(50), HPOOrderInterID int, HPOOrderEntryID int, HRelationQty decimal(18,4), primary key (HInterID, HEntryID))
go
create table Gy_CheckToolsFileMain (HInterID int primary key, HBillNo varchar(50), HDate datetime, HYear int, HPeriod int,
  HCheckItemNowID int, HCheckItemNextID int, HCheckFlowID int, HRemark varchar(255), HBillStatus int, HBillType varchar(50),
  HBillSubType varchar(50), HMaker varchar(50), HMakeDate datetime, HUpDateDate datetime, HUpDater varchar(50), HBackDate datetime,
  HBacker varchar(50), HCheckDate datetime, HChecker varchar(50), HCloseDate datetime, HCloseMan varchar(50), HDeleteDate datetime,
  HDeleteMan varchar(50), HPrintQty int, HCheckToolsNumber varchar(50), HCheckToolsNo varchar(50), HName varchar(50), HModel varchar(50),
  HModel2 varchar(50), HBarCode varchar(50), HSubjoin varchar(50), HSubjoin2 varchar(50), HSubjoin3 varchar(50), HPICNo varchar(50),
  HMaterID int, HMaterNumber varchar(50), HCheckToolsType int, HUnitID int, HSecUnitID int, HSecUnitRate decimal(18,4), HInComDate datetime,
  HOutComDate datetime, HOutComNo varchar(50), HDeptID int, HBatchNo varchar(50), HSupID int, HSupNumber varchar(50),
  HCheckToolsStatus varchar(50), HWhID int, HVersion varchar(50), HSPGroupID int, HSPID int, HDesignLife decimal(18,4),
  HUseLife decimal(18,4), HLeaveLife decimal(18,4), HProdQty decimal(18,4), HProdWeight decimal(18,4))
go
create table Gy_CheckToolsFileSub (HInterID int, HEntryID int, primary key (HInterID, HEntryID))
go
create table Xs_FillBeerDiscountBillMain (HYear int, HPeriod int, HBillType varchar(50), HBillSubType varchar(50), HInterID int primary key,
  HDate datetime, HBillNo varchar(50), HBillStatus int, HCheckItemNowID int, HCheckItemNextID int, HCheckFlowID int, HRemark varchar(255),
  HBackDate datetime, HBacker varchar(50), HCheckDate datetime, HChecker varchar(50), HMaker varchar(50), HMakeDate datetime,
  HUpDateDate datetime, HUpDater varchar(50), HCloseDate datetime, HCloseMan varchar(50), HCloseType bit, HDeleteDate datetime,
  HDeleteMan varchar(50), HBackRemark varchar(255), HMainSourceBillType varchar(50), HMainSourceInterID int, HMainSourceEntryID int,
  HMainSourceBillNo varchar(50), HPrintQty int, HType varchar(50), HCusID int, HCusTypeID int, HDeptID int, HEmpID int, HManagerID int,
  HExplanation varchar(255), HInnerBillNo varchar(50))
go
create table Xs_FillBeerDiscountBillSub (HInterID int, HBillNo_bak varchar(50), HEntryID int, HSourceInterID int, HSourceEntryID int,
  HSourceBillType varchar(50), HSourceBillNo varchar(50), HRelationQty decimal(18,4), HRelationMoney decimal(18,4), HCloseMan varchar(50),
  HCloseType bit, HEntryCloseDate datetime, HRemark varchar(255), HMaterID int, HUnitID int, HQty decimal(18,4), HPrice decimal(18,4),
  HMoney decimal(18,4), HReason varchar(255), primary key (HInterID, HEntryID))
go
create table Sc_PackUnionBillMain (HYear int, HPeriod int, HBillType varchar(50), HInterID int primary key, HDate datetime not null,
  HBillNo varchar(50), HBillStatus int, HRemark varchar(255), HICMOInterID int, HICMOBillNo varchar(50), HBarCode_Pack varchar(50),
  HMaterID int, HUnitID int, HMaker varchar(50), HMakeDate datetime, HBacker varchar(50), HBackDate datetime, HChecker varchar(50),
  HCheckDate datetime, HUpDateDate datetime, HUpDater varchar(50), HCloseDate datetime, HCloseMan varchar(50), HDeleteDate datetime,
  HDeleteMan varchar(50))
go
create table Sc_PackUnionBillSub (HInterID int, HEntryID int, HMaterID int, HUnitID int, HQty decimal(18,4), HSourceID int, HEquipID int,
  HGroupID int, HWorkerID int, HScanDate datetime not null, HBarCode varchar(50), HBarCode_Pack varchar(50), HRemark varchar(255),
  HCloseMan varchar(50), HCloseType bit, HSourceInterID int, HSourceEntryID int, HSourceBillType varchar(50), HSourceBillNo varchar(50),
  HRelationQty decimal(18,4), HRelationMoney decimal(18,4), HStatus int, primary key (HInterID, HEntryID))
go
create table Xs_ClearCustInvoiceBillMain (HYear int, HPeriod int, HBillType varchar(50), HBillSubType varchar(50), HInterID int primary key,
  HDate datetime, HBillNo varchar(50), HBillStatus int, HCheckItemNowID int, HCheckItemNextID int, HCheckFlowID int, HRemark varchar(255),
  HBackDate datetime, HBacker varchar(50), HCheckDate datetime, HChecker varchar(50), HMaker varchar(50), HMakeDate datetime,
  HUpDateDate datetime, HUpDater varchar(50), HCloseDate datetime, HCloseMan varchar(50), HCloseType bit, HDeleteDate datetime,
  HDeleteMan varchar(50), HTO varchar(50), HCommercialInvoiceNo varchar(50), HDate2 datetime, HPortOfLoad varchar(50),
  HPortOfDischarge varchar(50), HETD varchar(50), HLCNo varchar(50), HDateOfIssue varchar(50), HFOBPort varchar(50),
  HVesselName varchar(50), HContainerNo varchar(50), HBLNo varchar(50), HTotal varchar(50), HContainer varchar(50),
  HGrossWeight varchar(50), HMeasurement varchar(50), HShipMark varchar(255))
go
create table Xs_ClearCustInvoiceBillSub (HInterID int, HBillNo_bak varchar(50), HEntryID int, HSourceInterID int, HSourceEntryID int,
  HSourceBillType varchar(50), HSourceBillNo varchar(50), HRelationQty decimal(18,4), HRelationMoney decimal(18,4), HCloseMan varchar(50),
  HCloseType bit, HEntryCloseDate datetime, HRemark varchar(255), HMaterID int, HUnitID int, HSPEC varchar(50), HDescription varchar(255),
  HNetWeight decimal(18,4), HGrossWeight decimal(18,4), HPrice decimal(18,4), HMoney decimal(18,4), primary key (HInterID, HEntryID))
go
create table Xs_CusRatingChangeBillMain (HInterID int primary key, HBillType varchar(50), HBillNo varchar(50), HDate datetime, HYear int,
  HPeriod int, HMaker varchar(50), HMakeDate datetime, HEmpID int, HDeptID int, HCusID int, HReason varchar(255), HFinanceCheck varchar(50),
  HFinanceCheckStatus varchar(50), HGeneralManager varchar(50), HGeneralManagerStatus varchar(50), HOldRating decimal(18,4),
  HNewRating decimal(18,4), HUpDater varchar(50), HUpDateDate datetime, HBackDate datetime, HBacker varchar(50), HCheckDate datetime,
  HChecker varchar(50), HCloseDate datetime, HCloseMan varchar(50), HDeleteDate datetime, HDeleteMan varchar(50))
go
create table Xs_CusRatingChangeBillSub (HInterID int, HEntryID int, primary key (HInterID, HEntryID))
go
create table Sc_ProcExchReportMain (HInterID int primary key, HBillNo varchar(50), HDate datetime, HYear int, HPeriod int,
  HCheckItemNowID int, HCheckItemNextID int, HCheckFlowID int, HRemark varchar(255), HBillStatus int, HBillType varchar(50),
  HBillSubType varchar(50), HMaker varchar(50), HMakeDate datetime, HUpDateDate datetime, HUpDater varchar(50), HBackDate datetime,
  HBacker varchar(50), HCheckDate datetime, HChecker varchar(50), HCloseDate datetime, HCloseMan varchar(50), HDeleteDate datetime,
  HDeleteMan varchar(50), HICMOInterID int, HICMOBillNo varchar(50), HDeptID int, HDeptNumber varchar(50), HGroupID int,
  HGroupNumber varchar(50), HMaterID int, HMaterNumber varchar(50), HUnitID int, HUnitNumber varchar(50), HPlanQty decimal(18,4),
  HInStockQty decimal(18,4), HSumTimes float, HExplanation varchar(255), HInnerBillNo varchar(50))
go
create table Sc_ProcExchReportSub (HInterID int, HBillNo_bak varchar(50), HEntryID int, HSourceInterID int, HSourceEntryID int,
  HSourceBillType varchar(50), HSourceBillNo varchar(50), HRelationQty decimal(18,4), HRelationMoney decimal(18,4), HCloseMan varchar(50),
  HCloseType bit, HEntryCloseDate datetime, HRemark varchar(255), HProcID int, HProcNumber varchar(50), HMaterID int,
  HMaterNumber varchar(50), HEmpID int, HEmpNumber varchar(50), HSourceID int, HRelBeginDate datetime, HRelEndDate datetime, HTimes float,
  HQty decimal(18,4), HCheckQty decimal(18,4), HBadCount float, HWasterQty float, HWasterQty2 float, HWeight decimal(18,4),
  HPrice decimal(18,4), HMoney float, HBadPrirce float, HBadMoney float, HWasterPrice float, HWasterMoney float, HQualityRate float,
  HSecUnitQty1 decimal(18,4), HSecUnitRate1 float, HSecUnitQty2 decimal(18,4), HSecUnitRate2 float, HUsingQty float, HSelfBadCount float,
  HPreBadCount float, HPayMentQty float, HOtherDeduct float, HRelPay float, HOtherItem1 varchar(50), HOtherItem2 varchar(50),
  HOtherItem3 varchar(50), HOtherItem4 varchar(50), HOtherItem5 varchar(50), HPackType varchar(50), HCheckEmpID int, HProcPlanInterID int,
  HProcPlanEntryID int, HProcPlanBillNo varchar(50), HICMOInterID int, HICMOBillNo varchar(50), HWWOrderInterID int, HWWOrderEntryID int,
  HWWOrderBillNo varchar(50), HSeOrderInterID int, HSeOrderEntryID int, HSeOrderBillNo varchar(50), HProcExchInterID int,
  HProcExchEntryID int, HProcExchBillNo varchar(50), primary key (HInterID, HEntryID))
go
create table Sc_MESBeginWorkBillMain (HInterID int primary key, HBillNo varchar(50), HDate datetime, HYear int, HPeriod int,
  HCheckItemNowID int, HCheckItemNextID int, HCheckFlowID int, HRemark varchar(255), HBillStatus int, HBillType varchar(50),
  HBillSubType varchar(50), HMaker varchar(50), HMakeDate datetime, HUpDateDate datetime, HUpDater varchar(50), HBackDate datetime,
  HBacker varchar(50), HCheckDate datetime, HChecker varchar(50), HCloseDate datetime, HCloseMan varchar(50), HDeleteDate datetime,
  HDeleteMan varchar(50), HPrintQty int, HICMOInterID int, HICMOBillNo varchar(50), HProcPlanInterID int, HProcPlanEntryID int,
  HProcPlanBillNo varchar(50), HProcExchInterID int, HProcExchEntryID int, HProcExchBillNo varchar(50), HMaterID int, HProcID int,
  HICMOQty int, HPlanQty int, HBeginWorkTime datetime, HSourceID int, HGroupID int, HDeptID int, HEmpID int, HReportType varchar(50),
  HBarCode varchar(50), HAddr varchar(50), HBarCodeMaker varchar(50), HBarCodeMakeDate datetime)
go
create table Sc_MESBeginWorkBillSub (HInterID int, HEntryID int, primary key (HInterID, HEntryID))
go
create table Sc_MESEndWorkBillMain (HInterID int primary key, HBillNo varchar(50), HDate datetime, HYear int, HPeriod int,
  HCheckItemNowID int, HCheckItemNextID int, HCheckFlowID int, HRemark varchar(255), HBillStatus int, HBillType varchar(50),
  HBillSubType varchar(50), HMaker varchar(50), HMakeDate datetime, HUpDateDate datetime, HUpDater varchar(50), HBackDate datetime,
  HBacker varchar(50), HCheckDate datetime, HChecker varchar(50), HCloseDate datetime, HCloseMan varchar(50), HDeleteDate datetime,
  HDeleteMan varchar(50), HPrintQty int, HICMOInterID int, HICMOBillNo varchar(50), HProcPlanInterID int, HProcPlanEntryID int,
  HProcPlanBillNo varchar(50), HProcExchInterID int, HProcExchEntryID int, HProcExchBillNo varchar(50), HMaterID int, HProcID int,
  HICMOQty int, HPlanQty int, HEndWorkTime datetime, HSourceID int, HGroupID int, HDeptID int, HEmpID int, HReportType varchar(50),
  HBarCode varchar(50), HAddr varchar(50), HBarCodeMaker varchar(50), HBarCodeMakeDate datetime, HQty int, HBadCount int, HWasterQty int,
  HWasterQty2 int, HSelfBadCount int, HPieceQty int)
go
create table Sc_MESEndWorkBillSub (HInterID int, HEntryID int, primary key (HInterID, HEntryID))
go
create table Sc_MESStopWorkBillMain (HInterID int primary key, HBillNo varchar(50), HDate datetime, HYear int, HPeriod int,
  HCheckItemNowID int, HCheckItemNextID int, HCheckFlowID int, HRemark varchar(255), HBillStatus int, HBillType varchar(50),
  HBillSubType varchar(50), HMaker varchar(50), HMakeDate datetime, HUpDateDate datetime, HUpDater varchar(50), HBackDate datetime,
  HBacker varchar(50), HCheckDate datetime, HChecker varchar(50), HCloseDate datetime, HCloseMan varchar(50), HDeleteDate datetime,
  HDeleteMan varchar(50), HPrintQty int, HICMOInterID int, HICMOBillNo varchar(50), HProcPlanInterID int, HProcPlanEntryID int,
  HProcPlanBillNo varchar(50), HProcExchInterID int, HProcExchEntryID int, HProcExchBillNo varchar(50), HMaterID int, HProcID int,
  HICMOQty int, HPlanQty int, HStopBeginWorkTime datetime, HStopEndWorkTime datetime, HSourceID int, HGroupID int, HDeptID int, HEmpID int,
  HReportType varchar(50), HBarCode varchar(50), HAddr varchar(50), HBarCodeMaker varchar(50), HBarCodeMakeDate datetime,
  HStopReason varchar(255))
go
create table Sc_MESStopWorkBillSub (HInterID int, HEntryID int, primary key (HInterID, HEntryID))
go
create table Sc_StationInBillMain (HInterID int primary key, HBillNo varchar(50), HDate datetime, HYear int, HPeriod int,
  HCheckItemNowID int, HCheckItemNextID int, HCheckFlowID int, HRemark varchar(255), HBillStatus int, HBillType varchar(50),
  HBillSubType varchar(50), HMaker varchar(50), HMakeDate datetime, HUpDateDate datetime, HUpDater varchar(50), HBackDate datetime,
  HBacker varchar(50), HCheckDate datetime, HChecker varchar(50), HCloseDate datetime, HCloseMan varchar(50), HDeleteDate datetime,
  HDeleteMan varchar(50), HPrintQty int, HICMOInterID int, HICMOBillNo varchar(50), HProcPlanInterID int, HProcPlanEntryID int,
  HProcPlanBillNo varchar(50), HProcExchInterID int, HProcExchEntryID int, HProcExchBillNo varchar(50), HMaterID int, HProcID int,
  HICMOQty int, HPlanQty int, HStationInTime datetime, HSourceID int, HGroupID int, HDeptID int, HEmpID int, HReportType varchar(50),
  HBarCode varchar(50), HAddr varchar(50), HBarCodeMaker varchar(50), HBarCodeMakeDate datetime)
go
create table Sc_StationInBillSub (HInterID int, HEntryID int, primary key (HInterID, HEntryID))
go
create table Sc_StationOutBillMain (HInterID int primary key, HBillNo varchar(50), HDate datetime, HYear int, HPeriod int,
  HCheckItemNowID int, HCheckItemNextID int, HCheckFlowID int, HRemark varchar(255), HBillStatus int, HBillType varchar(50),
  HBillSubType varchar(50), HMaker varchar(50), HMakeDate datetime, HUpDateDate datetime, HUpDater varchar(50), HBackDate datetime,
  HBacker varchar(50), HCheckDate datetime, HChecker varchar(50), HCloseDate datetime, HCloseMan varchar(50), HDeleteDate datetime,
  HDeleteMan varchar(50), HPrintQty int, HICMOInterID int, HICMOBillNo varchar(50), HProcPlanInterID int, HProcPlanEntryID int,
  HProcPlanBillNo varchar(50), HProcExchInterID int, HProcExchEntryID int, HProcExchBillNo varchar(50), HMaterID int, HProcID int,
  HICMOQty int, HPlanQty int, HStationOutTime datetime, HSourceID int, HGroupID int, HDeptID int, HEmpID int, HReportType varchar(50),
  HBarCode varchar(50), HAddr varchar(50), HBarCodeMaker varchar(50), HBarCodeMakeDate datetime)
go
create table Sc_StationOutBillSub (HInterID int, HEntryID int, primary key (HInterID, HEntryID))
go
-- Packing lines as the handheld lists them.
create view h_v_Sc_PackUnionBillSub as
select HInterID, HEntryID, HBarCode, HBarCode_Pack, HMaterID, HUnitID, HQty, HScanDate, HStatus, HRemark
from Sc_PackUnionBillSub
go
-- The on-hand stock of one material in one warehouse, from K3's inventory; no row when there is none.
create procedure h_p_Kf_Get_ICInventoryQty @HMaterID bigint, @HWhID bigint as
select sum(FQty) HQty from K3.dbo.ICInventory where FItemID=@HMaterID and FStockID=@HWhID group by FItemID, FStockID
go
-- Starts the review flow of a sales order whose review row has just been written: 99 when the order
-- has this one review, otherwise 0 and the message shown to the user.
create procedure h_p_GetNextChecker_Order @HInterID int as
select case when count(*)=1 then 99 else 0 end HBack,
  case when count(*)=1 then '' else '该销售订单已有评审，不能重复提交！' end HRemark
from K3_SeOrderBill_CheckExtend where HInterID=@HInterID
go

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
