/*
 * Defines a typed DataSet for the BusinessEvent table. Its column list is the shared
 * SaleAndPurchaseColumns.Event entries with this table's own name and type pairs appended.
 * BusinessEventRow wraps each DataRow with typed properties that read and write those columns by
 * string name through the inherited Get, Set and IsNull helpers. BusinessEventTableAdapter binds
 * the same table type to TableAdapterBase and adds nothing of its own. Because every accessor
 * addresses its column by a string, a property only works while its name matches a column declared
 * in the constructor.
 */
using System;
using System.Data;
using System.Linq;
using VALNEVIK.Huxley.UpgradeUtility.EntityDataSet;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class BusinessEventDataSet : DataSet
    {
        public class BusinessEventDataTable : TypedTable<BusinessEventRow>
        {
            /// <summary>
            /// Concat appends this table's pairs after the shared event columns, and ToArray turns
            /// the sequence into the argument array. Names and types alternate, so a column has to
            /// be added or removed as a name together with its type.
            /// </summary>
            public BusinessEventDataTable()
                : base("BusinessEvent", "RecordID", SaleAndPurchaseColumns.Event.Concat(new object[]
                {
                    "Type", typeof(int), "AccountId", typeof(int), "AppliedAmount", typeof(decimal), "AppliedAmountForeign", typeof(decimal),
                    "IsExcludedFromReportablePayments", typeof(bool), "TaxablePaymentsReporting", typeof(bool), "ActivityTransactionId", typeof(int),
                    "ReversalBusinessEventId", typeof(int), "SourcePurchaseOrderId", typeof(int), "IsEditable", typeof(bool),
                    "IsDeletable", typeof(bool), "ReceiptPrinted", typeof(bool), "CachedDateClosed", typeof(DateTime),
                    "CachedLastPaymentDate", typeof(DateTime), "IsSystem", typeof(bool), "CardFirstName", typeof(string),
                    "CardLastName", typeof(string), "CardCompanyName", typeof(string),
                }).ToArray())
            {
            }

            /// <summary>
            /// Returns the new row already typed as BusinessEventRow, so callers need no cast.
            /// </summary>
            public BusinessEventRow NewBusinessEventRow() => NewTypedRow();
        }

        /// <summary>
        /// Adds this table's own columns to the members inherited from SaleAndPurchaseEventRow. The
        /// constructor is internal, so code outside this assembly cannot construct rows directly.
        /// </summary>
        public class BusinessEventRow : SaleAndPurchaseEventRow, ISaleAndPurchaseInvoicedEvent
        {
            internal BusinessEventRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Type { get => Get<int>(nameof(Type)); set => Set(nameof(Type), value); }
            /// <summary>
            /// The property is spelled AccountID but the column is AccountId, so nameof cannot be
            /// used here. The literal must keep matching the constructor's column name, as the one
            /// in SetAccountIdNull does.
            /// </summary>
            public int AccountID { get => Get<int>("AccountId"); set => Set("AccountId", value); }
            public decimal AppliedAmount { get => Get<decimal>(nameof(AppliedAmount)); set => Set(nameof(AppliedAmount), value); }
            public decimal AppliedAmountForeign
            {
                get => Get<decimal>(nameof(AppliedAmountForeign));
                set => Set(nameof(AppliedAmountForeign), value);
            }
            public bool IsExcludedFromReportablePayments
            {
                get => Get<bool>(nameof(IsExcludedFromReportablePayments));
                set => Set(nameof(IsExcludedFromReportablePayments), value);
            }
            public bool TaxablePaymentsReporting
            {
                get => Get<bool>(nameof(TaxablePaymentsReporting));
                set => Set(nameof(TaxablePaymentsReporting), value);
            }
            public int ActivityTransactionId { get => Get<int>(nameof(ActivityTransactionId)); set => Set(nameof(ActivityTransactionId), value); }
            public int ReversalBusinessEventId
            {
                get => Get<int>(nameof(ReversalBusinessEventId));
                set => Set(nameof(ReversalBusinessEventId), value);
            }
            public int SourcePurchaseOrderId { get => Get<int>(nameof(SourcePurchaseOrderId)); set => Set(nameof(SourcePurchaseOrderId), value); }
            public bool IsEditable { get => Get<bool>(nameof(IsEditable)); set => Set(nameof(IsEditable), value); }
            public bool IsDeletable { get => Get<bool>(nameof(IsDeletable)); set => Set(nameof(IsDeletable), value); }
            public bool ReceiptPrinted { get => Get<bool>(nameof(ReceiptPrinted)); set => Set(nameof(ReceiptPrinted), value); }
            public DateTime CachedDateClosed { get => Get<DateTime>(nameof(CachedDateClosed)); set => Set(nameof(CachedDateClosed), value); }
            public DateTime CachedLastPaymentDate
            {
                get => Get<DateTime>(nameof(CachedLastPaymentDate));
                set => Set(nameof(CachedLastPaymentDate), value);
            }
            public bool IsSystem { get => Get<bool>(nameof(IsSystem)); set => Set(nameof(IsSystem), value); }
            public string CardFirstName { get => Get<string>(nameof(CardFirstName)); set => Set(nameof(CardFirstName), value); }
            public string CardLastName { get => Get<string>(nameof(CardLastName)); set => Set(nameof(CardLastName), value); }
            public string CardCompanyName { get => Get<string>(nameof(CardCompanyName)); set => Set(nameof(CardCompanyName), value); }

            /// <summary>
            /// Description is not among the columns this table appends. Both the nameof target and
            /// the column name therefore depend on the inherited row and the shared event columns.
            /// </summary>
            public bool IsDescriptionNull() => IsNull(nameof(Description));

            /// <summary>
            /// Writes null through Set. This row has no matching IsAccountIdNull, and it uses the
            /// literal name for the same casing reason as AccountID.
            /// </summary>
            public void SetAccountIdNull() => Set("AccountId", null);

            /// <summary>
            /// Test this before relying on ActivityTransactionId, since an int property has no null
            /// value of its own to report.
            /// </summary>
            public bool IsActivityTransactionIdNull() => IsNull(nameof(ActivityTransactionId));

            public void SetActivityTransactionIdNull() => Set(nameof(ActivityTransactionId), null);

            /// <summary>
            /// ActivitySlipTransactionId is another inherited member. This row only offers the
            /// clearing call for it, with no null check.
            /// </summary>
            public void SetActivitySlipTransactionIdNull() => Set(nameof(ActivitySlipTransactionId), null);
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.BusinessEventDataSetTableAdapters
{
    /// <summary>
    /// Passes no column list to its base, unlike the line and template adapters, so every operation
    /// comes from TableAdapterBase.
    /// </summary>
    public class BusinessEventTableAdapter : TableAdapterBase<BusinessEventDataSet.BusinessEventDataTable>
    {
    }
}
