/*
 * Describes the Licence table and an adapter that writes Licence rows. LicenceDataTable gives its
 * base the table name, RecordID twice, and then column names, each paired with its .NET type.
 * LicenceTableAdapter gives its base the fourteen columns it writes, which leave out RecordID. Its
 * Insert passes its values to InsertRow in that same order.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class LicenceDataSet : DataSet
    {
        public class LicenceDataTable : TypedTable<LicenceRow>
        {
            public LicenceDataTable()
                : base("Licence", "RecordID", "RecordID", typeof(int), "SerialNumber", typeof(string), "ProductCode", typeof(int), "CountryCode", typeof(int),
                    "LicenceMajor", typeof(int), "LicenceMinor", typeof(int), "DataFileId", typeof(byte), "ExpiryDate", typeof(DateTime),
                    "MaxUsers", typeof(short), "Setting1", typeof(bool), "ClientRegistrationId", typeof(Guid), "ClientName", typeof(string),
                    "Setting2", typeof(bool), "Setting3", typeof(string), "Setting4", typeof(string))
            {
            }
        }

        /// <summary>
        /// Has no column accessors of its own. The internal constructor takes the DataRowBuilder
        /// that a DataTable supplies when it creates a row.
        /// </summary>
        public class LicenceRow : TypedRow
        {
            internal LicenceRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.LicenceDataSetTableAdapters
{
    public class LicenceTableAdapter : TableAdapterBase<LicenceDataSet.LicenceDataTable>
    {
        /// <summary>
        /// The names are comma-separated with no spaces. They must match the table's column names
        /// exactly, and they must keep the order that Insert below uses.
        /// </summary>
        public LicenceTableAdapter()
            : base("SerialNumber,ProductCode,CountryCode,LicenceMajor,LicenceMinor,DataFileId,ExpiryDate,MaxUsers,Setting1," +
                "ClientRegistrationId,ClientName,Setting2,Setting3,Setting4")
        {
        }

        /// <summary>
        /// clientRegistrationId is the only nullable parameter, so a licence with no registration
        /// id can be passed as null. Keep this parameter order in step with the constructor's
        /// column string.
        /// </summary>
        public int Insert(string serialNumber, int productCode, int countryCode, int licenceMajor, int licenceMinor, byte dataFileId, DateTime expiryDate,
            short maxUsers, bool setting1, Guid? clientRegistrationId, string clientName, bool setting2, string setting3, string setting4) =>
            InsertRow(serialNumber, productCode, countryCode, licenceMajor, licenceMinor, dataFileId, expiryDate, maxUsers, setting1, clientRegistrationId,
                clientName, setting2, setting3, setting4);
    }
}
