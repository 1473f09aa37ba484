-- Temporary tables used only while migrating.
CREATE TABLE [SaleAndPurchaseText] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [RecordType] smallint NOT NULL,
    [ParentSaleAndPurchaseId] int,
    [ParentRecordId] int,
    [Flags] int NOT NULL,
    [Status] int NOT NULL,
    [AlphaInfo1] ntext,
    [AlphaInfo2] ntext,
    [AlphaInfo3] ntext,
    [AlphaInfo4] ntext,
    [AlphaInfo5] ntext,
    [AlphaInfo6] ntext
GO
CREATE TABLE [AlphaFile] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [RecordType] smallint NOT NULL,
    [ParentPtr] int NOT NULL,
    [ParentFile] smallint NOT NULL,
    [AlphaInfo01] ntext,
    [AlphaInfo02] ntext,
    [AlphaInfo03] ntext,
    [AlphaInfo04] ntext,
    [AlphaInfo05] ntext,
    [AlphaInfo06] ntext,
    [AlphaInfo07] ntext,
    [AlphaInfo08] ntext,
    [AlphaInfo09] ntext,
    [AlphaInfo10] ntext,
    [AlphaInfo11] ntext,
    [AlphaInfo12] ntext,
    [AlphaInfo13] ntext,
    [AlphaInfo14] ntext,
    [AlphaInfo15] ntext,
    [AlphaInfo16] ntext,
    [AlphaInfo17] ntext,
    [AlphaInfo18] ntext,
    [AlphaInfo19] ntext,
    [AlphaInfo20] ntext,
    [AlphaInfo21] ntext,
    [AlphaInfo22] ntext,
    [AlphaInfo23] ntext,
    [AlphaInfo24] ntext,
    [AlphaInfo25] ntext,
    [AlphaInfo26] ntext
)
GO
CREATE TABLE [TaxInformation] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [RecordType] smallint NOT NULL,
    [SubTotal] numeric(19,4) NOT NULL,
    [TaxBasis] numeric(19,4) NOT NULL,
    [TaxTotal] numeric(19,4) NOT NULL,
    [Rate] numeric(19,6) NOT NULL,
    [ECRate] numeric(19,6) NOT NULL,
    [SalesAndPurchaseRecordId] int,
    [CashTransactionRecordId] int,
    [TaxCodeRecordId] int,
    [ConsolidatedTaxCodeRecordId] int,
    [Tif] int NOT NULL
)
GO
CREATE TABLE [CurrencyTag] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ExchangeRate] float NOT NULL,
    [CurrencyRecordId] int,
    [OwnerRecordId] int,
    [OwnerFileId] smallint
)
GO
CREATE TABLE [Memo] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [RecordType] smallint NOT NULL,
    [ParentPtr] int NOT NULL,
    [ParentFile] smallint NOT NULL,
    [MemoInfo1] ntext,
    [MemoInfo2] ntext,
    [MemoInfo3] ntext,
    [MemoInfo4] ntext,
    [MemoInfo5] ntext,
    [MemoInfo6] ntext,
    [MemoInfo7] ntext,
    [MemoInfo8] ntext,
    [MemoInfo9] ntext,
    [MemoInfo10] ntext,
    [MemoInfo11] ntext,
    [MemoInfo12] ntext,
    [MemoInfo13] ntext,
    [MemoInfo14] ntext,
    [MemoInfo15] ntext,
    [MemoInfo16] ntext
)
GO
