-- Plain stand-in for the K3 host (not K3 itself): K3's own tables and procedures, with only the
-- columns this library uses, so that the jobs can run without a K3 installation. Plain T-SQL;
-- batches are separated by "go" lines.

-- == Basic data ==

-- == K3 bills ==

-- == K3 stock bills ==
