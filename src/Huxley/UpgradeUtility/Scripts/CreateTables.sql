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
