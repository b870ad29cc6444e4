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
