/*
 * Abstract base for one upgrade step run against a SQL Server Compact repository file. A caller
 * runs InitStep, which opens the lazily created destination connection when OpenSqlConnection is
 * set and returns InitialiseStep's result. It then runs Process, which runs ProcessStep and then
 * closes and disposes that connection. Subclasses report progress through UpgraderStatusChanged,
 * which throttles events when there are many items. They read data through GetData, the cached
 * currency-tag table and GetForeignCurrencyTag, and use CanMigrateFxTransaction to check a
 * settings map keyed by transaction kind.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CurrencyTagDataSetTableAdapters;
using AR.Common.Database;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1;

namespace VALNEVIK.Huxley.UpgradeUtility
{
	internal abstract class UpgradeStep : IDisposable
	{
		public delegate void StatusHandler(UpgraderEventDetails eventDetails);

		private SqlCeConnection _destDbConnection;
		/// <summary>
		/// Counts calls skipped since the last raised event, shared by both throttling tiers.
		/// </summary>
		private int _slowDownValue;
		/// <summary>
		/// Loaded on first access to CurrencyTagDataTable and kept until Dispose.
		/// </summary>
		private CurrencyTagDataSet.CurrencyTagDataTable _currencyTagDataTable;

		public event StatusHandler OnStatusUpdateEvent;

		public UpgraderEventDetails EventDetails { get; private set; }
		public IRepositoryDetails DestRepositoryDetails { get; private set; }

		protected UpgradeStep(IRepositoryDetails repositoryDetails, int stepNumber)
		{
			DestRepositoryDetails = repositoryDetails;

			EventDetails = new UpgraderEventDetails
			{
				CurrentStepNumber = stepNumber,
				IsNewStep = false
			};

			// Derived constructors run after this one, so they can clear the flag; then no
			// connection is created, opened or closed.
			OpenSqlConnection = true;
		}

		protected void UpgraderStatusChanged()
		{
			// Slow down the update
			if (EventDetails.TotalStepItems > 100 && EventDetails.TotalStepItems < 1000)
			{
				if (_slowDownValue != 10)
				{
					_slowDownValue++;
					return;
				}
				_slowDownValue = 0;
			}
			// Above 1000 items only every 201st call raises; at exactly 100, exactly 1000, or 100
			// or fewer items, every call raises.
			if (EventDetails.TotalStepItems > 1000)
			{
				if (_slowDownValue != 200)
				{
					_slowDownValue++;
					return;
				}
				_slowDownValue = 0;
			}

			if (OnStatusUpdateEvent != null)
			{
				OnStatusUpdateEvent(EventDetails);
			}
		}

		protected bool OpenSqlConnection { get; set; }

		public int InitStep()
		{
			// The getter creates the connection on demand; opening is skipped if it is already
			// open.
			if (OpenSqlConnection && DestDbCeConnection.State != ConnectionState.Open)
			{
				DestDbCeConnection.Open();
			}
			return InitialiseStep();
		}

		public abstract int InitialiseStep();

		protected abstract void ProcessStep();

		public void CloseDestDbCeConnection()
		{
			// Nulling the field means the next DestDbCeConnection access builds a new, unopened
			// connection.
			if (OpenSqlConnection && _destDbConnection != null)
			{
				if (_destDbConnection.State == ConnectionState.Open)
				{
					_destDbConnection.Close();
				}
				_destDbConnection.Dispose();
				_destDbConnection = null;
			}
		}

		public void Process()
		{
			ProcessStep();
			// Connection cleanup runs after ProcessStep, so data work belongs in ProcessStep or
			// earlier.
			if (OpenSqlConnection && _destDbConnection != null)
			{
				if (_destDbConnection.State == ConnectionState.Open)
				{
					_destDbConnection.Close();
				}
				_destDbConnection.Dispose();
				_destDbConnection = null;
			}
		}

		/// <summary>
		/// Operations on Huxley repository (e.g. reading or updating) should use this connection.
		/// To acquire/open this connection, initialise the step first. 
		/// To close this connection, call Process().
		/// </summary>
		protected SqlCeConnection DestDbCeConnection
		{
			get 
			{
				if ((_destDbConnection == null) && OpenSqlConnection)
				{
					// The repository file is Location joined with Name plus the ".myox" extension.
					string repositoryFileName = System.IO.Path.Combine(DestRepositoryDetails.Location, DestRepositoryDetails.Name + ".myox");
					_destDbConnection = new SqlCeConnection(SqlCeFileWrapper.GetConnectionString(repositoryFileName));
				}
				return _destDbConnection;
			}
		}

		protected DataSet GetData(SqlCeConnection connection, string query)
		{
			var dataSet = new DataSet();

			using (var da = new SqlCeDataAdapter())
			{
				using (var cmd = new SqlCeCommand())
				{
					cmd.CommandText = query;
					cmd.Connection = connection;
					da.SelectCommand = cmd;
					// DataAdapter.Fill opens a closed connection itself and closes it again
					// afterwards.
					da.Fill(dataSet);
				}
			}
			return dataSet;
		}

		/// <summary>
		/// Fills the caller's table instead of a new DataSet, adding rows to any already present.
		/// </summary>
		protected void GetData(DataTable ds, SqlCeConnection connection, string query)
		{
			using (var da = new SqlCeDataAdapter())
			{
				using (var cmd = new SqlCeCommand())
				{
					da.SelectCommand = cmd;
					da.SelectCommand.CommandText = query;
					da.SelectCommand.Connection = connection;
					da.Fill(ds);
				}
			}
		}

		protected CurrencyTagDataSet.CurrencyTagDataTable CurrencyTagDataTable
		{
			get
			{
				if (_currencyTagDataTable == null)
				{
					// Read once through the step's connection, so later database changes made
					// during the step are not reflected.
					using (var currencyTagTable = new CurrencyTagTableAdapter {Connection = DestDbCeConnection})
					{
						_currencyTagDataTable = currencyTagTable.GetData();
					}
				}

				return _currencyTagDataTable;
			}
		}

		/// <summary>
		/// Returns null for a missing id, for an id with no matching row, and for a tag in the
		/// local currency; only foreign-currency rows come back.
		/// </summary>
		protected CurrencyTagDataSet.CurrencyTagRow GetForeignCurrencyTag(int? tagId)
		{
			if (!tagId.HasValue)
			{
				return null;
			}

			var currencyTag = CurrencyTagDataTable.FindByRecordID(tagId.Value);

			if (currencyTag != null && UpgradeVersionLegacyToV1Helper.LocalCurrencyId == currencyTag.CurrencyRecordId)
			{
				// Local currency, no need to convert
				return null;
			}

			return currencyTag;
		}

		/// <summary>
		/// A foreign-currency sale or purchase migrates when its kind (window, status and layout,
		/// as MulticurrencyCheck counts them) is enabled in MulticurrencyMigrateV19FilesSettings;
		/// a kind the settings do not list is migrated.
		/// </summary>
		protected static bool CanMigrateFxTransaction(short sourceWindow, short status, short invType)
		{
			string kind;
			// Windows 8 and 9 map straight to historical kinds; window 27 is a purchase and any
			// other window is a sale.
			if (sourceWindow == 8 || sourceWindow == 9)
			{
				kind = sourceWindow == 8 ? "SaleHistorical" : "PurchaseHistorical";
			}
			else
			{
				var isPurchase = sourceWindow == 27;
				var document = status == 0 ? "Quote" : status == 1 || status == 5 ? "Order" : isPurchase ? "Bill" : "Inv";
				var layouts = new[] { "Service", "Item", "Professional", "TimeBilling", "Miscellaneous" };
				// Example: window 27, status 2, invType 1 gives "PurchaseBillItem"; window 10,
				// status 0, invType 7 gives "SaleQuote", since an out-of-range layout adds no
				// suffix.
				kind = (isPurchase ? "Purchase" : "Sale") + document + (invType >= 0 && invType < layouts.Length ? layouts[invType] : string.Empty);
			}

			bool enabled;
			// A kind absent from the settings returns true; a listed kind returns its configured
			// flag.
			return !Multicurrency.MulticurrencyMigrateV19FilesSettings.Settings.TryGetValue(kind, out enabled) || enabled;
		}

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!disposing)
			{
				return;
			}

			// Nulling each field after disposal makes repeated Dispose calls do nothing.
			if (_currencyTagDataTable != null)
			{
				_currencyTagDataTable.Dispose();
				_currencyTagDataTable = null;
			}

			if (_destDbConnection != null)
			{
				_destDbConnection.Dispose();
				_destDbConnection = null;
			}
		}
	}
}
