/*
 * Builds the per-invoice tax working state used while migrating transactions. TempTaxInfos is a
 * keyed table of tax code entries with their totals and use counts, and TempCTaxInfos holds
 * owner-to-element links for consolidated codes. InitializeInvoiceTaxInfo resets shared state,
 * seeds both tables from stored tax rows, registers the header and line codes, folds
 * inclusive-minus-net differences into consolidated totals and then splits the amounts. Adding or
 * releasing a code cascades to its elements through the link table. AUSplitInvoiceTaxCodeAmounts
 * and InitializeFreightTaxInfo fill TransactionsFreightTax and TransactionsTaxAmt with per-code
 * tax arrays.
 */
#pragma warning disable 1591

namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
	using System;
	using System.Collections.Generic;
	using System.Data.SqlServerCe;
	using System.Linq;

	using VALNEVIK.Huxley.UpgradeUtility.DataSets;
	using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1;
	using VALNEVIK.Huxley.Utilities;
	using VALNEVIK.Huxley.Utilities.General;

	public partial class TaxTransactionMigrationTask : IMigrationTask, IDisposable
	{
		/// <summary>
		/// Rebuilds TransactionsFreightTax from stored freight tax rows, with one array per
		/// distinct TaxCodeRecordId. The dictionary and both flags are cleared before the empty
		/// check, so a sale without freight tax leaves nothing from the previous invoice.
		/// </summary>
		public void InitializeFreightTaxInfo(Int32 saleAndPurchaseId)
		{
			this.IsDepositTransaction = false;
			this.IsCashDisburstmentTransaction = false;

			this.TransactionsFreightTax.Clear();

			var rows = GetFreightLineTaxInformation(saleAndPurchaseId);

			if (!rows.Any())
			{
				return;
			}

			foreach (var taxId in rows.Select(x => x.TaxCodeRecordId).Distinct())
			{
				var taxArray = NewTaxArray();

				foreach (var row in rows.Where(x => x.TaxCodeRecordId == taxId))
				{
					// TaxType is used directly as the array index, so it has to fit the array
					// NewTaxArray returns. A later row with the same code and type overwrites the
					// earlier amount.
					taxArray[row.TaxType] = row.Amount;
				}

				TransactionsFreightTax.Add(taxId, taxArray);
			}
		}

		protected IEnumerable<FreightLineTaxInformationDataSet.FreightLineTaxInformationRow> GetFreightLineTaxInformation(Int32 saleAndPurchaseId)
		{
		    // The id is an Int32 formatted into the SQL text. Ordering by TaxType makes each
		    // code's rows arrive in slot order.
		    string strQry = string.Format(
		        "SELECT * FROM FreightLineTaxInformation WHERE SalesAndPurchaseRecordId = {0} ORDER BY TaxType",
		        saleAndPurchaseId);
		    using (var table = new FreightLineTaxInformationDataSet.FreightLineTaxInformationDataTable())
		    {
		        HuxleySQLAccess.GetData2(table, _sqlConnection, strQry);

		        return table.Rows.Cast<FreightLineTaxInformationDataSet.FreightLineTaxInformationRow>();
		    }
		}

	    /// <summary>
	    /// A null invoice returns before any state is reset. MakeTempTaxInfoHandle clears and
	    /// reseeds both temp tables, so it must run before the codes are registered. Registration
	    /// passes (code, 0), which only adds a code with use count 1 or raises an existing count;
	    /// it never releases a code.
	    /// </summary>
	    public void InitializeInvoiceTaxInfo(
			SaleAndPurchaseDataSet.SaleAndPurchaseRow saleAndPurchase,
			IEnumerable<SalesAndPurchasesLineDataSet.SaleAndPurchaseLineRow> invLineRows,
			IEnumerable<TaxInformationDataSet.TaxInformationRow> taxInformationRows)
		{
			if (saleAndPurchase == null)
			{
				return;
			}

			// The allocation remainders, transaction dictionaries and flags are reset so that no
			// values carry over from the previous invoice.
			_taxLeftToAllocate = 0.0M;
			_taxRateLeftToAllocate = 0.0M;
			TransactionsFreightTax.Clear();
			TransactionsTaxAmt.Clear();
			TaxCodeTaxTransactionMap.Clear();
			IsDepositTransaction = false;
			IsCashDisburstmentTransaction = false;

			MakeTempTaxInfoHandle(taxInformationRows);

			// A null code becomes 0, which the 0 < taxCode test skips.
			int taxCode = saleAndPurchase.IsTaxCodeRecordIdNull() ? 0 : saleAndPurchase.TaxCodeRecordId;

			if (0 < taxCode)
			{
				UpdateTaxCodesInTempHandle(taxCode, 0);
			}

			foreach (SalesAndPurchasesLineDataSet.SaleAndPurchaseLineRow invLineRow in invLineRows)
			{
				taxCode = invLineRow.IsTaxCodeRecordIdNull() ? 0 : invLineRow.TaxCodeRecordId;

				if (0 < taxCode)
				{
					UpdateTaxCodesInTempHandle(taxCode, 0);
				}
			}

			RecalcInvoiceConsolidatedTaxTotals(saleAndPurchase, invLineRows);

			SplitInvoiceTaxAmounts(saleAndPurchase, invLineRows, TaxInfoHasBeenEdited());
		}

		protected Boolean TaxInfoHasBeenEdited()
		{
			bool isModded = false;

			// IsChanged comes from bit 0 of the stored Tif field. Entries added later by
			// AddTaxCodeToTaxInfo leave it false.
			if (this.TempTaxInfos.Any(taxInfo => taxInfo.Value.IsChanged))
			{
				isModded = true;
			}

			return isModded;
		}

		/// <summary>
		/// Recomputes TaxTotal for type 0 entries, the ones expanded into element links. Each is
		/// zeroed, then the header's freight difference and every line's inclusive-minus-net
		/// difference are added to the entry for that code. Example: a line with net 100.00 and
		/// inclusive 110.00 on code 5 adds 10.00, so with SubTotal 100.00 the entry ends at
		/// TaxTotal 10.00 and InclusiveTotal 110.00. Entries of other types keep their seeded
		/// totals.
		/// </summary>
		protected void RecalcInvoiceConsolidatedTaxTotals(
			SaleAndPurchaseDataSet.SaleAndPurchaseRow saleAndPurchase,
			IEnumerable<SalesAndPurchasesLineDataSet.SaleAndPurchaseLineRow> invLineRows)
		{

			if (saleAndPurchase == null)
			{
				return;
			}

			if (!invLineRows.Any())
			{
				return;
			}

			int max = TempTaxInfos.Count;

			for (int index = 0; index < max; index++)
			{
				var tip = TempTaxInfos[index];
				if (tip.TempTaxType == 0)
				{
					tip.TaxTotal = 0.0M;
					this.TempTaxInfos[index] = tip;
				}
			}

			int taxCode = saleAndPurchase.IsTaxCodeRecordIdNull() ? 0 : saleAndPurchase.TaxCodeRecordId;
			decimal incExDifference = saleAndPurchase.TotalInclusiveFreight - saleAndPurchase.TotalFreight;

			if ((0 < taxCode) && (incExDifference != 0.0M))
			{
				var rowIndex = this.FindTaxCodeIndex(taxCode);
				// Only type 0 entries accumulate, matching the zeroing above. A code missing from
				// the table adds nothing.
				if (rowIndex >= 0 && this.TempTaxInfos[rowIndex].TempTaxType == 0)
				{
					var tempTaxInfo = this.TempTaxInfos[rowIndex];

					tempTaxInfo.TaxTotal = FixNum(2, tempTaxInfo.TaxTotal + incExDifference);
					// SubTotal is left unchanged, so InclusiveTotal is rebuilt from the stored
					// subtotal plus the new tax.
					tempTaxInfo.InclusiveTotal = FixNum(2, tempTaxInfo.TaxTotal + tempTaxInfo.SubTotal);
					this.TempTaxInfos[rowIndex] = tempTaxInfo;
				}
			}

			foreach (SalesAndPurchasesLineDataSet.SaleAndPurchaseLineRow invLineRow in invLineRows)
			{
				taxCode = invLineRow.IsTaxCodeRecordIdNull() ? 0 : invLineRow.TaxCodeRecordId;
				// When _isMulticurrency is set, both sides of the difference use the
				// foreign-currency amounts.
				decimal amount = this._isMulticurrency ? invLineRow.TotalAmountForeign : invLineRow.TotalAmount;
				incExDifference = (this._isMulticurrency ? invLineRow.InclusiveAmountForeign : invLineRow.InclusiveAmount) - amount;

				if ((0 < taxCode) && (0.0M != incExDifference))
				{
					var rowIndex = FindTaxCodeIndex(taxCode);
					if (rowIndex >= 0 && this.TempTaxInfos[rowIndex].TempTaxType == 0)
					{
						var tempTaxInfo = TempTaxInfos[rowIndex];
						tempTaxInfo.TaxTotal = FixNum(2, tempTaxInfo.TaxTotal + incExDifference);
						tempTaxInfo.InclusiveTotal = FixNum(2, tempTaxInfo.TaxTotal + tempTaxInfo.SubTotal);
						TempTaxInfos[rowIndex] = tempTaxInfo;
					}
				}
			}
		}

		/// <summary>
		/// Moves one reference from oldCode to newCode. newCode is either added with use count 1
		/// (expanding its elements if it is consolidated) or has its count raised, and then oldCode
		/// is released. Equal codes, or a newCode of zero or less, do nothing. If newCode is not in
		/// the tax code table, the method returns without touching oldCode.
		/// </summary>
		protected void UpdateTaxCodesInTempHandle(int newCode, int oldCode)
		{
			if (oldCode == newCode)
			{
				return;
			}

			if (0 >= newCode)
			{
				return;
			}

			if (FindTaxCodeIndex(newCode) < 0)
			{
				if (!AddTaxCodeToTaxInfo(newCode))
				{
					return;
				}
			}
			else
			{
				IncrementIsUsed(newCode);
			}

			if (0 >= oldCode)
			{
				return;
			}

			if (FindTaxCodeIndex(oldCode) >= 0)
			{
				RemoveTaxCodeFromTaxInfo(oldCode);
			}
		}

		/// <summary>
		/// Releases one reference to a code. An entry with IsUsed of 1 or less is removed;
		/// otherwise IsUsed drops by one. Elements owned by the code are then released too, which
		/// recurses when an element is itself consolidated.
		/// </summary>
		protected void RemoveTaxCodeFromTaxInfo(int whichTaxCode)
		{
			int rowIndex = FindTaxCodeIndex(whichTaxCode);
			// The link lookup is done before the entry may be removed. RemoveConsolidatedTaxInfo
			// then checks whether the owner entry survived.
			int cIndex = FindConsolidatedIndex(whichTaxCode);

			if (rowIndex < 0)
			{
				return;
			}

			if (this.TempTaxInfos[rowIndex].IsUsed <= 1)
			{
				this.TempTaxInfos.Remove(rowIndex);
			}
			else
			{
				TempTaxInfoType tip = TempTaxInfos[rowIndex];
				tip.IsUsed -= 1;
				TempTaxInfos[rowIndex] = tip;
			}

			if (cIndex >= 0)
			{
				RemoveConsolidatedTaxInfo(whichTaxCode);
			}
		}

		protected void RemoveConsolidatedTaxInfo(int whichTaxCode)
		{
			// True only when the owner entry is already gone. In that case the loop calls Remove
			// on TempCTaxInfos and shrinks its bound instead of advancing cIndex.
			var removeBothElements = FindTaxCodeIndex(whichTaxCode) == -1;

			var cIndex = FindConsolidatedIndex(whichTaxCode);

			int tempTaxInfoCount = this.TempCTaxInfos.Count;

			// The walk starts at the owner's first link key and continues over the following keys
			// while OwnerTaxCode matches, so it reaches only links stored under consecutive keys.
			while (cIndex >= 0 && cIndex < tempTaxInfoCount && this.TempCTaxInfos[cIndex].OwnerTaxCode == whichTaxCode)
			{
				int elementTaxCode = this.TempCTaxInfos[cIndex].ElementTaxCode;
				int rowIndex = FindTaxCodeIndex(elementTaxCode);

				if (rowIndex >= 0)
				{
					RemoveTaxCodeFromTaxInfo(elementTaxCode);
				}

				if (removeBothElements)
				{
					this.TempCTaxInfos.Remove(rowIndex);
					tempTaxInfoCount--;
				}
				else
				{
					cIndex++;
				}
			}
		}

		/// <summary>
		/// Appends an entry for a code found in the tax code table, with rate and type from that
		/// row, use count 1 and zero totals, under key Count. Type 0 codes then get their elements
		/// added and linked. Returns false, adding nothing, when the code is not in the table.
		/// </summary>
		protected bool AddTaxCodeToTaxInfo(int whichTaxCode)
		{
			var taxcodeRow = this._taxCodeTableHandle.Target.FindByRecordID(whichTaxCode);

			if (taxcodeRow != null)
			{
				var taxRate = this.GetTaxRate(taxcodeRow);

				var taxType = this.GetTaxType(taxcodeRow);
				
				var newTempTaxInfo = new TempTaxInfoType { Rate = taxRate, TaxCode = whichTaxCode, TempTaxType = taxType, IsUsed = 1 };

				int max = this.TempTaxInfos.Count;

				this.TempTaxInfos.Add(max, newTempTaxInfo);

				if (taxType == 0)
				{
					this.AddConsolidatedTaxInfo(whichTaxCode);
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// For each consolidated row owned by the code, the element is added or has its count
		/// raised, and then a link is appended under key Count. Rows without an element id are
		/// skipped. If an element cannot be found, the method returns and later elements are not
		/// processed, while links already appended stay in place.
		/// </summary>
		protected void AddConsolidatedTaxInfo(int whichTaxCode)
		{
			var targetConsolidatedRows =
				this._consolidatedTableHandle.Target.Where(
					c => c.TaxCodeOwnerRecordID == whichTaxCode);

			if (!targetConsolidatedRows.Any())
			{
				return;
			}

			foreach (var row in targetConsolidatedRows)
			{
				if (row.IsTaxCodeElementRecordIDNull())
				{
					continue;
				}

				var elementTaxCodeId = row.TaxCodeElementRecordID;

				if (FindTaxCodeIndex(elementTaxCodeId) < 0)
				{
					// This recurses when the element is itself a type 0 code.
					if (!this.AddTaxCodeToTaxInfo(elementTaxCodeId))
					{
						return;
					}
				}
				else
				{
					this.IncrementIsUsed(elementTaxCodeId);
				}

				// add the lookup row if we need to
				TempCTaxInfoType tempCTaxInfo = default(TempCTaxInfoType);

				int max = this.TempCTaxInfos.Count;

				tempCTaxInfo.OwnerTaxCode = whichTaxCode;
				tempCTaxInfo.ElementTaxCode = elementTaxCodeId;

				this.TempCTaxInfos.Add(max, tempCTaxInfo);
			}
		}

		/// <summary>
		/// Returns the key of the first link owned by the code, in the table's enumeration order.
		/// Returns -1 when nothing matches or the table is empty.
		/// </summary>
		protected int FindConsolidatedIndex(int whichTaxCode)
		{
			if (!this.TempCTaxInfos.Any())
			{
				return -1;
			}

			var matches =
				this.TempCTaxInfos.AsEnumerable()
					.Where(tempCTaxInfo => tempCTaxInfo.Value.OwnerTaxCode == whichTaxCode)
					.ToList();

			if (matches.Any())
			{
				return matches.First().Key;
			}

			return -1;
		}

		/// <summary>
		/// Linear scan that returns the key, not a position, of the first entry with this tax code,
		/// or -1. Callers use the result both as a presence test and as the key for reading and
		/// writing back entries.
		/// </summary>
		protected int FindTaxCodeIndex(int whichTaxCode)
		{
			if (!this.TempTaxInfos.Any())
			{
				return -1;
			}

			var matches =
				this.TempTaxInfos.AsEnumerable()
					.Where(tempTaxInfo => tempTaxInfo.Value.TaxCode == whichTaxCode).ToList();

			if (matches.Any())
			{
				return matches.First().Key;
			}

			return -1;
		}

		/// <summary>
		/// Seeds both tables from stored tax rows, with keys counted up from 0 in each. A row with
		/// a consolidated id is an element row of owner TaxCodeRecordId and always adds an
		/// owner-to-element link. When the owner already has a type 0 entry, the row's TaxTotal is
		/// added to that entry instead of creating a new one. Example: rows (owner 5, element 7,
		/// tax 3.00) and (owner 5, element 8, tax 2.00) with code 5 of type 0 give one entry for 5
		/// with TaxTotal 5.00 and two links. IsUsed stays 0 until callers register codes.
		/// </summary>
		protected void MakeTempTaxInfoHandle(IEnumerable<TaxInformationDataSet.TaxInformationRow> taxInformationRows)
		{
			int rowIndex = -1;
			int cRowIndex = -1;

			this.TempTaxInfos.Clear();
			this.TempCTaxInfos.Clear();

			if (!taxInformationRows.Any())
			{
				return;
			}

			foreach (TaxInformationDataSet.TaxInformationRow taxInformationRow in taxInformationRows)
			{
				int taxInfoRecordID = taxInformationRow.RecordID;
				int taxCodeRecordId = taxInformationRow.TaxCodeRecordId;

				// sometimes the user edits the value of a tax and we get information in the upgrade database,
				// but when the element of a consolidated is edited, there are two records, the total row, and the element row
				// sometimes the element code will be the same as the toal code index, creating a problem.
				bool addTaxRow = true;
				int eIndex = -1;

				if (!taxInformationRow.IsConsolidatedTaxCodeRecordIdNull())
				{
					eIndex = FindTaxCodeIndex(taxCodeRecordId);
					if (eIndex >= 0)
					{
						if (this.TempTaxInfos[eIndex].TempTaxType == 0)
						{
							// we already have a consolidated tax code, is used count will be accurate
							addTaxRow = false;
						}
					}

					// add the elements to the cTaxInfo table
					cRowIndex++;

					var tempCTaxInfo = new TempCTaxInfoType { OwnerTaxCode = taxCodeRecordId, ElementTaxCode = taxInformationRow.ConsolidatedTaxCodeRecordId };

					this.TempCTaxInfos.Add(cRowIndex, tempCTaxInfo);
				}

				if (addTaxRow)
				{
					// The entry is a value type, so every change elsewhere is copied out, edited
					// and written back under the same key.
					TempTaxInfoType tempTaxInfo = default(TempTaxInfoType);
					rowIndex++;

					TaxCodeDataSet.TaxCodeRow taxCodeRow = this._taxCodeTableHandle.Target.FindByRecordID(taxCodeRecordId);

					var tempTaxType = this.GetTaxType(taxCodeRow);
					
					tempTaxInfo.Rate = taxInformationRow.Rate;
					tempTaxInfo.SubTotal = taxInformationRow.SubTotal;
					tempTaxInfo.TaxBasis = taxInformationRow.TaxBasis;
					tempTaxInfo.TaxTotal = taxInformationRow.TaxTotal;
					tempTaxInfo.InclusiveTotal = FixNum(2, tempTaxInfo.SubTotal + tempTaxInfo.TaxTotal);
					tempTaxInfo.TaxInfoRec = taxInfoRecordID;
					tempTaxInfo.TaxCode = taxCodeRecordId;
					// The Tif bit field carries both the edited flag read by TaxInfoHasBeenEdited
					// and the BasReportType value.
					tempTaxInfo.IsChanged = DataConversionUtility.GetBooleanFromBitFields(taxInformationRow.Tif, 0);
					tempTaxInfo.TempTaxType = tempTaxType;
					tempTaxInfo.BasReportType = DataConversionUtility.GetIntFromBitFields(taxInformationRow.Tif, 3, 2);

					TempTaxInfos.Add(rowIndex, tempTaxInfo);
				}
				else if (eIndex >= 0)
				{
					//Update the sum of tax only if the consolidated tax code is already in the temp tax information added.
					TempTaxInfoType tempTaxInfoTemp = TempTaxInfos[eIndex];

					tempTaxInfoTemp.TaxTotal = FixNum(2, tempTaxInfoTemp.TaxTotal + taxInformationRow.TaxTotal);
					tempTaxInfoTemp.InclusiveTotal = FixNum(2, tempTaxInfoTemp.SubTotal + tempTaxInfoTemp.TaxTotal);

					TempTaxInfos[eIndex] = tempTaxInfoTemp;
				}
			}
		}

		/// <summary>
		/// Negates num when normallyNegative is set; for example, FixSign(true, 12.50) gives
		/// -12.50.
		/// </summary>
		public static decimal FixSign(bool normallyNegative, decimal num)
		{
			return normallyNegative ? -num : num;
		}

		/// <summary>
		/// Rounds midpoints away from zero rather than with Math.Round's default banker's rounding.
		/// For example, FixNum(2, 1.005) gives 1.01 and FixNum(2, -2.345) gives -2.35.
		/// </summary>
		public static decimal FixNum(int places, decimal whatNum)
		{
			return Math.Round(whatNum, places, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// Raises an existing entry's use count by one. For a type 0 code, each linked element
		/// entry that is found is raised by one as well, but elements of those elements are not. A
		/// code missing from the table is ignored. Example: code 5 linked to 7 and 8, at counts 1,
		/// 2 and 2, becomes 2, 3 and 3.
		/// </summary>
		protected void IncrementIsUsed(int whichTaxCode)
		{
			int tempTaxRec = FindTaxCodeIndex(whichTaxCode);

			if (tempTaxRec < 0)
			{
				return;
			}

			TempTaxInfoType tip = this.TempTaxInfos[tempTaxRec];

			// increment the count of how many times it is used
			tip.IsUsed += 1;
			TempTaxInfos[tempTaxRec] = tip;

			// if it is a consolodated tax code, increment any element tax codes the same way
			if (tip.TempTaxType != 0)
			{
				return;
			}

			var consolidatedTaxCodes =
				TempCTaxInfos.AsEnumerable().Where(t => t.Value.OwnerTaxCode == whichTaxCode).ToList();

			if (!consolidatedTaxCodes.Any())
			{
				return;
			}

			foreach (var element in consolidatedTaxCodes)
			{
				int eTaxCode = element.Value.ElementTaxCode;

				// this should find it, but if it is not found, skip it
				int subRecord = FindTaxCodeIndex(eTaxCode);

				if (subRecord >= 0)
				{
					tip = this.TempTaxInfos[subRecord];
					tip.IsUsed += 1;
					TempTaxInfos[subRecord] = tip;
				}
			}
		}

		/// <summary>
		/// Builds per-code tax arrays for freight and for each item line, and CalcCodeTaxTotal
		/// distributes the amount to be taxed over the arrays created for that code. Freight
		/// results replace TransactionsFreightTax, and item results go into TransactionsTaxAmt
		/// keyed by line RecordID.
		/// </summary>
		protected void AUSplitInvoiceTaxCodeAmounts(
			SaleAndPurchaseDataSet.SaleAndPurchaseRow invRow,
			IEnumerable<SalesAndPurchasesLineDataSet.SaleAndPurchaseLineRow> invLineRows)
		{
			if (!this.TempTaxInfos.Any())
			{
				return;
			}

			// There may be discounts in these taxes, so we need to recalc
			RecalcAbsTaxBasisTotals(LineStructType.InvStructType, invRow, invLineRows, null, false);

			bool isPurchase = invRow.IsPurchase;

			int? invLineTaxCode = invRow.IsTaxCodeRecordIdNull() ? (int?)null : invRow.TaxCodeRecordId;
			bool hasTaxInclFreight = DataConversionUtility.GetBooleanFromBitFields(invRow.Ivf, 2);

			decimal freightTaxTotal = this._isMulticurrency ? invRow.TotalFreightForeign : invRow.TotalFreight;
			decimal freightInclusive = this._isMulticurrency ? invRow.TotalInclusiveFreightForeign : invRow.TotalInclusiveFreight;
			// Bit 2 of Ivf picks the inclusive or the net amount, and purchases are negated.
			// Example: a purchase with TotalFreight 50.00 and TotalInclusiveFreight 55.00 taxes
			// -50.00 when the bit is clear and -55.00 when it is set.
			decimal amountToBeTaxed = hasTaxInclFreight ? (isPurchase ? -freightInclusive : freightInclusive)
																	: (isPurchase ? -freightTaxTotal : freightTaxTotal);

			// With no invoice tax code, the freight dictionary is not replaced and keeps its
			// previous contents.
			if (invLineTaxCode.HasValue)
			{
				this.TransactionsFreightTax = new Dictionary<Int32, Decimal[]>();

				var taxcodeRow = this._taxCodeTableHandle.Target.FindByRecordID(invLineTaxCode.Value);

				if (this.TaxCodeIsConsolidated(taxcodeRow))
				{
					// A consolidated code gets its arrays from NewConsolidatedTaxArray, which
					// receives the field by ref. A plain code gets a single array under its own
					// id.
					this.NewConsolidatedTaxArray(
						invLineTaxCode.Value,
						ref this.TransactionsFreightTax);
				}
				else
				{
					var taxArray = NewTaxArray();
					this.TransactionsFreightTax.Add(invLineTaxCode.Value, taxArray);
				}

				this.CalcCodeTaxTotal(invLineTaxCode.Value, amountToBeTaxed, ref this.TransactionsFreightTax);
			}

			// Only item lines (LineType 0) that have a tax code are processed. Other lines get no
			// entry in TransactionsTaxAmt.
			var invLineList =
				invLineRows.Where(
					invLineRow => invLineRow.LineType == 0 && !invLineRow.IsTaxCodeRecordIdNull())
					.ToList();

			// if we have no items here, we are finished
			if (!invLineList.Any())
			{
				return;
			}

			// process the items lines
			foreach (SalesAndPurchasesLineDataSet.SaleAndPurchaseLineRow invLineRow in invLineList)
			{
				invLineTaxCode = invLineRow.TaxCodeRecordId;

				decimal lineNet = this._isMulticurrency ? invLineRow.TotalAmountForeign : invLineRow.TotalAmount;
				decimal lineInclusive = this._isMulticurrency ? invLineRow.InclusiveAmountForeign : invLineRow.InclusiveAmount;

				// The Ivf bit read for freight also decides whether lines are taxed on inclusive
				// or net amounts.
				amountToBeTaxed = hasTaxInclFreight ? (isPurchase ? -lineInclusive : lineInclusive)
														: (isPurchase ? -lineNet : lineNet);

				var taxTransactions = new Dictionary<Int32, Decimal[]>();

				var taxcodeRow = this._taxCodeTableHandle.Target.FindByRecordID(invLineTaxCode.Value);

				if (this.TaxCodeIsConsolidated(taxcodeRow))
				{
					this.NewConsolidatedTaxArray(
						invLineTaxCode.Value,
						ref taxTransactions);
				}
				else
				{
					var taxArray = NewTaxArray();
					taxTransactions.Add(invLineTaxCode.Value, taxArray);
				}

				this.CalcCodeTaxTotal(invLineTaxCode.Value, amountToBeTaxed, ref taxTransactions);

				// Transaction is a sub of TaxInfoRecord
				if (this.TransactionsTaxAmt.ContainsKey(invLineRow.RecordID))
				{
					this.TransactionsTaxAmt[invLineRow.RecordID] = taxTransactions;
				}
				else
				{
					this.TransactionsTaxAmt.Add(invLineRow.RecordID, taxTransactions);
				}
			}
		}
	}
}
#pragma warning restore 1591
