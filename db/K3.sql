-- The product's own procedures (h_p_*) that live in the K3 database, in plain T-SQL. Batches are
-- separated by "go" lines. A procedure that reads the product's own database names it Local.dbo.

-- == Basic data ==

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
