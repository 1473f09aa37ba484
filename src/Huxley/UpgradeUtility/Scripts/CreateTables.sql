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
    [CardCompanyName] nvarchar(255)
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
    [AllocatedAmountForeign] numeric(19,4)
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
    [AllocatedAmountForeign] numeric(19,4)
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
