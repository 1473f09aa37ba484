ALTER TABLE [BusinessEvent] ADD [PaymentDetailsId] int
GO
ALTER TABLE [BusinessEvent] ADD [SaleEventId] int
GO
ALTER TABLE [BusinessEvent] ADD [PurchaseEventId] int
GO
ALTER TABLE [BusinessEvent] ADD [SourceSaleOrderId] int
GO
ALTER TABLE [BusinessEvent] ADD [SaleOrigin] int
GO
ALTER TABLE [BusinessEvent] ADD [PurchaseOrigin] int
GO
ALTER TABLE [BusinessEvent] ADD [IsDeposited] bit
GO
ALTER TABLE [BusinessEvent] ADD [IsElectronicallyProcessed] bit
GO
ALTER TABLE [BusinessEvent] ADD [IsTransfer] bit
GO
ALTER TABLE [BusinessEvent] ADD [ChequeAlreadyPrinted] bit
GO
ALTER TABLE [BusinessEvent] ADD [EmployeePaymentMethod] int
GO
ALTER TABLE [BusinessEvent] ADD [PayPeriodStart] datetime
GO
ALTER TABLE [BusinessEvent] ADD [PayPeriodEnd] datetime
GO
ALTER TABLE [BusinessEvent] ADD [PayPeriodCount] int
GO
ALTER TABLE [BusinessEvent] ADD [NumberOfPayPeriods] float
GO
ALTER TABLE [BusinessEvent] ADD [TimeSheetEntryTransactionId] int
GO
ALTER TABLE [BusinessEvent] ADD [InsertDateTime] datetime
GO
ALTER TABLE [BusinessEvent] ADD [Text01] nvarchar(255)
GO
ALTER TABLE [BusinessEvent] ADD [Text02] nvarchar(255)
GO
ALTER TABLE [BusinessEvent] ADD [Text03] nvarchar(255)
GO
CREATE TABLE [BusinessEventLine] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Type] int NOT NULL,
    [AccountId] int,
    [IsCredit] bit,
    [Amount] numeric(19,4),
    [AmountForeign] numeric(19,4),
    [JobId] int,
    [Description] nvarchar(255),
    [Date] datetime,
    [ParentBusinessEventId] int NOT NULL,
    [UnitCount] numeric(19,4),
    [UnitAmount] numeric(19,4),
    [UnitAmountForeign] numeric(19,4),
    [PercentDiscount] numeric(19,4),
    [ItemId] int,
    [ActivityId] int,
    [TaxTransactionId] int,
    [LocationId] int,
    [OriginalEventId] int,
    [LineNumber] int NOT NULL,
    [SaleEventId] int,
    [PurchaseEventId] int,
    [SaleOrderId] int,
    [PurchaseOrderId] int,
    [PurchaseOrderItemLineId] int,
    [IsReimbursed] bit,
    [PayrollCategoryId] int,
    [SuperannuationFundId] int,
    [EmployeePaymentEventId] int,
    [EmployeePaymentEventLineId] int,
    [UnitAmountInclusive] numeric(19,4),
    [UnitAmountInclusiveForeign] numeric(19,4),
    [GainLossAccountId] int,
    [GainLossAmount] numeric(19,4)
)
GO
CREATE TABLE [JournalTransaction] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [JournalType] int NOT NULL,
    [Description] ntext,
    [Is13Period] bit NOT NULL,
    [DateOccurred] datetime,
    [BusinessEventId] int,
    [DatePosted] datetime,
    [ForeignCurrencyId] int,
    [ForeignCurrencyCode] nvarchar(255),
    [Status] int NOT NULL,
    [EventIdentifier] nvarchar(255),
    [UserId] int NOT NULL,
    [SessionId] uniqueidentifier NOT NULL,
    [AuditDateOccurred] datetime NOT NULL,
    [AuditOperationType] int NOT NULL,
    [ReversalJournalTransactionId] int,
    [RowIntegrity] image
)
GO
CREATE TABLE [JournalLine] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [JournalTransactionRecordId] int NOT NULL,
    [Description] nvarchar(255),
    [AccountRecordId] int,
    [Amount] numeric(19,4) NOT NULL,
    [AmountForeign] numeric(19,4),
    [IsCredit] bit NOT NULL,
    [JobId] int,
    [Cleared] bit NOT NULL,
    [ReconciledDate] datetime
)
GO
CREATE TABLE [EmployeePaymentEventLine] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [EmployeePaymentEventId] int NOT NULL,
    [Type] int NOT NULL,
    [AccountId] int,
    [ExpenseAccountId] int,
    [PayrollCategoryId] int,
    [EntitlementPayrollCategoryId] int,
    [Amount] numeric(19,4),
    [Hours] numeric(19,4),
    [IsLiabilityPaid] bit,
    [StartDate] datetime,
    [EndDate] datetime,
    [Notes] ntext
)
GO
CREATE TABLE [PayLiabilityDetails] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ParentBusinessEventLineId] int NOT NULL,
    [EmployeePaymentEventId] int NOT NULL,
    [EmployeePaymentEventLineId] int NOT NULL,
    [Amount] numeric(19,4)
)
GO
CREATE TABLE [EmployeePaymentEventAllocation] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [EmployeePaymentEventId] int NOT NULL,
    [AllocationType] int NOT NULL,
    [Amount] numeric(19,4) NOT NULL,
    [BankingDetailsId] int NOT NULL,
    [AccountNumber] int NOT NULL,
    [CalculatedAmount] numeric(19,4) NOT NULL
)
GO
CREATE TABLE [EmployeePaymentEventFinancialLineJobAllocation] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [EmployeePaymentEventLineId] int NOT NULL,
    [JobId] int NOT NULL,
    [Amount] numeric(19,4) NOT NULL,
    [IsReimbursed] bit NOT NULL
)
GO
CREATE TABLE [EmployeePaymentEventTimeAllocation] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [EmployeePaymentEventId] int NOT NULL,
    [TimesheetEntryId] int,
    [ActivitySlipId] int,
    [HoursPaid] numeric(19,4) NOT NULL
)
GO
CREATE TABLE [TimeSheetEntryTransaction] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Memo] ntext,
    [Date] datetime NOT NULL
)
GO
CREATE TABLE [TimeSheetEntryTransactionLine] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [TimeSheetEntryTransactionId] int NOT NULL,
    [TimesheetEntryId] int NOT NULL,
    [HoursPaid] numeric(19,4) NOT NULL
)
GO
CREATE TABLE [EventProperty] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Type] int NOT NULL,
    [BusinessEventId] int NOT NULL,
    [Name] nvarchar(255),
    [ValueString] ntext,
    [ValueInt] int,
    [ValueDecimal] numeric(19,4),
    [ValueBool] bit,
    [ValueDateTime] datetime,
    [ValueBinary] image
)
GO
CREATE TABLE [EventTemplateProperty] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Type] int NOT NULL,
    [EventTemplateId] int NOT NULL,
    [Name] nvarchar(255),
    [ValueString] ntext,
    [ValueInt] int,
    [ValueDecimal] numeric(19,4),
    [ValueBool] bit,
    [ValueDateTime] datetime,
    [ValueBinary] image
)
GO
CREATE TABLE [Action] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Type] smallint NOT NULL,
    [BusinessEventTemplateId] int,
    [SaleOrderTemplateId] int,
    [SaleQuoteTemplateId] int,
    [PurchaseOrderTemplateId] int,
    [PurchaseQuoteTemplateId] int,
    [UserId] int,
    [IsNotifyScreenRecalc] bit NOT NULL,
    [UniqueId] nvarchar(255),
    [Reference] nvarchar(255),
    [DoSecurityCheck] bit NOT NULL
)
GO
CREATE TABLE [Schedule] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Type] int NOT NULL,
    [Name] nvarchar(255),
    [NextDue] datetime NOT NULL,
    [Frequency] smallint,
    [LastDue] datetime,
    [DueDate] datetime NOT NULL,
    [EndDate] datetime,
    [Recurrence] int NOT NULL,
    [Occurrences] int,
    [RemainingOccurrences] int,
    [DateInterval] int,
    [SubPeriod] int,
    [SubPeriodicNextDueDate] datetime,
    [RepeatDate] datetime,
    [AdjustedNextDueDate] datetime,
    [StartDate] datetime NOT NULL
)
GO
CREATE TABLE [ScheduleAction] (
    [ScheduleId] int NOT NULL,
    [ActionId] int NOT NULL,
    PRIMARY KEY ([ScheduleId], [ActionId])
)
GO
CREATE TABLE [BusinessEventLineTemplate] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Type] int NOT NULL,
    [AccountId] int,
    [IsDebit] bit,
    [Amount] numeric(19,4),
    [AmountForeign] numeric(19,4),
    [JobId] int,
    [Description] nvarchar(255),
    [ParentBusinessEventTemplateId] int,
    [CardItemId] int,
    [CurrencyId] int,
    [UnitCount] numeric(19,4),
    [UnitAmount] numeric(19,4),
    [UnitAmountForeign] numeric(19,4),
    [PercentDiscount] numeric(19,4),
    [ItemId] int,
    [ActivityId] int,
    [Date] datetime,
    [TaxCodeId] int,
    [LocationId] int,
    [LineNumber] int NOT NULL
)
GO
CREATE TABLE [TaxTransaction] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Date] datetime NOT NULL,
    [TaxCodeId] int NOT NULL,
    [IsTaxCollected] bit NOT NULL
)
GO
CREATE TABLE [TaxTransactionComponent] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Type] int NOT NULL,
    [TaxTransactionId] int NOT NULL,
    [TaxCodeId] int NOT NULL,
    [AccountId] int,
    [Amount] numeric(19,4),
    [AmountForeign] numeric(19,4),
    [ForeignCurrencyId] int,
    [Rate] float,
    [Threshold] numeric(19,4),
    [ThresholdForeign] numeric(19,4),
    [CalculatedTaxAmount] numeric(19,4),
    [TaxBasisAmount] numeric(19,4),
    [TaxBasisAmountForeign] numeric(19,4),
    [CalculatedTaxAmountForeign] numeric(19,4)
)
GO
CREATE TABLE [ActivitySlip] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ProviderCardId] int NOT NULL,
    [Identifier] nvarchar(8) NOT NULL,
    [Date] datetime NOT NULL,
    [CustomerCardId] int,
    [ActivityId] int NOT NULL,
    [UnitCount] numeric(19,4) NOT NULL,
    [ExternalReference] nvarchar(255),
    [AdjustmentCount] numeric(19,4) NOT NULL,
    [AlreadyBilledCount] numeric(19,4) NOT NULL,
    [Rate] numeric(19,4) NOT NULL,
    [AdjustmentAmount] numeric(19,4) NOT NULL,
    [AlreadyBilledAmount] numeric(19,4) NOT NULL,
    [StartTime] datetime,
    [EndTime] datetime,
    [JobId] int,
    [PayrollCategoryId] int,
    [Notes] nvarchar(255),
    [HoursPaidAmount] numeric(19,4) NOT NULL,
    [HoursPaid] numeric(19,4) NOT NULL,
    [ExpenseDuration] int
)
GO
CREATE TABLE [TimesheetEntry] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Hours] numeric(19,4) NOT NULL,
    [Date] datetime NOT NULL,
    [HoursPaid] numeric(19,4) NOT NULL,
    [ExternalReference] nvarchar(255),
    [Notes] nvarchar(255),
    [EmployeeCardId] int NOT NULL,
    [PayrollCategoryId] int NOT NULL,
    [CustomerCardId] int,
    [JobId] int
)
GO
CREATE TABLE [Job] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [OpenIncome] numeric(19,4) NOT NULL,
    [OpenCosts] numeric(19,4) NOT NULL,
    [OpenExpenses] numeric(19,4) NOT NULL,
    [PercentCompleted] float NOT NULL,
    [StartDate] datetime,
    [EndDate] datetime,
    [ParentPtr] int,
    [CustomerId] int,
    [IsTaxable] bit NOT NULL,
    [IsHeader] bit NOT NULL,
    [Code] nvarchar(255),
    [IsActive] bit NOT NULL,
    [Description1] nvarchar(255),
    [Description2] nvarchar(255),
    [Description3] nvarchar(255),
    [Description4] nvarchar(255),
    [CachedTotalBudget] numeric(19,4) NOT NULL,
    [CachedBudgetedAmountCompleted] numeric(19,4) NOT NULL
)
GO
CREATE TABLE [JobCache] (
    [JobId] int NOT NULL PRIMARY KEY,
    [Income] numeric(19,4) NOT NULL,
    [Expenses] numeric(19,4) NOT NULL,
    [Cost] numeric(19,4) NOT NULL,
    [YTDGrossIncome] numeric(19,4) NOT NULL,
    [YTDGrossExpenses] numeric(19,4) NOT NULL,
    [YTDGrossCosts] numeric(19,4) NOT NULL
)
GO
CREATE TABLE [JobBudget] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [JobId] int NOT NULL,
    [AccountId] int NOT NULL,
    [Budget] numeric(19,4) NOT NULL
)
GO
CREATE TABLE [JobBalance] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [JobId] int NOT NULL,
    [AccountId] int NOT NULL,
    [OpeningBalance] numeric(19,4) NOT NULL,
    [CurrentBalance] numeric(19,4) NOT NULL
)
GO
CREATE TABLE [JobRegister] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [JobId] int NOT NULL,
    [AccountId] int NOT NULL,
    [Year] int NOT NULL,
    [Month] int NOT NULL,
    [Income] numeric(19,4) NOT NULL,
    [Cost] numeric(19,4) NOT NULL,
    [Expense] numeric(19,4) NOT NULL,
    [Income13Period] numeric(19,4) NOT NULL,
    [Cost13Period] numeric(19,4) NOT NULL,
    [Expense13Period] numeric(19,4) NOT NULL
)
GO
