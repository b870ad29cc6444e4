-- The product's own procedures (h_p_*) that live in the K3 database, in plain T-SQL. Batches are
-- separated by "go" lines. A procedure that reads the product's own database names it Local.dbo.

-- == Basic data ==

-- == K3 bills ==

-- == K3 stock bills ==
