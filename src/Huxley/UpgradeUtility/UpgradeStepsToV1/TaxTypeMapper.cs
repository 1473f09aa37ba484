using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>Maps the legacy tax behaviour and calculation  methods to the new tax behaviour and calculation types in Version 1. 
    /// All fields are static.</summary>
    /// <remarks>The string values are maintained as string values instead of constants as the Tax Calculator DLL is no longer used and any requirement
    /// to change the values is less likely now; refactor when using for any other purpose in the system</remarks>
    public class TaxTypeMapper
    {
        /// <summary>
        /// Mapper that gets the mapped PayIn Tax Behaviour (Collected Type)
        /// </summary>
        private static readonly Dictionary<TaxCodeType, TransactionType> CollectedBehaviourMapper =
            new Dictionary<TaxCodeType, TransactionType>
            {
                {TaxCodeType.Legacy, TransactionType.OutputTax},
                {TaxCodeType.GSTcRConceded, TransactionType.OutputTax},
                {TaxCodeType.Inclusive, TransactionType.OutputTax},
                {TaxCodeType.GSTNoClaim, TransactionType.InputTax},
                {TaxCodeType.EzyGST_C_InputClaimRestricted, TransactionType.InputTax},
                {TaxCodeType.EzyGST_C_NoInputClaim, TransactionType.NoGST},
                {TaxCodeType.Input, TransactionType.InputTax},
                {TaxCodeType.EzyGSTcRNoClaim, TransactionType.NoGST},
                {TaxCodeType.Undefined, TransactionType.OutputTax},
                {TaxCodeType.NewGSTcRConceded, TransactionType.OutputTax},
                {TaxCodeType.NewGSTInputClaim, TransactionType.OutputTax}
            };

        /// <summary>
        /// Mapper that gets the mapped PayOut Tax Behaviour (Payed Type)
        /// </summary>
        private static readonly Dictionary<TaxCodeType, TransactionType> PayedBehaviourMapper =
            new Dictionary<TaxCodeType, TransactionType>
            {
                {TaxCodeType.Legacy, TransactionType.OutputTax},
                {TaxCodeType.GSTcRConceded, TransactionType.ReverseCharge},
                {TaxCodeType.Input, TransactionType.PurchaseTax},
                {TaxCodeType.GSTNoClaim, TransactionType.InputTax},
                {TaxCodeType.Inclusive, TransactionType.PurchaseTax},
                {TaxCodeType.EzyGST_C_InputClaimRestricted, TransactionType.OutputTax},
                {TaxCodeType.EzyGST_C_NoInputClaim, TransactionType.NoGST},
                {TaxCodeType.EzyGSTcRNoClaim, TransactionType.NoGST},
                {TaxCodeType.Undefined, TransactionType.OutputTax},
                {TaxCodeType.NewGSTcRConceded, TransactionType.OutputTax},
                {TaxCodeType.NewGSTInputClaim, TransactionType.OutputTax}
            };

        /// <summary>
        /// Mapper that gets the mapped Calculator Algorithm
        /// </summary>
        private static readonly Dictionary<TaxCodeType, string> CalculationMethodMapper =
            new Dictionary<TaxCodeType, string>
            {
                {TaxCodeType.EzyGST_C_InputClaimRestricted, "ProportionalThreshold"},
                {TaxCodeType.GSTcRConceded, "PostEventProportional"},
                {TaxCodeType.Inclusive, "BasicProportional"},
                {TaxCodeType.Input, "BasicProportional"},
                {TaxCodeType.EzyGSTcRNoClaim, "BasicProportional"},
                {TaxCodeType.EzyGST_C_NoInputClaim, "BasicProportional"},
                {TaxCodeType.GSTNoClaim, "BasicProportional"}
            };

        /// <summary>
        /// Mapper that gets the mapped Rounding Method
        /// </summary>
        private static readonly Dictionary<TaxCodeType, string> RoundingMethodMapper =
            new Dictionary<TaxCodeType, string>
            {
                {TaxCodeType.EzyGST_C_NoInputClaim, "Truncate"},
                {TaxCodeType.EzyGSTcRNoClaim, "RoundDownNearestDollar"},
                {TaxCodeType.GSTNoClaim, "RoundMoney"},
                {TaxCodeType.GSTcRConceded, "RoundMoney"},
                {TaxCodeType.Inclusive, "RoundMoney"},
                {TaxCodeType.EzyGST_C_InputClaimRestricted, "RoundMoney"},
                {TaxCodeType.Input, "RoundMoney"},
                {TaxCodeType.Legacy, "None"}
            };

        /// <summary>
        /// Verifies if the mapper contains a key.
        ///  </summary>
        /// <param name="taxCodeType">V1 TaxCodeType mapped to the legacy Tax calculation</param>
        /// <param name="taxMapperType">Specifies the mapper to search in (collected, payed, calculation, rounding). Refer to the Regions.Tax.Mapper for V1 names</param>
        /// <returns>True or False</returns>
        public static bool IsTaxMapperKeyExist(TaxCodeType taxCodeType, TaxMapperType taxMapperType)
        {
            switch (taxMapperType)
            {
                case TaxMapperType.CollectedMapper:
                    return CollectedBehaviourMapper.ContainsKey(taxCodeType);
                case TaxMapperType.PayedMapper:
                    return PayedBehaviourMapper.ContainsKey(taxCodeType);
                case TaxMapperType.CalculationMapper:
                    return CalculationMethodMapper.ContainsKey(taxCodeType);
                case TaxMapperType.RoundingMapper:
                    return RoundingMethodMapper.ContainsKey(taxCodeType);
                // An unknown mapper type returns false rather than throwing.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Gets the PayIn Tax Transaction type from the V1 mapper (Collected Mapper)
        /// </summary>
        /// <param name="taxCodeType">V1 TaxCodeType mapped to the legacy Tax calculation</param>
        /// <returns>TransactionType</returns>
        public static TransactionType GetCollectedTaxCodeTransactionType(TaxCodeType taxCodeType)
        {
            // Throws KeyNotFoundException if the type is not in the map. Every TaxCodeType listed
            // here has an entry.
            return CollectedBehaviourMapper[taxCodeType];
        }

        /// <summary>
        /// Gets the PayOut Tax Transaction type from the V1 mapper. (Payed Mapper)
        /// </summary>
        /// <param name="taxCodeType">V1 TaxCodeType mapped to the legacy Tax calculation</param>
        /// <returns>TransactionType</returns>
        public static TransactionType GetPayedTaxCodeTransactionType(TaxCodeType taxCodeType)
        {
            return PayedBehaviourMapper[taxCodeType];
        }

        /// <summary>
        /// Gets the Tax Code Calculation method (Algorithm)
        /// </summary>
        /// <param name="taxCodeType">V1 TaxCodeType mapped to the legacy Tax calculation</param>
        /// <returns>Calculator Algorithm</returns>
        public static string GetTaxCalculationMethod(TaxCodeType taxCodeType)
        {
            // The calculation map has no entry for Legacy, Undefined, NewGSTcRConceded or
            // NewGSTInputClaim. Check with IsTaxMapperKeyExist before calling.
            return CalculationMethodMapper[taxCodeType];
        }

        /// <summary>
        /// Gets the Taxcode Rounding Method
        /// </summary>
        /// <param name="taxCodeType">V1 TaxCodeType mapped to the legacy Tax calculation</param>
        /// <returns>RoundingMethod</returns>
        public static string GetRoundingMethod(TaxCodeType taxCodeType)
        {
            // The rounding map has no entry for Undefined, NewGSTcRConceded or NewGSTInputClaim.
            // Legacy maps to "None", which is a stored value, not a missing one.
            return RoundingMethodMapper[taxCodeType];
        }
    }
}
