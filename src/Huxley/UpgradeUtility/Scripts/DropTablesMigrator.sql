DROP TABLE [CashTransaction]
GO
DROP TABLE [SaleAndPurchase]
GO
DROP TABLE [SaleAndPurchaseLine]
GO
DROP TABLE [ActivitySlipInvoiceMapping]
GO
DROP TABLE [FreightLineTaxInformation]
GO
