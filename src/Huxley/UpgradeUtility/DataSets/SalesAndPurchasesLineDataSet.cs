/*
 * Maps the SaleAndPurchaseLine table, a wide line record of thirty-three columns holding
 * quantities, prices, discounts, totals, cost of goods, tax basis and inclusive amounts. Most
 * money values come in pairs, a plain column and a Foreign one. The row type exposes read-only
 * getters for part of the columns and null checks for eight of the id and date columns. The
 * adapter's Insert writes a full row, RecordID included, in the table's column order.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class SalesAndPurchasesLineDataSet : DataSet
    {
        public class SaleAndPurchaseLineDataTable : TypedTable<SaleAndPurchaseLineRow>
        {
            /// <summary>
            /// The column types are not uniform. RecordType, CalcMethod and LineType are short,
            /// QtyReceived and QtyBilled are double, and the other amounts are decimal; Insert's
            /// parameter types follow the same pattern.
            /// </summary>
            public SaleAndPurchaseLineDataTable()
                : base("SaleAndPurchaseLine", "RecordID", "RecordID", typeof(int), "RecordType", typeof(short), "Quantity", typeof(decimal),
                    "UnitPrice", typeof(decimal), "UnitPriceForeign", typeof(decimal), "Discount", typeof(decimal),
                    "DiscountForeign", typeof(decimal), "TotalAmount", typeof(decimal), "TotalAmountForeign", typeof(decimal),
                    "CogsAmount", typeof(decimal), "CogsAmountForeign", typeof(decimal), "SaleAndPurchaseRecordId", typeof(int),
                    "ItemRecordId", typeof(int), "ActivityRecordId", typeof(int), "JobRecordId", typeof(int), "AlphaFileRecordId", typeof(int),
                    "AccountRecordId", typeof(int), "TaxCodeRecordId", typeof(int), "LineNumber", typeof(int), "LineDate", typeof(DateTime),
                    "Ilf", typeof(int), "CalcMethod", typeof(short), "LineType", typeof(short), "TaxBasisAmount", typeof(decimal),
                    "TaxBasisAmountForeign", typeof(decimal), "InclusiveAmount", typeof(decimal), "InclusiveAmountForeign", typeof(decimal),
                    "InclusivePrice", typeof(decimal), "InclusivePriceForeign", typeof(decimal), "QtyReceived", typeof(double),
                    "QtyBilled", typeof(double), "LocationRecordId", typeof(int), "OrderBillRecordId", typeof(int))
            {
            }
        }

        /// <summary>
        /// Gives a read-only view of a row, with no setters. RecordType, CogsAmountForeign,
        /// SaleAndPurchaseRecordId, Ilf, CalcMethod, both tax-basis columns, QtyBilled and
        /// OrderBillRecordId have no getter here.
        /// </summary>
        public class SaleAndPurchaseLineRow : TypedRow
        {
            internal SaleAndPurchaseLineRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// These getters name their columns with string literals rather than nameof, so each
            /// literal must match the constructor's spelling exactly, and renaming a column in one
            /// place breaks the lookup.
            /// </summary>
            public int RecordID => Get<int>("RecordID");
            public decimal Quantity => Get<decimal>("Quantity");
            public decimal UnitPrice => Get<decimal>("UnitPrice");
            public decimal UnitPriceForeign => Get<decimal>("UnitPriceForeign");
            public decimal Discount => Get<decimal>("Discount");
            public decimal DiscountForeign => Get<decimal>("DiscountForeign");
            public decimal TotalAmount => Get<decimal>("TotalAmount");
            public decimal TotalAmountForeign => Get<decimal>("TotalAmountForeign");
            public decimal CogsAmount => Get<decimal>("CogsAmount");
            public int ItemRecordId => Get<int>("ItemRecordId");
            public int ActivityRecordId => Get<int>("ActivityRecordId");
            public int JobRecordId => Get<int>("JobRecordId");
            public int AlphaFileRecordId => Get<int>("AlphaFileRecordId");
            public int AccountRecordId => Get<int>("AccountRecordId");
            public int TaxCodeRecordId => Get<int>("TaxCodeRecordId");
            public int LineNumber => Get<int>("LineNumber");
            public DateTime LineDate => Get<DateTime>("LineDate");
            public short LineType => Get<short>("LineType");
            public decimal InclusiveAmount => Get<decimal>("InclusiveAmount");
            public decimal InclusiveAmountForeign => Get<decimal>("InclusiveAmountForeign");
            public decimal InclusivePrice => Get<decimal>("InclusivePrice");
            public decimal InclusivePriceForeign => Get<decimal>("InclusivePriceForeign");
            /// <summary>
            /// QtyReceived is read as double to match its column type, while Quantity is read as
            /// decimal.
            /// </summary>
            public double QtyReceived => Get<double>("QtyReceived");
            public int LocationRecordId => Get<int>("LocationRecordId");
            /// <summary>
            /// The eight null checks cover every column that Insert accepts as nullable except
            /// SaleAndPurchaseRecordId. Call the matching check before reading an id or LineDate
            /// getter, so that a null column is handled separately from a real value.
            /// </summary>
            public bool IsAccountRecordIdNull() => IsNull("AccountRecordId");
            public bool IsActivityRecordIdNull() => IsNull("ActivityRecordId");
            public bool IsAlphaFileRecordIdNull() => IsNull("AlphaFileRecordId");
            public bool IsItemRecordIdNull() => IsNull("ItemRecordId");
            public bool IsJobRecordIdNull() => IsNull("JobRecordId");
            public bool IsLineDateNull() => IsNull("LineDate");
            public bool IsLocationRecordIdNull() => IsNull("LocationRecordId");
            public bool IsTaxCodeRecordIdNull() => IsNull("TaxCodeRecordId");
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.SalesAndPurchasesLineDataSetTableAdapters
{
    /// <summary>
    /// Passes no column list to its base, unlike the template-line and property adapters, and its
    /// Insert supplies RecordID itself.
    /// </summary>
    public class SaleAndPurchaseLineTableAdapter : TableAdapterBase<SalesAndPurchasesLineDataSet.SaleAndPurchaseLineDataTable>
    {
        /// <summary>
        /// Thirty-three arguments go to InsertRow by position in the table's column order. Two
        /// neighbouring parameters of the same type, such as two decimals, could be swapped without
        /// a compile error and would land in the wrong columns. The ids and lineDate may be null;
        /// ilf, lineNumber and orderBillRecordId cannot.
        /// </summary>
        public int Insert(int recordID, short recordType, decimal quantity, decimal unitPrice, decimal unitPriceForeign, decimal discount,
            decimal discountForeign, decimal totalAmount, decimal totalAmountForeign, decimal cogsAmount, decimal cogsAmountForeign,
            int? saleAndPurchaseRecordId, int? itemRecordId, int? activityRecordId, int? jobRecordId, int? alphaFileRecordId, int? accountRecordId,
            int? taxCodeRecordId, int lineNumber, DateTime? lineDate, int ilf, short calcMethod, short lineType, decimal taxBasisAmount,
            decimal taxBasisAmountForeign, decimal inclusiveAmount, decimal inclusiveAmountForeign, decimal inclusivePrice,
            decimal inclusivePriceForeign, double qtyReceived, double qtyBilled, int? locationRecordId, int orderBillRecordId) =>
            InsertRow(recordID, recordType, quantity, unitPrice, unitPriceForeign, discount, discountForeign, totalAmount, totalAmountForeign,
                cogsAmount, cogsAmountForeign, saleAndPurchaseRecordId, itemRecordId, activityRecordId, jobRecordId, alphaFileRecordId,
                accountRecordId, taxCodeRecordId, lineNumber, lineDate, ilf, calcMethod, lineType, taxBasisAmount, taxBasisAmountForeign,
                inclusiveAmount, inclusiveAmountForeign, inclusivePrice, inclusivePriceForeign, qtyReceived, qtyBilled, locationRecordId,
                orderBillRecordId);
    }
}
