/*
 * Holds the shared column definitions for the sale and purchase tables and the abstract row
 * classes that expose them. SaleAndPurchaseColumns builds flat arrays of alternating column name
 * and type. Line starts its array with the caller's parent key and appends any extra pairs, and
 * Concat throws if null is passed explicitly as the extra array. WithRecordID adds the key pair in
 * front, and Names keeps only the even positions as an adapter's comma-separated insert list, so
 * {"A", typeof(int), "B", typeof(string)} gives "A,B". The row classes reach each column through
 * Get, Set and IsNull using nameof, so property names must equal column names.
 */
using System;
using System.Data;
using System.Linq;
using VALNEVIK.Huxley.UpgradeUtility.EntityDataSet;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    /// <summary>
    /// The columns shared by the business event, order and quote tables and by their line tables,
    /// which the sale and purchase migration fills through the ISaleAndPurchase* interfaces.
    /// </summary>
    internal static class SaleAndPurchaseColumns
    {
        /// <summary>
        /// Thirty name and type pairs with RecordID first, so the PurchaseQuote table passes this
        /// list straight to its base without WithRecordID. Every type must directly follow its
        /// name, because Names takes the even positions. The last two pairs, AllocatedAmount and
        /// AllocatedAmountForeign, are exposed by the row class but not by ISaleAndPurchaseEvent.
        /// </summary>
        public static readonly object[] Event =
        {
            "RecordID", typeof(int), "Status", typeof(int), "DateOccurred", typeof(DateTime), "DateOccurredIs13Period", typeof(bool),
            "Description", typeof(string), "ReferenceForCard", typeof(string), "DeliveryAction", typeof(int), "DeliveryIntention", typeof(int),
            "TermsId", typeof(int), "PromisedDate", typeof(DateTime), "Address", typeof(string), "Memo", typeof(string), "Comment", typeof(string),
            "ShippingMethodId", typeof(int), "CardId", typeof(int), "CategoryId", typeof(int), "ReferralSourceId", typeof(int),
            "SalesPersonId", typeof(int), "CachedAmount", typeof(decimal), "CachedTaxAmount", typeof(decimal), "CachedAmountForeign", typeof(decimal),
            "CachedTaxAmountForeign", typeof(decimal), "BackOrderedSaleEventId", typeof(int), "BackOrderedPurchaseEventId", typeof(int),
            "ForeignCurrencyId", typeof(int), "ForeignCurrencyCode", typeof(string), "CurrencyExchangeRate", typeof(decimal),
            "ActivitySlipTransactionId", typeof(int), "AllocatedAmount", typeof(decimal), "AllocatedAmountForeign", typeof(decimal),
        };

        /// <summary>The line columns after RecordID: the parent key first, then the shared ones and any more given.</summary>
        public static object[] Line(string parentColumn, params object[] more) => new object[]
        {
            parentColumn, typeof(int), "Type", typeof(int), "LineNumber", typeof(int), "AccountId", typeof(int), "JobId", typeof(int),
            "Description", typeof(string), "Date", typeof(DateTime), "Amount", typeof(decimal), "AmountForeign", typeof(decimal),
            "IsReimbursed", typeof(bool), "TaxTransactionId", typeof(int), "ItemId", typeof(int), "ActivityId", typeof(int),
            "LocationId", typeof(int), "UnitCount", typeof(decimal), "UnitAmount", typeof(decimal), "UnitAmountForeign", typeof(decimal),
            "UnitAmountInclusive", typeof(decimal), "UnitAmountInclusiveForeign", typeof(decimal), "PercentDiscount", typeof(decimal),
        }.Concat(more).ToArray();

        /// <summary>An order or quote property: its type, owner, name and one value column per value type.</summary>
        public static object[] Property(string parentColumn) => new object[]
        {
            "RecordID", typeof(int), "Type", typeof(int), parentColumn, typeof(int), "Name", typeof(string), "ValueString", typeof(string),
            "ValueInt", typeof(int), "ValueDecimal", typeof(decimal), "ValueBool", typeof(bool), "ValueDateTime", typeof(DateTime),
            "ValueBinary", typeof(byte[]),
        };

        /// <summary>
        /// Prepends the RecordID pair: Line("ParentPurchaseQuoteId") has 40 entries, and the result
        /// has 42 with RecordID first. A new array is returned, and the input is left unchanged.
        /// </summary>
        public static object[] WithRecordID(object[] columns) => new object[] { "RecordID", typeof(int) }.Concat(columns).ToArray();

        /// <summary>The column names of a name and type list, comma separated, as an adapter's insert columns.</summary>
        public static string Names(object[] columns) => string.Join(",", columns.Where((c, i) => i % 2 == 0));
    }

    /// <summary>A business event, order or quote row.</summary>
    public abstract class SaleAndPurchaseEventRow : TypedRow, ISaleAndPurchaseEvent
    {
        /// <summary>
        /// Protected, so only concrete rows such as PurchaseQuoteRow construct it, passing the
        /// DataRowBuilder their table supplies.
        /// </summary>
        protected SaleAndPurchaseEventRow(DataRowBuilder builder) : base(builder)
        {
        }

        /// <summary>
        /// Each property passes its own name to Get and Set through nameof, so renaming a property
        /// changes the column it addresses. These names must stay equal to the names in
        /// SaleAndPurchaseColumns.Event.
        /// </summary>
        public int RecordID { get => Get<int>(nameof(RecordID)); set => Set(nameof(RecordID), value); }
        public int Status { get => Get<int>(nameof(Status)); set => Set(nameof(Status), value); }
        public DateTime DateOccurred { get => Get<DateTime>(nameof(DateOccurred)); set => Set(nameof(DateOccurred), value); }
        public bool DateOccurredIs13Period { get => Get<bool>(nameof(DateOccurredIs13Period)); set => Set(nameof(DateOccurredIs13Period), value); }
        public string Description { get => Get<string>(nameof(Description)); set => Set(nameof(Description), value); }
        public string ReferenceForCard { get => Get<string>(nameof(ReferenceForCard)); set => Set(nameof(ReferenceForCard), value); }
        public int DeliveryAction { get => Get<int>(nameof(DeliveryAction)); set => Set(nameof(DeliveryAction), value); }
        public int DeliveryIntention { get => Get<int>(nameof(DeliveryIntention)); set => Set(nameof(DeliveryIntention), value); }
        public int TermsId { get => Get<int>(nameof(TermsId)); set => Set(nameof(TermsId), value); }
        public DateTime PromisedDate { get => Get<DateTime>(nameof(PromisedDate)); set => Set(nameof(PromisedDate), value); }
        public string Address { get => Get<string>(nameof(Address)); set => Set(nameof(Address), value); }
        public string Memo { get => Get<string>(nameof(Memo)); set => Set(nameof(Memo), value); }
        public string Comment { get => Get<string>(nameof(Comment)); set => Set(nameof(Comment), value); }
        public int ShippingMethodId { get => Get<int>(nameof(ShippingMethodId)); set => Set(nameof(ShippingMethodId), value); }
        public int CardId { get => Get<int>(nameof(CardId)); set => Set(nameof(CardId), value); }
        public int CategoryId { get => Get<int>(nameof(CategoryId)); set => Set(nameof(CategoryId), value); }
        public int ReferralSourceId { get => Get<int>(nameof(ReferralSourceId)); set => Set(nameof(ReferralSourceId), value); }
        public int SalesPersonId { get => Get<int>(nameof(SalesPersonId)); set => Set(nameof(SalesPersonId), value); }
        /// <summary>
        /// The four Cached amounts are plain decimals, each with a Foreign counterpart.
        /// </summary>
        public decimal CachedAmount { get => Get<decimal>(nameof(CachedAmount)); set => Set(nameof(CachedAmount), value); }
        public decimal CachedTaxAmount { get => Get<decimal>(nameof(CachedTaxAmount)); set => Set(nameof(CachedTaxAmount), value); }
        public decimal CachedAmountForeign { get => Get<decimal>(nameof(CachedAmountForeign)); set => Set(nameof(CachedAmountForeign), value); }
        public decimal CachedTaxAmountForeign
        {
            get => Get<decimal>(nameof(CachedTaxAmountForeign));
            set => Set(nameof(CachedTaxAmountForeign), value);
        }
        /// <summary>
        /// The back-order ids read and write through int?, matching the nullable interface members.
        /// The other ids use plain int.
        /// </summary>
        public int? BackOrderedSaleEventId { get => Get<int?>(nameof(BackOrderedSaleEventId)); set => Set(nameof(BackOrderedSaleEventId), value); }
        public int? BackOrderedPurchaseEventId
        {
            get => Get<int?>(nameof(BackOrderedPurchaseEventId));
            set => Set(nameof(BackOrderedPurchaseEventId), value);
        }
        /// <summary>
        /// ForeignCurrencyId and CurrencyExchangeRate have null checks below, because their plain
        /// getters cannot show an empty column.
        /// </summary>
        public int ForeignCurrencyId { get => Get<int>(nameof(ForeignCurrencyId)); set => Set(nameof(ForeignCurrencyId), value); }
        public string ForeignCurrencyCode { get => Get<string>(nameof(ForeignCurrencyCode)); set => Set(nameof(ForeignCurrencyCode), value); }
        public decimal CurrencyExchangeRate { get => Get<decimal>(nameof(CurrencyExchangeRate)); set => Set(nameof(CurrencyExchangeRate), value); }
        public int ActivitySlipTransactionId
        {
            get => Get<int>(nameof(ActivitySlipTransactionId));
            set => Set(nameof(ActivitySlipTransactionId), value);
        }
        /// <summary>
        /// AllocatedAmount and AllocatedAmountForeign are not part of ISaleAndPurchaseEvent, so
        /// code reaches them only through this class.
        /// </summary>
        public decimal AllocatedAmount { get => Get<decimal>(nameof(AllocatedAmount)); set => Set(nameof(AllocatedAmount), value); }
        public decimal AllocatedAmountForeign
        {
            get => Get<decimal>(nameof(AllocatedAmountForeign));
            set => Set(nameof(AllocatedAmountForeign), value);
        }

        /// <summary>
        /// Each check names its column through nameof of the matching property, so the check and
        /// the getter always refer to the same column.
        /// </summary>
        public bool IsForeignCurrencyIdNull() => IsNull(nameof(ForeignCurrencyId));
        public bool IsCurrencyExchangeRateNull() => IsNull(nameof(CurrencyExchangeRate));
        public bool IsAllocatedAmountNull() => IsNull(nameof(AllocatedAmount));
        public bool IsAllocatedAmountForeignNull() => IsNull(nameof(AllocatedAmountForeign));
    }

    /// <summary>A line of an order or quote.</summary>
    public abstract class SaleAndPurchaseEventLineRow
        : TypedRow, ISaleAndPurchaseEventLine, ISaleAndPurchaseTaxEventLine, ISaleAndPurchaseItemEventLine
    {
        /// <summary>
        /// The line columns come from SaleAndPurchaseColumns.Line with RecordID in front. The
        /// parent key column, whose name varies by table, is exposed by each concrete row, as
        /// PurchaseQuoteLineRow does with ParentPurchaseQuoteId.
        /// </summary>
        protected SaleAndPurchaseEventLineRow(DataRowBuilder builder) : base(builder)
        {
        }

        /// <summary>
        /// Getter only, matching ISaleAndPurchaseEventLine. In the auto-insert line table RecordID
        /// is an identity column, so nothing here sets it.
        /// </summary>
        public int RecordID => Get<int>(nameof(RecordID));
        public int Type { get => Get<int>(nameof(Type)); set => Set(nameof(Type), value); }
        public int LineNumber { get => Get<int>(nameof(LineNumber)); set => Set(nameof(LineNumber), value); }
        public int AccountId { get => Get<int>(nameof(AccountId)); set => Set(nameof(AccountId), value); }
        public int JobId { get => Get<int>(nameof(JobId)); set => Set(nameof(JobId), value); }
        public string Description { get => Get<string>(nameof(Description)); set => Set(nameof(Description), value); }
        public DateTime Date { get => Get<DateTime>(nameof(Date)); set => Set(nameof(Date), value); }
        public decimal Amount { get => Get<decimal>(nameof(Amount)); set => Set(nameof(Amount), value); }
        public decimal AmountForeign { get => Get<decimal>(nameof(AmountForeign)); set => Set(nameof(AmountForeign), value); }
        public bool IsReimbursed { get => Get<bool>(nameof(IsReimbursed)); set => Set(nameof(IsReimbursed), value); }
        /// <summary>
        /// TaxTransactionId is a plain int, so IsTaxTransactionIdNull below is how an empty column
        /// is told apart from a stored value.
        /// </summary>
        public int TaxTransactionId { get => Get<int>(nameof(TaxTransactionId)); set => Set(nameof(TaxTransactionId), value); }
        public int ItemId { get => Get<int>(nameof(ItemId)); set => Set(nameof(ItemId), value); }
        public int ActivityId { get => Get<int>(nameof(ActivityId)); set => Set(nameof(ActivityId), value); }
        public int LocationId { get => Get<int>(nameof(LocationId)); set => Set(nameof(LocationId), value); }
        public decimal UnitCount { get => Get<decimal>(nameof(UnitCount)); set => Set(nameof(UnitCount), value); }
        public decimal UnitAmount { get => Get<decimal>(nameof(UnitAmount)); set => Set(nameof(UnitAmount), value); }
        public decimal UnitAmountForeign { get => Get<decimal>(nameof(UnitAmountForeign)); set => Set(nameof(UnitAmountForeign), value); }
        public decimal UnitAmountInclusive { get => Get<decimal>(nameof(UnitAmountInclusive)); set => Set(nameof(UnitAmountInclusive), value); }
        public decimal UnitAmountInclusiveForeign
        {
            get => Get<decimal>(nameof(UnitAmountInclusiveForeign));
            set => Set(nameof(UnitAmountInclusiveForeign), value);
        }
        public decimal PercentDiscount { get => Get<decimal>(nameof(PercentDiscount)); set => Set(nameof(PercentDiscount), value); }

        /// <summary>
        /// The AccountId setter takes a plain int and cannot carry null, so this passes null to Set
        /// directly to clear the column.
        /// </summary>
        public void SetAccountIdNull() => Set(nameof(AccountId), null);

        /// <summary>
        /// On lines, this is the only null check in the class. The other int columns are read
        /// directly.
        /// </summary>
        public bool IsTaxTransactionIdNull() => IsNull(nameof(TaxTransactionId));
    }
}
