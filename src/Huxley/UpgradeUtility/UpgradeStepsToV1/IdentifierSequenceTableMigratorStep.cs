/*
 * Builds identifier sequences in the destination database from the source file's last-used
 * numbers. For each source row it first inserts sixteen SequenceNumber rows holding those numbers.
 * It then inserts one IdentifierSequence row per transaction kind, each pointing at its sequence
 * number. Finally it adds one sequence pair per bank or credit card account, seeded from that
 * account's last check number. Account rows are loaded once into _accountTable at the start of
 * Migrate and queried in memory for both the account filter and the check-number lookups.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.AccountDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.IdentifierSequenceDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.SequenceNumberDataSetTableAdapters;
using VALNEVIK.Huxley.Utilities.General;

// ReSharper disable SuggestVarOrType_BuiltInTypes

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// Prepare data to go into Identifier Sequence table
    /// </summary>
    internal class IdentifierSequenceTableMigratorStep : MigrateStep
    {
        /// <summary>
        /// Used only to load the destination Account table into _accountTable at the start of
        /// Migrate.
        /// </summary>
        private readonly AccountTableAdapter _accountTableAdapter;
        /// <summary>
        /// Receives one row per transaction kind and one per matching bank account, each referring
        /// to a SequenceNumber row.
        /// </summary>
        private readonly IdentifierSequenceTableAdapter _identifierSequenceTableAdapter;
        /// <summary>
        /// Each insert through this adapter creates the row holding one sequence's starting number.
        /// </summary>
        private readonly SequenceNumberTableAdapter _sequenceNumberTableAdapter;
        /// <summary>
        /// Holds the loaded account table so that Dispose can release it; it stays empty until
        /// Migrate attaches the data.
        /// </summary>
        private readonly DisposableHandle<AccountDataSet.AccountDataTable> _accountTable = new DisposableHandle<AccountDataSet.AccountDataTable>();

        #region Constants

        // Account Type
        private const short ASSET = 1;
        private const short LIABILITY = 2;

        // Account SubType
        private const short SUB_BANK = 1;
        /// <summary>
        /// These pair up in GetBankAccountIds: asset accounts of subtype SUB_BANK and liability
        /// accounts of subtype SUB_CREDITCARD each get their own check-number sequence.
        /// </summary>
        private const short SUB_CREDITCARD = 6;

        // Event Type
        private enum IdentifierSequenceEventType
        {
            /// <summary>
            /// The implicit values of this enum, GeneralJournal 0 through ActivitySlips 16, are
            /// what get stored as the event type after a cast to short. They differ from the short
            /// constants below; for example, CashDisbursement is 3 here while CASH_DISBURSEMENTS is
            /// 2. Reordering or inserting members changes the stored values.
            /// </summary>
            GeneralJournal,
            TransferMoney,
            BankAccount,
            CashDisbursement,
            CashReceipt,
            PrepareElectronicPayments,
            ServiceCharges,
            InterestEarned,
            FeesAndCashBack,
            AdjustmentToExcessFunds,
            SaleJournal,
            PurchaseJournal,
            SaleEvent,
            PurchaseEvent,
            PaySuperannuation,
            InventoryJournal,
            ActivitySlips
        }

        /// <summary>
        /// These shorts serve only as keys into sequenceNumberIds within one source row. Each must
        /// stay distinct, or the dictionary initializer throws on a duplicate key.
        /// </summary>
        private const short GENERAL_JOURNAL = 0;
        private const short TRANSFER_MONEY = 1;
        private const short CASH_DISBURSEMENTS = 2;
        private const short CASH_RECEIPT = 3;
        private const short SERVICE_CHARGES = 4;
        private const short INTEREST_EARNED = 5;
        private const short FEES_AND_CASH_BACK = 6;
        private const short ADJUSTMENT_TO_EXCESS_FUNDS = 7;
        private const short SALE_JOURNAL = 8;
        private const short PURCHASE_JOURNAL = 9;
        private const short SALE_EVENT = 10;
        private const short PURCHASE_EVENT = 11;
        private const short PAY_SUPERANNUATION = 12;
        private const short INVENTORY_JOURNAL = 13;
        private const short ACTIVITY_SLIPS = 14;
        private const short ELECTRONIC_PAYMENTS = 15;

        // Sequence type
        private enum IdentifierSequenceType
        {
            /// <summary>
            /// Passed as the first argument of each IdentifierSequence insert: 1 for the fixed
            /// transaction kinds and 2 for the per-account check sequences.
            /// </summary>
            IdentifierSequence = 1,
            AccountIdentifierSequence = 2
        }        
        
        /// <summary>
        /// Source field names. The indexed journal fields feed different kinds; for example,
        /// lastJournalNum(3) seeds cash disbursements and lastJournalNum(5) seeds the inventory
        /// journal.
        /// </summary>
        private const string LAST_JOURNAL_NUM_0 = "lastJournalNum(0)";
        private const string LAST_JOURNAL_NUM_1 = "lastJournalNum(1)";
        private const string LAST_JOURNAL_NUM_2 = "lastJournalNum(2)";
        private const string LAST_JOURNAL_NUM_3 = "lastJournalNum(3)";
        private const string LAST_JOURNAL_NUM_4 = "lastJournalNum(4)";
        private const string LAST_JOURNAL_NUM_5 = "lastJournalNum(5)";
        /// <summary>
        /// lastInvNum(0) seeds the sale event sequence and lastInvNum(1) the purchase event
        /// sequence.
        /// </summary>
        private const string LAST_INV_NUM_0 = "lastInvNum(0)";
        private const string LAST_INV_NUM_1 = "lastInvNum(1)";
        private const string LAST_SLIP_NUM = "lastSlipNum";
        /// <summary>
        /// lastPaymentNum seeds two sequences, transfer money and electronic payments, each in its
        /// own SequenceNumber row.
        /// </summary>
        private const string LAST_PAYMENT_NUM = "lastPaymentNum";
        private const string LAST_PAY_SUPER_NUM = "lastPaySuperNum";

        /// <summary>
        /// Prefixes stored with each fixed sequence. Sale events, purchase events and bank accounts
        /// pass an empty string instead.
        /// </summary>
        private const string GENERAL_JOURNAL_PREFIX = "GJ";
        private const string TRANSFER_MONEY_PREFIX = "TR";
        private const string PREPARE_ELECTRONIC_PAYMENT_PREFIX = "EP";
        private const string CASH_DISBURSEMENTS_PREFIX = "CD";
        private const string CASH_RECEIPT_PREFIX = "CR";
        private const string SERVICE_CHARGES_PREFIX = "SC";
        private const string INTEREST_EARNED_PREFIX = "IE";
        private const string FEES_AND_CASH_BACK_PREFIX = "CS";
        private const string ADJUSTMENT_TO_EXCESS_FUNDS_PREFIX = "IE";
        private const string SALE_JOURNAL_PREFIX = "SJ";
        private const string PURCHASE_JOURNAL_PREFIX = "PJ";
        private const string PAY_SUPERANNUATION_PREFIX = "PS";
        private const string INVENTORY_JOURNAL_PREFIX = "IJ";
        private const string ACTIVITY_SLIPS_PREFIX = "AS";

        #endregion

        public IdentifierSequenceTableMigratorStep(PrmTableDataAccessor tableAccessor,
                                            IRepositoryDetails repositoryDetails, int stepNumber)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            // All three adapters share the destination connection, so the identity read back after
            // an insert comes from the same connection.
            _accountTableAdapter = new AccountTableAdapter()
                {
                    Connection = DestDbCeConnection
                };
            _identifierSequenceTableAdapter = new IdentifierSequenceTableAdapter()
                {
                    Connection = DestDbCeConnection
                };
            _sequenceNumberTableAdapter = new SequenceNumberTableAdapter()
                {
                    Connection = DestDbCeConnection
                };
            EventDetails.StepDescription = "Identifier Sequence Table";
        }

        protected override void Migrate()
        {
            EventDetails.CurrentStepItemNumber = 0;
            // Attach must run before the loop, because GetBankAccountIds returns a deferred query
            // over _accountTable.Target that is only enumerated inside the loop.
            _accountTable.Attach(_accountTableAdapter.GetData());

            // The query is re-run for every source row, so each row gets one sequence per matching
            // account.
            IEnumerable<int> bankAcctIDs = GetBankAccountIds();
            foreach (var fileRow in PrmTableAccessor.DataRows)
            {
                // Each field is unboxed as int, so a null field would throw NullReferenceException
                // and a differently typed value would throw InvalidCastException.
                var lastJournalNum0 = (int) fileRow[LAST_JOURNAL_NUM_0];
                var lastJournalNum1 = (int) fileRow[LAST_JOURNAL_NUM_1];
                var lastJournalNum2 = (int) fileRow[LAST_JOURNAL_NUM_2];
                var lastJournalNum3 = (int) fileRow[LAST_JOURNAL_NUM_3];
                var lastJournalNum4 = (int) fileRow[LAST_JOURNAL_NUM_4];
                var lastJournalNum5 = (int) fileRow[LAST_JOURNAL_NUM_5];
                var lastInvNum0 = (int) fileRow[LAST_INV_NUM_0];
                var lastInvNum1 = (int) fileRow[LAST_INV_NUM_1];
                var lastSlipNum = (int) fileRow[LAST_SLIP_NUM];
                var lastPaymentNum = (int) fileRow[LAST_PAYMENT_NUM];
                var lastPaySuperNum = (int) fileRow[LAST_PAY_SUPER_NUM];

                // Fail safe to ensure values are never negative
                lastJournalNum0 = lastJournalNum0 < 0 ? 0 : lastJournalNum0;
                // Negative source values are clamped to zero; for example, -1 becomes 0, so no
                // sequence starts below zero.
                lastJournalNum1 = lastJournalNum1 < 0 ? 0 : lastJournalNum1;
                lastJournalNum2 = lastJournalNum2 < 0 ? 0 : lastJournalNum2;
                lastJournalNum3 = lastJournalNum3 < 0 ? 0 : lastJournalNum3;
                lastJournalNum4 = lastJournalNum4 < 0 ? 0 : lastJournalNum4;
                lastJournalNum5 = lastJournalNum5 < 0 ? 0 : lastJournalNum5;
                lastInvNum0 = lastInvNum0 < 0 ? 0 : lastInvNum0;
                lastInvNum1 = lastInvNum1 < 0 ? 0 : lastInvNum1;
                lastSlipNum = lastSlipNum < 0 ? 0 : lastSlipNum;
                lastPaymentNum = lastPaymentNum < 0 ? 0 : lastPaymentNum;
                lastPaySuperNum = lastPaySuperNum < 0 ? 0 : lastPaySuperNum;

                // The collection initializer calls Insert once per entry, in the order listed, so
                // all sixteen SequenceNumber rows are written before any IdentifierSequence row.
                // Each Insert's return value is kept under its short key and passed as the
                // sequence-number reference in the inserts that follow. Service charges, interest
                // earned, fees and cash back, and excess funds adjustment start at 0, since no
                // source field feeds them. Sale and purchase events pass 9999999999999 and eight
                // zeros as the last two arguments, where the other kinds pass 99999999999 and six
                // zeros.
                var sequenceNumberIds = new Dictionary<int, int>
                                            {
                                                {
                                                    GENERAL_JOURNAL,
                                                    _sequenceNumberTableAdapter.Insert(lastJournalNum0)
                                                },
                                                {
                                                    TRANSFER_MONEY,
                                                    _sequenceNumberTableAdapter.Insert(lastPaymentNum)
                                                },
                                                {
                                                    ELECTRONIC_PAYMENTS,
                                                    _sequenceNumberTableAdapter.Insert(lastPaymentNum)
                                                },
                                                {
                                                    CASH_DISBURSEMENTS,
                                                    _sequenceNumberTableAdapter.Insert(lastJournalNum3)
                                                },
                                                {
                                                    CASH_RECEIPT,
                                                    _sequenceNumberTableAdapter.Insert(lastJournalNum4)
                                                },
                                                {SERVICE_CHARGES, _sequenceNumberTableAdapter.Insert(0)},
                                                {INTEREST_EARNED, _sequenceNumberTableAdapter.Insert(0)},
                                                {FEES_AND_CASH_BACK, _sequenceNumberTableAdapter.Insert(0)},
                                                {ADJUSTMENT_TO_EXCESS_FUNDS, _sequenceNumberTableAdapter.Insert(0)},
                                                {
                                                    SALE_JOURNAL,
                                                    _sequenceNumberTableAdapter.Insert(lastJournalNum1)
                                                },
                                                {
                                                    PURCHASE_JOURNAL,
                                                    _sequenceNumberTableAdapter.Insert(lastJournalNum2)
                                                },
                                                {SALE_EVENT, _sequenceNumberTableAdapter.Insert(lastInvNum0)},
                                                {PURCHASE_EVENT, _sequenceNumberTableAdapter.Insert(lastInvNum1)},
                                                {
                                                    PAY_SUPERANNUATION,
                                                    _sequenceNumberTableAdapter.Insert(lastPaySuperNum)
                                                },
                                                {
                                                    INVENTORY_JOURNAL,
                                                    _sequenceNumberTableAdapter.Insert(lastJournalNum5)
                                                },
                                                {
                                                    ACTIVITY_SLIPS,
                                                    _sequenceNumberTableAdapter.Insert(lastSlipNum)
                                                }
                                            };
                
                // General Journal
                _identifierSequenceTableAdapter.Insert((short) IdentifierSequenceType.IdentifierSequence,
                                                       GENERAL_JOURNAL_PREFIX,
                                                       sequenceNumberIds[GENERAL_JOURNAL], null,
                                                       (short) IdentifierSequenceEventType.GeneralJournal,
                                                       99999999999, "000000");

                // Transfer Money
                _identifierSequenceTableAdapter.Insert((short) IdentifierSequenceType.IdentifierSequence,
                                                       TRANSFER_MONEY_PREFIX,
                                                       sequenceNumberIds[TRANSFER_MONEY], null,
                                                       (short) IdentifierSequenceEventType.TransferMoney,
                                                       99999999999, "000000");
                // Prepare Electronic Payment
                _identifierSequenceTableAdapter.Insert((short) IdentifierSequenceType.IdentifierSequence,
                                                       PREPARE_ELECTRONIC_PAYMENT_PREFIX,
                                                       sequenceNumberIds[ELECTRONIC_PAYMENTS], null,
                                                       (short) IdentifierSequenceEventType.PrepareElectronicPayments,
                                                       99999999999, "000000");

                // Cash Disbursement
                _identifierSequenceTableAdapter.Insert((short) IdentifierSequenceType.IdentifierSequence,
                                                       CASH_DISBURSEMENTS_PREFIX,
                                                       sequenceNumberIds[CASH_DISBURSEMENTS], null,
                                                       (short) IdentifierSequenceEventType.CashDisbursement,
                                                       99999999999, "000000");
                // Cash Receipt
                _identifierSequenceTableAdapter.Insert((short) IdentifierSequenceType.IdentifierSequence,
                                                       CASH_RECEIPT_PREFIX,
                                                       sequenceNumberIds[CASH_RECEIPT], null,
                                                       (short) IdentifierSequenceEventType.CashReceipt,
                                                       99999999999, "000000");

                // Service Charges
                _identifierSequenceTableAdapter.Insert((short) IdentifierSequenceType.IdentifierSequence,
                                                       SERVICE_CHARGES_PREFIX,
                                                       sequenceNumberIds[SERVICE_CHARGES], null,
                                                       (short) IdentifierSequenceEventType.ServiceCharges,
                                                       99999999999, "000000");

                // Interest Earned
                _identifierSequenceTableAdapter.Insert((short) IdentifierSequenceType.IdentifierSequence,
                                                       INTEREST_EARNED_PREFIX,
                                                       sequenceNumberIds[INTEREST_EARNED], null,
                                                       (short) IdentifierSequenceEventType.InterestEarned,
                                                       99999999999, "000000");

                // Fees and Cash Back      
                _identifierSequenceTableAdapter.Insert((short) IdentifierSequenceType.IdentifierSequence,
                                                       FEES_AND_CASH_BACK_PREFIX,
                                                       sequenceNumberIds[FEES_AND_CASH_BACK], null,
                                                       (short) IdentifierSequenceEventType.FeesAndCashBack,
                                                       99999999999, "000000");
                // Adjustment to Excess Funds
                _identifierSequenceTableAdapter.Insert((short) IdentifierSequenceType.IdentifierSequence,
                                                       ADJUSTMENT_TO_EXCESS_FUNDS_PREFIX,
                                                       sequenceNumberIds[ADJUSTMENT_TO_EXCESS_FUNDS], null,
                                                       (short) IdentifierSequenceEventType.AdjustmentToExcessFunds,
                                                       99999999999, "000000");
                // Sales Journal
                _identifierSequenceTableAdapter.Insert((short) IdentifierSequenceType.IdentifierSequence,
                                                       SALE_JOURNAL_PREFIX,
                                                       sequenceNumberIds[SALE_JOURNAL], null,
                                                       (short) IdentifierSequenceEventType.SaleJournal,
                                                       99999999999, "000000");

                // Purchase Journal
                _identifierSequenceTableAdapter.Insert((short) IdentifierSequenceType.IdentifierSequence,
                                                       PURCHASE_JOURNAL_PREFIX,
                                                       sequenceNumberIds[PURCHASE_JOURNAL], null,
                                                       (short) IdentifierSequenceEventType.PurchaseJournal,
                                                       99999999999, "000000");
                
                // Sales Event
                _identifierSequenceTableAdapter.Insert((short) IdentifierSequenceType.IdentifierSequence, string.Empty,
                                                       sequenceNumberIds[SALE_EVENT], null,
                                                       (short) IdentifierSequenceEventType.SaleEvent,
                                                       9999999999999, "00000000");

                // Purchase Event
                _identifierSequenceTableAdapter.Insert((short) IdentifierSequenceType.IdentifierSequence, string.Empty,
                                                       sequenceNumberIds[PURCHASE_EVENT], null,
                                                       (short) IdentifierSequenceEventType.PurchaseEvent,
                                                       9999999999999, "00000000");

                // Pay Superannuation
                _identifierSequenceTableAdapter.Insert((short) IdentifierSequenceType.IdentifierSequence,
                                                       PAY_SUPERANNUATION_PREFIX,
                                                       sequenceNumberIds[PAY_SUPERANNUATION], null,
                                                       (short) IdentifierSequenceEventType.PaySuperannuation,
                                                       99999999999, "000000");
                
                // Inventory Journal
                _identifierSequenceTableAdapter.Insert((short) IdentifierSequenceType.IdentifierSequence,
                                                       INVENTORY_JOURNAL_PREFIX,
                                                       sequenceNumberIds[INVENTORY_JOURNAL], null,
                                                       (short) IdentifierSequenceEventType.InventoryJournal,
                                                       99999999999, "000000");

                // Activity Slips
                _identifierSequenceTableAdapter.Insert((short) IdentifierSequenceType.IdentifierSequence,
                                                       ACTIVITY_SLIPS_PREFIX,
                                                       sequenceNumberIds[ACTIVITY_SLIPS], null,
                                                       (short) IdentifierSequenceEventType.ActivitySlips,
                                                       99999999999, "000000");

                // Bank Accounts
                foreach (var bankAccountId in bankAcctIDs)
                {
                    // The account's sequence is seeded with its last check number from the loaded
                    // account table.
                    var lastCheckNumber = GetAccountLastCheckNumber(bankAccountId);                    
                    // Unlike the block above, this insert's id is read back with SelectIdentity
                    // immediately afterwards. No other insert may run on this connection between
                    // the two calls.
                    _sequenceNumberTableAdapter.Insert(lastCheckNumber);
                    var id = MigrateStepHelpers.SelectIdentity(DestDbCeConnection);
                    // Per-account rows use type 2, pass the account's record id as the account
                    // argument and BankAccount as the event type, and have no prefix.
                    _identifierSequenceTableAdapter.Insert((short) IdentifierSequenceType.AccountIdentifierSequence, string.Empty,
                            id, bankAccountId,
                                                           (short) IdentifierSequenceEventType.BankAccount,
                                                           9999999999999, string.Empty);
                }
                // Progress counts source rows, not the sequences inserted for them.
                EventDetails.CurrentStepItemNumber++;
                UpgraderStatusChanged();
            }
        }

        /// <summary>
        /// Returns a lazy query, so the records are filtered each time it is enumerated. For
        /// example, AcctType 1 with SubAcctType 1 matches, and so does AcctType 2 with SubAcctType
        /// 6, but AcctType 1 with SubAcctType 6 does not.
        /// </summary>
        private IEnumerable<int> GetBankAccountIds()
        {
            return _accountTable.Target.Where(bankAcctsRec => (ASSET == bankAcctsRec.AcctType && SUB_BANK == bankAcctsRec.SubAcctType)
                || (LIABILITY == bankAcctsRec.AcctType && SUB_CREDITCARD == bankAcctsRec.SubAcctType))
                .Select(bankAcctsRec => bankAcctsRec.RecordID);
        }

        /// <summary>
        /// Looks up the row by primary key in the loaded table and returns null when no row has
        /// that id.
        /// </summary>
        protected AccountDataSet.AccountRow GetAccountTableRowById(int recordId)
        {
            return _accountTable.Target.FindByRecordID(recordId);
        }

        /// <summary>
        /// Falls back to 0 when the account row is not found, so the sequence still gets a starting
        /// value.
        /// </summary>
        protected int GetAccountLastCheckNumber(int recordId)
        {
            int lastCheckNumber = 0;
            var accountRow = GetAccountTableRowById(recordId);

            if (accountRow != null)
            {
                lastCheckNumber = accountRow.LastCheckNumber;
            }
            return lastCheckNumber;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _accountTableAdapter.Dispose();
                _identifierSequenceTableAdapter.Dispose();
                _sequenceNumberTableAdapter.Dispose();
                // The account table handle is released together with the three adapters, after the
                // base class has cleaned up.
                _accountTable.Dispose();
            }
        }
    }
}
