/*
 * Defines the wide GcAdjust table by generating its column list with LINQ, and an adapter whose
 * Insert writes one row from all 33 values, including RecordID.
 */
using System.Data;
using System.Linq;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class GcAdjustDataSet : DataSet
    {
        public class GcAdjustDataTable : TypedTable<DataRow>
        {
            /// <summary>
            /// Builds the name/type array in three steps. First come four fixed pairs. Then
            /// Enumerable.Range(0, 28) yields 0 to 27, and SelectMany turns each i into a
            /// GcBoxAdjust name with typeof(double). DescPtr closes the list. That gives 8 + 56 + 2
            /// = 66 objects, or 33 columns, named GcBoxAdjust0 through GcBoxAdjust27 in the middle.
            /// </summary>
            public GcAdjustDataTable()
                : base("GcAdjust", "RecordID", new object[] { "RecordID", typeof(int), "RecordType", typeof(short), "CardPtr", typeof(int), "TheYear", typeof(short) }
                    .Concat(Enumerable.Range(0, 28).SelectMany(i => new object[] { "GcBoxAdjust" + i, typeof(double) }))
                    .Concat(new object[] { "DescPtr", typeof(int) }).ToArray())
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.GcAdjustDataSetTableAdapters
{
    public class GcAdjustTableAdapter : TableAdapterBase<GcAdjustDataSet.GcAdjustDataTable>
    {
        /// <summary>
        /// The arguments match the generated columns one for one, 33 in all. cardPtr is the only
        /// nullable one. recordID is supplied by the caller, since this adapter has no constructor
        /// with a column list.
        /// </summary>
        public int Insert(int recordID, short recordType, int? cardPtr, short theYear, double gcBoxAdjust0, double gcBoxAdjust1, double gcBoxAdjust2,
            double gcBoxAdjust3, double gcBoxAdjust4, double gcBoxAdjust5, double gcBoxAdjust6, double gcBoxAdjust7, double gcBoxAdjust8,
            double gcBoxAdjust9, double gcBoxAdjust10, double gcBoxAdjust11, double gcBoxAdjust12, double gcBoxAdjust13, double gcBoxAdjust14,
            double gcBoxAdjust15, double gcBoxAdjust16, double gcBoxAdjust17, double gcBoxAdjust18, double gcBoxAdjust19, double gcBoxAdjust20,
            double gcBoxAdjust21, double gcBoxAdjust22, double gcBoxAdjust23, double gcBoxAdjust24, double gcBoxAdjust25, double gcBoxAdjust26,
            double gcBoxAdjust27, int descPtr) =>
            InsertRow(recordID, recordType, cardPtr, theYear, gcBoxAdjust0, gcBoxAdjust1, gcBoxAdjust2, gcBoxAdjust3, gcBoxAdjust4, gcBoxAdjust5,
                gcBoxAdjust6, gcBoxAdjust7, gcBoxAdjust8, gcBoxAdjust9, gcBoxAdjust10, gcBoxAdjust11, gcBoxAdjust12, gcBoxAdjust13, gcBoxAdjust14,
                gcBoxAdjust15, gcBoxAdjust16, gcBoxAdjust17, gcBoxAdjust18, gcBoxAdjust19, gcBoxAdjust20, gcBoxAdjust21, gcBoxAdjust22, gcBoxAdjust23,
                gcBoxAdjust24, gcBoxAdjust25, gcBoxAdjust26, gcBoxAdjust27, descPtr);
    }
}
