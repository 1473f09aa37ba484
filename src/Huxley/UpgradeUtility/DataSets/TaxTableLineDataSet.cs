/*
 * Describes the TaxTableLine table, whose rows give a TaxTableId with a LowEnd to HighEnd band, a
 * TaxAmount and a TaxPercent. It also supplies an adapter that inserts those rows one at a time.
 * The typed table's columns and RecordID key drive the SQL that the adapter builds.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class TaxTableLineDataSet : DataSet
    {
        public class TaxTableLineDataTable : TypedTable<DataRow>
        {
            public TaxTableLineDataTable()
                : base("TaxTableLine", "RecordID", "RecordID", typeof(int), "TaxTableId", typeof(int), "LowEnd", typeof(decimal), "HighEnd", typeof(decimal),
                    "TaxAmount", typeof(decimal), "TaxPercent", typeof(decimal))
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.TaxTableLineDataSetTableAdapters
{
    public class TaxTableLineTableAdapter : TableAdapterBase<TaxTableLineDataSet.TaxTableLineDataTable>
    {
        /// <summary>
        /// RecordID is left out of the insert list, so Insert never writes it. Update sets only
        /// these five columns on the row whose original RecordID matches.
        /// </summary>
        public TaxTableLineTableAdapter() : base("TaxTableId,LowEnd,HighEnd,TaxAmount,TaxPercent")
        {
        }

        public int Insert(int taxTableId, decimal lowEnd, decimal highEnd, decimal taxAmount, decimal taxPercent) =>
            InsertRow(taxTableId, lowEnd, highEnd, taxAmount, taxPercent);
    }
}
