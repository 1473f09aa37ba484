/*
 * Describes the SaleAndPurchase table as a typed DataTable, together with a read-only row view and
 * an adapter that inserts rows and rewrites keys. The table is built from alternating name and
 * type pairs. The row reads columns by name through Get and offers null checks for the optional
 * reference and date columns. The adapter's Insert passes every column, RecordID included, to
 * InsertRow in table order. UpdateMigratedEventId runs one SQL UPDATE that can both record a
 * migrated event id and move a row to a new RecordID.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class SaleAndPurchaseDataSet : DataSet
    {
        public class SaleAndPurchaseDataTable : TypedTable<SaleAndPurchaseRow>
        {
            /// <summary>
            /// RecordType, Status, TheYear and the other counters are short, TaxRate is double, the
            /// ids are int, and every total is decimal with a Foreign twin.
            /// </summary>
            public SaleAndPurchaseDataTable()
                : base("SaleAndPurchase", "RecordID", "RecordID", typeof(int), "RecordType", typeof(short), "OriginalAmount", typeof(decimal),
                    "OriginalAmountForeign", typeof(decimal), "TotalPaid", typeof(decimal), "TotalPaidForeign", typeof(decimal),
                    "TotalDeposits", typeof(decimal), "TotalDepositsForeign", typeof(decimal), "TotalTaxes", typeof(decimal),
                    "TotalTaxesForeign", typeof(decimal), "TotalCredits", typeof(decimal), "TotalCreditsForeign", typeof(decimal),
                    "TotalFreight", typeof(decimal), "TotalFreightForeign", typeof(decimal), "TotalDiscounts", typeof(decimal),
                    "TotalDiscountsForeign", typeof(decimal), "TotalDue", typeof(decimal), "TotalDueForeign", typeof(decimal),
                    "TaxRate", typeof(double), "CustomerCardRecordId", typeof(int), "SaleCardRecordId", typeof(int),
                    "SaleAndPurchaseTextRecordId", typeof(int), "ShippingMethodRecordId", typeof(int), "SetId", typeof(int),
                    "TermRecordId", typeof(int), "TaxCodeRecordId", typeof(int), "PromiseDate", typeof(DateTime), "Date", typeof(DateTime),
                    "Ivf", typeof(int), "InvType", typeof(short), "SourceWindow", typeof(short), "TheYear", typeof(short),
                    "ThePeriod", typeof(short), "Status", typeof(short), "PaidDays", typeof(short), "OrderNumber", typeof(string),
                    "TheirOrderNumber", typeof(string), "CurrencyTagRecordId", typeof(int), "ReferralSourceRecordId", typeof(int),
                    "TotalInclusiveFreight", typeof(decimal), "TotalInclusiveFreightForeign", typeof(decimal), "CategoryRecordId", typeof(int),
                    "InvoiceDeliveryType", typeof(short), "OrderStatus", typeof(short), "InventoryItemRecordId", typeof(int),
                    "MigratedEventRecordId", typeof(int))
            {
            }
        }

        /// <summary>
        /// Every property here has only a getter. The adapter's one update, UpdateMigratedEventId,
        /// writes only MigratedEventRecordId and RecordID. Some columns, such as TotalPaid, TheYear
        /// and TaxRate, have no accessor.
        /// </summary>
        public class SaleAndPurchaseRow : TypedRow
        {
            internal SaleAndPurchaseRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Each getter names its column with a string literal, so the literal, not the property
            /// name, has to match the table's column name.
            /// </summary>
            public int RecordID => Get<int>("RecordID");
            public short RecordType => Get<short>("RecordType");
            public decimal OriginalAmount => Get<decimal>("OriginalAmount");
            public decimal OriginalAmountForeign => Get<decimal>("OriginalAmountForeign");
            public decimal TotalTaxes => Get<decimal>("TotalTaxes");
            public decimal TotalTaxesForeign => Get<decimal>("TotalTaxesForeign");
            public decimal TotalFreight => Get<decimal>("TotalFreight");
            public decimal TotalFreightForeign => Get<decimal>("TotalFreightForeign");
            /// <summary>
            /// These int ids come from columns that Insert accepts as null, so pair a read with the
            /// matching Is…Null check.
            /// </summary>
            public int CustomerCardRecordId => Get<int>("CustomerCardRecordId");
            public int SaleCardRecordId => Get<int>("SaleCardRecordId");
            public int SaleAndPurchaseTextRecordId => Get<int>("SaleAndPurchaseTextRecordId");
            public int ShippingMethodRecordId => Get<int>("ShippingMethodRecordId");
            public int SetId => Get<int>("SetId");
            public int TermRecordId => Get<int>("TermRecordId");
            public int TaxCodeRecordId => Get<int>("TaxCodeRecordId");
            public DateTime PromiseDate => Get<DateTime>("PromiseDate");
            public DateTime Date => Get<DateTime>("Date");
            public int Ivf => Get<int>("Ivf");
            public short InvType => Get<short>("InvType");
            public short SourceWindow => Get<short>("SourceWindow");
            public short Status => Get<short>("Status");
            public short PaidDays => Get<short>("PaidDays");
            public string OrderNumber => Get<string>("OrderNumber");
            public string TheirOrderNumber => Get<string>("TheirOrderNumber");
            public int CurrencyTagRecordId => Get<int>("CurrencyTagRecordId");
            public int ReferralSourceRecordId => Get<int>("ReferralSourceRecordId");
            public decimal TotalInclusiveFreight => Get<decimal>("TotalInclusiveFreight");
            public decimal TotalInclusiveFreightForeign => Get<decimal>("TotalInclusiveFreightForeign");
            public int CategoryRecordId => Get<int>("CategoryRecordId");
            public short InvoiceDeliveryType => Get<short>("InvoiceDeliveryType");
            public short OrderStatus => Get<short>("OrderStatus");
            public int InventoryItemRecordId => Get<int>("InventoryItemRecordId");
            public int MigratedEventRecordId => Get<int>("MigratedEventRecordId");
            /// <summary>
            /// These checks tell an empty optional column from a stored value, which the plain int
            /// and DateTime getters cannot express. Each passes the same literal its getter uses.
            /// </summary>
            public bool IsCategoryRecordIdNull() => IsNull("CategoryRecordId");
            public bool IsCurrencyTagRecordIdNull() => IsNull("CurrencyTagRecordId");
            public bool IsCustomerCardRecordIdNull() => IsNull("CustomerCardRecordId");
            public bool IsDateNull() => IsNull("Date");
            public bool IsInventoryItemRecordIdNull() => IsNull("InventoryItemRecordId");
            public bool IsPromiseDateNull() => IsNull("PromiseDate");
            public bool IsReferralSourceRecordIdNull() => IsNull("ReferralSourceRecordId");
            public bool IsSaleAndPurchaseTextRecordIdNull() => IsNull("SaleAndPurchaseTextRecordId");
            public bool IsSaleCardRecordIdNull() => IsNull("SaleCardRecordId");
            public bool IsShippingMethodRecordIdNull() => IsNull("ShippingMethodRecordId");
            public bool IsTaxCodeRecordIdNull() => IsNull("TaxCodeRecordId");
            public bool IsTermRecordIdNull() => IsNull("TermRecordId");

            /// <summary>Purchases have record type 23; every other record type is a sale.</summary>
            public bool IsPurchase => RecordType == 23;

            /// <summary>
            /// True when either currency side carries freight. For example, TotalFreight 0 with
            /// TotalFreightForeign 12.50 gives true, and only both at 0 gives false.
            /// </summary>
            public bool HasFreight => TotalFreight != 0 || TotalFreightForeign != 0;
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleAndPurchaseDataSetTableAdapters
{
    public class SaleAndPurchaseTableAdapter : TableAdapterBase<SaleAndPurchaseDataSet.SaleAndPurchaseDataTable>
    {
        /// <summary>
        /// Forty-six values go to InsertRow in table column order. The nullable parameters mark the
        /// reference ids and dates that may be stored empty, while setId, ivf, the short codes and
        /// every total always carry a value.
        /// </summary>
        public int Insert(int recordID, short recordType, decimal originalAmount, decimal originalAmountForeign, decimal totalPaid,
            decimal totalPaidForeign, decimal totalDeposits, decimal totalDepositsForeign, decimal totalTaxes, decimal totalTaxesForeign,
            decimal totalCredits, decimal totalCreditsForeign, decimal totalFreight, decimal totalFreightForeign, decimal totalDiscounts,
            decimal totalDiscountsForeign, decimal totalDue, decimal totalDueForeign, double taxRate, int? customerCardRecordId,
            int? saleCardRecordId, int? saleAndPurchaseTextRecordId, int? shippingMethodRecordId, int setId, int? termRecordId, int? taxCodeRecordId,
            DateTime? promiseDate, DateTime? date, int ivf, short invType, short sourceWindow, short theYear, short thePeriod, short status,
            short paidDays, string orderNumber, string theirOrderNumber, int? currencyTagRecordId, int? referralSourceRecordId,
            decimal totalInclusiveFreight, decimal totalInclusiveFreightForeign, int? categoryRecordId, short invoiceDeliveryType, short orderStatus,
            int? inventoryItemRecordId, int? migratedEventRecordId) =>
            InsertRow(recordID, recordType, originalAmount, originalAmountForeign, totalPaid, totalPaidForeign, totalDeposits, totalDepositsForeign,
                totalTaxes, totalTaxesForeign, totalCredits, totalCreditsForeign, totalFreight, totalFreightForeign, totalDiscounts,
                totalDiscountsForeign, totalDue, totalDueForeign, taxRate, customerCardRecordId, saleCardRecordId, saleAndPurchaseTextRecordId,
                shippingMethodRecordId, setId, termRecordId, taxCodeRecordId, promiseDate, date, ivf, invType, sourceWindow, theYear, thePeriod,
                status, paidDays, orderNumber, theirOrderNumber, currencyTagRecordId, referralSourceRecordId, totalInclusiveFreight,
                totalInclusiveFreightForeign, categoryRecordId, invoiceDeliveryType, orderStatus, inventoryItemRecordId, migratedEventRecordId);

        public int UpdateMigratedEventId(int? migratedEventRecordId, int recordID, int originalRecordID) =>
            Execute("UPDATE [SaleAndPurchase] SET [MigratedEventRecordId] = @p0, [RecordID] = @p1 WHERE [RecordID] = @p2", migratedEventRecordId,
                recordID, originalRecordID);
    }
}
