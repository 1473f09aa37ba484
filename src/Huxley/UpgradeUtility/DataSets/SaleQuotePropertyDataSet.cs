/*
 * Declares the SaleQuoteProperty table from the shared property column set, with its parent column
 * named SaleQuoteId. Its adapter inserts a named property that can carry a value in any of several
 * typed value columns.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class SaleQuotePropertyDataSet : DataSet
    {
        public class SaleQuotePropertyDataTable : TypedTable<SaleQuotePropertyRow>
        {
            public SaleQuotePropertyDataTable()
                : base("SaleQuoteProperty", "RecordID", SaleAndPurchaseColumns.Property("SaleQuoteId"))
            {
            }
        }

        public class SaleQuotePropertyRow : TypedRow
        {
            internal SaleQuotePropertyRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleQuotePropertyDataSetTableAdapters
{
    public class SaleQuotePropertyTableAdapter : TableAdapterBase<SaleQuotePropertyDataSet.SaleQuotePropertyDataTable>
    {
        /// <summary>
        /// Nine names, in the order Insert passes them; SaleQuoteId is the parent column given to
        /// Property above.
        /// </summary>
        public SaleQuotePropertyTableAdapter()
            : base("Type,SaleQuoteId,Name,ValueString,ValueInt,ValueDecimal,ValueBool,ValueDateTime,ValueBinary")
        {
        }

        /// <summary>
        /// type and saleQuoteId are the only parameters that cannot be null. Every value parameter,
        /// from valueString to valueBinary, accepts null.
        /// </summary>
        public int Insert(int type, int saleQuoteId, string name, string valueString, int? valueInt, decimal? valueDecimal, bool? valueBool,
            DateTime? valueDateTime, byte[] valueBinary) =>
            InsertRow(type, saleQuoteId, name, valueString, valueInt, valueDecimal, valueBool, valueDateTime, valueBinary);
    }
}
