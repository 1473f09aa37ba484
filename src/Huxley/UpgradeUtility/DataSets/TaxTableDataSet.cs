/*
 * Maps the TaxTable table of RecordID, Description and EffectiveDate, with a read-only row view of
 * the id and description, and an adapter that inserts a description and date without a RecordID.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class TaxTableDataSet : DataSet
    {
        public class TaxTableDataTable : TypedTable<TaxTableRow>
        {
            public TaxTableDataTable()
                : base("TaxTable", "RecordID", "RecordID", typeof(int), "Description", typeof(string), "EffectiveDate", typeof(DateTime))
            {
            }
        }

        public class TaxTableRow : TypedRow
        {
            internal TaxTableRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int RecordID => Get<int>("RecordID");
            public string Description => Get<string>("Description");
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.TaxTableDataSetTableAdapters
{
    public class TaxTableTableAdapter : TableAdapterBase<TaxTableDataSet.TaxTableDataTable>
    {
        /// <summary>
        /// Description and EffectiveDate are the insert columns, in the order Insert passes them.
        /// </summary>
        public TaxTableTableAdapter() : base("Description,EffectiveDate")
        {
        }

        /// <summary>
        /// Both values are required; EffectiveDate has no accessor on TaxTableRow, so it is written
        /// here but not read through the row type.
        /// </summary>
        public int Insert(string description, DateTime effectiveDate) => InsertRow(description, effectiveDate);
    }
}
