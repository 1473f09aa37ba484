/*
 * Typed DataSet and adapter for the W2Adjust table. Its 31 columns are generated in code, and a
 * 31-argument Insert fills them in the same order.
 */
using System.Data;
using System.Linq;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class W2AdjustDataSet : DataSet
    {
        /// <summary>
        /// Rows are plain DataRow, with no typed accessors.
        /// </summary>
        public class W2AdjustDataTable : TypedTable<DataRow>
        {
            public W2AdjustDataTable()
                : base("W2Adjust", "RecordID", new object[] { "RecordID", typeof(int), "RecordType", typeof(short), "CardPtr", typeof(int), "TheYear", typeof(short) }
                    .Concat(Enumerable.Range(0, 18).SelectMany(i => new object[] { "W2BoxAdjust" + i, typeof(decimal) }))
                    .Concat(new object[] { "W2F", typeof(int) })
                    .Concat(Enumerable.Range(0, 4).SelectMany(i => new object[] { "Box13Code" + i, typeof(string) }))
                    .Concat(Enumerable.Range(0, 3).SelectMany(i => new object[] { "Box14Code" + i, typeof(string) }))
                    .Concat(new object[] { "MiscTextInfo", typeof(int) }).ToArray())
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.W2AdjustDataSetTableAdapters
{
    public class W2AdjustTableAdapter : TableAdapterBase<W2AdjustDataSet.W2AdjustDataTable>
    {
        /// <summary>
        /// The arguments follow the generated column order exactly. Adding, removing or moving a
        /// column in the table constructor means changing this signature and the InsertRow call to
        /// match.
        /// </summary>
        public int Insert(int recordID, short recordType, int? cardPtr, short theYear, decimal w2BoxAdjust0, decimal w2BoxAdjust1, decimal w2BoxAdjust2,
            decimal w2BoxAdjust3, decimal w2BoxAdjust4, decimal w2BoxAdjust5, decimal w2BoxAdjust6, decimal w2BoxAdjust7, decimal w2BoxAdjust8,
            decimal w2BoxAdjust9, decimal w2BoxAdjust10, decimal w2BoxAdjust11, decimal w2BoxAdjust12, decimal w2BoxAdjust13, decimal w2BoxAdjust14,
            decimal w2BoxAdjust15, decimal w2BoxAdjust16, decimal w2BoxAdjust17, int w2F, string box13Code0, string box13Code1, string box13Code2,
            string box13Code3, string box14Code0, string box14Code1, string box14Code2, int? miscTextInfo) =>
            InsertRow(recordID, recordType, cardPtr, theYear, w2BoxAdjust0, w2BoxAdjust1, w2BoxAdjust2, w2BoxAdjust3, w2BoxAdjust4, w2BoxAdjust5,
                w2BoxAdjust6, w2BoxAdjust7, w2BoxAdjust8, w2BoxAdjust9, w2BoxAdjust10, w2BoxAdjust11, w2BoxAdjust12, w2BoxAdjust13, w2BoxAdjust14,
                w2BoxAdjust15, w2BoxAdjust16, w2BoxAdjust17, w2F, box13Code0, box13Code1, box13Code2, box13Code3, box14Code0, box14Code1, box14Code2,
                miscTextInfo);
    }
}
