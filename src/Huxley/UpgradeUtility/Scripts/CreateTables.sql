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
    [Adjustment] numeric(19,4) NOT NULL,
    [Activity13Period] numeric(19,4) NOT NULL,
    [Adjustment13Period] numeric(19,4) NOT NULL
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
    [ConversionDate] datetime NOT NULL,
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
