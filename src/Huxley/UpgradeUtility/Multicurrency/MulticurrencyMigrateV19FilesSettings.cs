/*
 * Holds a fixed table that maps multicurrency migration feature names to on or off flags, and
 * derives the list of enabled names from it. The dictionary is built once, when the static class
 * is first used, and is exposed through a read-only interface. To change which features are
 * enabled, edit the literals in the table.
 */
using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.Huxley.UpgradeUtility.Multicurrency
{
	public static class MulticurrencyMigrateV19FilesSettings
	{
		/// <summary>
		/// Filters the table to the entries whose flag is true and returns their keys as a new list
		/// on each call, in the dictionary's enumeration order. With the current table this yields
		/// 14 names, such as PurchaseTax, SaleInvItem and AccountCreditCard. CurrencyCode is not
		/// among them.
		/// </summary>
		public static IList<string> GetEnabledFeatureNames()
		{
			return Settings.Where(pair => pair.Value).Select(pair => pair.Key).ToList();
		}

		/// <summary>
		/// Each key must be unique, because the collection initialiser calls Dictionary.Add. A
		/// repeated key would throw while the class initialises, and that failure would surface as
		/// a TypeInitializationException.
		/// </summary>
		public static IReadOnlyDictionary<string, bool> Settings { get; } = new Dictionary<string, bool>
			{
				//Settings
				{ "CurrencyCode", false },
				
				//Purchase
				{ "PurchaseBillMiscellaneous", false },
				{ "PurchaseBillProfessional", false },
				{ "PurchaseOrderMiscellaneous", false },
				{ "PurchaseOrderProfessional", false },
				{ "PurchaseQuoteMiscellaneous", false },
				{ "PurchaseQuoteProfessional", false },
				{ "PurchaseTax", true },
				{ "PurchaseTaxConsolidated", false },
				{ "PurchaseTaxThreshold", false },
				{ "PurchaseHistorical", false },
				
				//Sales
				{ "SaleInvItem", true },
				{ "SaleInvService", true },
				{ "SaleInvMiscellaneous", false },
				{ "SaleInvProfessional", false },
				{ "SaleInvTimeBilling", false },
				{ "SaleOrderItem", true },
				{ "SaleOrderService", true },
				{ "SaleOrderMiscellaneous", false },
				{ "SaleOrderProfessional", false },
				{ "SaleOrderTimeBilling", false },
				{ "SaleQuoteItem", true },
				{ "SaleQuoteService", true },
				{ "SaleQuoteMiscellaneous", false },
				{ "SaleQuoteProfessional", false },
				{ "SaleQuoteTimeBilling", false },
				{ "SaleTax", true },
				{ "SaleTaxConsolidated", false },
				{ "SaleTaxThreshold", false },
				{ "SaleHistorical", false },
				
				//Spend Money
				{ "SpendMoneyTax", true },
				{ "SpendMoneyTaxConsolidated", false },
				{ "SpendMoneyTaxThreshold", false },
				
				//Receive Money
				{ "ReceiveMoneyTax", true },
				{ "ReceiveMoneyTaxConsolidated", false },
				{ "ReceiveMoneyTaxThreshold", false },
				
				//Banking
				{ "GeneralJournal", true },
				{ "ReceivePayment", true },
				{ "SettleCredit", true },
				{ "CashOther", false },
				
				//Accounts
				{ "AccountReceivable", false },
				{ "AccountOtherCurrentAsset", false },
				{ "AccountFixedAsset", false },
				{ "AccountOtherAsset", false },
				{ "AccountCreditCard", true },
				{ "AccountPayable", false },
				{ "AccountOtherCurrentLiability", false },
				{ "AccountLongTermLiability", false },
				{ "AccountOtherLiability", false },
				{ "AccountEquity", false }
			};
	}
}
