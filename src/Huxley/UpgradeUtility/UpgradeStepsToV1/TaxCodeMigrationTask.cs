/*
 * Updates every legacy tax code's calculation method and then sets the rate of the code 'ABN' with
 * a direct SQL update. A method is taken from TaxTypeMapper when it has a calculation entry for
 * the code's type. For consolidated codes, the method is chosen from the types of their component
 * codes. InitialiseTask must run before MigrateEvent, because MigrateEvent loads both tables
 * through the adapters' connection.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    using System;
    using System.Data;
    using System.Data.SqlServerCe;
    using System.Linq;

    using VALNEVIK.Huxley.API.Entities;
    using static VALNEVIK.Huxley.UpgradeUtility.DataSets.ConsolidatedTaxCodesDataSet;
    using VALNEVIK.Huxley.UpgradeUtility.DataSets.ConsolidatedTaxCodesDataSetTableAdapters;
    using static VALNEVIK.Huxley.UpgradeUtility.DataSets.TaxCodeDataSet;
    using VALNEVIK.Huxley.UpgradeUtility.DataSets.TaxCodeDataSetTableAdapters;
    using VALNEVIK.Huxley.Utilities.General;

    public class TaxCodeMigrationTask : IMigrationTask, IDisposable
    {
        private readonly TaxCodeTableAdapter _taxcodeTableAdapter;

        private readonly ConsolidatedTaxCodeTableAdapter _consolidatedTaxCodeTableAdapter;

        private readonly DisposableHandle<TaxCodeDataTable> _taxCodeTableHandle
            = new DisposableHandle<TaxCodeDataTable>();

        private readonly DisposableHandle<ConsolidatedTaxCodeDataTable> _consolidatedTableHandle =
            new DisposableHandle<ConsolidatedTaxCodeDataTable>();

        public TaxCodeMigrationTask()
        {
            _taxcodeTableAdapter = new TaxCodeTableAdapter();
            _consolidatedTaxCodeTableAdapter = new ConsolidatedTaxCodeTableAdapter();
        }

        /// <summary>
        /// Both adapters share the one connection, which MigrateEvent also reuses for its raw SQL
        /// command.
        /// </summary>
        public void InitialiseTask(SqlCeConnection dbConnection)
        {
            _taxcodeTableAdapter.Connection = _consolidatedTaxCodeTableAdapter.Connection = dbConnection;
        }

        public void MigrateEvent()
        {
            // Loads the full tax code and consolidated link tables. The consolidated lookups below
            // read from these in-memory rows.
            _taxCodeTableHandle.Attach(_taxcodeTableAdapter.GetData());
            _consolidatedTableHandle.Attach(_consolidatedTaxCodeTableAdapter.GetData());

            foreach (var taxCode in _taxCodeTableHandle.Target)
            {
                var calculationMethod = GetTaxCodeCalculationMethod(taxCode);
                _taxcodeTableAdapter.UpdateCalculationMethod(
                    calculationMethod,
                    taxCode.RecordID,
                    taxCode.RecordID);
            }

            // Runs on the tax code adapter's connection after every calculation method has been
            // written.
            using (var command = new SqlCeCommand())
            {
                command.CommandText = "UPDATE TaxCode SET Rate=49 WHERE Code='ABN'";
                command.Connection = _taxcodeTableAdapter.Connection;
                command.ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            _taxCodeTableHandle.Dispose();
            _consolidatedTableHandle.Dispose();
            _taxcodeTableAdapter.Dispose();
            _consolidatedTaxCodeTableAdapter.Dispose();
        }

        /// <summary>
        /// Returns an empty string for any type that has no mapper entry and is not Consolidated.
        /// </summary>
        private string GetTaxCodeCalculationMethod(TaxCodeRow taxCode)
        {
            string calculationMethod = string.Empty;
            if (TaxTypeMapper.IsTaxMapperKeyExist((TaxCodeType)taxCode.TaxCodeType, TaxMapperType.CalculationMapper))
            {
                calculationMethod = TaxTypeMapper.GetTaxCalculationMethod((TaxCodeType)taxCode.TaxCodeType);
            }
            else if (taxCode.TaxCodeType == (int)TaxCodeType.Consolidated)
            {
                // A threshold component takes precedence over a regular one. A consolidated code
                // with neither, including one with no components, gets "BasicConsolidated".
                if (ConsolidatedContainsTaxType(taxCode, (int)TaxCodeType.Threshold))
                {
                    calculationMethod = "ConsolidatedThreshold";
                }
                else if (ConsolidatedContainsTaxType(taxCode, (short)TaxCodeType.Regular))
                {
                    calculationMethod = "ConsolidatedPostEvent";
                }
                else
                {
                    calculationMethod = "BasicConsolidated";
                }
            }

            return calculationMethod;
        }

        /// <summary>
        /// Finds the link rows owned by the consolidated code and looks up each element in the
        /// loaded tax code table. It stops at the first element of the requested type and returns
        /// false when none matches.
        /// </summary>
        private bool ConsolidatedContainsTaxType(TaxCodeRow consolidatedTaxCode, short taxCodeType)
        {
            var taxCodes = _consolidatedTableHandle.Target.Where(
                c => c.TaxCodeOwnerRecordID == consolidatedTaxCode.RecordID);
            var contains = false;
            foreach (var taxCode in taxCodes)
            {
                if (_taxCodeTableHandle.Target.FindByRecordID(taxCode.TaxCodeElementRecordID).TaxCodeType == taxCodeType)
                {
                    contains = true;
                    break;
                }
            }

            return contains;
        }
    }
}
