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

-- == K3 stock bills ==
