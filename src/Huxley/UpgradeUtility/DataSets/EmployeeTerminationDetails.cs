/*
 * Defines the EmployeeTerminationDetails table and its adapter. The outer class lacks the DataSet
 * suffix the other classes use, and the adapter namespace is built from that name.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class EmployeeTerminationDetails : DataSet
    {
        public class EmployeeTerminationDetailsDataTable : TypedTable<DataRow>
        {
            public EmployeeTerminationDetailsDataTable()
                : base("EmployeeTerminationDetails", "RecordID", "RecordID", typeof(int), "TerminationDate", typeof(DateTime), "CustomerMember", typeof(string),
                    "TerminationMethod", typeof(int), "Other", typeof(string))
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.EmployeeTerminationDetailsTableAdapters
{
    public class EmployeeTerminationDetailsTableAdapter : TableAdapterBase<EmployeeTerminationDetails.EmployeeTerminationDetailsDataTable>
    {
        /// <summary>
        /// Insert passes TerminationDate, CustomerMember, TerminationMethod and Other in this
        /// order, and RecordID is not supplied.
        /// </summary>
        public EmployeeTerminationDetailsTableAdapter() : base("TerminationDate,CustomerMember,TerminationMethod,Other")
        {
        }

        /// <summary>
        /// Both strings may be passed as null; the date and the method must be given.
        /// </summary>
        public int Insert(DateTime terminationDate, string customerMember, int terminationMethod, string other) =>
            InsertRow(terminationDate, customerMember, terminationMethod, other);
    }
}
