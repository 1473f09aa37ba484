-- Drops the temporary migration tables.
DROP TABLE [SaleAndPurchaseText]
GO
