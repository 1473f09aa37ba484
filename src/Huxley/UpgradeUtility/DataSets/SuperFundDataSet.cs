/*
 * Maps the SuperannuationFund table, holding a fund's name, contract, employer and member numbers,
 * a flag and an optional organisation id, and inserts funds with a RecordID chosen by the caller.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class SuperFundDataSet : DataSet
    {
        public class SuperannuationFundDataTable : TypedTable<SuperannuationFundRow>
        {
            public SuperannuationFundDataTable()
                : base("SuperannuationFund", "RecordID", "RecordID", typeof(int), "Name", typeof(string), "ContractNumber", typeof(string),
                    "EmployerNumber", typeof(string), "MemberNumber", typeof(string), "IsSpectrumSuper", typeof(bool), "OrganisationId", typeof(int))
            {
            }
        }

        public class SuperannuationFundRow : TypedRow
        {
            internal SuperannuationFundRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.SuperFundDataSetTableAdapters
{
    public class SuperannuationFundTableAdapter : TableAdapterBase<SuperFundDataSet.SuperannuationFundDataTable>
    {
        /// <summary>
        /// The adapter has no column list, so recordID is passed like any other value;
        /// organisationId is the only nullable argument.
        /// </summary>
        public int Insert(int recordID, string name, string contractNumber, string employerNumber, string memberNumber, bool isSpectrumSuper,
            int? organisationId) =>
            InsertRow(recordID, name, contractNumber, employerNumber, memberNumber, isSpectrumSuper, organisationId);
    }
}
