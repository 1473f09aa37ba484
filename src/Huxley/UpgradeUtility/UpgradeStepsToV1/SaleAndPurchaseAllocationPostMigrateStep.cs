/*
 * Turns allocation transactions already copied into CashTransaction into business events and order
 * links in the destination database. InitialiseStep binds all adapters and tasks to the
 * destination connection and collects the SetIds of lines with LineNumber 0 whose EntryWindow is
 * 30 to 33; its return value is the item count. ProcessStep then loads each set's rows and hands
 * them, with the shared adapters passed by ref, to the allocation task that matches the first
 * row's entry window. InitialiseStep has to run before ProcessStep: until then the id list is
 * empty and the adapters have no connection.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using VALNEVIK.Huxley.API.Upgrader;
	using Huxley.UpgradeUtility.DataSets;
	using Huxley.UpgradeUtility.DataSets.BusinessEventAutoInsertDataSetTableAdapters;
	using Huxley.UpgradeUtility.DataSets.BusinessEventLineAutoInsertDataSetTableAdapters;
	using Huxley.UpgradeUtility.DataSets.CashTransactionDataSetTableAdapters;
	using Huxley.UpgradeUtility.DataSets.PurchaseOrderAutoInsertDataSetTableAdapters;
	using Huxley.UpgradeUtility.DataSets.SaleOrderAutoInsertDataSetTableAdapters;
	using Huxley.UpgradeUtility.TransactionMigration;

	/// <summary>
	/// Extends UpgradeStep rather than MigrateStep, so it reads no legacy table and works only on
	/// rows already in the destination database.
	/// </summary>
	internal class SaleAndPurchaseAllocationPostMigrateStep : UpgradeStep
	{
		#region Fields
		private readonly SaleAllocationMigrationTask _saleAllocationMigrator;
		private readonly PurchaseAllocationMigrationTask _purchaseAllocationMigrator;
		private readonly CashReceiptAllocationMigrationTask _cashReceiptAllocMigrator;
		private readonly CashPaymentAllocationMigrationTask _cashPaymentAllocMigrator;
		private readonly CashTransactionTableAdapter _cashTransTableAdapter;

		/// <summary>
		/// The four adapters below are not readonly because they are passed by ref to the migration
		/// tasks.
		/// </summary>
		private BusinessEventTableAdapter _businessEventTableAdaptor;
		private BusinessEventLineTableAdapter _businessEventLineTableAdaptor;
		private PurchaseOrderTableAdapter _purchaseOrderTableAdaptor;
		private SaleOrderTableAdapter _saleOrderTableAdaptor;

		/// <summary>
		/// Empty until InitialiseStep, so ProcessStep run earlier loops over nothing.
		/// </summary>
		private IEnumerable<int> _setIds = Enumerable.Empty<int>();

		#endregion

		#region Constructors

		public SaleAndPurchaseAllocationPostMigrateStep(
			IRepositoryDetails repositoryDetails, int stepNumber)
			: base(repositoryDetails, stepNumber)
		{
			// Adapters are created here but get their connection only in InitialiseStep.
			EventDetails.StepDescription = "Processing Sale and Purchase Allocations";
			_businessEventTableAdaptor = new BusinessEventTableAdapter();
			_businessEventLineTableAdaptor = new BusinessEventLineTableAdapter();
			_cashTransTableAdapter = new CashTransactionTableAdapter();
			_purchaseOrderTableAdaptor = new PurchaseOrderTableAdapter();
			_saleOrderTableAdaptor = new SaleOrderTableAdapter();
			_saleAllocationMigrator = new SaleAllocationMigrationTask();
			_purchaseAllocationMigrator = new PurchaseAllocationMigrationTask();
			_cashReceiptAllocMigrator = new CashReceiptAllocationMigrationTask();
			_cashPaymentAllocMigrator = new CashPaymentAllocationMigrationTask();
		}

		#endregion

		#region Methods

		public override int InitialiseStep()
		{
			//set the data source string with the working database path
			_businessEventLineTableAdaptor.Connection = DestDbCeConnection;
			_businessEventTableAdaptor.Connection = DestDbCeConnection;
			_cashTransTableAdapter.Connection = DestDbCeConnection;
			_purchaseOrderTableAdaptor.Connection = DestDbCeConnection;
			_saleOrderTableAdaptor.Connection = DestDbCeConnection;

			_saleAllocationMigrator.InitialiseTask(DestDbCeConnection);
			_purchaseAllocationMigrator.InitialiseTask(DestDbCeConnection);
			_cashReceiptAllocMigrator.InitialiseTask(DestDbCeConnection);
			_cashPaymentAllocMigrator.InitialiseTask(DestDbCeConnection);

			const string queryString = "SELECT SetId from CashTransaction WHERE (LineNumber = 0) AND EntryWindow IN (30,31,32,33) ORDER BY SetId ASC";
			var data = GetData(DestDbCeConnection, queryString);
			// The query is deferred over the loaded rows, so Count and the later foreach each run
			// the projection again over the same rows.
			_setIds = data.Tables[0].Select().Select(transaction => (int)transaction["SetId"]);

			// Returns one count per header line found, ascending by SetId; this is the total that
			// ProcessStep advances toward.
			return _setIds.Count();
		}
		#endregion

		#region UpgradeStep Members
		protected override void ProcessStep()
		{
			EventDetails.CurrentStepItemNumber = 0;

			foreach (var setId in _setIds)
			{
				// SetId is an int from the initial query, formatted straight into the SQL text.
				var query = string.Format("SELECT * FROM CashTransaction WHERE SetId = {0}", setId);

				var cashTrans = new CashTransactionDataSet.CashTransactionDataTable();
				GetData(cashTrans, DestDbCeConnection, query);

				// Rows come in table order; only the first row's EntryWindow chooses the task.
				var rowsEnumerable = from CashTransactionDataSet.CashTransactionRow row in cashTrans.Rows select row;
				var firstLine = rowsEnumerable.FirstOrDefault();
				// An empty set migrates nothing, but it still counts as one processed item.
				if (firstLine != null)
				{
					// Sale and cash receipt allocations share the sale order adapter, and purchase
					// and cash payment allocations share the purchase order adapter. A window that
					// matches none of the four is skipped.
					var entryWindow = (PremierWindowOwner) firstLine.EntryWindow;
					//Sale Allocation
					if (PremierWindowOwner.SaleAllocation == entryWindow)
						_saleAllocationMigrator.MigrateEvent(
							rowsEnumerable,
							ref _businessEventTableAdaptor,
							ref _businessEventLineTableAdaptor,
							ref _saleOrderTableAdaptor);
					//Purchase Allocation
					if (PremierWindowOwner.PurchaseAllocation == entryWindow)
						_purchaseAllocationMigrator.MigrateEvent(
							rowsEnumerable,
							ref _businessEventTableAdaptor,
							ref _businessEventLineTableAdaptor,
							ref _purchaseOrderTableAdaptor);
					//Cash Receipts Allocation
					if (PremierWindowOwner.CashReceiptAllocation == entryWindow)
						_cashReceiptAllocMigrator.MigrateEvent(
							rowsEnumerable,
							ref _businessEventTableAdaptor,
							ref _businessEventLineTableAdaptor,
							ref _saleOrderTableAdaptor);
					//Cash Payment Allocation
					if (PremierWindowOwner.CashPaymentAllocation == entryWindow)
						_cashPaymentAllocMigrator.MigrateEvent(
							rowsEnumerable,
							ref _businessEventTableAdaptor,
							ref _businessEventLineTableAdaptor,
							ref _purchaseOrderTableAdaptor);
				}

				// Advanced once per set whether or not a task ran, so it ends equal to the count
				// from InitialiseStep.
				EventDetails.CurrentStepItemNumber++;
				UpgraderStatusChanged();
			}
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
			{
				// Disposes every adapter and task created in the constructor, once base disposal
				// is done.
				_businessEventTableAdaptor.Dispose();
				_businessEventLineTableAdaptor.Dispose();
				_cashTransTableAdapter.Dispose();
				_purchaseOrderTableAdaptor.Dispose();
				_saleOrderTableAdaptor.Dispose();
				_saleAllocationMigrator.Dispose();
				_purchaseAllocationMigrator.Dispose();
				_cashReceiptAllocMigrator.Dispose();
				_cashPaymentAllocMigrator.Dispose();
			}
		}
		#endregion
	}
}
