/*
 * Rebuilds report batches and their lines from legacy records. Every type-48 record contributes a
 * fixed 598-byte batchInfo chunk, and the chunks are joined in row order into one buffer. That
 * buffer is then parsed as a packed run of batches: a 4-byte name ID resolved through the shared
 * alpha table, a 2-byte line count and 6 bytes per line. A ReportBatch row is inserted first so
 * that its identity can tag that batch's ReportBatchLine rows. Multi-byte values are read with the
 * lowest byte first.
 */
using System;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class OtherMiscTableMigrationStep : MigrateStep
    {
        private readonly DataSets.ReportBatchDataSetTableAdapters.ReportBatchTableAdapter _rptBatchTableAdapter;
        private readonly DataSets.ReportBatchLineDataSetTableAdapters.ReportBatchLineTableAdapter _rptBatchLineTableAdapter;
        /// <summary>
        /// MAX_COUNT is the number of bytes copied from each header record, and also the modulus
        /// used to detect when parsing moves into the next chunk.
        /// </summary>
        private const int MAX_COUNT = 598;

        public OtherMiscTableMigrationStep(PrmTableDataAccessor tableAccessor,
            IRepositoryDetails repositoryDetails,
            int stepNumber)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            _rptBatchTableAdapter = new DataSets.ReportBatchDataSetTableAdapters.ReportBatchTableAdapter { Connection = DestDbCeConnection };
            _rptBatchLineTableAdapter = new DataSets.ReportBatchLineDataSetTableAdapters.ReportBatchLineTableAdapter { Connection = DestDbCeConnection };
            EventDetails.StepDescription = "Other MISC Tables";
        }

        private int ConvertMacInt(byte[] data, int from)
        {
            return ConvertFromMac(data, from, 4);
        }

        private int ConvertMacShort(byte[] data, int from)
        {
            return ConvertFromMac(data, from, 2);
        }

        /// <summary>
        /// The byte at from is the least significant. Example: bytes 0x34, 0x12 read as a short
        /// give 0x1234 = 4660. A fourth byte of 0x80 or more makes a 4-byte result negative,
        /// because it is shifted into the sign bit.
        /// </summary>
        private int ConvertFromMac(byte[] data, int from, int numByte)
        {
            int result = 0;
            for (int targetIndex = 0; targetIndex < numByte; targetIndex++)
            {
                result = (result + (((int)data[from + targetIndex]) << (8 * targetIndex)));
            }
            return result;
        }

        protected override void Migrate()
        {
            var count = 0;
            // Mapping tables for ReportZones
            var reportZoneMap = new System.Collections.Generic.Dictionary<string, int>
            {
                {"205-001-004", 287},
                {"200-000-001", 280},
                {"200-001-003", 281},
                {"200-004-002", 282},
                {"182-001-004", 279},
                {"155-001-004", 278},
                {"154-001-004", 277},
                {"152-001-004", 276},
                {"105-003-003", 274},
                {"105-007-003", 275},
                {"067-003-003", 283},
                {"065-009-004", 273},
                {"064-005-004", 272},
                {"064-007-003", 271},
                {"056-001-004", 270},
                {"044-000-003", 284},
                {"044-005-004", 269},
                {"033-001-004", 268},
                {"032-001-004", 267},
                {"030-001-004", 266},
                {"029-001-004", 265},
                {"026-006-004", 264},
                {"026-008-003", 263},
                {"025-005-004", 262},
                {"025-007-003", 261},
                {"022-001-004", 260},
                {"021-001-004", 259},
                {"020-001-004", 258},
                {"019-000-003", 257},
                {"015-001-001", 256},
                {"015-002-002", 285},
                {"015-003-002", 286},
                {"006-001-001", 255},
                {"004-002-004", 250},
                {"004-000-001", 251},
                {"004-003-002", 252},
                {"004-004-002", 253},
                {"004-001-003", 254}
            };
            // Only records of this type feed the batch buffer; all other record types are skipped.
            const int Byte9BatchHeaderType = 48;
            var batchId = 0;
            var noOfBatches = 0;
            var batchName = string.Empty;
            var batchAcctId = 0;
            var batchZone = 0;
            var batchLine = 0;
            var batches = new byte[] { };
            var lengthBatches = 0;
            var numBatches598LengthArray = 0;
            var zoneValue = string.Empty;
            var zoneId = 0;

            foreach (var row in PrmTableAccessor.DataRows)
            {
                var recType = (short)row[REC_TYPE];
                switch (recType)
                {
                    case Byte9BatchHeaderType:
                        #region Batch Header

                        // The batch count comes from the first header record whose numBatches is
                        // nonzero; later records only add chunk bytes.
                        if (noOfBatches == 0)
                            noOfBatches = Convert.ToInt32(row["numBatches"]);
                        var byte9BatchInfo = (byte[])row["batchInfo[598]"];
                        // Each record's chunk is appended at the current end; Array.Copy throws if
                        // a batchInfo array is shorter than 598 bytes, and any extra bytes are not
                        // copied.
                        Array.Resize(ref batches, lengthBatches + MAX_COUNT);
                        Array.Copy(byte9BatchInfo, 0, batches, lengthBatches, MAX_COUNT);
                        lengthBatches = batches.Length;

                        break;

                        #endregion Batch Header
                }
            }

            // Batches are read back to back with no alignment, so one batch can span two chunks; a
            // read past the end of the buffer throws IndexOutOfRangeException.
            if (lengthBatches > 0 && noOfBatches > 0)
            {
                var tmpPos2 = 0;
                var tmpPos = 0;
                for (var i = 0; i < noOfBatches; i++)
                {
                    // tmpPos keeps the batch's starting offset for the progress check below.
                    tmpPos = tmpPos2;
                    #region Writing Batch

                    batchName = GetAlphaStringById(ConvertMacInt(batches, tmpPos2));
                    tmpPos2 += 4;
                    numBatches598LengthArray = ConvertMacShort(batches, tmpPos2);
                    tmpPos2 += 2;
                    _rptBatchTableAdapter.Insert(batchName);
                    // The identity of the batch just inserted is written on each of its lines.
                    batchId = MigrateStepHelpers.SelectIdentity(DestDbCeConnection);

                    #endregion Writing Batch

                    #region Writing BatchLine

                    if (numBatches598LengthArray > 0)
                    {
                        for (int noOfBatch = 0; noOfBatch < numBatches598LengthArray; noOfBatch++)
                        {
                            batchAcctId = ConvertMacShort(batches, tmpPos2);
                            tmpPos2 += 2;
                            batchZone = ConvertMacShort(batches, tmpPos2);
                            tmpPos2 += 2;
                            batchLine = ConvertMacShort(batches, tmpPos2);
                            tmpPos2 += 2;
                            var batchZoneValue = $"{batchAcctId.ToString().PadLeft(3, '0')}-{batchZone.ToString().PadLeft(3, '0')}-{batchLine.ToString().PadLeft(3, '0')}";

                            // A key found in reportZoneMap is replaced by its mapped number, so
                            // "004-002-004" becomes "250"; an unmapped key falls back to the
                            // account number alone, unpadded, for example "7".
                            zoneValue = reportZoneMap.TryGetValue(batchZoneValue, out zoneId) ? zoneId.ToString() : batchAcctId.ToString();

                            _rptBatchLineTableAdapter.Insert(batchId, zoneValue);
                        }
                        // Progress advances when the batch ends in a later 598-byte chunk than it
                        // started in. Example: a batch starting at offset 590 with two lines takes
                        // 6 + 2 × 6 = 18 bytes and ends at 608; 608 % 598 = 10 is less than 590,
                        // so the counter moves. Batches with no lines skip this check.
                        if ((tmpPos2 % MAX_COUNT) < (tmpPos % MAX_COUNT))
                        {
                            count++;
                            EventDetails.CurrentStepItemNumber = count;
                            UpgraderStatusChanged();
                        }
                    }

                    #endregion Writing BatchLine
                }
            }
        }

        /// <summary>
        /// Looks the ID up in the shared alpha table; an unknown ID yields an empty batch name.
        /// </summary>
        private string GetAlphaStringById(int alphaId)
        {
            var alphaTable = MigrateStep.AlphaDataTable;
            var result = alphaTable.FindByRecordID(alphaId);
            return result is null ? string.Empty : result.AlphaInfo01;
        }

        /// <summary>
        /// The base class is disposed first, then both adapters, only when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _rptBatchTableAdapter.Dispose();
                _rptBatchLineTableAdapter.Dispose();
            }
        }
    }
}
