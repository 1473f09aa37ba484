DROP TABLE [SaleAndPurchaseText]
GO
