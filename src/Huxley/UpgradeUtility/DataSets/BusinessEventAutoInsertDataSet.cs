/*
 * Declares the BusinessEvent table and both reads and writes its rows. BusinessEventDataTable
 * marks RecordID as identity and declares columns for the event type and dates, card and account
 * links, cached, allocated and applied amounts in local and foreign currency, sale and purchase
 * links, pay period data and flags; it can also create and find rows. BusinessEventRow gives typed
 * access to many of these columns, some read-only, some write-only, some both, with null tests and
 * two null setters. BusinessEventTableAdapter inserts through InsertIdentity using a column list
 * generated from the table, and GetDataBy loads events by RecordID.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class BusinessEventAutoInsertDataSet : DataSet
    {
        public class BusinessEventDataTable : TypedTable<BusinessEventRow>
        {
            /// <summary>
            /// Columns are declared in the order that the adapter's generated column list, and with
            /// it Insert's arguments, must follow. Inserting a column here without adding a
            /// parameter at the matching position in Insert shifts every later value into the wrong
            /// column.
            /// </summary>
            public BusinessEventDataTable()
                : base("BusinessEvent", "RecordID", "RecordID", typeof(int), "Type", typeof(int), "DateOccurred", typeof(DateTime),
                    "Description", typeof(string), "Memo", typeof(string), "CategoryId", typeof(int), "CardId", typeof(int),
                    "AccountId", typeof(int), "TermsId", typeof(int), "ShippingMethodId", typeof(int), "Address", typeof(string),
                    "ReferralSourceId", typeof(int), "SalesPersonId", typeof(int), "CachedAmount", typeof(decimal),
                    "CachedTaxAmount", typeof(decimal), "CachedAmountForeign", typeof(decimal), "CachedTaxAmountForeign", typeof(decimal),
                    "DateOccurredIs13Period", typeof(bool), "ReferenceForCard", typeof(string), "ForeignCurrencyId", typeof(int),
                    "Comment", typeof(string), "ForeignCurrencyCode", typeof(string), "CurrencyExchangeRate", typeof(decimal),
                    "PaymentDetailsId", typeof(int), "CardFirstName", typeof(string), "CardLastName", typeof(string),
                    "CardCompanyName", typeof(string), "DeliveryAction", typeof(int), "DeliveryIntention", typeof(int),
                    "AllocatedAmount", typeof(decimal), "AllocatedAmountForeign", typeof(decimal), "AppliedAmount", typeof(decimal),
                    "AppliedAmountForeign", typeof(decimal), "CachedDateClosed", typeof(DateTime), "CachedLastPaymentDate", typeof(DateTime),
                    "SaleEventId", typeof(int), "PurchaseEventId", typeof(int), "SourceSaleOrderId", typeof(int),
                    "SourcePurchaseOrderId", typeof(int), "SaleOrigin", typeof(int), "PurchaseOrigin", typeof(int), "ReceiptPrinted", typeof(bool),
                    "IsEditable", typeof(bool), "IsDeposited", typeof(bool), "IsElectronicallyProcessed", typeof(bool), "IsTransfer", typeof(bool),
                    "ChequeAlreadyPrinted", typeof(bool), "EmployeePaymentMethod", typeof(int), "PayPeriodStart", typeof(DateTime),
                    "PayPeriodEnd", typeof(DateTime), "PayPeriodCount", typeof(int), "NumberOfPayPeriods", typeof(double),
                    "TimeSheetEntryTransactionId", typeof(int), "ActivitySlipTransactionId", typeof(int), "ActivityTransactionId", typeof(int),
                    "ReversalBusinessEventId", typeof(int), "Status", typeof(int), "IsDeletable", typeof(bool),
                    "BackOrderedSaleEventId", typeof(int), "BackOrderedPurchaseEventId", typeof(int), "InsertDateTime", typeof(DateTime),
                    "IsSystem", typeof(bool), "Text01", typeof(string), "Text02", typeof(string), "Text03", typeof(string),
                    "PromisedDate", typeof(DateTime), "IsExcludedFromReportablePayments", typeof(bool))
            {
                // AutoInsertColumns.Of drops columns whose AutoIncrement flag is set, so the
                // adapter's column list, and with it Insert's argument order, depends on what this
                // call marks on RecordID.
                Identity("RecordID");
            }

            /// <summary>
            /// Creates a row of this table, typed as BusinessEventRow, through NewTypedRow; its
            /// columns are then filled through the row's setters.
            /// </summary>
            public BusinessEventRow NewBusinessEventRow() => NewTypedRow();

            /// <summary>
            /// Returns the row in this table whose RecordID equals recordID, looked up through
            /// FindTypedRow.
            /// </summary>
            public BusinessEventRow FindByRecordID(int recordID) => FindTypedRow(recordID);
        }

        public class BusinessEventRow : TypedRow
        {
            /// <summary>
            /// The constructor is internal and takes the DataRowBuilder that DataTable passes when
            /// it creates rows, so code outside the assembly gets rows from the table rather than
            /// by constructing them.
            /// </summary>
            internal BusinessEventRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// RecordID has a getter only: the row never writes the key through a property.
            /// </summary>
            public int RecordID => Get<int>("RecordID");
            /// <summary>
            /// Each property reads or writes its column by literal name through Get and Set, so the
            /// string must match the name declared in the table constructor.
            /// </summary>
            public int Type { get => Get<int>("Type"); set => Set("Type", value); }
            public DateTime DateOccurred { get => Get<DateTime>("DateOccurred"); set => Set("DateOccurred", value); }
            public string Description { get => Get<string>("Description"); set => Set("Description", value); }
            public string Memo { get => Get<string>("Memo"); set => Set("Memo", value); }
            public int CategoryId { get => Get<int>("CategoryId"); set => Set("CategoryId", value); }
            public int CardId { get => Get<int>("CardId"); set => Set("CardId", value); }
            public int AccountId { get => Get<int>("AccountId"); set => Set("AccountId", value); }
            /// <summary>
            /// TermsId is write-only: the row sets it but defines no getter, so reading it back
            /// needs the column name.
            /// </summary>
            public int TermsId { set => Set("TermsId", value); }
            /// <summary>
            /// ShippingMethodId, ReferralSourceId and SalesPersonId are read-only here. Insert
            /// accepts null for all three, and IsShippingMethodIdNull, IsReferralSourceIdNull and
            /// IsSalesPersonIdNull test for that before a read.
            /// </summary>
            public int ShippingMethodId => Get<int>("ShippingMethodId");
            public string Address { get => Get<string>("Address"); set => Set("Address", value); }
            public int ReferralSourceId => Get<int>("ReferralSourceId");
            public int SalesPersonId => Get<int>("SalesPersonId");
            /// <summary>
            /// The four cached amounts come in local and foreign pairs, each column with its own
            /// null test below, so one side can hold a value while the other is empty.
            /// </summary>
            public decimal CachedAmount { get => Get<decimal>("CachedAmount"); set => Set("CachedAmount", value); }
            public decimal CachedTaxAmount { get => Get<decimal>("CachedTaxAmount"); set => Set("CachedTaxAmount", value); }
            public decimal CachedAmountForeign { get => Get<decimal>("CachedAmountForeign"); set => Set("CachedAmountForeign", value); }
            public decimal CachedTaxAmountForeign { get => Get<decimal>("CachedTaxAmountForeign"); set => Set("CachedTaxAmountForeign", value); }
            /// <summary>
            /// Insert takes DateOccurredIs13Period as a plain bool, so a value is passed for it on
            /// every insert.
            /// </summary>
            public bool DateOccurredIs13Period { set => Set("DateOccurredIs13Period", value); }
            public string ReferenceForCard => Get<string>("ReferenceForCard");
            /// <summary>
            /// ForeignCurrencyId is write-only, but IsForeignCurrencyIdNull lets callers test
            /// whether it holds a value.
            /// </summary>
            public int ForeignCurrencyId { set => Set("ForeignCurrencyId", value); }
            public string Comment => Get<string>("Comment");
            public string ForeignCurrencyCode { set => Set("ForeignCurrencyCode", value); }
            /// <summary>
            /// CurrencyExchangeRate is nullable in Insert; IsCurrencyExchangeRateNull tells an
            /// empty rate apart from a stored one.
            /// </summary>
            public decimal CurrencyExchangeRate { get => Get<decimal>("CurrencyExchangeRate"); set => Set("CurrencyExchangeRate", value); }
            public int PaymentDetailsId { set => Set("PaymentDetailsId", value); }
            public string CardFirstName { set => Set("CardFirstName", value); }
            public string CardLastName { set => Set("CardLastName", value); }
            public string CardCompanyName { set => Set("CardCompanyName", value); }
            public int DeliveryAction { set => Set("DeliveryAction", value); }
            public int DeliveryIntention { get => Get<int>("DeliveryIntention"); set => Set("DeliveryIntention", value); }
            /// <summary>
            /// Allocated and applied amounts, local and foreign, each have a null test, so an
            /// amount of 0 and an empty column can be told apart.
            /// </summary>
            public decimal AllocatedAmount { get => Get<decimal>("AllocatedAmount"); set => Set("AllocatedAmount", value); }
            public decimal AllocatedAmountForeign { get => Get<decimal>("AllocatedAmountForeign"); set => Set("AllocatedAmountForeign", value); }
            public decimal AppliedAmount { get => Get<decimal>("AppliedAmount"); set => Set("AppliedAmount", value); }
            public decimal AppliedAmountForeign { get => Get<decimal>("AppliedAmountForeign"); set => Set("AppliedAmountForeign", value); }
            /// <summary>
            /// CachedDateClosed is write-only, and IsCachedDateClosedNull is the only read the row
            /// offers for it.
            /// </summary>
            public DateTime CachedDateClosed { set => Set("CachedDateClosed", value); }
            /// <summary>
            /// CachedLastPaymentDate can be read and written. Insert accepts null for it, and
            /// IsCachedLastPaymentDateNull tests for that case.
            /// </summary>
            public DateTime CachedLastPaymentDate { get => Get<DateTime>("CachedLastPaymentDate"); set => Set("CachedLastPaymentDate", value); }
            public int SaleEventId { set => Set("SaleEventId", value); }
            public int PurchaseEventId { set => Set("PurchaseEventId", value); }
            public int SourceSaleOrderId { set => Set("SourceSaleOrderId", value); }
            public int SourcePurchaseOrderId { set => Set("SourcePurchaseOrderId", value); }
            public int SaleOrigin { set => Set("SaleOrigin", value); }
            public int PurchaseOrigin { set => Set("PurchaseOrigin", value); }
            public bool ReceiptPrinted { get => Get<bool>("ReceiptPrinted"); set => Set("ReceiptPrinted", value); }
            public bool IsEditable { get => Get<bool>("IsEditable"); set => Set("IsEditable", value); }
            /// <summary>
            /// IsDeposited and IsElectronicallyProcessed take a plain bool here, so emptying them
            /// goes through SetIsDepositedNull and SetIsElectronicallyProcessedNull further down.
            /// </summary>
            public bool IsDeposited { get => Get<bool>("IsDeposited"); set => Set("IsDeposited", value); }
            public bool IsElectronicallyProcessed { get => Get<bool>("IsElectronicallyProcessed"); set => Set("IsElectronicallyProcessed", value); }
            /// <summary>
            /// From here through IsExcludedFromReportablePayments, every property is write-only
            /// except Text01, which has both getter and setter.
            /// </summary>
            public bool IsTransfer { set => Set("IsTransfer", value); }
            public bool ChequeAlreadyPrinted { set => Set("ChequeAlreadyPrinted", value); }
            public int EmployeePaymentMethod { set => Set("EmployeePaymentMethod", value); }
            public DateTime PayPeriodStart { set => Set("PayPeriodStart", value); }
            public DateTime PayPeriodEnd { set => Set("PayPeriodEnd", value); }
            public int PayPeriodCount { set => Set("PayPeriodCount", value); }
            /// <summary>
            /// NumberOfPayPeriods is double, unlike the int PayPeriodCount, so a fractional number
            /// of periods can be stored.
            /// </summary>
            public double NumberOfPayPeriods { set => Set("NumberOfPayPeriods", value); }
            public int TimeSheetEntryTransactionId { set => Set("TimeSheetEntryTransactionId", value); }
            public bool IsDeletable { set => Set("IsDeletable", value); }
            public bool IsSystem { set => Set("IsSystem", value); }
            public string Text01 { get => Get<string>("Text01"); set => Set("Text01", value); }
            public string Text02 { set => Set("Text02", value); }
            public string Text03 { set => Set("Text03", value); }
            public bool IsExcludedFromReportablePayments { set => Set("IsExcludedFromReportablePayments", value); }
            /// <summary>
            /// Each test checks its column by literal name through IsNull. Several cover columns
            /// the row only writes, such as ForeignCurrencyId and CachedDateClosed, so they are the
            /// only read the row offers for those.
            /// </summary>
            public bool IsAddressNull() => IsNull("Address");
            public bool IsAllocatedAmountNull() => IsNull("AllocatedAmount");
            public bool IsAllocatedAmountForeignNull() => IsNull("AllocatedAmountForeign");
            public bool IsAppliedAmountNull() => IsNull("AppliedAmount");
            public bool IsAppliedAmountForeignNull() => IsNull("AppliedAmountForeign");
            public bool IsCachedAmountNull() => IsNull("CachedAmount");
            public bool IsCachedAmountForeignNull() => IsNull("CachedAmountForeign");
            public bool IsCachedDateClosedNull() => IsNull("CachedDateClosed");
            public bool IsCachedLastPaymentDateNull() => IsNull("CachedLastPaymentDate");
            public bool IsCachedTaxAmountNull() => IsNull("CachedTaxAmount");
            public bool IsCachedTaxAmountForeignNull() => IsNull("CachedTaxAmountForeign");
            /// <summary>
            /// CardId and CategoryId have non-nullable int properties while Insert accepts null for
            /// both, so these tests tell an empty column apart from a stored id.
            /// </summary>
            public bool IsCardIdNull() => IsNull("CardId");
            public bool IsCategoryIdNull() => IsNull("CategoryId");
            public bool IsCommentNull() => IsNull("Comment");
            public bool IsCurrencyExchangeRateNull() => IsNull("CurrencyExchangeRate");
            public bool IsForeignCurrencyIdNull() => IsNull("ForeignCurrencyId");
            /// <summary>
            /// The Is prefix is doubled because the column itself is named IsDeposited.
            /// </summary>
            public bool IsIsDepositedNull() => IsNull("IsDeposited");
            public bool IsIsElectronicallyProcessedNull() => IsNull("IsElectronicallyProcessed");
            public bool IsMemoNull() => IsNull("Memo");
            public bool IsReferralSourceIdNull() => IsNull("ReferralSourceId");
            public bool IsSalesPersonIdNull() => IsNull("SalesPersonId");
            public bool IsShippingMethodIdNull() => IsNull("ShippingMethodId");
            /// <summary>
            /// These two methods pass null to Set, the only way through the row to empty these
            /// columns, because their properties take a non-nullable bool.
            /// </summary>
            public void SetIsDepositedNull() => Set("IsDeposited", null);
            public void SetIsElectronicallyProcessedNull() => Set("IsElectronicallyProcessed", null);
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.BusinessEventAutoInsertDataSetTableAdapters
{
    public class BusinessEventTableAdapter : TableAdapterBase<BusinessEventAutoInsertDataSet.BusinessEventDataTable>
    {
        /// <summary>
        /// The insert column list is generated from the table: every column whose AutoIncrement
        /// flag is off, in declared order. Insert's arguments are matched to that list by position,
        /// from type for Type through isExcludedFromReportablePayments for the last column, so
        /// adding or moving a table column changes what each argument means.
        /// </summary>
        public BusinessEventTableAdapter()
            : base(AutoInsertColumns.Of<BusinessEventAutoInsertDataSet.BusinessEventDataTable>())
        {
        }

        /// <summary>Inserts a business event and returns its new RecordID.</summary>
        public int Insert(int type, DateTime dateOccurred, string description, string memo, int? categoryId, int? cardId, int? accountId,
            int? termsId, int? shippingMethodId, string address, int? referralSourceId, int? salesPersonId, decimal? cachedAmount,
            decimal? cachedTaxAmount, decimal? cachedAmountForeign, decimal? cachedTaxAmountForeign, bool dateOccurredIs13Period,
            string referenceForCard, int? foreignCurrencyId, string comment, string foreignCurrencyCode, decimal? currencyExchangeRate,
            int? paymentDetailsId, string cardFirstName, string cardLastName, string cardCompanyName, int? deliveryAction, int? deliveryIntention,
            decimal? allocatedAmount, decimal? allocatedAmountForeign, decimal? appliedAmount, decimal? appliedAmountForeign,
            DateTime? cachedDateClosed, DateTime? cachedLastPaymentDate, int? saleEventId, int? purchaseEventId, int? sourceSaleOrderId,
            int? sourcePurchaseOrderId, int? saleOrigin, int? purchaseOrigin, bool? receiptPrinted, bool isEditable, bool? isDeposited,
            bool? isElectronicallyProcessed, bool? isTransfer, bool? chequeAlreadyPrinted, int? employeePaymentMethod, DateTime? payPeriodStart,
            DateTime? payPeriodEnd, int? payPeriodCount, double? numberOfPayPeriods, int? timeSheetEntryTransactionId,
            int? activitySlipTransactionId, int? activityTransactionId, int? reversalBusinessEventId, int? status, bool isDeletable,
            int? backOrderedSaleEventId, int? backOrderedPurchaseEventId, DateTime? insertDateTime, bool isSystem, string text01, string text02,
            string text03, DateTime? promisedDate, bool isExcludedFromReportablePayments) =>
            InsertIdentity(type, dateOccurred, description, memo, categoryId, cardId, accountId, termsId, shippingMethodId, address,
                referralSourceId, salesPersonId, cachedAmount, cachedTaxAmount, cachedAmountForeign, cachedTaxAmountForeign, dateOccurredIs13Period,
                referenceForCard, foreignCurrencyId, comment, foreignCurrencyCode, currencyExchangeRate, paymentDetailsId, cardFirstName,
                cardLastName, cardCompanyName, deliveryAction, deliveryIntention, allocatedAmount, allocatedAmountForeign, appliedAmount,
                appliedAmountForeign, cachedDateClosed, cachedLastPaymentDate, saleEventId, purchaseEventId, sourceSaleOrderId,
                sourcePurchaseOrderId, saleOrigin, purchaseOrigin, receiptPrinted, isEditable, isDeposited, isElectronicallyProcessed, isTransfer,
                chequeAlreadyPrinted, employeePaymentMethod, payPeriodStart, payPeriodEnd, payPeriodCount, numberOfPayPeriods,
                timeSheetEntryTransactionId, activitySlipTransactionId, activityTransactionId, reversalBusinessEventId, status, isDeletable,
                backOrderedSaleEventId, backOrderedPurchaseEventId, insertDateTime, isSystem, text01, text02, text03, promisedDate,
                isExcludedFromReportablePayments);

        public BusinessEventAutoInsertDataSet.BusinessEventDataTable GetDataBy(int recordID) =>
            GetDataBy("SELECT * FROM [BusinessEvent] WHERE [RecordID] = @p0", recordID);
    }
}
