// Stand-in for the legacy Premier file reader's registration decoder (a licence check). It
// decodes no registration: every registration is refused as not matching its serial number.
using VALNEVIK.Huxley.API;

namespace VALNEVIK.Huxley.MigrationTool.PrmReader
{
    public static class RegInfo
    {
        public static short GetProductCode(byte[] regInfo, string serialNumber)
        {
            throw new HuxleyUpgraderException(ExceptionCodes.RegInfoInvalidSN);
        }

        public static byte GetDataFileId(byte[] regInfo, string serialNumber)
        {
            throw new HuxleyUpgraderException(ExceptionCodes.RegInfoInvalidSN);
        }
    }
}
