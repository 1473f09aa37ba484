-- Drops the temporary migration tables.
DROP TABLE [SaleAndPurchaseText]
GO
DROP TABLE [AlphaFile]
GO
DROP TABLE [Memo]
GO
DROP TABLE [CurrencyTag]
GO
DROP TABLE [TaxInformation]
GO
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
