/*
 * Migrates employee net pay allocations. For each source employee row it creates one banking
 * details record and one pay allocation row for each bank account slot. Bank fields come from
 * alpha rows looked up in AlphaDataTable: the employee's notes row feeds the first slot, and the
 * EmpAlphaInfo row feeds the second and third. The data file's compliance region decides which
 * alpha fields fill which bank columns. The id returned by the banking details insert links each
 * pay allocation to its bank record, and progress advances once per employee rather than once per
 * allocation.
 */
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.BankingDetailsDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.EmployeePayAllocationDataSetTableAdapters;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class EmployeePayAllocationTableMigrateStep : MigrateStep
    {
        private readonly EmployeePayAllocationTableAdapter _empPayAllocTableAdapter;
        private readonly BankingDetailsTableAdapter _bankDetailsTableAdapter;
        /// <summary>
        /// This is read once from the data file version in the constructor, and Migrate branches on
        /// it for the account count and for each field choice.
        /// </summary>
        private readonly ComplianceRegion _complianceRegion;

        #region Constants

        // PRM file field column names
        private const string NUM_BANK_ACCT = "numBankAccts";
        private const string NOTES_ID = "notesPtr";
        private const string EMP_ALPHA_INFO = "EmpAlphaInfo";
        private const string NET_PAY_ALLOC_AMT = "netPayAllocAmount";
        private const string NET_PAY_ALLOC_TYPE = "netPayAllocType";        
        #endregion

        public EmployeePayAllocationTableMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, int stepNumber)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            _empPayAllocTableAdapter = new EmployeePayAllocationTableAdapter()
                                           {Connection = DestDbCeConnection};
            _bankDetailsTableAdapter = new BankingDetailsTableAdapter()
                                           {Connection = DestDbCeConnection};

            // The numeric region value from the file version is cast directly to ComplianceRegion,
            // so this relies on both using the same numbering.
            _complianceRegion = (ComplianceRegion) PrmTableAccessor.DataFileVersion.ComplianceRegion;

            EventDetails.StepDescription = "Customer Selling Details Table";
        }

        protected override void Migrate()
        {
            EventDetails.CurrentStepItemNumber = 0;
            // The table is fetched once before the loop and reused for every lookup by record id.
            var alphaTable = AlphaDataTable;
            
            foreach (var prmRow in this.PrmTableAccessor.DataRows)
            {
                var employeeId = (int) prmRow[REC_ID];
                var notesId = (int?) prmRow[NOTES_ID];
                var empAlphaInfoId = (int?) prmRow[EMP_ALPHA_INFO];

                // New Zealand files always get exactly one slot. Other regions use numBankAccts,
                // so a value of 0 inserts nothing for that employee and goes straight to the
                // progress update.
                var noBankDetailsForEmp = _complianceRegion != ComplianceRegion.NewZealand
                                              ? (short) prmRow[NUM_BANK_ACCT]
                                              : 1;
                // Slots 0, 1 and 2 select the alpha fields below. An index of 3 or more matches no
                // case, so it inserts a bank record with every field empty while still reading its
                // own pay fields.
                for (var cntBankDetailsForEmp = 0; cntBankDetailsForEmp < noBankDetailsForEmp; cntBankDetailsForEmp++)
                {
                    // each employee has separate bank account details
                    var bsbNumber = string.Empty;
                    // Every field starts empty, so a slot whose alpha row id is null or not found
                    // still produces a bank record, just with blank values.
                    var accountNumber = string.Empty;
                    var accountName = string.Empty;
                    var addInfo = string.Empty;
                    var particulars = string.Empty;
                    var code = string.Empty;
                    var reference = string.Empty;

                    switch (cntBankDetailsForEmp)
                    {
                        case 0:
                        {
                            // Slot 0 reads the notes row. AlphaInfo08 is the BSB and AlphaInfo10
                            // the code. AlphaInfo09 goes to the account number, except in the UK,
                            // where it becomes the reference and the account number stays empty.
                            if (notesId != null)
                            {
                                var alphaRow = alphaTable.FindByRecordID(notesId.Value);
                                if (alphaRow != null)
                                {
                                    bsbNumber = alphaRow.AlphaInfo08;
                                    accountNumber = _complianceRegion == ComplianceRegion.UnitedKingdom
                                                              ? string.Empty
                                                              : alphaRow.AlphaInfo09;
                                    reference = _complianceRegion == ComplianceRegion.UnitedKingdom
                                                              ? alphaRow.AlphaInfo09
                                                              : string.Empty;
                                    code = alphaRow.AlphaInfo10;
                                    // Only New Zealand fills particulars and account name, from
                                    // AlphaInfo23 and AlphaInfo24, and it takes extra info from
                                    // AlphaInfo22 instead of AlphaInfo04.
                                    addInfo = _complianceRegion == ComplianceRegion.NewZealand
                                                  ? alphaRow.AlphaInfo22
                                                  : alphaRow.AlphaInfo04;
                                    particulars = _complianceRegion == ComplianceRegion.NewZealand
                                                      ? alphaRow.AlphaInfo23
                                                      : string.Empty;
                                    accountName = _complianceRegion == ComplianceRegion.NewZealand
                                                      ? alphaRow.AlphaInfo24
                                                      : string.Empty;
                                }
                            }
                            break;
                        }
                        case 1:
                        {
                            // Slot 1 reads the EmpAlphaInfo row, shifted to AlphaInfo10, 11 and 12
                            // for BSB, account-or-reference and code, with the same UK swap. Extra
                            // info, particulars and account name stay empty.
                            if (empAlphaInfoId != null)
                            {
                                var alphaRow = alphaTable.FindByRecordID(empAlphaInfoId.Value);
                                if (alphaRow != null)
                                {
                                    bsbNumber = alphaRow.AlphaInfo10;
                                    accountNumber = _complianceRegion == ComplianceRegion.UnitedKingdom
                                                              ? string.Empty 
                                                              : alphaRow.AlphaInfo11;
                                    reference = _complianceRegion == ComplianceRegion.UnitedKingdom
                                                              ? alphaRow.AlphaInfo11
                                                              : string.Empty;
                                    code = alphaRow.AlphaInfo12;
                                }
                            }    
                            break;
                        }
                        case 2:
                        {
                            // Slot 2 reads the same EmpAlphaInfo row at AlphaInfo13, 14 and 15,
                            // following the same rules as slot 1.
                            if (empAlphaInfoId != null)
                            {
                                var alphaRow = alphaTable.FindByRecordID(empAlphaInfoId.Value);
                                if (alphaRow != null)
                                {
                                    bsbNumber = alphaRow.AlphaInfo13;
                                    accountNumber = _complianceRegion == ComplianceRegion.UnitedKingdom
                                                              ? string.Empty 
                                                              : alphaRow.AlphaInfo14;
                                    reference = _complianceRegion == ComplianceRegion.UnitedKingdom
                                                              ? alphaRow.AlphaInfo14
                                                              : string.Empty;
                                    code = alphaRow.AlphaInfo15;
                                }
                            }
                            break;
                        }
                    }
                    // The code is upper-cased before it is stored. The returned record id is what
                    // ties the pay allocation inserted below to this bank record.
                    var bankingDetailsRecordId = _bankDetailsTableAdapter.InsertNewRow(bsbNumber, accountNumber, code.ToUpper(), addInfo, particulars, accountName, reference);

                    // Pay fields carry the slot index in their names; for example, slot 1 reads
                    // netPayAllocType(1) and netPayAllocAmount(1).
                    var payTypeFieldName = string.Format("{0}({1})", NET_PAY_ALLOC_TYPE, cntBankDetailsForEmp);
                    var payAmtFieldName = string.Format("{0}({1})", NET_PAY_ALLOC_AMT, cntBankDetailsForEmp);

                    var payType = (short) prmRow[payTypeFieldName];
                    var payAmt = (decimal) prmRow[payAmtFieldName];
                    // The stored sequence is 1-based, so slot 0 is saved as sequence 1.
                    var bankDetailsSequence = cntBankDetailsForEmp + 1;
                    _empPayAllocTableAdapter.Insert(employeeId, payType, payAmt, bankingDetailsRecordId, bankDetailsSequence);
                }
                // This is incremented once per employee row, after all of that employee's slots
                // have been written.
                EventDetails.CurrentStepItemNumber++;
                UpgraderStatusChanged();
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                _empPayAllocTableAdapter.Dispose();
                _bankDetailsTableAdapter.Dispose();
            }
        }
    }
}
