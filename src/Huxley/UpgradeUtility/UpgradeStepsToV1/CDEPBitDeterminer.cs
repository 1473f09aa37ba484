/*
 * Reads one flag bit from the legacy misc record of the super file and caches it, so later reads
 * of IsCDEPMissing do not reopen the file. The answer is bit 8 of the CoPref5 bit array in the
 * first misc row. It is false when that row's record type is not 2.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    using System.Collections;
    using System.Linq;
    using VALNEVIK.Huxley.MigrationTool.PrmReader;

    public class CDEPBitDeterminer
    {
        private const string RecType = "recordType";
        private const string MiscRecFieldCoPref5 = "CoPref5";
        private const short MiscTypeRec = 2;
        private const int IsCDEPMissingBitOffset = 8;
        private readonly ISuperFile _superFile;
        /// <summary>
        /// Null until the property is first read; after that it holds the cached answer.
        /// </summary>
        private bool? _isCDEPMissing;

        public CDEPBitDeterminer(ISuperFile superFile)
        {
            this._superFile = superFile;
        }

        public bool IsCDEPMissing
        {
            get
            {
                if (_isCDEPMissing == null)
                {
                    bool result = false;

                    using (var accessor = new PrmTableDataAccessor(eFileID.V8_Misc, _superFile))
                    {
                        var record = accessor.DataRows.First();

                        if ((short)record[RecType] == MiscTypeRec)
                        {
                            result = ((BitArray)record[MiscRecFieldCoPref5])[IsCDEPMissingBitOffset];
                        }
                    }

                    _isCDEPMissing = result;
                }
                return _isCDEPMissing.Value;
            }
        }
    }
}
