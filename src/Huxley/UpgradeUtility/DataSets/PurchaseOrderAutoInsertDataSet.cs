using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class PurchaseOrderAutoInsertDataSet : DataSet
    {
        public class PurchaseOrderDataTable : TypedTable<PurchaseOrderRow>
        {
            public PurchaseOrderDataTable()
                : base("PurchaseOrder", "RecordID", "RecordID", typeof(int), "Status", typeof(int), "DateOccurred", typeof(DateTime),
                    "DateOccurredIs13Period", typeof(bool), "Description", typeof(string), "ReferenceForCard", typeof(string),
                    "DeliveryAction", typeof(int), "DeliveryIntention", typeof(int), "TermsId", typeof(int), "PromisedDate", typeof(DateTime),
                    "Address", typeof(string), "Memo", typeof(string), "Comment", typeof(string), "ShippingMethodId", typeof(int),
                    "CardId", typeof(int), "CategoryId", typeof(int), "ReferralSourceId", typeof(int), "SalesPersonId", typeof(int),
                    "CachedAmount", typeof(decimal), "CachedTaxAmount", typeof(decimal), "CachedAmountForeign", typeof(decimal),
                    "CachedTaxAmountForeign", typeof(decimal), "BackOrderedSaleEventId", typeof(int), "BackOrderedPurchaseEventId", typeof(int),
                    "ForeignCurrencyId", typeof(int), "ForeignCurrencyCode", typeof(string), "CurrencyExchangeRate", typeof(decimal),
                    "ActivitySlipTransactionId", typeof(int), "AllocatedAmount", typeof(decimal), "AllocatedAmountForeign", typeof(decimal))
            {
                Identity("RecordID");
            }

            public PurchaseOrderRow NewPurchaseOrderRow() => NewTypedRow();
        }

        public class PurchaseOrderRow : TypedRow
        {
            internal PurchaseOrderRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Status { set => Set("Status", value); }
            public DateTime DateOccurred { set => Set("DateOccurred", value); }
            public string Description { get => Get<string>("Description"); set => Set("Description", value); }
            public string ReferenceForCard { set => Set("ReferenceForCard", value); }
            public int DeliveryAction { set => Set("DeliveryAction", value); }
            public int DeliveryIntention { set => Set("DeliveryIntention", value); }
            public string Address { set => Set("Address", value); }
            public string Memo { set => Set("Memo", value); }
            public string Comment { set => Set("Comment", value); }
            public int ShippingMethodId { set => Set("ShippingMethodId", value); }
            public int CardId { set => Set("CardId", value); }
            public int CategoryId { set => Set("CategoryId", value); }
            public decimal CachedAmount { get => Get<decimal>("CachedAmount"); set => Set("CachedAmount", value); }
            public decimal CachedTaxAmount { set => Set("CachedTaxAmount", value); }
            public decimal CachedAmountForeign { get => Get<decimal>("CachedAmountForeign"); set => Set("CachedAmountForeign", value); }
            public decimal CachedTaxAmountForeign { set => Set("CachedTaxAmountForeign", value); }
            public decimal CurrencyExchangeRate => Get<decimal>("CurrencyExchangeRate");
            public decimal AllocatedAmount { get => Get<decimal>("AllocatedAmount"); set => Set("AllocatedAmount", value); }
            public decimal AllocatedAmountForeign { get => Get<decimal>("AllocatedAmountForeign"); set => Set("AllocatedAmountForeign", value); }
            public bool IsAllocatedAmountNull() => IsNull("AllocatedAmount");
            public bool IsAllocatedAmountForeignNull() => IsNull("AllocatedAmountForeign");
            public bool IsCurrencyExchangeRateNull() => IsNull("CurrencyExchangeRate");
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.PurchaseOrderAutoInsertDataSetTableAdapters
{
    public class PurchaseOrderTableAdapter : TableAdapterBase<PurchaseOrderAutoInsertDataSet.PurchaseOrderDataTable>
    {
        public PurchaseOrderTableAdapter()
            : base(AutoInsertColumns.Of<PurchaseOrderAutoInsertDataSet.PurchaseOrderDataTable>())
        {
        }
    }
}
