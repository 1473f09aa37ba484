DROP TABLE [AlphaFile]
GO
DROP TABLE [Memo]
GO
DROP TABLE [CurrencyTag]
GO
DROP TABLE [TaxInformation]
GO
