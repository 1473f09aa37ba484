/*
 * Copies each memo record from the Premier table accessor into the v1 Memo table, then indexes
 * that table. Migrate is reached through the base class's ProcessStep. For each row it splits the
 * memo info on NUL characters, trims and truncates the pieces, and inserts one row with the
 * record's id, type and parent fields. It reports progress after every row. The adapter uses the
 * base step's destination connection and is disposed together with the step.
 */
using System;
using Huxley.Core.PrmReaderAPI;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.MemoDataSetTableAdapters;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
	internal class MemoTableMigrateStep : MigrateStep
	{
		readonly MemoTableAdapter _memoFileTableAdapter;

		/// <summary>
		/// The memo info field must split into exactly this many pieces; any other count stops the
		/// whole step with an exception.
		/// </summary>
		private const int NUM_MEMO_STRINGS = 17;
		private const string RECORD_TYPE = "recordType";
		private const string PARENT_PTR = "parentPtr";
		private const string PARENT_FILE = "parentFile";
		private const string MEMO_INFO = "memoInfo";

		public MemoTableMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, int stepNumber)
			: base(tableAccessor, repositoryDetails, stepNumber)
		{
			_memoFileTableAdapter = new MemoTableAdapter() { Connection = DestDbCeConnection };
			EventDetails.StepDescription = "Memo Table";
		}

		protected override void Migrate()
		{
			int count = 0;
			using (new AutoIdentityInsertEnabler(_memoFileTableAdapter.Adapter.TableMappings[0].DataSetTable, DestDbCeConnection))
			{
				foreach (PrmDataRow dataRow in PrmTableAccessor.DataRows)
				{
					var infoString = dataRow[MEMO_INFO + "[V]"].ToString().Split(new char[] { '\0' });
					if (infoString.Length != NUM_MEMO_STRINGS)
					{
						throw new HuxleyUpgraderException(ExceptionCodes.E_InvalidPremierDataFile, "Missing fields in MemoFile MemoInfo field");
					}
					string[] sanitizedString = new string[infoString.Length];
					for (int i = 0; i < NUM_MEMO_STRINGS; ++i)
					{
						sanitizedString[i] = string.Empty;
						// Trailing whitespace is removed first, so an all-space piece becomes
						// string.Empty, and a 300-character piece is cut to its first 255
						// characters.
						infoString[i] = infoString[i].TrimEnd();
						if (!string.IsNullOrEmpty(infoString[i]))
						{
							sanitizedString[i] = infoString[i].Length > 255 ? infoString[i].Substring(0, 255) : infoString[i];
						}
					}

					// do insert
					int recID = (int)dataRow[REC_ID];
					short recType = (short)dataRow[RECORD_TYPE];
					int nullParentPtr = (int)dataRow[PARENT_PTR];
					short nullParentFile = (short)dataRow[PARENT_FILE];
					// The first sixteen pieces are passed as the memo columns, after the id, type
					// and parent values.
					_memoFileTableAdapter.Insert(recID, recType, nullParentPtr, nullParentFile,
						sanitizedString[0], sanitizedString[1], sanitizedString[2], sanitizedString[3], sanitizedString[4], sanitizedString[5], sanitizedString[6],
						sanitizedString[7], sanitizedString[8], sanitizedString[9], sanitizedString[10], sanitizedString[11], sanitizedString[12], sanitizedString[13],
						sanitizedString[14], sanitizedString[15]);

					++count;
					EventDetails.CurrentStepItemNumber = count;
					UpgraderStatusChanged();
				}
			}

			// need to add indexes
			ExecuteNonQuery(_memoFileTableAdapter.Connection, "CREATE INDEX AlphaIndex1 ON Memo (ParentPtr)");
			// Both indexes are built after the identity-insert scope has closed and every row is
			// already in place.
			ExecuteNonQuery(_memoFileTableAdapter.Connection, "CREATE INDEX AlphaIndex2 ON Memo (ParentFile)");
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
			{
				// This runs after the base disposal has released the table accessor.
				_memoFileTableAdapter.Dispose();
			}
		}
	}
}
