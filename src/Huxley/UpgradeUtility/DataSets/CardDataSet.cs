/*
 * Models card records with a typed row and a table that finds a row by RecordID. The typed row
 * reads the company name, name, second name and individual flag. The adapter inserts cards under a
 * RecordID chosen by the caller, converting the card type to the short that the CardType column
 * holds.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class CardDataSet : DataSet
    {
        public class CardDataTable : TypedTable<CardRow>
        {
            public CardDataTable()
                : base("Card", "RecordID", "RecordID", typeof(int), "CardType", typeof(short), "CompanyName", typeof(string), "Name", typeof(string),
                    "CardIdentifier", typeof(string), "IsActive", typeof(bool), "IsIndividual", typeof(bool), "AssociatedSince", typeof(DateTime),
                    "CurrencyRecordId", typeof(int), "Notes", typeof(string), "PaymentDetailsId", typeof(int), "EmploymentStatus", typeof(int),
                    "Name2", typeof(string), "IsSystem", typeof(bool))
            {
            }

            /// <summary>
            /// Looks the row up by its RecordID value through FindTypedRow and returns it as a
            /// CardRow, which gives callers the typed readers below.
            /// </summary>
            public CardRow FindByRecordID(int recordID) => FindTypedRow(recordID);
        }

        public class CardRow : TypedRow
        {
            /// <summary>
            /// The constructor is internal and takes a DataRowBuilder, which ADO.NET hands out from
            /// the table, so CardRow instances come from the table rather than from callers.
            /// </summary>
            internal CardRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string CompanyName => Get<string>("CompanyName");
            public string Name => Get<string>("Name");
            public bool IsIndividual => Get<bool>("IsIndividual");
            public string Name2 => Get<string>("Name2");

            /// <summary>
            /// Each null test checks the same column name as the reader with the same stem. A
            /// caller can therefore check CompanyName, Name or Name2 for no value before reading
            /// it.
            /// </summary>
            public bool IsCompanyNameNull() => IsNull("CompanyName");
            public bool IsNameNull() => IsNull("Name");
            public bool IsName2Null() => IsNull("Name2");
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.CardDataSetTableAdapters
{
    public class CardTableAdapter : TableAdapterBase<CardDataSet.CardDataTable>
    {
        public int Insert(int recordID, int cardType, string companyName, string name, string cardIdentifier, bool isActive, bool isIndividual,
            DateTime? associatedSince, int? currencyRecordId, string notes, int? paymentDetailsId, int? employmentStatus, string name2, bool isSystem) =>
            InsertRow(recordID, (short)cardType, companyName, name, cardIdentifier, isActive, isIndividual, associatedSince, currencyRecordId, notes,
                paymentDetailsId, employmentStatus, name2, isSystem);
    }
}
