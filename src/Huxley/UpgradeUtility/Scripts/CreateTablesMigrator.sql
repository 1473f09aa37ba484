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
)
GO
