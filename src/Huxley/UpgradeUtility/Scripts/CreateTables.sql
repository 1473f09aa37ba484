-- Tables of the company database.
CREATE TABLE [DbVersionInfo] (
    [ProductVersion] nvarchar(50) NOT NULL,
    [FeatureSetMask] int NOT NULL
)
GO
CREATE TABLE [Card] ([RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [CardType] smallint NOT NULL, [CompanyName] nvarchar(52), [Name] nvarchar(52), [CardIdentifier] nvarchar(15), [IsActive] bit NOT NULL, [IsIndividual] bit NOT NULL, [AssociatedSince] datetime, [CurrencyRecordId] int, [Notes] ntext, [PaymentDetailsId] int, [EmploymentStatus] int, [Name2] nvarchar(255), [IsSystem] bit NOT NULL)
GO
CREATE TABLE [CardAddress] ([RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [CardId] int NOT NULL, [AddressIndex] int NOT NULL, [AddressId] int NOT NULL)
GO
CREATE TABLE [CardBalanceAndHistory] ([CardId] int NOT NULL PRIMARY KEY, [CurrentBalance] numeric(19,4) NOT NULL, [CurrentBalanceForeign] numeric(19,4) NOT NULL, [HistoryHighestTransactionAmount] numeric(19,4) NOT NULL, [HistoryHighestTransactionAmountForeign] numeric(19,4) NOT NULL, [HistoryHighestBalance] numeric(19,4) NOT NULL, [HistoryHighestBalanceForeign] numeric(19,4) NOT NULL, [HistoryPaidInvoices] int NOT NULL, [HistoryLastTransaction] datetime, [HistoryLastPayment] datetime, [HistoryDaysTillPaid] int NOT NULL)
GO
CREATE TABLE [CardBalanceForeign] ([RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [CardId] int NOT NULL, [OpeningBalance] numeric(19,4) NOT NULL, [CurrentBalanceForeign] numeric(19,4) NOT NULL, [CurrencyRecordId] int, [CurrentBalance] numeric(19,4) NOT NULL)
GO
CREATE TABLE [CardCustomFieldValue] ([RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [CardId] int NOT NULL, [FieldIndex] int NOT NULL, [Value] nvarchar(255))
GO
CREATE TABLE [CardCustomListValue] ([RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [CardId] int NOT NULL, [CustomListValueId] int NOT NULL)
GO
CREATE TABLE [CardImage] ([RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [Image] image, [ImageFormat] nvarchar(255), [CardId] int NOT NULL)
GO
CREATE TABLE [CardTagMapping] ([RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [CardId] int NOT NULL, [TagId] int NOT NULL)
GO
CREATE TABLE [ContactLog] ([RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [CardId] int NOT NULL, [Header] nvarchar(255), [Body] ntext, [LogDate] datetime NOT NULL, [LogTime] int NOT NULL, [NextContact] datetime)
GO
CREATE TABLE [CustomerSellingDetails] ([CustomerId] int NOT NULL PRIMARY KEY, [InvoiceLayoutType] smallint NOT NULL, [InvoiceDeliveryType] smallint NOT NULL, [Notes] ntext, [BillingRate] numeric(19,4) NOT NULL, [UserDefinedInfo3] nvarchar(255), [UserDefinedInfo4] nvarchar(255), [UserDefinedInfo1] nvarchar(255), [Charge] bit NOT NULL, [CreditLimit] numeric(19,4) NOT NULL, [CreditLimitForeign] numeric(19,4) NOT NULL, [MaintainCreditLimit] bit NOT NULL, [VolumeDiscount] float NOT NULL, [TermsId] int NOT NULL, [PriceLevelId] int, [IncomeAccountId] int, [SalespersonId] int, [CommentId] int, [ShippingMethodId] int, [TaxCodeId] int NOT NULL, [FreightTaxCodeId] int NOT NULL, [UserDefinedInfo2] nvarchar(255))
GO
CREATE TABLE [EmployeePayrollDetailsLine] ([RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [Type] int NOT NULL, [EmployeePayrollDetailsId] int NOT NULL, [PayrollCategoryId] int NOT NULL, [JobId] int, [Amount] numeric(19,4), [HourlyRate] numeric(19,4))
GO
CREATE TABLE [PaymentDetails] ([RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [PaymentMethodId] int NOT NULL, [Notes1] nvarchar(255), [Notes2] nvarchar(255), [Notes3] nvarchar(255), [Notes4] nvarchar(255), [Notes5] nvarchar(255), [Notes6] nvarchar(255), [Notes7] nvarchar(255), [LastFourDigits] nvarchar(4))
GO
CREATE TABLE [SupplierBuyingDetails] ([SupplierId] int NOT NULL PRIMARY KEY, [InvoiceLayoutType] smallint NOT NULL, [InvoiceDeliveryType] smallint NOT NULL, [Notes] ntext, [BillingRate] numeric(19,4) NOT NULL, [DefaultInvoiceReason] nvarchar(255), [DefaultJob] nvarchar(255), [DefaultJobVariation] nvarchar(255), [DoNotUseFlags] bit NOT NULL, [CreditLimit] numeric(19,4) NOT NULL, [CreditLimitForeign] numeric(19,4) NOT NULL, [TermsId] int NOT NULL, [ExpenseAccountId] int, [CommentId] int, [ShippingMethodId] int, [TaxCodeId] int NOT NULL, [FreightTaxCodeId] int NOT NULL, [VolumeDiscount] float NOT NULL, [CostPerHour] numeric(19,4), [AlphaNotes] nvarchar(255), [IsRcti] bit NOT NULL, [TaxablePaymentsReporting] bit NOT NULL)
GO
CREATE TABLE [SupplierPaymentDetails] ([SupplierId] int NOT NULL PRIMARY KEY, [ChequeRequired] bit NOT NULL, [PaymentMethod] int, [DefaultJob] nvarchar(255), [BankingDetailsId] int NOT NULL, [Notes] nvarchar(255))
GO
CREATE TABLE [EmployeeTerminationDetails] ([RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [TerminationDate] datetime NOT NULL, [CustomerMember] nvarchar(255), [TerminationMethod] int NOT NULL, [Other] nvarchar(255))
GO
CREATE TABLE [EmployeePayrollDetails] ([RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [EmployeeId] int NOT NULL, [WagesExpenseAccountId] int NOT NULL, [DateOfBirth] datetime, [Gender] int NOT NULL, [StartDate] datetime, [EmploymentBasis] int NOT NULL, [EmploymentCategory] int NOT NULL, [EmploymentStatus] int NOT NULL, [EmploymentClassificationId] int, [PayslipDeliveryMethod] int NOT NULL, [Notes] nvarchar(255), [WageType] int NOT NULL, [AnnualSalary] numeric(19,4) NOT NULL, [HourlyRate] numeric(19,4) NOT NULL, [PayFrequency] int NOT NULL, [WeeklyPayPeriodHours] numeric(19,4) NOT NULL, [PaymentMethodId] int, [BankStatementText] nvarchar(255), [BankReference] nvarchar(255), [TaxTableId] int, [WithholdingVariationRate] numeric(19,4) NOT NULL, [TotalRebates] numeric(19,4) NOT NULL, [ExtraTax] numeric(19,4) NOT NULL, [BillingRate] numeric(19,4) NOT NULL, [CostPerHour] numeric(19,4) NOT NULL, [DefaultPayrollCategoryId] int, [EmployeeTerminationDetailsId] int, [PayslipMemo] nvarchar(255), [IsSystem] bit NOT NULL, [SuperannuationFundId] int)
GO
CREATE TABLE [PayrollCategory] ([RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [Type] int NOT NULL, [Name] nvarchar(32), [IsSystem] bit NOT NULL, [LinkedAccountId] int, [PayRateMultiplier] numeric(19,4), [FixedHourlyRate] numeric(19,4), [WageOption] int, [ReduceBaseHours] bit, [CalculationBasis] int, [Percentage] numeric(19,4), [Amount] numeric(19,4), [AmountPeriod] int, [FixedAmount] numeric(19,4), [LimitBasis] int, [LimitPercentage] numeric(19,4), [LimitAmount] numeric(19,4), [LimitAmountPeriod] int, [CalculationBasisPayrollCategoryId] int, [CalculationBasisPayrollCategoryType] int, [LimitPayrollCategoryId] int, [LimitPayrollCategoryType] int, [CollectGrossWages] bit, [ReduceThresholdByLeaveAllowances] bit, [Threshold] numeric(19,4), [ExpenseAccountId] int, [ExclusionLimit] numeric(19,4), [SuperContributionType] int, [AmountPropertyName] nvarchar(255), [WageType] int)
GO
CREATE TABLE [LinkedPayrollCategoryMap] ([RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [ParentPayrollCategoryId] int NOT NULL, [LinkedHourlyWagesPayrollCategoryId] int NOT NULL)
GO
CREATE TABLE [StatePayrollTaxPayrollCategory] ([RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [StatePayrollTaxId] int NOT NULL, [PayrollCategoryType] int NOT NULL, [PayrollCategoryId] int NOT NULL)
GO
CREATE TABLE [ExemptPayrollCategoryMap] ([RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [PayrollCategoryId] int NOT NULL, [ExemptPayrollCategoryId] int NOT NULL, [ExemptionType] int NOT NULL)
GO
CREATE TABLE [ReportablePaymentSummaryFieldPayrollCategoryMap] ([RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [ReportablePaymentSummaryFieldId] int NOT NULL, [PayrollCategoryId] int NOT NULL, [PayrollCategoryType] int NOT NULL)
GO
CREATE TABLE [EmployeePayrollCategoryRegisters] ([RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [EmployeePayrollDetailsId] int NOT NULL, [PayrollCategoryId] int NOT NULL, [PayrollCategoryType] int NOT NULL, [Year] int NOT NULL)
GO
CREATE TABLE [EmployeePayrollCategoryRegister] ([RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [EmployeePayrollCategoryRegistersId] int NOT NULL, [Activity] numeric(19,4) NOT NULL, [Adjustment] numeric(19,4) NOT NULL, [Month] int NOT NULL)
GO
CREATE TABLE [EmployeePayrollDetailsEntitlementAccrual] ([RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [EmployeePayrollDetailsId] int NOT NULL, [PayrollCategoryId] int NOT NULL, [CarryOver] numeric(19,4) NOT NULL, [Year] int NOT NULL)
GO
CREATE TABLE [EmployeePayAllocation] ([RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [EmployeeId] int NOT NULL, [AllocationType] smallint NOT NULL, [Amount] numeric(19,4) NOT NULL, [BankingDetailsId] int NOT NULL, [Sequence] int NOT NULL)
GO
CREATE TABLE [TaxTable] ([RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [Description] nvarchar(255), [EffectiveDate] datetime NOT NULL)
GO
CREATE TABLE [TaxTableLine] ([RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [TaxTableId] int NOT NULL, [LowEnd] numeric(19,4) NOT NULL, [HighEnd] numeric(19,4) NOT NULL, [TaxAmount] numeric(19,4) NOT NULL, [TaxPercent] numeric(19,4) NOT NULL)
GO
CREATE TABLE [GcAdjust] ([RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [RecordType] smallint NOT NULL, [CardPtr] int, [TheYear] smallint NOT NULL, [GcBoxAdjust0] float NOT NULL, [GcBoxAdjust1] float NOT NULL, [GcBoxAdjust2] float NOT NULL, [GcBoxAdjust3] float NOT NULL, [GcBoxAdjust4] float NOT NULL, [GcBoxAdjust5] float NOT NULL, [GcBoxAdjust6] float NOT NULL, [GcBoxAdjust7] float NOT NULL, [GcBoxAdjust8] float NOT NULL, [GcBoxAdjust9] float NOT NULL, [GcBoxAdjust10] float NOT NULL, [GcBoxAdjust11] float NOT NULL, [GcBoxAdjust12] float NOT NULL, [GcBoxAdjust13] float NOT NULL, [GcBoxAdjust14] float NOT NULL, [GcBoxAdjust15] float NOT NULL, [GcBoxAdjust16] float NOT NULL, [GcBoxAdjust17] float NOT NULL, [GcBoxAdjust18] float NOT NULL, [GcBoxAdjust19] float NOT NULL, [GcBoxAdjust20] float NOT NULL, [GcBoxAdjust21] float NOT NULL, [GcBoxAdjust22] float NOT NULL, [GcBoxAdjust23] float NOT NULL, [GcBoxAdjust24] float NOT NULL, [GcBoxAdjust25] float NOT NULL, [GcBoxAdjust26] float NOT NULL, [GcBoxAdjust27] float NOT NULL, [DescPtr] int NOT NULL)
GO
CREATE TABLE [W2Adjust] ([RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [RecordType] smallint NOT NULL, [CardPtr] int, [TheYear] smallint NOT NULL, [W2BoxAdjust0] numeric(19,4) NOT NULL, [W2BoxAdjust1] numeric(19,4) NOT NULL, [W2BoxAdjust2] numeric(19,4) NOT NULL, [W2BoxAdjust3] numeric(19,4) NOT NULL, [W2BoxAdjust4] numeric(19,4) NOT NULL, [W2BoxAdjust5] numeric(19,4) NOT NULL, [W2BoxAdjust6] numeric(19,4) NOT NULL, [W2BoxAdjust7] numeric(19,4) NOT NULL, [W2BoxAdjust8] numeric(19,4) NOT NULL, [W2BoxAdjust9] numeric(19,4) NOT NULL, [W2BoxAdjust10] numeric(19,4) NOT NULL, [W2BoxAdjust11] numeric(19,4) NOT NULL, [W2BoxAdjust12] numeric(19,4) NOT NULL, [W2BoxAdjust13] numeric(19,4) NOT NULL, [W2BoxAdjust14] numeric(19,4) NOT NULL, [W2BoxAdjust15] numeric(19,4) NOT NULL, [W2BoxAdjust16] numeric(19,4) NOT NULL, [W2BoxAdjust17] numeric(19,4) NOT NULL, [W2F] int NOT NULL, [Box13Code0] nvarchar(2), [Box13Code1] nvarchar(2), [Box13Code2] nvarchar(2), [Box13Code3] nvarchar(2), [Box14Code0] nvarchar(12), [Box14Code1] nvarchar(12), [Box14Code2] nvarchar(12), [MiscTextInfo] int)
GO
CREATE TABLE [BusinessEvent] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Status] int,
    [DateOccurred] datetime NOT NULL,
    [DateOccurredIs13Period] bit,
    [Description] nvarchar(255),
    [ReferenceForCard] nvarchar(255),
    [DeliveryAction] int,
    [DeliveryIntention] int,
    [TermsId] int,
    [PromisedDate] datetime,
    [Address] ntext,
    [Memo] ntext,
    [Comment] ntext,
    [ShippingMethodId] int,
    [CardId] int,
    [CategoryId] int,
    [ReferralSourceId] int,
    [SalesPersonId] int,
    [CachedAmount] numeric(19,4),
    [CachedTaxAmount] numeric(19,4),
    [CachedAmountForeign] numeric(19,4),
    [CachedTaxAmountForeign] numeric(19,4),
    [BackOrderedSaleEventId] int,
    [BackOrderedPurchaseEventId] int,
    [ForeignCurrencyId] int,
    [ForeignCurrencyCode] nvarchar(255),
    [CurrencyExchangeRate] numeric(19,8),
    [ActivitySlipTransactionId] int,
    [AllocatedAmount] numeric(19,4),
    [AllocatedAmountForeign] numeric(19,4),
    [Type] int NOT NULL,
    [AccountId] int,
    [AppliedAmount] numeric(19,4),
    [AppliedAmountForeign] numeric(19,4),
    [IsExcludedFromReportablePayments] bit,
    [TaxablePaymentsReporting] bit,
    [ActivityTransactionId] int,
    [ReversalBusinessEventId] int,
    [SourcePurchaseOrderId] int,
    [IsEditable] bit,
    [IsDeletable] bit,
    [ReceiptPrinted] bit,
    [CachedDateClosed] datetime,
    [CachedLastPaymentDate] datetime,
    [IsSystem] bit,
    [CardFirstName] nvarchar(255),
    [CardLastName] nvarchar(255),
    [CardCompanyName] nvarchar(255),
    [PaymentDetailsId] int,
    [SaleEventId] int,
    [PurchaseEventId] int,
    [SourceSaleOrderId] int,
    [SaleOrigin] int,
    [PurchaseOrigin] int,
    [IsDeposited] bit,
    [IsElectronicallyProcessed] bit,
    [IsTransfer] bit,
    [ChequeAlreadyPrinted] bit,
    [EmployeePaymentMethod] int,
    [PayPeriodStart] datetime,
    [PayPeriodEnd] datetime,
    [PayPeriodCount] int,
    [NumberOfPayPeriods] float,
    [TimeSheetEntryTransactionId] int,
    [InsertDateTime] datetime,
    [Text01] nvarchar(255),
    [Text02] nvarchar(255),
    [Text03] nvarchar(255)
)
GO
CREATE TABLE [SaleOrder] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Status] int,
    [DateOccurred] datetime,
    [DateOccurredIs13Period] bit,
    [Description] nvarchar(255),
    [ReferenceForCard] nvarchar(255),
    [DeliveryAction] int,
    [DeliveryIntention] int,
    [TermsId] int,
    [PromisedDate] datetime,
    [Address] ntext,
    [Memo] ntext,
    [Comment] ntext,
    [ShippingMethodId] int,
    [CardId] int,
    [CategoryId] int,
    [ReferralSourceId] int,
    [SalesPersonId] int,
    [CachedAmount] numeric(19,4),
    [CachedTaxAmount] numeric(19,4),
    [CachedAmountForeign] numeric(19,4),
    [CachedTaxAmountForeign] numeric(19,4),
    [BackOrderedSaleEventId] int,
    [BackOrderedPurchaseEventId] int,
    [ForeignCurrencyId] int,
    [ForeignCurrencyCode] nvarchar(255),
    [CurrencyExchangeRate] numeric(19,8),
    [ActivitySlipTransactionId] int,
    [AllocatedAmount] numeric(19,4),
    [AllocatedAmountForeign] numeric(19,4),
    [AccountId] int
)
GO
CREATE TABLE [SaleQuote] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Status] int,
    [DateOccurred] datetime,
    [DateOccurredIs13Period] bit,
    [Description] nvarchar(255),
    [ReferenceForCard] nvarchar(255),
    [DeliveryAction] int,
    [DeliveryIntention] int,
    [TermsId] int,
    [PromisedDate] datetime,
    [Address] ntext,
    [Memo] ntext,
    [Comment] ntext,
    [ShippingMethodId] int,
    [CardId] int,
    [CategoryId] int,
    [ReferralSourceId] int,
    [SalesPersonId] int,
    [CachedAmount] numeric(19,4),
    [CachedTaxAmount] numeric(19,4),
    [CachedAmountForeign] numeric(19,4),
    [CachedTaxAmountForeign] numeric(19,4),
    [BackOrderedSaleEventId] int,
    [BackOrderedPurchaseEventId] int,
    [ForeignCurrencyId] int,
    [ForeignCurrencyCode] nvarchar(255),
    [CurrencyExchangeRate] numeric(19,8),
    [ActivitySlipTransactionId] int,
    [AllocatedAmount] numeric(19,4),
    [AllocatedAmountForeign] numeric(19,4),
    [PreviousStatus] int
)
GO
CREATE TABLE [PurchaseOrder] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Status] int,
    [DateOccurred] datetime,
    [DateOccurredIs13Period] bit,
    [Description] nvarchar(255),
    [ReferenceForCard] nvarchar(255),
    [DeliveryAction] int,
    [DeliveryIntention] int,
    [TermsId] int,
    [PromisedDate] datetime,
    [Address] ntext,
    [Memo] ntext,
    [Comment] ntext,
    [ShippingMethodId] int,
    [CardId] int,
    [CategoryId] int,
    [ReferralSourceId] int,
    [SalesPersonId] int,
    [CachedAmount] numeric(19,4),
    [CachedTaxAmount] numeric(19,4),
    [CachedAmountForeign] numeric(19,4),
    [CachedTaxAmountForeign] numeric(19,4),
    [BackOrderedSaleEventId] int,
    [BackOrderedPurchaseEventId] int,
    [ForeignCurrencyId] int,
    [ForeignCurrencyCode] nvarchar(255),
    [CurrencyExchangeRate] numeric(19,8),
    [ActivitySlipTransactionId] int,
    [AllocatedAmount] numeric(19,4),
    [AllocatedAmountForeign] numeric(19,4)
)
GO
CREATE TABLE [PurchaseQuote] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Status] int,
    [DateOccurred] datetime,
    [DateOccurredIs13Period] bit,
    [Description] nvarchar(255),
    [ReferenceForCard] nvarchar(255),
    [DeliveryAction] int,
    [DeliveryIntention] int,
    [TermsId] int,
    [PromisedDate] datetime,
    [Address] ntext,
    [Memo] ntext,
    [Comment] ntext,
    [ShippingMethodId] int,
    [CardId] int,
    [CategoryId] int,
    [ReferralSourceId] int,
    [SalesPersonId] int,
    [CachedAmount] numeric(19,4),
    [CachedTaxAmount] numeric(19,4),
    [CachedAmountForeign] numeric(19,4),
    [CachedTaxAmountForeign] numeric(19,4),
    [BackOrderedSaleEventId] int,
    [BackOrderedPurchaseEventId] int,
    [ForeignCurrencyId] int,
    [ForeignCurrencyCode] nvarchar(255),
    [CurrencyExchangeRate] numeric(19,8),
    [ActivitySlipTransactionId] int,
    [AllocatedAmount] numeric(19,4),
    [AllocatedAmountForeign] numeric(19,4)
)
GO
CREATE TABLE [SaleOrderLine] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ParentSaleOrderId] int NOT NULL,
    [Type] int NOT NULL,
    [LineNumber] int NOT NULL,
    [AccountId] int,
    [JobId] int,
    [Description] nvarchar(255),
    [Date] datetime,
    [Amount] numeric(19,4),
    [AmountForeign] numeric(19,4),
    [IsReimbursed] bit,
    [TaxTransactionId] int,
    [ItemId] int,
    [ActivityId] int,
    [LocationId] int,
    [UnitCount] numeric(19,4),
    [UnitAmount] numeric(19,4),
    [UnitAmountForeign] numeric(19,4),
    [UnitAmountInclusive] numeric(19,4),
    [UnitAmountInclusiveForeign] numeric(19,4),
    [PercentDiscount] numeric(19,4)
)
GO
CREATE TABLE [SaleQuoteLine] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ParentSaleQuoteId] int NOT NULL,
    [Type] int NOT NULL,
    [LineNumber] int NOT NULL,
    [AccountId] int,
    [JobId] int,
    [Description] nvarchar(255),
    [Date] datetime,
    [Amount] numeric(19,4),
    [AmountForeign] numeric(19,4),
    [IsReimbursed] bit,
    [TaxTransactionId] int,
    [ItemId] int,
    [ActivityId] int,
    [LocationId] int,
    [UnitCount] numeric(19,4),
    [UnitAmount] numeric(19,4),
    [UnitAmountForeign] numeric(19,4),
    [UnitAmountInclusive] numeric(19,4),
    [UnitAmountInclusiveForeign] numeric(19,4),
    [PercentDiscount] numeric(19,4)
)
GO
CREATE TABLE [PurchaseOrderLine] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ParentPurchaseOrderId] int NOT NULL,
    [Type] int NOT NULL,
    [LineNumber] int NOT NULL,
    [AccountId] int,
    [JobId] int,
    [Description] nvarchar(255),
    [Date] datetime,
    [Amount] numeric(19,4),
    [AmountForeign] numeric(19,4),
    [IsReimbursed] bit,
    [TaxTransactionId] int,
    [ItemId] int,
    [ActivityId] int,
    [LocationId] int,
    [UnitCount] numeric(19,4),
    [UnitAmount] numeric(19,4),
    [UnitAmountForeign] numeric(19,4),
    [UnitAmountInclusive] numeric(19,4),
    [UnitAmountInclusiveForeign] numeric(19,4),
    [PercentDiscount] numeric(19,4),
    [ForeignCurrencyId] int
)
GO
CREATE TABLE [PurchaseQuoteLine] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ParentPurchaseQuoteId] int NOT NULL,
    [Type] int NOT NULL,
    [LineNumber] int NOT NULL,
    [AccountId] int,
    [JobId] int,
    [Description] nvarchar(255),
    [Date] datetime,
    [Amount] numeric(19,4),
    [AmountForeign] numeric(19,4),
    [IsReimbursed] bit,
    [TaxTransactionId] int,
    [ItemId] int,
    [ActivityId] int,
    [LocationId] int,
    [UnitCount] numeric(19,4),
    [UnitAmount] numeric(19,4),
    [UnitAmountForeign] numeric(19,4),
    [UnitAmountInclusive] numeric(19,4),
    [UnitAmountInclusiveForeign] numeric(19,4),
    [PercentDiscount] numeric(19,4)
)
GO
CREATE TABLE [SaleOrderProperty] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Type] int NOT NULL,
    [SaleOrderId] int NOT NULL,
    [Name] nvarchar(255) NOT NULL,
    [ValueString] ntext,
    [ValueInt] int,
    [ValueDecimal] numeric(19,4),
    [ValueBool] bit,
    [ValueDateTime] datetime,
    [ValueBinary] image
)
GO
CREATE TABLE [SaleQuoteProperty] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Type] int NOT NULL,
    [SaleQuoteId] int NOT NULL,
    [Name] nvarchar(255) NOT NULL,
    [ValueString] ntext,
    [ValueInt] int,
    [ValueDecimal] numeric(19,4),
    [ValueBool] bit,
    [ValueDateTime] datetime,
    [ValueBinary] image
)
GO
CREATE TABLE [PurchaseOrderProperty] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Type] int NOT NULL,
    [PurchaseOrderId] int NOT NULL,
    [Name] nvarchar(255) NOT NULL,
    [ValueString] ntext,
    [ValueInt] int,
    [ValueDecimal] numeric(19,4),
    [ValueBool] bit,
    [ValueDateTime] datetime,
    [ValueBinary] image
)
GO
CREATE TABLE [PurchaseQuoteProperty] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Type] int NOT NULL,
    [PurchaseQuoteId] int NOT NULL,
    [Name] nvarchar(255) NOT NULL,
    [ValueString] ntext,
    [ValueInt] int,
    [ValueDecimal] numeric(19,4),
    [ValueBool] bit,
    [ValueDateTime] datetime,
    [ValueBinary] image
)
GO
CREATE TABLE [BusinessEventTemplate] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Type] int NOT NULL,
    [Date] datetime NOT NULL,
    [Payee] nvarchar(255),
    [Description] nvarchar(255),
    [CategoryId] int,
    [AccountId] int,
    [Amount] numeric(19,4),
    [AmountForeign] numeric(19,4),
    [CardId] int,
    [Reference] nvarchar(255),
    [IsPaid] bit,
    [PaidStatus] int,
    [CurrencyId] int,
    [InvoiceId] int,
    [ShouldExport] bit,
    [Notes] nvarchar(255),
    [ActualToFollowPeriod] int,
    [FileName] nvarchar(255),
    [LinkedEventId] int,
    [LinkedTemplateId] int,
    [FileNo] nvarchar(255),
    [ExportedTransactionID] nvarchar(255),
    [FollowingID] nvarchar(255),
    [IsTaxInclusive] bit,
    [TermsId] int,
    [TaxCollected] bit,
    [PaymentDetailId] int,
    [LaunchStatus] bit
)
GO
CREATE TABLE [SaleOrderTemplate] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Date] datetime NOT NULL,
    [ReferenceNumber] nvarchar(255),
    [BillToAddress] nvarchar(255),
    [CategoryId] int,
    [Amount] numeric(19,4) NOT NULL,
    [AmountForeign] numeric(19,4) NOT NULL,
    [CardId] int,
    [ShipToAddress] nvarchar(255),
    [DeliveryIntention] int,
    [ForeignCurrencyId] int,
    [SalesPersonId] int,
    [Memo] nvarchar(255),
    [ShippingMethodId] int,
    [ReferralSourceId] int,
    [TermsId] int,
    [IsDiscountAfterTax] bit NOT NULL,
    [CardDetailFlag] bit NOT NULL
)
GO
CREATE TABLE [SaleQuoteTemplate] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Date] datetime NOT NULL,
    [ReferenceNumber] nvarchar(255),
    [BillToAddress] nvarchar(255),
    [CategoryId] int,
    [Amount] numeric(19,4) NOT NULL,
    [AmountForeign] numeric(19,4) NOT NULL,
    [CardId] int,
    [ShipToAddress] nvarchar(255),
    [DeliveryIntention] int,
    [ForeignCurrencyId] int,
    [SalesPersonId] int,
    [Memo] nvarchar(255),
    [ShippingMethodId] int,
    [ReferralSourceId] int,
    [TermsId] int,
    [IsDiscountAfterTax] bit NOT NULL,
    [CardDetailFlag] bit NOT NULL
)
GO
CREATE TABLE [PurchaseOrderTemplate] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Date] datetime NOT NULL,
    [ReferenceNumber] nvarchar(255),
    [BillToAddress] nvarchar(255),
    [CategoryId] int,
    [Amount] numeric(19,4) NOT NULL,
    [AmountForeign] numeric(19,4) NOT NULL,
    [CardId] int,
    [ShipToAddress] nvarchar(255),
    [VendorId] int,
    [ForeignCurrencyId] int,
    [Memo] nvarchar(255),
    [ShippingMethodId] int,
    [TermsId] int,
    [DeliveryIntention] int,
    [IsDiscountAfterTax] bit NOT NULL,
    [CardDetailFlag] bit NOT NULL
)
GO
CREATE TABLE [PurchaseQuoteTemplate] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Date] datetime NOT NULL,
    [ReferenceNumber] nvarchar(255),
    [BillToAddress] nvarchar(255),
    [CategoryId] int,
    [Amount] numeric(19,4) NOT NULL,
    [AmountForeign] numeric(19,4) NOT NULL,
    [CardId] int,
    [ShipToAddress] nvarchar(255),
    [VendorId] int,
    [ForeignCurrencyId] int,
    [Memo] nvarchar(255),
    [ShippingMethodId] int,
    [TermsId] int,
    [DeliveryIntention] int,
    [IsDiscountAfterTax] bit NOT NULL,
    [CardDetailFlag] bit NOT NULL
)
GO
CREATE TABLE [SaleOrderLineTemplate] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Type] int NOT NULL,
    [AccountId] int,
    [Amount] numeric(19,4),
    [AmountForeign] numeric(19,4),
    [JobId] int,
    [Description] nvarchar(255),
    [TaxCodeId] int,
    [ParentSaleOrderTemplateId] int NOT NULL,
    [UnitCount] numeric(19,4),
    [UnitAmount] numeric(19,4),
    [UnitAmountForeign] numeric(19,4),
    [PercentDiscount] numeric(19,4),
    [ItemId] int,
    [ActivityId] int,
    [Date] datetime,
    [LocationId] int,
    [LineNumber] int NOT NULL
)
GO
CREATE TABLE [SaleQuoteLineTemplate] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Type] int NOT NULL,
    [AccountId] int,
    [Amount] numeric(19,4),
    [AmountForeign] numeric(19,4),
    [JobId] int,
    [Description] nvarchar(255),
    [TaxCodeId] int,
    [ParentSaleQuoteTemplateId] int NOT NULL,
    [UnitCount] numeric(19,4),
    [UnitAmount] numeric(19,4),
    [UnitAmountForeign] numeric(19,4),
    [PercentDiscount] numeric(19,4),
    [ItemId] int,
    [ActivityId] int,
    [Date] datetime,
    [LineNumber] int NOT NULL
)
GO
CREATE TABLE [PurchaseOrderLineTemplate] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Type] int NOT NULL,
    [AccountId] int,
    [Amount] numeric(19,4),
    [AmountForeign] numeric(19,4),
    [JobId] int,
    [Description] nvarchar(255),
    [TaxCodeId] int,
    [ParentPurchaseOrderTemplateId] int NOT NULL,
    [UnitCount] numeric(19,4),
    [UnitAmount] numeric(19,4),
    [UnitAmountForeign] numeric(19,4),
    [PercentDiscount] numeric(19,4),
    [ItemId] int,
    [ActivityId] int,
    [Date] datetime,
    [LocationId] int,
    [LineNumber] int NOT NULL
)
GO
CREATE TABLE [PurchaseQuoteLineTemplate] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Type] int NOT NULL,
    [AccountId] int,
    [Amount] numeric(19,4),
    [AmountForeign] numeric(19,4),
    [JobId] int,
    [Description] nvarchar(255),
    [TaxCodeId] int,
    [ParentPurchaseQuoteTemplateId] int NOT NULL,
    [UnitCount] numeric(19,4),
    [UnitAmount] numeric(19,4),
    [UnitAmountForeign] numeric(19,4),
    [PercentDiscount] numeric(19,4),
    [ItemId] int,
    [ActivityId] int,
    [Date] datetime,
    [LineNumber] int NOT NULL
)
GO
CREATE TABLE [InventoryPool] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ItemId] int NOT NULL,
    [LocationId] int NOT NULL,
    [ActualCost] numeric(19,4) NOT NULL,
    [Quantity] float NOT NULL,
    [Type] int NOT NULL,
    [EstimatedCost] numeric(19,4) NOT NULL,
    [IsClosed] bit NOT NULL
)
GO
CREATE TABLE [InventoryTransaction] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Reference] nvarchar(255),
    [TransactionDate] datetime NOT NULL,
    [Memo] nvarchar(255),
    [BusinessEventId] int NOT NULL,
    [Quantity] float NOT NULL,
    [UnitCost] numeric(19,4) NOT NULL,
    [InventoryPoolId] int NOT NULL,
    [ItemId] int NOT NULL,
    [Type] int NOT NULL,
    [NonFinancialEventId] int,
    [ReversalEventId] int,
    [EntryType] int NOT NULL,
    [AssetAccountId] int,
    [CostOfSalesAccountId] int
)
GO
CREATE TABLE [Item] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ItemNumber] nvarchar(255),
    [Name] nvarchar(255),
    [Description] nvarchar(255),
    [IsInactive] bit NOT NULL,
    [UseHighPrecisionPricing] bit NOT NULL,
    [ExpenseAccountId] int,
    [IncomeAccountId] int,
    [AssetAccountId] int,
    [CostOfSalesAccountId] int
)
GO
CREATE TABLE [Activity] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ActivityNumber] nvarchar(255),
    [Name] nvarchar(255),
    [Description] nvarchar(255),
    [IsActive] bit NOT NULL,
    [UseHighPrecisionPricing] bit NOT NULL,
    [IsSold] bit NOT NULL,
    [Rate] numeric(19,4),
    [IncomeAccountId] int,
    [TaxCodeId] int,
    [ChargeType] int,
    [Unit] nvarchar(255),
    [UseThisRate] smallint NOT NULL
)
GO
CREATE TABLE [InventoriedItem] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ItemId] int NOT NULL,
    [ReorderQuantity] float,
    [UnitQuantity] float,
    [DefaultBuyLocationId] int,
    [DefaultSellLocationId] int,
    [CurrentValueOnHandForPurchases] numeric(19,4) NOT NULL,
    [QuantityOnHandForPurchases] float NOT NULL,
    [AverageUnitCost] numeric(19,4) NOT NULL
)
GO
CREATE TABLE [ItemActivity] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ItemId] int NOT NULL,
    [Year] int NOT NULL,
    [Balance] numeric(19,4),
    [QtyBalance] numeric(19,4),
    [Period1] numeric(19,4),
    [Period2] numeric(19,4),
    [Period3] numeric(19,4),
    [Period4] numeric(19,4),
    [Period5] numeric(19,4),
    [Period6] numeric(19,4),
    [Period7] numeric(19,4),
    [Period8] numeric(19,4),
    [Period9] numeric(19,4),
    [Period10] numeric(19,4),
    [Period11] numeric(19,4),
    [Period12] numeric(19,4),
    [Period13] numeric(19,4),
    [Period1Qty] numeric(19,4),
    [Period2Qty] numeric(19,4),
    [Period3Qty] numeric(19,4),
    [Period4Qty] numeric(19,4),
    [Period5Qty] numeric(19,4),
    [Period6Qty] numeric(19,4),
    [Period7Qty] numeric(19,4),
    [Period8Qty] numeric(19,4),
    [Period9Qty] numeric(19,4),
    [Period10Qty] numeric(19,4),
    [Period11Qty] numeric(19,4),
    [Period12Qty] numeric(19,4),
    [Period13Qty] numeric(19,4)
)
GO
CREATE TABLE [ItemAutoBuild] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [InventoriedItemId] int NOT NULL,
    [Quantity] float NOT NULL
)
GO
CREATE TABLE [ItemAutoBuildLine] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [InventoriedItemId] int NOT NULL,
    [Quantity] float NOT NULL,
    [ItemAutoBuildId] int NOT NULL
)
GO
CREATE TABLE [ItemCustomFieldValue] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ItemId] int NOT NULL,
    [Value] nvarchar(255),
    [CustomFieldIndex] int NOT NULL
)
GO
CREATE TABLE [ItemImage] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Image] image,
    [ImageFormat] nvarchar(255),
    [ItemId] int NOT NULL
)
GO
CREATE TABLE [ItemRegister] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ItemId] int NOT NULL,
    [Year] int NOT NULL,
    [Month] int NOT NULL,
    [PurchaseUnits] numeric(19,4),
    [PurchaseAmount] numeric(19,4),
    [SoldUnits] numeric(19,4),
    [SoldAmount] numeric(19,4),
    [CostOfSales] numeric(19,4)
)
GO
CREATE TABLE [ItemHistoryLine] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [BoughtUnits] numeric(19,4),
    [SoldUnits] numeric(19,4),
    [PurchaseAmount] numeric(19,4),
    [SoldAmount] numeric(19,4),
    [CostOfSales] numeric(19,4)
)
GO
CREATE TABLE [PurchasedItem] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ItemId] int NOT NULL,
    [TaxCodeId] int,
    [SupplierId] int,
    [SupplierItemNumber] nvarchar(255),
    [Unit] nvarchar(255),
    [StandardCost] numeric(19,4) NOT NULL,
    [HasPurchaseOrderTracking] bit NOT NULL,
    [ReorderQuantity] float,
    [UnitQuantity] float,
    [Ratio] float NOT NULL,
    [BuyPrice] numeric(19,4) NOT NULL
)
GO
CREATE TABLE [SoldItem] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ItemId] int NOT NULL,
    [UnitPrice] numeric(19,4),
    [TaxCodeId] int,
    [Unit] nvarchar(255),
    [Ratio] float NOT NULL,
    [UnitPricingMethod] int NOT NULL,
    [CustomerTaxCodeId] int,
    [SellIncludesTax] bit NOT NULL
)
GO
CREATE TABLE [SoldItemPriceMatrixLine] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SoldItemId] int NOT NULL,
    [PriceLevelId] int NOT NULL,
    [QuantityBreak] float NOT NULL,
    [Price] numeric(19,4) NOT NULL
)
GO
CREATE TABLE [ActivityHistory] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ActivityId] int NOT NULL,
    [Year] int NOT NULL
)
GO
CREATE TABLE [PeriodicActivityHistory] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ActivityHistoryId] int NOT NULL,
    [Units] numeric(19,4) NOT NULL,
    [SalesAmount] numeric(19,4) NOT NULL,
    [CostOfSalesAmount] numeric(19,4) NOT NULL,
    [Period] int NOT NULL
)
GO
CREATE TABLE [UnitOfMeasure] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Name] nvarchar(255)
)
GO
CREATE TABLE [InventoryCustomListValue] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ItemId] int NOT NULL,
    [CustomListValueId] int NOT NULL
)
GO
CREATE TABLE [ActivitySlipTransaction] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CardId] int NOT NULL,
    [Date] datetime NOT NULL,
    [Notes] nvarchar(255)
)
GO
CREATE TABLE [ActivitySlipTransactionLine] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ActivitySlipTransactionId] int NOT NULL,
    [Amount] numeric(19,4) NOT NULL,
    [Units] numeric(19,4) NOT NULL,
    [Cost] numeric(19,4),
    [Adjustment] numeric(19,4) NOT NULL,
    [ActivitySlipId] int NOT NULL
)
GO
CREATE TABLE [ActivityTransaction] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Date] datetime NOT NULL
)
GO
CREATE TABLE [ActivityTransactionLine] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ActivityId] int,
    [ActivityTransactionId] int NOT NULL,
    [Amount] numeric(19,4),
    [Units] numeric(19,4),
    [Rate] numeric(19,4),
    [ChargeRate] numeric(19,4),
    [Quote] float,
    [ActualCost] numeric(19,4)
)
GO
CREATE TABLE [CardRegister] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CardId] int NOT NULL,
    [Year] int NOT NULL,
    [Month] int NOT NULL,
    [Activity] numeric(19,4) NOT NULL,
    [Adjustment] numeric(19,4) NOT NULL
)
GO
CREATE TABLE [EtpDetails] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [PaymentDate] datetime NOT NULL,
    [IsTransitional] bit NOT NULL,
    [IsEarlyIncome] bit NOT NULL,
    [DeathBenefitType] int NOT NULL,
    [EtpCode] nvarchar(255)
)
GO
CREATE TABLE [SaleHistory] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [RecordType] smallint NOT NULL,
    [CardId] int,
    [Year] int NOT NULL,
    [DollarSold1] numeric(19,4) NOT NULL,
    [DollarSold2] numeric(19,4) NOT NULL,
    [DollarSold3] numeric(19,4) NOT NULL,
    [DollarSold4] numeric(19,4) NOT NULL,
    [DollarSold5] numeric(19,4) NOT NULL,
    [DollarSold6] numeric(19,4) NOT NULL,
    [DollarSold7] numeric(19,4) NOT NULL,
    [DollarSold8] numeric(19,4) NOT NULL,
    [DollarSold9] numeric(19,4) NOT NULL,
    [DollarSold10] numeric(19,4) NOT NULL,
    [DollarSold11] numeric(19,4) NOT NULL,
    [DollarSold12] numeric(19,4) NOT NULL,
    [DollarSold13] numeric(19,4) NOT NULL
)
GO
CREATE TABLE [EmployeePaymentSummary] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [PaymentSummarySessionId] int NOT NULL,
    [EmployeePayrollDetailsId] int NOT NULL,
    [EtpDetailsId] int
)
GO
CREATE TABLE [ReportableEmployeePaymentSummaryField] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Type] int NOT NULL,
    [GeneratedAmount] numeric(19,4) NOT NULL,
    [Amount] numeric(19,4) NOT NULL,
    [Description] nvarchar(255),
    [ReportablePaymentSummaryFieldId] int NOT NULL,
    [EmployeePaymentSummaryId] int NOT NULL,
    [LineNumber] int NOT NULL
)
GO
CREATE TABLE [TaxCode] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Rate] float NOT NULL,
    [Threshold] numeric(19,4) NOT NULL,
    [LinkedCardRecordID] int,
    [TaxCodeType] smallint NOT NULL,
    [Code] nvarchar(4),
    [Description] nvarchar(32),
    [IncludeInGstReturn] bit NOT NULL,
    [IsSystem] bit NOT NULL,
    [CollectedBehaviour] smallint NOT NULL,
    [PayedBehaviour] smallint NOT NULL,
    [CalculationMethod] nvarchar(255),
    [RoundingMethod] nvarchar(255)
)
GO
CREATE TABLE [TaxCodePaidAccount] (
    [TaxCodeId] int NOT NULL PRIMARY KEY,
    [AccountRecordID] int
)
GO
CREATE TABLE [TaxCodeCollectedAccount] (
    [TaxCodeId] int NOT NULL PRIMARY KEY,
    [AccountRecordID] int
)
GO
CREATE TABLE [ConsolidatedTaxCode] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [TaxCodeOwnerRecordID] int,
    [TaxCodeElementRecordID] int,
    [SequenceNumber] int NOT NULL
)
GO
CREATE TABLE [Term] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [PaymentType] smallint NOT NULL,
    [NumberOfDaysForDiscount] smallint NOT NULL,
    [NumberOfDaysForBalanceDue] smallint NOT NULL,
    [DiscountForEarlyPayment] float NOT NULL,
    [ChargeForLatePayment] float NOT NULL,
    [ChangeCtr] int NOT NULL DEFAULT 0
)
GO
CREATE TABLE [User] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [UserName] nvarchar(26),
    [UserSince] datetime,
    [IsActive] bit NOT NULL,
    [IsAdministrator] bit NOT NULL,
    [LastAccess] datetime,
    [EmailAddress] nvarchar(255)
)
GO
CREATE TABLE [UserData] (
    [UserId] int NOT NULL PRIMARY KEY,
    [DataType] int NOT NULL,
    [Data] image,
    [CheckReference] image
)
GO
CREATE TABLE [UserRole] (
    [UserId] int NOT NULL,
    [RoleId] int NOT NULL,
    PRIMARY KEY ([UserId], [RoleId])
)
GO
CREATE TABLE [UserProperty] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [PropertyTypeId] int NOT NULL,
    [PropertyName] nvarchar(255),
    [UserId] int NOT NULL,
    [StringValue] nvarchar(255),
    [IntValue] int,
    [DoubleValue] float,
    [BoolValue] bit,
    [DateTimeValue] datetime,
    [LongValue] bigint
)
GO
CREATE TABLE [UserAudit] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [AuditDateTime] datetime NOT NULL,
    [UserId] int NOT NULL,
    [UserName] nvarchar(255),
    [ChangeType] tinyint NOT NULL,
    [SessionId] uniqueidentifier NOT NULL,
    [RecordImage] image
)
GO
CREATE TABLE [UserPreferences] (
    [UserId] int NOT NULL PRIMARY KEY,
    [ShowStatusBar] bit NOT NULL,
    [ShowChequeForm] bit NOT NULL,
    [ShowReceiptForm] bit NOT NULL,
    [EnableDataValidation] bit NOT NULL,
    [EnableDoubleBookingChecking] bit NOT NULL,
    [ShowConfirmationScreen] bit NOT NULL,
    [RememberTransactionDate] bit NOT NULL,
    [EnableTransactionTimeEntry] bit NOT NULL,
    [EnableGstClassChange] bit NOT NULL,
    [EnableJobAllocationReport] bit NOT NULL,
    [PrintJobSummaryReport] bit NOT NULL,
    [PrintClassReport] bit NOT NULL,
    [AutoCommitStopOnScriptErrors] bit NOT NULL,
    [AutoCommitHideScriptErrors] bit NOT NULL,
    [CollapseJobTree] bit NOT NULL,
    [JobTreeSmallContract] bit NOT NULL,
    [JobTreeLargeContract] bit NOT NULL,
    [ScheduleNarrow] bit NOT NULL,
    [RosterShowCostTotals] bit NOT NULL,
    [RosterAutoExpandWeekIncrements] bit NOT NULL,
    [EntitlementUnitSelectionModified] bit NOT NULL,
    [ShowTimerWindow] bit NOT NULL,
    [UseTimesheets] bit NOT NULL,
    [TimesheetPrintingOption] bit NOT NULL,
    [PrintFooter] bit NOT NULL,
    [TimesheetAutomaticApproval] bit NOT NULL,
    [TimesheetApprovalRequired] bit NOT NULL,
    [UseToDosForTimesheetApproval] bit NOT NULL,
    [DefaultBillingUnit] smallint NOT NULL,
    [DefaultBillingRounding] smallint NOT NULL,
    [DefaultBillingIncrement] smallint NOT NULL,
    [Setting1] bit NOT NULL,
    [DefaultPrintFooterSetting] tinyint NOT NULL,
    [PortraitLandscapeSetting] tinyint NOT NULL,
    [DefaultPaperSize] smallint NOT NULL
)
GO
CREATE TABLE [UserPrintFormsUsed] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [UserId] int NOT NULL,
    [ReportType] smallint NOT NULL,
    [ReportIndex] smallint NOT NULL,
    [FormUsed] smallint NOT NULL
)
GO
CREATE TABLE [Account] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ConversionOpeningBalance] numeric(19,4) NOT NULL,
    [ConversionOpeningBalanceForeign] numeric(19,4) NOT NULL,
    [ParentPtr] int,
    [Number] int NOT NULL,
    [AccountNumber] nvarchar(10),
    [LastCheckNumber] int NOT NULL,
    [Level] smallint NOT NULL,
    [AcctType] smallint NOT NULL,
    [IsHeader] bit NOT NULL,
    [IsTaxExempt] bit NOT NULL,
    [Attribute] smallint NOT NULL,
    [Name] nvarchar(32),
    [IsActive] bit NOT NULL,
    [TaxCodeRecordID] int,
    [SubAcctType] smallint NOT NULL,
    [Notes] nvarchar(255),
    [Description] nvarchar(255),
    [CurrencyRecordID] int,
    [IsReportingBasis] bit NOT NULL,
    [IsTransType] bit NOT NULL,
    [IsLocked] bit NOT NULL,
    [LastReconcileDate] datetime,
    [IsSystem] bit NOT NULL
)
GO
CREATE TABLE [AccountBalance] (
    [AccountRecordID] int NOT NULL PRIMARY KEY,
    [CurrentBalance] numeric(19,4) NOT NULL,
    [CurrentBalanceForeign] numeric(19,4) NOT NULL,
    [CurrencyRecordID] int
)
GO
CREATE TABLE [AccountBalanceForeign] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [AccountRecordID] int NOT NULL,
    [ConversionOpeningBalanceForeign] numeric(19,4) NOT NULL,
    [CurrentBalanceForeign] numeric(19,4) NOT NULL,
    [CurrencyRecordID] int NOT NULL,
    [CurrentBalance] numeric(19,4) NOT NULL
)
GO
CREATE TABLE [AccountBudget] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [AccountId] int NOT NULL,
    [Year] int NOT NULL,
    [Month] int NOT NULL,
    [Amount] numeric(19,4) NOT NULL,
    [CurrencyRecordID] int
)
GO
CREATE TABLE [AccountBankDetail] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [AccountRecordID] int NOT NULL,
    [BankCode] nvarchar(255),
    [DirectEntryUserName] nvarchar(255),
    [DirectEntryUserId] nvarchar(255),
    [IsValidBsb] bit NOT NULL,
    [IsDirectEntry] bit NOT NULL,
    [BankingDetailsRecordID] int NOT NULL
)
GO
CREATE TABLE [AccountRegister] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [AccountId] int NOT NULL,
    [Year] int NOT NULL,
    [Month] int NOT NULL,
    [Activity] numeric(19,4) NOT NULL,
    [Adjustment] numeric(19,4) NOT NULL DEFAULT 0,
    [Activity13Period] numeric(19,4) NOT NULL DEFAULT 0,
    [Adjustment13Period] numeric(19,4) NOT NULL DEFAULT 0
)
GO
CREATE TABLE [BankingDetails] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Detail1] nvarchar(255),
    [Detail2] nvarchar(255),
    [Detail3] nvarchar(255),
    [Detail4] nvarchar(255),
    [Detail5] nvarchar(255),
    [Detail6] nvarchar(255),
    [Detail7] nvarchar(255)
)
GO
CREATE TABLE [CompanyDefaultAccount] (
    [AccountIndex] int NOT NULL PRIMARY KEY,
    [AccountRecordID] int,
    [NeedsDefault] bit NOT NULL
)
GO
CREATE TABLE [IdentifierSequence] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SequenceType] smallint NOT NULL,
    [Prefix] nvarchar(255),
    [SequenceNumberRecordID] int NOT NULL,
    [AccountRecordID] int,
    [EventType] smallint NOT NULL,
    [MaxValue] bigint NOT NULL,
    [Format] nvarchar(255)
)
GO
CREATE TABLE [SequenceNumber] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [LastNumber] int NOT NULL
)
GO
CREATE TABLE [AccountingProperties] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ConvertDate] datetime NOT NULL,
    [LastFiscalMonth] smallint NOT NULL,
    [CurrentFiscalYear] smallint NOT NULL,
    [NumberOfPeriods] smallint NOT NULL,
    [PayrollConversionDate] datetime
)
GO
CREATE TABLE [CompanyInfo] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Address1] nvarchar(255),
    [Address2] nvarchar(255),
    [Address3] nvarchar(255),
    [Address4] nvarchar(255),
    [Address5] nvarchar(255),
    [AlphaInfo15] nvarchar(255),
    [AlphaInfo18] nvarchar(255),
    [AlphaInfo19] nvarchar(255),
    [AlphaInfo20] nvarchar(255),
    [CompanyName] nvarchar(42)
)
GO
CREATE TABLE [CompanyPreferences] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CoPreferencesBit4] bit NOT NULL,
    [CoPreferencesBit5] bit NOT NULL,
    [CoPreferencesBit6] bit NOT NULL,
    [CoPreferencesBit7] bit NOT NULL,
    [CoPreferencesBit10] bit NOT NULL,
    [CoPreferencesBit11] bit NOT NULL,
    [CoPreferencesBit21] bit NOT NULL,
    [CoPreferencesBit23] bit NOT NULL,
    [CoPreferencesBit25] bit NOT NULL,
    [CoPreferencesBit26] bit NOT NULL,
    [CoPreferencesBit27] bit NOT NULL,
    [CoPreferencesBit29] bit NOT NULL,
    [MoreCoPreferencesBit7] bit NOT NULL,
    [MoreCoPreferencesBit8] bit NOT NULL,
    [MoreCoPreferencesBit10] bit NOT NULL,
    [MoreCoPreferencesBit18] bit NOT NULL,
    [MoreCoPreferencesBit24] bit NOT NULL,
    [MoreCoPreferencesBit26] bit NOT NULL,
    [MoreCoPreferencesBit27] bit NOT NULL,
    [MoreCoPreferencesBit28] bit NOT NULL,
    [MoreCoPreferencesBit29] bit NOT NULL,
    [MoreCoPreferencesBit30] bit NOT NULL,
    [CoPref3Bit8] bit NOT NULL,
    [CoPref3Bit16] bit NOT NULL,
    [CoPref3Bit17] bit NOT NULL,
    [CoPref3Bit22] bit NOT NULL,
    [CoPref3Bit23] int NOT NULL,
    [CoPref4Bit4] bit NOT NULL,
    [CoPref4Bit5] bit NOT NULL,
    [CoPref4Bit21] bit NOT NULL,
    [CoPref4Bit22] bit NOT NULL,
    [CoPref4Bit23] int NOT NULL,
    [CoPref4Bit27] bit NOT NULL,
    [CoPref5Bit2] bit NOT NULL,
    [CoPref5Bit3] bit NOT NULL,
    [CoPref5Bit20] bit NOT NULL,
    [AlarmWindowsOnTop] int NOT NULL,
    [TimesheetWeekStart] int NOT NULL,
    [DailyAging] bit NOT NULL,
    [AgeFirst] smallint NOT NULL,
    [AgeSecond] smallint NOT NULL,
    [AgeThird] smallint NOT NULL,
    [IdentifyAgeBy] smallint NOT NULL,
    [StsDate] datetime,
    [DuplicateInvoiceWarningType] smallint NOT NULL,
    [DuplicatePurchaseWarningType] smallint NOT NULL,
    [LockDate] datetime,
    [CoPref4Bit14] bit NOT NULL,
    [DefaultEmails01] ntext,
    [DefaultEmails02] ntext,
    [CoPref4Bit16] bit NOT NULL,
    [DefaultEmails05] ntext,
    [DefaultEmails06] ntext,
    [CoPref4Bit15] bit NOT NULL,
    [DefaultEmails03] ntext,
    [DefaultEmails04] ntext,
    [CoPref4Bit17] bit NOT NULL,
    [DefaultEmails07] ntext,
    [DefaultEmails08] ntext,
    [CoPref4Bit18] bit NOT NULL,
    [DefaultEmails09] ntext,
    [DefaultEmails10] ntext,
    [CoPref4Bit19] bit NOT NULL,
    [DefaultEmails11] ntext,
    [DefaultEmails12] ntext,
    [DefaultEmails13] ntext,
    [DefaultEmails14] ntext,
    [DefaultEmails15] ntext,
    [DefaultEmails16] ntext,
    [DefaultEmails17] ntext,
    [DefaultEmails18] ntext,
    [DefaultPriceLevelRecordID] int,
    [MoreCoPreferencesBit20] bit NOT NULL,
    [MoreCoPreferencesBit21] bit NOT NULL,
    [DefaultTaxStatusCustomer] int NOT NULL,
    [DefaultTaxStatusSupplier] int NOT NULL,
    [DefaultFreightTaxStatusCustomer] int NOT NULL,
    [DefaultFreightTaxStatusSupplier] int NOT NULL,
    [DefaultCreditLimitCustomer] numeric(19,4) NOT NULL,
    [DefaultCreditLimitSupplier] numeric(19,4) NOT NULL,
    [CustomerPaymentType] smallint NOT NULL,
    [CustomerNumberOfDaysForDiscount] smallint NOT NULL,
    [CustomerNumberOfDaysForBalanceDue] smallint NOT NULL,
    [CustomerDiscountForEarlyPayment] float NOT NULL,
    [CustomerChargeForLatePayment] float NOT NULL,
    [SupplierPaymentType] smallint NOT NULL,
    [SupplierNumberOfDaysForDiscount] smallint NOT NULL,
    [SupplierNumberOfDaysForBalanceDue] smallint NOT NULL,
    [SupplierDiscountForEarlyPayment] float NOT NULL,
    [SupplierChargeForLatePayment] float NOT NULL,
    [TaxablePaymentsReporting] bit NOT NULL,
    [Preference92] bit NOT NULL,
    [Preference93] bit NOT NULL,
    [Preference94] int,
    [Preference95] nvarchar(255),
    [Preference96] nvarchar(255),
    [DefaultSaleLayout] nvarchar(255),
    [Preference98] nvarchar(255),
    [Preference99] nvarchar(255),
    [Preference100] nvarchar(255),
    [ExportDetail] nvarchar(255),
    [Preference102] nvarchar(255),
    [Preference103] bit NOT NULL,
    [Preference104] bit NOT NULL,
    [Preference105] bit NOT NULL,
    [Preference106] bit NOT NULL,
    [Preference107] bit NOT NULL
)
GO
CREATE TABLE [CompanySettings] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CoSetupBit0] bit NOT NULL,
    [CoSetupBit1] bit NOT NULL,
    [CoSetupBit2] bit NOT NULL,
    [CoSetupBit3] bit NOT NULL,
    [CoSetupBit4] bit NOT NULL,
    [CoSetupBit5] bit NOT NULL,
    [CoSetupBit6] bit NOT NULL,
    [CoPref5Bit17] bit NOT NULL,
    [CoPref5Bit18] bit NOT NULL,
    [CoPreferencesBit8] bit NOT NULL,
    [MoreCoPreferencesBit22] bit NOT NULL,
    [CoPref3Bit24] bit NOT NULL,
    [CoPref3Bit25] bit NOT NULL,
    [CoPref3Bit26] bit NOT NULL,
    [CoPref3Bit27] bit NOT NULL,
    [CompanyAlphaInfo22] nvarchar(255),
    [CompanyAlphaInfo21] nvarchar(255),
    [LastJournalNumber0] int NOT NULL,
    [LastJournalNumber1] int NOT NULL,
    [LastJournalNumber2] int NOT NULL,
    [LastJournalNumber3] int NOT NULL,
    [LastJournalNumber4] int NOT NULL,
    [LastJournalNumber5] int NOT NULL,
    [LastInvoiceNumber] int NOT NULL,
    [LastPurchaseNumber] int NOT NULL,
    [PurgeDate] datetime,
    [LastBackupDate] datetime,
    [NeedTALExport] bit NOT NULL,
    [BusinessWeek] image,
    [LastSlipNumber] int NOT NULL,
    [LastVerifyDate] datetime,
    [LastReceiptNumber] int NOT NULL,
    [DefaultSalespersonRecordID] int,
    [DefaultCustomerAccountRecordID] int,
    [DefaultSupplierAccountRecordID] int,
    [DefaultCustomerBillingRate] numeric(19,4) NOT NULL,
    [DefaultSupplierBillingRate] numeric(19,4) NOT NULL,
    [DefaultSupplierCostPerHour] numeric(19,4) NOT NULL,
    [DefaultSaleLayout] smallint NOT NULL,
    [DefaultPurchaseLayout] smallint NOT NULL,
    [AoEntityId] int NOT NULL,
    [AoAccountantId] int,
    [DefaultCustomerPaymentMethodRecordID] int,
    [DefaultSupplierPaymentMethodRecordID] int,
    [LastPaymentNumber] int NOT NULL,
    [PurgeInvoiceDate] datetime,
    [PurgeBillDate] datetime,
    [PurgeInvoiceDetailDate] datetime,
    [PurgeBillDetailDate] datetime,
    [PaySuperAccountRecordID] int,
    [ConnectionId] int NOT NULL,
    [EPayAccountRecordID] int,
    [NumberOfIBoxConnections] smallint NOT NULL,
    [LocalCurrencyCode] nvarchar(255),
    [LocalCurrencyName] nvarchar(255),
    [LocalCurrencySymbol] nvarchar(255),
    [CardCodePaymentAge] int NOT NULL,
    [CardCodePriceLevel] int NOT NULL,
    [CardCodeLetter] nvarchar(255),
    [CardCodeLeadingZeroes] bit NOT NULL,
    [CardCodeCategory] int NOT NULL,
    [CardCodeSeparator] nvarchar(255),
    [CardCodeItemCategory] int NOT NULL,
    [CoPref3Bit18] bit NOT NULL,
    [CoPref4Bit20] bit NOT NULL,
    [CoPref4Bit24] bit NOT NULL,
    [GeneralJournalPrefix] nvarchar(255),
    [CashReceiptPrefix] nvarchar(255),
    [InventoryJournalPrefix] nvarchar(255),
    [CoPreferencesBit9] bit NOT NULL,
    [BusinessWeekSunday] bit NOT NULL,
    [BusinessWeekMonday] bit NOT NULL,
    [BusinessWeekTuesday] bit NOT NULL,
    [BusinessWeekWednesday] bit NOT NULL,
    [BusinessWeekThursday] bit NOT NULL,
    [BusinessWeekFriday] bit NOT NULL,
    [BusinessWeekSaturday] bit NOT NULL
)
GO
CREATE TABLE [CompanyDefaultForm] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [FormType] int NOT NULL,
    [FormName] nvarchar(255)
)
GO
CREATE TABLE [Licence] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SerialNumber] nvarchar(14),
    [ProductCode] int NOT NULL,
    [CountryCode] int NOT NULL,
    [LicenceMajor] int NOT NULL,
    [LicenceMinor] int NOT NULL,
    [DataFileId] tinyint NOT NULL,
    [ExpiryDate] datetime NOT NULL,
    [MaxUsers] smallint NOT NULL,
    [Setting1] bit NOT NULL,
    [ClientRegistrationId] uniqueidentifier,
    [ClientName] nvarchar(255),
    [Setting2] bit NOT NULL,
    [Setting3] nvarchar(255),
    [Setting4] nvarchar(255)
)
GO
CREATE TABLE [FileData] (
    [FileId] uniqueidentifier NOT NULL PRIMARY KEY,
    [FileNumberData] image
)
GO
CREATE TABLE [PayrollSettings] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CurrentYear] smallint NOT NULL,
    [WorkWeekHours] numeric(19,4) NOT NULL,
    [RoundNetPay] smallint NOT NULL,
    [DefaultSuperFundRecordID] int,
    [DefaultSalaryWagesPayrollCategoryId] int NOT NULL,
    [DefaultHourlyWagesPayrollCategoryId] int NOT NULL,
    [DefaultGrossWagesPayrollCategoryId] int NOT NULL,
    [DefaultGrossHoursPayrollCategoryId] int NOT NULL,
    [DefaultFederalWagesPayrollCategoryId] int NOT NULL,
    [DefaultFederalHoursPayrollCategoryId] int NOT NULL,
    [PayslipEmailMessage] ntext,
    [PayslipNameOption] int NOT NULL,
    [ActiveStatePayrollTaxRecordId] int,
    [SuperRateAssistantState] int NOT NULL
)
GO
CREATE TABLE [PriceLevel] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [LevelIndex] int NOT NULL,
    [Name] nvarchar(255),
    [IsActive] bit NOT NULL
)
GO
CREATE TABLE [CustomList] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ListName] nvarchar(255),
    [ListIndex] int NOT NULL,
    [ListType] int NOT NULL,
    [IsSystem] bit NOT NULL
)
GO
CREATE TABLE [CustomField] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [FieldName] nvarchar(255),
    [FieldIndex] int NOT NULL,
    [FieldType] int NOT NULL,
    [IsSystem] bit NOT NULL
)
GO
CREATE TABLE [Tag] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Label] nvarchar(255)
)
GO
CREATE TABLE [Currency] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Guid] uniqueidentifier NOT NULL,
    [Code] nvarchar(3),
    [IsActive] bit NOT NULL,
    [CreatedDate] datetime NOT NULL,
    [ExchangeRate] numeric(19,8) NOT NULL,
    [ExchangeRateDate] datetime NOT NULL,
    [Name] nvarchar(255),
    [ChangeCtr] int NOT NULL,
    [LastModified] datetime NOT NULL
)
GO
CREATE TABLE [StatePayrollTax] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [StateIndex] int NOT NULL,
    [PayrollTaxNumber] nvarchar(255),
    [AlternatePayrollTaxNumber] nvarchar(255),
    [MinWageForPayrollTax] numeric(19,4) NOT NULL,
    [MaxWageForPayrollTax] numeric(19,4) NOT NULL,
    [PayrollTaxReductionAmount] numeric(19,4) NOT NULL,
    [PayrollTaxReductionForEvery] numeric(19,4) NOT NULL,
    [PayrollTaxRate] numeric(19,6) NOT NULL,
    [Setting1] int NOT NULL,
    [Setting2] int NOT NULL,
    [Setting3] int NOT NULL
)
GO
CREATE TABLE [ReportablePaymentSummaryField] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ElectronicReportingSpecificationDataTemplateId] int NOT NULL,
    [Name] nvarchar(255),
    [GeneratedDescription] nvarchar(255),
    [Description] nvarchar(255),
    [LineNumber] int NOT NULL,
    [Type] int NOT NULL
)
GO
CREATE TABLE [ElectronicReportingSpecification] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Version] nvarchar(255),
    [EffectiveDate] datetime NOT NULL,
    [ElectronicReportingSpecificationDataTemplateId] int NOT NULL
)
GO
CREATE TABLE [ElectronicReportingSpecificationDataTemplate] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CompanyDetailsId] int,
    [CompanyContactDetailsId] int
)
GO
CREATE TABLE [PaymentSummarySession] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [PayrollYear] int NOT NULL,
    [ElectronicReportingSpecificationId] int NOT NULL
)
GO
CREATE TABLE [PaymentSummaryCompanyContactDetails] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Name] nvarchar(255),
    [Phone] nvarchar(255),
    [Fax] nvarchar(255),
    [Email] nvarchar(255),
    [AbnWpn] nvarchar(255),
    [AbnBranch] int NOT NULL,
    [AuthorizedSignatory] nvarchar(255)
)
GO
CREATE TABLE [PaymentSummaryCompanyDetails] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CompanyName] nvarchar(255),
    [TradingName] nvarchar(255),
    [StreetAddress1] nvarchar(255),
    [StreetAddress2] nvarchar(255),
    [City] nvarchar(255),
    [State] nvarchar(255),
    [Postcode] nvarchar(255),
    [Country] nvarchar(255)
)
GO
CREATE TABLE [CompanyProperty] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Type] int NOT NULL,
    [Name] nvarchar(255),
    [ValueString] ntext,
    [ValueInt] int,
    [ValueDouble] float,
    [ValueBool] bit,
    [ValueDateTime] datetime,
    [ValueLong] bigint
)
GO
CREATE TABLE [Category] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Description] nvarchar(255),
    [Notes] nvarchar(255),
    [Code] nvarchar(16),
    [IsInactive] bit NOT NULL
)
GO
CREATE TABLE [Comment] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Description] nvarchar(255)
)
GO
CREATE TABLE [ReferralSource] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Description] nvarchar(255)
)
GO
CREATE TABLE [ShippingMethod] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Description] nvarchar(255)
)
GO
CREATE TABLE [EmploymentClassification] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Description] nvarchar(255)
)
GO
CREATE TABLE [PaymentMethod] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [MethodType] smallint NOT NULL,
    [Description] nvarchar(255)
)
GO
CREATE TABLE [SuperannuationFund] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Name] nvarchar(255),
    [ContractNumber] nvarchar(255),
    [EmployerNumber] nvarchar(255),
    [MemberNumber] nvarchar(255),
    [IsSpectrumSuper] bit NOT NULL,
    [OrganisationId] int
)
GO
CREATE TABLE [CustomListValue] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ListType] int NOT NULL,
    [Description] nvarchar(255)
)
GO
CREATE TABLE [Address] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ProxyName] nvarchar(255),
    [Department] nvarchar(255),
    [Street] nvarchar(255),
    [AddressLine1] nvarchar(255),
    [AddressLine2] nvarchar(255),
    [AddressLine3] nvarchar(255),
    [AddressLine4] nvarchar(255),
    [City] nvarchar(255),
    [State] nvarchar(255),
    [PostCode] nvarchar(255),
    [Phone] nvarchar(255),
    [Fax] nvarchar(255),
    [Country] nvarchar(255),
    [ABN] nvarchar(255)
)
GO
CREATE TABLE [Location] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Identifier] nvarchar(11),
    [Name] nvarchar(31),
    [LockedForBuying] bit NOT NULL,
    [LockedForSelling] bit NOT NULL,
    [Notes] ntext,
    [IsPreserved] bit NOT NULL,
    [AddressRecordID] int NOT NULL
)
GO
CREATE TABLE [CalendarDay] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Date] datetime NOT NULL,
    [IsBusinessDay] bit NOT NULL
)
GO
CREATE TABLE [CalendarEvent] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Date] datetime NOT NULL,
    [Description] ntext,
    [IsRecurring] bit NOT NULL
)
GO
CREATE TABLE [NZGSTReturnOptions] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [PeriodDate] datetime NOT NULL,
    [Rff] bit NOT NULL,
    [ReportingPeriod] int NOT NULL,
    [AccountingBasis] int NOT NULL,
    [IncomeAccountRecordID] int,
    [ExpenseAccountRecordID] int
)
GO
CREATE TABLE [ReportBatch] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Name] nvarchar(255)
)
GO
CREATE TABLE [ReportBatchLine] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ReportBatchRecordID] int NOT NULL,
    [Zone] nvarchar(11)
)
GO
CREATE TABLE [BaslinkOptions] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [GSTFreeSales] float NOT NULL,
    [GSTFreePurchases] float NOT NULL,
    [GSTInstalmentAmount] numeric(19,4) NOT NULL,
    [PAYGInstalmentAmount] numeric(19,4) NOT NULL,
    [PAYGInstalmentRate] float NOT NULL,
    [FBTInstalmentAmount] numeric(19,4) NOT NULL,
    [UseStandardReportForm] bit NOT NULL,
    [SuppressErrorsOnPost] bit NOT NULL,
    [ForEmployee] bit NOT NULL,
    [UseGSTForPurchasesItems] bit NOT NULL,
    [ReportPAYGOnTrialBalance] bit NOT NULL,
    [GSTOption] smallint NOT NULL,
    [GSTCalculationMethod] smallint NOT NULL,
    [GSTAccountingBasis] smallint NOT NULL,
    [GSTReportingFrequency] smallint NOT NULL,
    [WithholdingFrequency] smallint NOT NULL,
    [InstalmentReportingFrequency] smallint NOT NULL,
    [InstalmentAccountingBasis] smallint NOT NULL,
    [InstalmentOption] smallint NOT NULL,
    [FinancialYear] smallint NOT NULL,
    [Period] smallint NOT NULL
)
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
CREATE TABLE [CategoryRegister] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [UID] uniqueidentifier NOT NULL,
    [CategoryId] int NOT NULL,
    [AccountId] int NOT NULL,
    [Year] int NOT NULL,
    [Month] int NOT NULL,
    [Asset] numeric(19,4) NOT NULL,
    [Asset13Period] numeric(19,4) NOT NULL,
    [Liability] numeric(19,4) NOT NULL,
    [Liability13Period] numeric(19,4) NOT NULL,
    [Equity] numeric(19,4) NOT NULL,
    [Equity13Period] numeric(19,4) NOT NULL,
    [Income] numeric(19,4) NOT NULL,
    [Income13Period] numeric(19,4) NOT NULL,
    [Cost] numeric(19,4) NOT NULL,
    [Cost13Period] numeric(19,4) NOT NULL,
    [Expense] numeric(19,4) NOT NULL,
    [Expense13Period] numeric(19,4) NOT NULL,
    [LastModified] datetime NOT NULL
)
GO
CREATE TABLE [CategoryCache] (
    [CategoryId] int NOT NULL PRIMARY KEY,
    [Asset] numeric(19,4) NOT NULL,
    [Asset13Period] numeric(19,4) NOT NULL,
    [Liability] numeric(19,4) NOT NULL,
    [Liability13Period] numeric(19,4) NOT NULL,
    [Equity] numeric(19,4) NOT NULL,
    [Equity13Period] numeric(19,4) NOT NULL,
    [Income] numeric(19,4) NOT NULL,
    [Income13Period] numeric(19,4) NOT NULL,
    [Cost] numeric(19,4) NOT NULL,
    [Cost13Period] numeric(19,4) NOT NULL,
    [Expense] numeric(19,4) NOT NULL,
    [Expense13Period] numeric(19,4) NOT NULL
)
GO
CREATE TABLE [CategoryBalance] (
    [RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CategoryId] int NOT NULL,
    [AccountId] int NOT NULL,
    [CurrentBalance] numeric(19,4) NOT NULL,
    [OpeningBalance] numeric(19,4) NOT NULL
)
GO
