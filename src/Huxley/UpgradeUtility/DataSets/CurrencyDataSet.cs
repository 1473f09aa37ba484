/*
 * Defines the Currency table, with a lookup by RecordID, and an adapter that inserts currency rows
 * given every column, including RecordID, Guid, exchange rate and change counter.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class CurrencyDataSet : DataSet
    {
        public class CurrencyDataTable : TypedTable<CurrencyRow>
        {
            public CurrencyDataTable()
                : base("Currency", "RecordID", "RecordID", typeof(int), "Guid", typeof(Guid), "Code", typeof(string), "IsActive", typeof(bool),
                    "CreatedDate", typeof(DateTime), "ExchangeRate", typeof(decimal), "ExchangeRateDate", typeof(DateTime), "Name", typeof(string),
                    "ChangeCtr", typeof(int), "LastModified", typeof(DateTime))
            {
            }

            /// <summary>
            /// Passes recordID straight to FindTypedRow and returns its result unchanged.
            /// CurrencyRow has no accessors, so a found row's values are read by column name.
            /// </summary>
            public CurrencyRow FindByRecordID(int recordID) => FindTypedRow(recordID);
        }

        public class CurrencyRow : TypedRow
        {
            internal CurrencyRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.CurrencyDataSetTableAdapters
{
    public class CurrencyTableAdapter : TableAdapterBase<CurrencyDataSet.CurrencyDataTable>
    {
        /// <summary>
        /// No parameter is nullable, so each call supplies all ten columns, RecordID first, in
        /// table order.
        /// </summary>
        public int Insert(int recordID, Guid guid, string code, bool isActive, DateTime createdDate, decimal exchangeRate, DateTime exchangeRateDate,
            string name, int changeCtr, DateTime lastModified) =>
            InsertRow(recordID, guid, code, isActive, createdDate, exchangeRate, exchangeRateDate, name, changeCtr, lastModified);
    }
}
