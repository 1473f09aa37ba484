/*
 * Names the offsets of individual card flags as integer constants, from 0 up to 25, so that
 * migration code can refer to each flag by name rather than by a bare position.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    class CardFlagsOffset
    {
        public const int Individual = 0;//0
        public const int IsHourly = 1;
        public const int UseTbHours = 2;
        public const int IsEcMember = 3;
        public const int IsWk1Basis = 4;
        public const int IsDirector = 5;
        public const int IsNicHol = 6;
        public const int UseCardTc = 7;
        public const int IsMale = 8;
        public const int IsFemale = 9;
        public const int IsPerBasis = 10;//10
        public const int SendOnlinePayment = 11;
        public const int PayElectronically = 12; 
        public const int TradeDispute = 13;
        public const int AltAssessment = 14;
        public const int Appp = 15;
        public const int AccountType = 16;
        public const int Account2Type = 17;
        public const int Account3Type = 18;
        public const int BankPaymentMethod = 19;
        /// <summary>
        /// No constant exists for offset 20; the numbering jumps from 19 to 21.
        /// </summary>
        public const int AddTimeSheetToPay = 21;
        public const int CustOnHold = 22;
        public const int SwipeCCard = 23;
        public const int OnTaxablePayments = 24;
        public const int Unused = 25;


    }
}
