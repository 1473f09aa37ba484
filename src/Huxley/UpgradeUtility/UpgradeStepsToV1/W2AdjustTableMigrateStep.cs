/*
 * Copies every prm W2 adjust row into the destination table and keeps each row's REC_ID as its
 * identity value. Identity insert is enabled once around the whole loop. Each row's 18 box
 * adjustment amounts, the w2f bits packed into an int, and the box 13 and box 14 codes converted
 * from bytes to strings are passed to a single adapter insert. Progress is reported after each
 * row, and the adapter shares DestDbCeConnection and is released in Dispose.
 */
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.W2AdjustDataSetTableAdapters;
using System.Collections;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
	internal class W2AdjustTableMigrateStep : MigrateStep
	{
		/// <summary>
		/// Created in the constructor on DestDbCeConnection and used for every insert in Migrate.
		/// </summary>
		private readonly W2AdjustTableAdapter _w2AdjustTableAdapter;

		/// <summary>
		/// Prm column names; the parenthesised and bracketed suffixes are part of each name and
		/// must match the reader's columns exactly.
		/// </summary>
		private const string CARD_PTR = "cardPtr";
		private const string THE_YEAR = "theYear";
		private const string W2_BOX_ADJUST_0 = "w2BoxAdjust(0)";
		private const string W2_BOX_ADJUST_1 = "w2BoxAdjust(1)";
		private const string W2_BOX_ADJUST_2 = "w2BoxAdjust(2)";
		private const string W2_BOX_ADJUST_3 = "w2BoxAdjust(3)";
		private const string W2_BOX_ADJUST_4 = "w2BoxAdjust(4)";
		private const string W2_BOX_ADJUST_5 = "w2BoxAdjust(5)";
		private const string W2_BOX_ADJUST_6 = "w2BoxAdjust(6)";
		private const string W2_BOX_ADJUST_7 = "w2BoxAdjust(7)";
		private const string W2_BOX_ADJUST_8 = "w2BoxAdjust(8)";
		private const string W2_BOX_ADJUST_9 = "w2BoxAdjust(9)";
		private const string W2_BOX_ADJUST_10 = "w2BoxAdjust(10)";
		private const string W2_BOX_ADJUST_11 = "w2BoxAdjust(11)";
		private const string W2_BOX_ADJUST_12 = "w2BoxAdjust(12)";
		private const string W2_BOX_ADJUST_13 = "w2BoxAdjust(13)";
		private const string W2_BOX_ADJUST_14 = "w2BoxAdjust(14)";
		private const string W2_BOX_ADJUST_15 = "w2BoxAdjust(15)";
		private const string W2_BOX_ADJUST_16 = "w2BoxAdjust(16)";
		private const string W2_BOX_ADJUST_17 = "w2BoxAdjust(17)";
		private const string W2_F = "w2f";
		/// <summary>
		/// Four box 13 code columns and three box 14 code columns, each read as a byte array.
		/// </summary>
		private const string BOX13_CODE_0_2 = "box13Code(0)[2]";
		private const string BOX13_CODE_1_2 = "box13Code(1)[2]";
		private const string BOX13_CODE_2_2 = "box13Code(2)[2]";
		private const string BOX13_CODE_3_2 = "box13Code(3)[2]";

		private const string BOX14_CODE_0_12 = "box14Code(0)[12]";
		private const string BOX14_CODE_1_12 = "box14Code(1)[12]";
		private const string BOX14_CODE_2_12 = "box14Code(2)[12]";

		private const string MISC_TEXT_INFO = "miscTextInfo";

		/// <summary>
		/// Initializes a new instance of the <see cref="W2AdjustTableMigrateStep"/> class.
		/// </summary>
		/// <param name="tableAccessor">The table accessor.</param>
		/// <param name="repositoryDetails">The repository details.</param>
		/// <param name="stepNumber">The step number.</param>
		public W2AdjustTableMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, int stepNumber) 
			: base(tableAccessor, repositoryDetails, stepNumber)
		{
			_w2AdjustTableAdapter = new W2AdjustTableAdapter { Connection = DestDbCeConnection };
			EventDetails.StepDescription = "W2 Adjust Table";
		}

		/// <summary>
		/// Perform migration of data from the logical view <see cref="MigrateStep.PrmTableAccessor"/> into the destination
		/// destination database described by <see cref="MigrateStep.EventDetails"/>.
		/// </summary>
		protected override void Migrate()
		{
			// Dataset table name from the adapter's first mapping, used as the identity-insert
			// target.
			string tableName = _w2AdjustTableAdapter.Adapter.TableMappings[0].DataSetTable;
			int itemNumber = 0;

			// The enabler covers the whole loop, so every insert keeps its prm recId; the using
			// block disposes it when the loop finishes or throws.
			using (new AutoIdentityInsertEnabler(tableName, DestDbCeConnection))
			{
				foreach (PrmDataRow dataRow in PrmTableAccessor.DataRows)
				{
                    int recId = (int)dataRow[REC_ID];
                    short recType = (short)dataRow[REC_TYPE];
                    // Only cardPtr and miscTextInfo are read as nullable; the other casts throw if
                    // the column holds null.
                    int? cardPtr = (int?)dataRow[CARD_PTR];
                    short theYear = (short)dataRow[THE_YEAR];
                    decimal w2BoxAdjust_0 = (decimal)dataRow[W2_BOX_ADJUST_0];
                    decimal w2BoxAdjust_1 = (decimal)dataRow[W2_BOX_ADJUST_1];
                    decimal w2BoxAdjust_2 = (decimal)dataRow[W2_BOX_ADJUST_2];
                    decimal w2BoxAdjust_3 = (decimal)dataRow[W2_BOX_ADJUST_3];
                    decimal w2BoxAdjust_4 = (decimal)dataRow[W2_BOX_ADJUST_4];
                    decimal w2BoxAdjust_5 = (decimal)dataRow[W2_BOX_ADJUST_5];
                    decimal w2BoxAdjust_6 = (decimal)dataRow[W2_BOX_ADJUST_6];
                    decimal w2BoxAdjust_7 = (decimal)dataRow[W2_BOX_ADJUST_7];
                    decimal w2BoxAdjust_8 = (decimal)dataRow[W2_BOX_ADJUST_8];
                    decimal w2BoxAdjust_9 = (decimal)dataRow[W2_BOX_ADJUST_9];
                    decimal w2BoxAdjust_10 = (decimal)dataRow[W2_BOX_ADJUST_10];
                    decimal w2BoxAdjusdt_11 = (decimal)dataRow[W2_BOX_ADJUST_11];
                    decimal w2BoxAdjust_12 = (decimal)dataRow[W2_BOX_ADJUST_12];
                    decimal w2BoxAdjust_13 = (decimal)dataRow[W2_BOX_ADJUST_13];
                    decimal w2BoxAdjust_14 = (decimal)dataRow[W2_BOX_ADJUST_14];
                    decimal w2BoxAdjust_15 = (decimal)dataRow[W2_BOX_ADJUST_15];
                    decimal w2BoxAdjust_16 = (decimal)dataRow[W2_BOX_ADJUST_16];
                    decimal w2BoxAdjust_17 = (decimal)dataRow[W2_BOX_ADJUST_17];
                    // The w2f BitArray is converted to an int through IntFromBitArray with
                    // arguments 0 and 32.
                    int w2f = PrmDataUtility.IntFromBitArray((BitArray)dataRow[W2_F], 0, 32);
                    string box13Code_0_2 = PrmDataUtility.ByteArrayToString((byte[])dataRow[BOX13_CODE_0_2]);
                    string box13Code_1_2 = PrmDataUtility.ByteArrayToString((byte[])dataRow[BOX13_CODE_1_2]);
                    string box13Code_2_2 = PrmDataUtility.ByteArrayToString((byte[])dataRow[BOX13_CODE_2_2]);
                    string box13Code_3_2 = PrmDataUtility.ByteArrayToString((byte[])dataRow[BOX13_CODE_3_2]);
                    string box14Code_0_12 = PrmDataUtility.ByteArrayToString((byte[])dataRow[BOX14_CODE_0_12]);
                    string box14Code_1_12 = PrmDataUtility.ByteArrayToString((byte[])dataRow[BOX14_CODE_1_12]);
                    string box14Code_2_12 = PrmDataUtility.ByteArrayToString((byte[])dataRow[BOX14_CODE_2_12]);
                    int? miscTextInfo = (int?)dataRow[MISC_TEXT_INFO];

                    // Arguments are positional; since the 18 decimals share one type, a misordered
                    // argument would be stored in the wrong box column without any error.
                    _w2AdjustTableAdapter.Insert(recId, recType, cardPtr, theYear, w2BoxAdjust_0,
                    w2BoxAdjust_1, w2BoxAdjust_2, w2BoxAdjust_3, w2BoxAdjust_4, w2BoxAdjust_5, w2BoxAdjust_6, w2BoxAdjust_7, w2BoxAdjust_8, w2BoxAdjust_9, w2BoxAdjust_10, w2BoxAdjusdt_11, w2BoxAdjust_12, w2BoxAdjust_13, w2BoxAdjust_14, w2BoxAdjust_15, w2BoxAdjust_16, w2BoxAdjust_17, w2f, box13Code_0_2, box13Code_1_2, box13Code_2_2, box13Code_3_2, box14Code_0_12, box14Code_1_12, box14Code_2_12, miscTextInfo);

				    // Counts every processed row, so CurrentStepItemNumber equals the number of
				    // rows inserted so far.
				    itemNumber++;
					EventDetails.CurrentStepItemNumber = itemNumber;
					UpgraderStatusChanged();
				}
			}
		}

		/// <summary>
		/// Dispose of any resources you may create in the Migrate step
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Base disposal runs first, then the adapter created in the constructor is released.
			base.Dispose(disposing);
			if (disposing)
			{
				_w2AdjustTableAdapter.Dispose();
			}
		}

	}
}
