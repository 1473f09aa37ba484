/*
 * Base class for upgrade steps that copy one Premier table into the v1 database. InitialiseStep
 * counts the source records for progress reporting and makes sure the shared static connection
 * exists, and ProcessStep then hands off to the subclass's Migrate. Static fields hold one
 * connection, one alpha-file adapter and one cached alpha table for all steps. These are created
 * lazily on first use and released only by CleanUpStatic. GetArlAccount translates Premier account
 * ids when multi-currency is enabled.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using Huxley.Core.PrmReaderAPI;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.AlphaFileDataSetTableAdapters;


namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
	/// <summary>
	/// Contains functionality common to those steps which migrate files from Premier to v1
	/// </summary>

	internal abstract class MigrateStep : UpgradeStep
	{
		protected MigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, int stepNumber)
			: base(repositoryDetails, stepNumber)
		{
			PrmTableAccessor = tableAccessor;
			EventDetails.UpgradeStepType = StepType.Processing;
		}

		#region Public Members
		public override int InitialiseStep()
		{
			NumberRecords = PrmTableAccessor.GetRecordCount();
			EventDetails.TotalStepItems = NumberRecords;
			// The connection is static, so only the first step to initialise creates it, and later
			// steps reuse it until CleanUpStatic nulls it.
			if (_sqlConnection == null)
			{
				SetSqlConnection(DestDbCeConnection.ConnectionString);
			}

			return NumberRecords;
		}
		
		#endregion

		#region Protected and Private Members
		protected override void ProcessStep()
		{
			Migrate();
		}

		protected abstract void Migrate();

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing && PrmTableAccessor != null)
			{
				PrmTableAccessor.Dispose();
				// Nulling the accessor makes a second Dispose call skip it.
				PrmTableAccessor = null;
			}
		}

		/// <summary>
		/// The connection is used as given: this helper neither opens nor closes it, and only the
		/// command is disposed.
		/// </summary>
		protected object ExecuteScalar(SqlCeConnection connection, string query)
		{
			using (SqlCeCommand getNextCommand = new SqlCeCommand())
			{
				getNextCommand.CommandText = query;
				getNextCommand.Connection = connection;
				return getNextCommand.ExecuteScalar();
			}
		}

		protected void ExecuteNonQuery(SqlCeConnection connection, string query)
		{
			using (SqlCeCommand getNextCommand = new SqlCeCommand())
			{
				getNextCommand.CommandText = query;
				getNextCommand.Connection = connection;
				getNextCommand.ExecuteNonQuery();
			}
		}

		protected static int? GetArlAccount(int? prmAccountId)
		{
			// A null id passes through as null, and any value goes to the int overload.
			return prmAccountId != null ? GetArlAccount(prmAccountId.Value) : (int?)null;
		}

		protected static int GetArlAccount(int accountId)
		{
			// Without multi-currency, the id is returned unchanged.
			if (UpgradeVersionLegacyToV1Helper.IsMultiCurrencyEnabled)
			{
				PrmAccountInfo prmAccountInfo;
				// An id found in the currency exchange map is first replaced by that entry's
				// record id, and the trade checks below test the replaced id. For example, if 5
				// maps to record 9, 9 is a trade creditor account and the company default is 120,
				// the result is 120.
				if (UpgradeVersionLegacyToV1Helper.CurrencyExchangeAccountList.Count > 0 &&
					 UpgradeVersionLegacyToV1Helper.CurrencyExchangeAccountMap.TryGetValue(
						  accountId, out prmAccountInfo))
				{
					accountId = prmAccountInfo.RecordId;
				}

				int? tradeCreditorAccount;
				if (UpgradeVersionLegacyToV1Helper.TradeCreditorAccounts.Contains(accountId) &&
					 UpgradeVersionLegacyToV1Helper.CompanyDefaultAccountMap.TryGetValue(
						  PrmCompanyFile.Fields.TradeCreditorAccount, out tradeCreditorAccount))
				{
					// A default entry that holds null yields 0.
					return tradeCreditorAccount.GetValueOrDefault();
				}

				int? tradeDebtorAccount;
				if (UpgradeVersionLegacyToV1Helper.TradeDebtorAccounts.Contains(accountId) &&
					 UpgradeVersionLegacyToV1Helper.CompanyDefaultAccountMap.TryGetValue(
						  PrmCompanyFile.Fields.TradeDebtorAccount, out tradeDebtorAccount))
				{
					return tradeDebtorAccount.GetValueOrDefault();
				}
			}

			return accountId;
		}

		#endregion

		#region Properties

		protected PrmTableDataAccessor PrmTableAccessor
		{
			get;
			set;
		}

		public int NumberRecords { get; set; }

		protected const string REC_ID = "recordID";
		protected const int LAST_PREMIER_VERSION = 1204;
		protected const int LAST_PREMIER_MAJOR_VERSION = 12;
		protected const string REC_TYPE = "recordType";
		protected const string CHANGE_CTR = "changeCtr";

		/// <summary>
		/// The adapter takes whatever _sqlConnection holds when it is first created, so
		/// SetSqlConnection must run before the first access.
		/// </summary>
		protected static AlphaFileTableAdapter AlphaTableAdapter
		{
			get
			{
				return _alphaTableAdapter ?? (_alphaTableAdapter = new AlphaFileTableAdapter { Connection = _sqlConnection });
			}
		}

		protected static AlphaFileTableAdapter AlphaFileTblAdapter
		{
			get
			{
				return AlphaTableAdapter;
			}
		}

		public static AlphaFileDataSet.AlphaFileDataTable AlphaDataTable
		{
			get
			{
				// GetData runs once, and later reads return the cached table until CleanUpStatic
				// clears it.
				return _alphaTable ?? (_alphaTable = AlphaTableAdapter.GetData());
			}
		}

		public static void SetSqlConnection(string connection)
		{
			_sqlConnection = new SqlCeConnection(connection);
		}

		public static void CleanUpStatic()
		{
			if (_alphaTableAdapter != null)
			{
				_alphaTableAdapter.Dispose();
				_alphaTableAdapter = null;
			}
			if (_sqlConnection != null)
			{
				_sqlConnection.Dispose();
				_sqlConnection = null;
			}
			if (_alphaTable != null)
			{
				_alphaTable.Dispose();
				_alphaTable = null;
			}
		}

		private static AlphaFileDataSet.AlphaFileDataTable _alphaTable;

		private static AlphaFileTableAdapter _alphaTableAdapter;
		private static SqlCeConnection _sqlConnection;

		#endregion
	}
}
