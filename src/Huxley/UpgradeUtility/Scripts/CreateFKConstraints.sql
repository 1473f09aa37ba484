-- Foreign key constraints, added once the data is migrated.
ALTER TABLE [CardAddress] ADD CONSTRAINT [FK_CardAddress_Card] FOREIGN KEY ([CardId]) REFERENCES [Card] ([RecordID])
GO
ALTER TABLE [CustomerSellingDetails] ADD CONSTRAINT [FK_CustomerSellingDetails_Card] FOREIGN KEY ([CustomerId]) REFERENCES [Card] ([RecordID])
GO
ALTER TABLE [SupplierBuyingDetails] ADD CONSTRAINT [FK_SupplierBuyingDetails_Card] FOREIGN KEY ([SupplierId]) REFERENCES [Card] ([RecordID])
GO
ALTER TABLE [EmployeePayrollDetails] ADD CONSTRAINT [FK_EmployeePayrollDetails_Card] FOREIGN KEY ([EmployeeId]) REFERENCES [Card] ([RecordID])
GO
ALTER TABLE [JournalLine] ADD CONSTRAINT [FK_JournalLine_JournalTransaction] FOREIGN KEY ([JournalTransactionRecordId]) REFERENCES [JournalTransaction] ([RecordID])
GO
ALTER TABLE [TaxTransactionComponent] ADD CONSTRAINT [FK_TaxTransactionComponent_TaxTransaction] FOREIGN KEY ([TaxTransactionId]) REFERENCES [TaxTransaction] ([RecordID])
GO
ALTER TABLE [ItemRegister] ADD CONSTRAINT [FK_ItemRegister_Item] FOREIGN KEY ([ItemId]) REFERENCES [Item] ([RecordID])
GO
