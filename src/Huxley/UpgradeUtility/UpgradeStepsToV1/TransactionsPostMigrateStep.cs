/*
 * Hands each cash transaction set already in the destination database to
 * CashBusinessEventMigrationTask. InitialiseStep must run first: it initialises the task on the
 * destination connection and collects the SetIDs of sets whose header line (LineNumber 0) has a
 * PremierWindowOwner entry window. Its returned count equals the number of progress increments
 * ProcessStep makes. For each set, ProcessStep loads the lines, searches for a matching prepared
 * bank deposit when the header is a banking deposit, and switches the entry window of certain
 * two-line sets. It then passes the lines and any deposit found to the task.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.TransactionMigration;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Premier.Utilities.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
	internal class TransactionsPostMigrateStep : UpgradeStep
	{
		private readonly CashBusinessEventMigrationTask _businessEventMigrator;
		/// <summary>
		/// Deferred LINQ query, run once by Count in InitialiseStep and again by the loop in
		/// ProcessStep; it stays empty until InitialiseStep assigns it.
		/// </summary>
		private IEnumerable<int> _transactionSetIds = Enumerable.Empty<int>();

		public TransactionsPostMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber, MigrationTool.PrmReader.ISuperFile superfile)
			: base(repositoryDetails, stepNumber)
		{
			EventDetails.StepDescription = "Processing Cash Transactions";
			_businessEventMigrator = new CashBusinessEventMigrationTask(superfile);
		}

		public override int InitialiseStep()
		{
			_businessEventMigrator.InitialiseTask(DestDbCeConnection);
            // Builds an SQL IN list from every integer value of PremierWindowOwner. For example,
            // values 0, 1 and 2 give "(0,1,2,"; removing the last comma and appending a bracket
            // gives "(0,1,2)".
            string premierOwnerAsText = Enum.GetValues(typeof(PremierWindowOwner)).Cast<int>()
                .Aggregate("(", (current, item) => current + item + ",");
            premierOwnerAsText = premierOwnerAsText.Remove(premierOwnerAsText.Length - 1) + ")";
            var getCashTransactionQuery = string.Format("SELECT SetID, EntryWindow FROM CashTransaction WHERE (LineNumber = 0) and EntryWindow in {0}", premierOwnerAsText);
			var transactionDataSet = GetData(DestDbCeConnection, getCashTransactionQuery);
			// One entry per header line found, sorted by SetID ascending.
			_transactionSetIds = transactionDataSet.Tables[0].Select().OrderBy(transaction => transaction["SetID"])
																	 .Select(transaction => Convert.ToInt32(transaction["SetID"]));
			return _transactionSetIds.Count();
		}

		protected override void ProcessStep()
		{
			EventDetails.CurrentStepItemNumber = 0;

			foreach (var transactionSetId in _transactionSetIds)
			{
				using (var transactionSet = new CashTransactionDataSet.CashTransactionDataTable())
				{
					// Lines come back ordered by LineNumber, so a line's position in txSet matches
					// its line number; IsOriginalBankdeposit relies on this through ElementAt.
					GetData(transactionSet, DestDbCeConnection, string.Format(
						"SELECT * FROM CashTransaction WHERE SetID = {0} ORDER BY LineNumber ASC", 
						transactionSetId));

					var txSet = transactionSet.Rows.Cast<CashTransactionDataSet.CashTransactionRow>().ToList();
					// Attach original Bank deposit to the Bank Deposit when upgrading
					IEnumerable<CashTransactionDataSet.CashTransactionRow> originalBankDeposit = null;
					var transaction = txSet.FirstOrDefault();
					// A search happens only when the header is a deposit transaction of type
					// SpendMoney from the Banking window; otherwise originalBankDeposit stays
					// null.
					if (transaction != null && 
						transaction.DepositStatus == (short)CashTransactionTable.TransactionDepositStatus.dsDepositTransaction &&
						transaction.RecordType == (short)CashTransactionTable.TransactionRecordType.SpendMoney &&
						transaction.SourceWindow == (short)CashTransactionTable.SourceWindowIDType.Banking)
					{
						
						// The ?? runs the second search only if the first returns null. The
						// header's TransactionEntryComplete flag is both isDepositDifferenceFlow
						// and the flag IsOriginalBankdeposit compares against. So the first call
						// requires every paired line's flags to differ, and the second requires
						// them to be equal.
						var isDepositDifferenceFlow = DataConversionUtility.GetBooleanFromBitFields(transaction.Cf, (int)CashTransactionTable.Controlflags.TransactionEntryComplete);
						// We will attempt 2 approaches to get the Bank deposit.  Choose original one first.
						originalBankDeposit = GetOriginalBankDeposit("SELECT * FROM CashTransaction WHERE DepositStatus = " + (int)CashTransactionTable.TransactionDepositStatus.dsPreparedBankDeposit +
											  " AND SourceWindow = " + (int)CashTransactionTable.SourceWindowIDType.Banking + 
											  " AND RecordType = " + (int)CashTransactionTable.TransactionRecordType.SpendMoney, txSet, !isDepositDifferenceFlow)
											  ?? GetOriginalBankDeposit("SELECT * FROM CashTransaction WHERE DepositStatus = " + (int)CashTransactionTable.TransactionDepositStatus.dsPreparedBankDeposit +
											  " AND SourceWindow = " + (int)CashTransactionTable.SourceWindowIDType.Banking +
											  " AND RecordType = " + (int)CashTransactionTable.TransactionRecordType.SpendMoney, txSet, isDepositDifferenceFlow);
					}

					// A two-line set qualifies when its header has an Undefined entry window and
					// its header account equals the company default account under key 1; a null
					// mapping compares as 0. Every line of such a set is switched to NotDefined,
					// changing only the in-memory rows passed on.
					if (txSet.Count == 2 && transaction != null && transaction.EntryWindow == (int)PremierWindowOwner.Undefined)
					{
						if (UpgradeVersionLegacyToV1Helper.CompanyDefaultAccountMap.ContainsKey(1))
						{
							if (transaction.AccountRecordId == UpgradeVersionLegacyToV1Helper.CompanyDefaultAccountMap[1].GetValueOrDefault())
							{
								txSet.ForEach(x => x.EntryWindow = (short)PremierWindowOwner.NotDefined);
							}
						}
					}
					// The task receives the lines in LineNumber order, with null as the deposit
					// when none matched.
					_businessEventMigrator.MigrateEvent(txSet, originalBankDeposit);
				}

				// Progress counts sets, matching the total returned by InitialiseStep.
				EventDetails.CurrentStepItemNumber = EventDetails.CurrentStepItemNumber + 1;
				UpgraderStatusChanged();
			}
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
			{
				_businessEventMigrator.Dispose();
			}
		}

		/// <summary>
		/// Loads every row matching the query, orders them by line number, and groups them by set
		/// ID, with line order kept inside each group. It returns the first group
		/// IsOriginalBankdeposit accepts, or null when none does.
		/// </summary>
		private IEnumerable<CashTransactionDataSet.CashTransactionRow> GetOriginalBankDeposit(string query, IEnumerable<CashTransactionDataSet.CashTransactionRow> transactionSet, bool depositFlag)
		{
			var originalBanksDeposits = new CashTransactionDataSet.CashTransactionDataTable();
			GetData(originalBanksDeposits, DestDbCeConnection, string.Format("{0}", query));

			return originalBanksDeposits.OrderBy(bankDepositTransaction => (int)bankDepositTransaction["lineNumber"])
										.GroupBy(bankDepositTransaction => (int)bankDepositTransaction["setID"])
										.FirstOrDefault(depositSet => IsOriginalBankdeposit(depositSet, transactionSet, depositFlag));
		}

		/// <summary>
		/// A deposit set matches only if it has as many lines as the transaction set. Each of its
		/// lines must also pair with the transaction line at index LineNumber on equal account,
		/// equal amount and the flag rule chosen by depositFlag. A count mismatch returns false,
		/// and a LineNumber outside transactionSet makes ElementAt throw.
		/// </summary>
		private static bool IsOriginalBankdeposit(IEnumerable<CashTransactionDataSet.CashTransactionRow> depositSet,
												  IEnumerable<CashTransactionDataSet.CashTransactionRow> transactionSet,
												  bool depositFlag)
		{
			var isExist = false;
			if (depositSet.Count() == transactionSet.Count())
			{
				// This is true when the transaction set's first-line flag equals depositFlag. In
				// that case each pair's flags must be equal; otherwise they must differ.
				var depositFlowBasedOnCashFlag = DataConversionUtility.GetBooleanFromBitFields(transactionSet.FirstOrDefault().Cf,
																	 (int)CashTransactionTable.Controlflags.TransactionEntryComplete) == depositFlag;
				foreach (var originalTransaction in depositSet)
				{
					var billTransaction = transactionSet.ElementAt(originalTransaction.LineNumber);
					var checkForOldDifferenceFlow = DataConversionUtility.GetBooleanFromBitFields(originalTransaction.Cf, (int)CashTransactionTable.Controlflags.TransactionEntryComplete);
					var checkForNewDifferenceFlow = DataConversionUtility.GetBooleanFromBitFields(billTransaction.Cf, (int)CashTransactionTable.Controlflags.TransactionEntryComplete);
					isExist = originalTransaction.AccountRecordId == billTransaction.AccountRecordId;
					if (isExist)
					{
						isExist = originalTransaction.Amount == billTransaction.Amount;
					}
					if (isExist)
					{
						isExist = depositFlowBasedOnCashFlag
									  ? checkForOldDifferenceFlow == checkForNewDifferenceFlow
									  : checkForOldDifferenceFlow == !checkForNewDifferenceFlow;
					}
					// The first failing line rejects the whole set without checking the rest.
					if (!isExist)
					{
						return false;
					}
				}
			}
			return isExist;
		}
	}
}
