/*
 * Migrates legacy supplier payment details, creating one banking details row per supplier and
 * linking it to the new payment details record. The constructor reads the compliance region from
 * the data file version. Migrate then reads each legacy row and takes bank and account text from
 * the alpha row named by its notes pointer. It inserts the banking row to get its ID, then inserts
 * the payment details with that ID. NZ files differ in two ways: cheques are never enabled, and
 * the account number comes from a different alpha field.
 */
using System;
using System.Collections;
using Huxley.VersionIndependent.PrmReader;
using Huxley.VersionIndependent.PrmReader.Tables;
using Huxley.VersionIndependent.PrmReader.Tables.CFlags;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.BankingDetailsDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CustomerPaymentDetailsDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.SupplierPaymentDetailsDataSetTableAdapters;
using ComplianceRegion = VALNEVIK.Huxley.API.Configuration.ComplianceRegion;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class SupplierPaymentDetailsMigrateStep : MigrateStep
    {
        private readonly SupplierPaymentDetailsTableAdapter _supplierPaymentDetailsTableAdapter;
        private readonly BankingDetailsTableAdapter _bankingDetailsTableAdapter;
        private readonly ComplianceRegion _complianceRegion;

        private const string CF = "cf";
        private const string REMIT_TYPE = "remittanceType";
        private const string NOTES_ID = "notesPtr";
        private const string CUR_REC_ID_FK = "CurrencyRecordID";

        public SupplierPaymentDetailsMigrateStep(PrmTableDataAccessor tableAccessor,
            IRepositoryDetails repositoryDetails, int stepNumber)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            _supplierPaymentDetailsTableAdapter = new SupplierPaymentDetailsTableAdapter
            {
                Connection = DestDbCeConnection
            };

            _bankingDetailsTableAdapter = new BankingDetailsTableAdapter
            {
                Connection = DestDbCeConnection
            };

            // Cast directly from the data file's region value and used for every row.
            _complianceRegion = (ComplianceRegion)PrmTableAccessor.DataFileVersion.ComplianceRegion;

            EventDetails.StepDescription = "Supplier Payment Details Table";
        }

        protected override void Migrate()
        {
            var recordsUpdated = 0;

            //need to store due to mutation
            var alphaFileDataTable = AlphaDataTable;

            foreach (var row in PrmTableAccessor.DataRows)
            {
                var recordId = (int) row[REC_ID];
                var localCurrIdFk = (int?) row[CUR_REC_ID_FK];
                localCurrIdFk = UpgradeVersionLegacyToV1Helper.LocalCurrencyId == localCurrIdFk ? null : localCurrIdFk;

                // In NZ the cheque flag is forced to false whatever the legacy bit says. Elsewhere
                // the EnableCheques bit decides.
                var chequeRequired = _complianceRegion != ComplianceRegion.NZ && ((BitArray) row[CF])[(int) SupplierPaymentDetailCFlags.EnableCheques];
                var payMethodId = 
                    (int?) (short) row[REMIT_TYPE];
                var thirdPartyName = string.Empty;
                var bankName = string.Empty;
                var bankBranchName = string.Empty;
                var bankBranchNumber = string.Empty;
                var achAccountName = string.Empty;
                var achAccountNumber = string.Empty;
                var notesId = (int?) row[NOTES_ID];
                var alphaNotesId = String.Empty;

                // A null pointer or a missing alpha row leaves every bank field empty, and a
                // banking row is still inserted below.
                if (notesId != null)
                {
                    var alphaRow = alphaFileDataTable.FindByRecordID(notesId.Value);

                    if (alphaRow != null)
                    {
                        alphaNotesId = alphaRow.AlphaInfo11;
                        bankName = alphaRow.AlphaInfo08;
                        bankBranchName = alphaRow.AlphaInfo09;
                        bankBranchNumber = alphaRow.AlphaInfo10;
                        // NZ files keep the account number in AlphaInfo22, other regions in
                        // AlphaInfo04.
                        achAccountNumber = _complianceRegion == ComplianceRegion.NZ ? alphaRow.AlphaInfo22 : alphaRow.AlphaInfo04;
                        achAccountName = alphaRow.AlphaInfo23;
                        thirdPartyName = alphaRow.AlphaInfo24;
                    }
                }

                // The branch number is upper-cased before it is stored. The returned ID becomes
                // the payment details' bank account key, so this insert must come first.
                var bankAccountId = _bankingDetailsTableAdapter.InsertNewRow(bankName, bankBranchName,
                    bankBranchNumber.ToUpper(), achAccountNumber, achAccountName, thirdPartyName, string.Empty);

                var defaultJob = string.Empty;

                // The default job and the last column are empty strings for every row.
                _supplierPaymentDetailsTableAdapter.Insert(recordId, chequeRequired, payMethodId, defaultJob,
                    bankAccountId, string.Empty);

                recordsUpdated++;
                EventDetails.CurrentStepItemNumber = recordsUpdated;
                UpgraderStatusChanged();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Base disposal runs first, then both adapters.
            base.Dispose(disposing);

            if (disposing)
            {
                _supplierPaymentDetailsTableAdapter.Dispose();
                _bankingDetailsTableAdapter.Dispose();
            }
        }
    }
}
