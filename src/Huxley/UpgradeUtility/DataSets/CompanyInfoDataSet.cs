/*
 * Shapes the company information record: five address lines, four AlphaInfo strings and the
 * company name, all text, keyed by RecordID. The adapter inserts it from ten strings, leaving
 * RecordID out of both its column list and its arguments.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class CompanyInfoDataSet : DataSet
    {
        public class CompanyInfoDataTable : TypedTable<CompanyInfoRow>
        {
            public CompanyInfoDataTable()
                : base("CompanyInfo", "RecordID", "RecordID", typeof(int), "Address1", typeof(string), "Address2", typeof(string), "Address3", typeof(string),
                    "Address4", typeof(string), "Address5", typeof(string), "AlphaInfo15", typeof(string), "AlphaInfo18", typeof(string),
                    "AlphaInfo19", typeof(string), "AlphaInfo20", typeof(string), "CompanyName", typeof(string))
            {
            }
        }

        public class CompanyInfoRow : TypedRow
        {
            internal CompanyInfoRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.CompanyInfoDataSetTableAdapters
{
    public class CompanyInfoTableAdapter : TableAdapterBase<CompanyInfoDataSet.CompanyInfoDataTable>
    {
        /// <summary>
        /// Insert passes its values to InsertRow in this same sequence, address1 first and
        /// companyName last, so the list and the parameter order change together.
        /// </summary>
        public CompanyInfoTableAdapter()
            : base("Address1,Address2,Address3,Address4,Address5,AlphaInfo15,AlphaInfo18,AlphaInfo19,AlphaInfo20,CompanyName")
        {
        }

        /// <summary>
        /// Every argument is a string, so swapping two arguments, such as alphaInfo18 and
        /// alphaInfo19, still compiles. Only their position tells the values apart.
        /// </summary>
        public int Insert(string address1, string address2, string address3, string address4, string address5, string alphaInfo15, string alphaInfo18,
            string alphaInfo19, string alphaInfo20, string companyName) =>
            InsertRow(address1, address2, address3, address4, address5, alphaInfo15, alphaInfo18, alphaInfo19, alphaInfo20, companyName);
    }
}
