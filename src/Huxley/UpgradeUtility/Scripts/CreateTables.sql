-- Tables of the company database.
CREATE TABLE [DbVersionInfo] (
    [ProductVersion] nvarchar(50) NOT NULL,
    [FeatureSetMask] int NOT NULL
)
GO
