/*
 * Four deposit states valued 0 to 3; Normal is the enum default.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    public enum DepositStatus
    {
        Normal, //stStandard
        Checked, //stChecked
        EventDeposited, //stDeposit
        Processed//stBankDepost
    }
}
