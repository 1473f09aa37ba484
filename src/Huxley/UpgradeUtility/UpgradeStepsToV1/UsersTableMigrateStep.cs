/*
 * Copies user records from the prm user table into the destination database, one source row at a
 * time. Migrate first writes one audit session row. For each prm row, InsertNewUser keeps the prm
 * REC_ID as the new user id and writes a user data row and the user row, after handling the
 * administrator role and property for administrators. Preferences and print-form rows are then
 * written under that same id. Every adapter is bound to DestDbCeConnection in the constructor and
 * released in Dispose, and progress is reported after each row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.UpgradeUtility.Converters;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.UsersDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.UserPreferencesDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.UserPrintFormsUsedDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.UserSettingsDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.UserDataDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.UserRoleDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.UserPropertyDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.UserAuditDataSetTableAdapters;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
	/// <summary>
	/// Inserts the user ids from the original prm rather than creating new user ids.
	/// This is done because we need to record the Admin ID in UserLog step and we need to know what the user ids 
	/// are going to be so it was easier to just use the originals.
	/// </summary>
	class UsersTableMigrateStep : MigrateStep
	{
		private UserTableAdapter _userTableAdapter;
		private UserPreferencesTableAdapter _userPreferencesTableAdapter;
		private UserPrintFormsUsedTableAdapter _userPrintFormsUsedTableAdapter;
		private UserSettingsTableAdapter _userSettingsTableAdapter;
		private UserDataTableAdapter _userDataTableAdapter;
		private UserRoleTableAdapter _userRoleTableAdapter;
		private UserPropertyTableAdapter _userPropertyTableAdapter;
		private UserAuditTableAdapter _userAuditTableAdapter;

		// For BitArray conversions
		const short BitsIn4Bytes = 32;
		/// <summary>
		/// startUpScreen value that InsertUserPreferences compares against; only an exact match
		/// sets useToDosForTimesheetApproval.
		/// </summary>
		const short Todoowner = 62;

		/// <summary>
		/// Column names used to index each PrmDataRow; bracketed suffixes are part of the name
		/// string and must match the prm reader's column names exactly.
		/// </summary>
		private const string UserName26 = "userName[26]";
		private const string UserSince = "userSince";
		private const string IsInactive = "isInactive";
		private const string UserType = "userType";
		private const string LastAccess = "lastAccess";
		private const string UserPreferences = "userPreferences";
		private const string MoreUserPref = "moreUserPref";
		private const string UserPref3 = "userPref3";
		private const string UserPref4 = "userPref4";
		private const string UserPrtPreferences = "userPrtPreferences";
		private const string StartUpScreen = "startUpScreen";
		private const string BillingUnit = "billingUnit";
		private const string RoundingUnit = "roundingUnit";
		private const string MinuteIncrement = "minuteIncrement";
		private const string PrtFormsUsed = "prtFormsUsed";
		/// <summary>
		/// Set at the start of Migrate from the user adapter's first table mapping; InsertNewUser
		/// hands it to AutoIdentityInsertEnabler, so it must be assigned before any user is
		/// inserted.
		/// </summary>
		private string _userTableName;
		
        public UsersTableMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, int stepNumber)
            : base(tableAccessor, repositoryDetails, stepNumber)
		{
			_userTableAdapter = new UserTableAdapter { Connection = DestDbCeConnection };
			_userPreferencesTableAdapter = new UserPreferencesTableAdapter { Connection = DestDbCeConnection };
			_userPrintFormsUsedTableAdapter = new UserPrintFormsUsedTableAdapter { Connection = DestDbCeConnection };
			_userSettingsTableAdapter = new UserSettingsTableAdapter { Connection = DestDbCeConnection };
			_userDataTableAdapter = new UserDataTableAdapter { Connection = DestDbCeConnection };
		    _userRoleTableAdapter = new UserRoleTableAdapter { Connection = DestDbCeConnection };
		    _userPropertyTableAdapter = new UserPropertyTableAdapter {Connection = DestDbCeConnection};
            _userAuditTableAdapter = new UserAuditTableAdapter { Connection = DestDbCeConnection };
			EventDetails.StepDescription = "Users Table";
		}

		/// <summary>
		/// Uses tableadapter inserts so that data conversion happens here.
		/// </summary>
		protected override void Migrate()
		{
			int itemNumber = 0;
			// The dataset table name of mapping 0 is used as the destination table for identity
			// inserts.
			_userTableName = _userTableAdapter.Adapter.TableMappings[0].DataSetTable;

            // Written once, before any user row, using the session details held by
            // UserSessionMigrationContext.
            InsertUserAuditSession();

			foreach (PrmDataRow dataRow in PrmTableAccessor.DataRows)
			{
			    int? userId = null;
				// userId comes back through the out parameter and is the prm REC_ID, not a
				// generated identity.
				InsertNewUser(dataRow, out userId);

                // Preference and print-form rows are keyed by the user id, so they are only
                // written when InsertNewUser set one.
                if(userId.HasValue)
                {
                    InsertUserPreferences(dataRow, userId.Value);
                    InsertUserPrintFormsUsed(dataRow, userId.Value);                    
                }

				// Counts every processed row, so after the third row CurrentStepItemNumber is 3.
				itemNumber++;
				EventDetails.CurrentStepItemNumber = itemNumber;
				UpgraderStatusChanged();
			}
		}

        /// <summary>
        /// Runs inside an identity-insert scope so the destination user id equals the prm REC_ID.
        /// Administrator handling runs before any insert for this row, then the user data row and
        /// finally the user row are written.
        /// </summary>
        private void InsertNewUser(PrmDataRow dataRow, out int? userId)
        {
            // Enable identity inserts and leave the block so that all operations below are configured with identity insert set to off
            using (new AutoIdentityInsertEnabler(_userTableName, DestDbCeConnection))
            {
                // Only use user record ids from prm
                userId = (int?)dataRow[REC_ID];

                // Read user details 
                string userName = PrmDataUtility.ByteArrayToString((byte[])dataRow[UserName26]);

                // userSince field might have dates that cant be written to database. The standard practice
                // in the upgrader if this occurs is to correct the date and write a warning to the logfile.
                DateTime? userSince = (DateTime?)dataRow[UserSince];
                // A null userSince passes through unchanged; only a non-null value outside the
                // database limit is replaced by UpgradeLogging.DateMin and logged with the user
                // id.
                if (userSince.HasValue && !UpgradeLogging.ValidateDateTimeLimit(userSince.Value))
                {
                    userSince = UpgradeLogging.DateMin;
                    UpgradeLogging.WarningList.Add("UserID: " + userId + " - userSince date is out of range. Set to 1Jan1753.");
                }

                // Any non-zero userType counts as administrator. Whether a user is stored as
                // active comes from the prm isInactive flag.
                bool isAdministrator = (short)dataRow[UserType] != 0;
                // ProcessAdministrator runs before the user data and user rows are inserted, so an
                // inactive administrator throws before either row exists for that user.
                if (isAdministrator)
                {
                    ProcessAdministrator(dataRow, userId.Value);
                }

                // Stored as active only when isInactive is exactly 0; any other value gives an
                // inactive user.
                bool isActiveUser = (short)dataRow[IsInactive] == 0;

                // lastAccess field might have dates that cant be written to database. The standard practice
                // in the upgrader if this occurs is to correct the date and write a warning to the logfile.
                DateTime? lastAccess = (DateTime?)dataRow[LastAccess];
                if (lastAccess.HasValue && !UpgradeLogging.ValidateDateTimeLimit(lastAccess.Value))
                {
                    lastAccess = UpgradeLogging.DateMin;
                    UpgradeLogging.WarningList.Add("UserID: " + userId + " - lastAccess date is out of range. Set to 1Jan1753.");
                }

                ASCIIEncoding ASCIIEncoding = new ASCIIEncoding();
                byte[] passInfoData = (byte[])dataRow["passInfo[16]"];
                // The check string is the user id followed by the Julian form of userSince. For
                // example, user 7 with ToJulian returning 12345 gives "712345"; with no userSince
                // it is just "7".
                String dataToEncrypt = userSince.HasValue ? userId + JulianDateConverter.ToJulian(userSince.Value).ToString() : userId + "";
                // The ASCII bytes of that string are stored beside the raw passInfo bytes, which
                // are copied unchanged.
                byte[] passInfoCheckRef = ASCIIEncoding.GetBytes(dataToEncrypt);
                _userDataTableAdapter.Insert(userId.Value, (int)8, passInfoData, passInfoCheckRef);

                // Commit new user to database
                _userTableAdapter.Insert(userId.Value, userName, userSince, isActiveUser, isAdministrator, lastAccess, null);
            }
        }


		// Special account processing for administrator account
		private void ProcessAdministrator(PrmDataRow dataRow, int adminUserId)
		{
			// An administrator row with any non-zero isInactive value stops the step with
			// UserTableMigrateStep_AdminIsInactive.
			bool isAdministratorUserInActive = ((short)dataRow[IsInactive] != 0);
			if(isAdministratorUserInActive)
			{
				throw new HuxleyUpgraderException(ExceptionCodes.UserTableMigrateStep_AdminIsInactive);
			}

			// Role id 1 is assigned to every administrator row.
			InsertUserRole(adminUserId, 1);

			// Only migrate the user property if there are more than one record in the user table .
			if (PrmTableAccessor.DataRows.Count() > 1)
			{
				// Count() enumerates PrmTableAccessor.DataRows again on each administrator call.
				// With a single prm user the property is skipped.
				InsertPromptAssignUserRolesProperty(adminUserId);
			}
		}

        private void InsertUserRole(int userId, int roleId)
        {
            _userRoleTableAdapter.Insert(userId, roleId);
        }

		/// <summary>
		/// Check Huxley.DataAccessLayer.UserPropertyId for property value mappings
		/// </summary>
		private void InsertPromptAssignUserRolesProperty(int userId)
		{
			// Writes a bool-valued property set to true; every other value column is null.
			_userPropertyTableAdapter.Insert(propertyTypeId: 4, propertyName: "PromptAssignUserRoles",
                userId: userId, stringValue: null, intValue: null, doubleValue: null, boolValue: true, dateTimeValue: null, longValue: null);
		}


		/// <summary>
		/// Copies bits 0 to 31 of four BitArray columns into lists, so enum positions can index
		/// them and eTimeSheet can be overridden without changing the row's own BitArray.
		/// </summary>
		private void InsertUserPreferences(PrmDataRow dataRow, int userRecordId)
		{
			List<bool> tempUserPreferenceBitArray = new List<bool>();
			List<bool> tempMoreUserPrefBitArray = new List<bool>();
			List<bool> tempUserPref3BitArray = new List<bool>();
			List<bool> tempUserPref4BitArray = new List<bool>();

			// Each of the four BitArrays must hold at least 32 bits, or the indexer throws
			// ArgumentOutOfRangeException.
			for (int i = 0; i < BitsIn4Bytes; i++)
			{
				tempUserPreferenceBitArray.Add(((BitArray)dataRow[UserPreferences])[i]);
				tempMoreUserPrefBitArray.Add(((BitArray)dataRow[MoreUserPref])[i]);
				tempUserPref3BitArray.Add(((BitArray)dataRow[UserPref3])[i]);
				tempUserPref4BitArray.Add(((BitArray)dataRow[UserPref4])[i]);
			}

			bool automaticapproval = ((BitArray)dataRow[UserPrtPreferences])[(int)(UserPrtPreference.Automaticapproval)];
			bool approvalrequired = ((BitArray)dataRow[UserPrtPreferences])[(int)(UserPrtPreference.Approvalrequired)];
			bool useToDosForTimesheetApproval = ((short)dataRow[StartUpScreen] == Todoowner); // Init prior to insert
			short defaultTimeBillingRate = (short)dataRow[BillingUnit];
			// The prm rounding unit is shifted up by one, so a stored 0 becomes 1 in the
			// destination.
			short defaultBillingRounding = (short)((short)dataRow[RoundingUnit] + 1);
			short defaultBillingIncrement = (short)dataRow[MinuteIncrement];

            // Read from userPrtPreferences through ShortFromBitArray with arguments 18 and 2; the
            // result is nullable.
            short? defaultAllocationMethod = PrmDataUtility.ShortFromBitArray((BitArray) dataRow[UserPrtPreferences], 18, 2);
			int defaultPrintFooterCheckboxSetting = 0;
            // The first set flag in order 0 to 3 wins. If both PrintFooterCheckbox1 and
            // PrintFooterCheckbox3 are set the result is 1, and with none set it stays 0.
            if (tempUserPref3BitArray[(int)(UserPref3Status.PrintFooterCheckbox0)]) { defaultPrintFooterCheckboxSetting = 0; }
            else if (tempUserPref3BitArray[(int)(UserPref3Status.PrintFooterCheckbox1)]) { defaultPrintFooterCheckboxSetting = 1; }
            else if (tempUserPref3BitArray[(int)(UserPref3Status.PrintFooterCheckbox2)]) { defaultPrintFooterCheckboxSetting = 2; }
            else if (tempUserPref3BitArray[(int)(UserPref3Status.PrintFooterCheckbox3)]) { defaultPrintFooterCheckboxSetting = 3; }
			int portraitLandscapeSetting = 0;
            // Same first-match rule for orientation: Checkbox5 set alone gives 1, and no flag set
            // leaves 0.
            if (tempUserPref4BitArray[(int)(UserPref4Status.PrintOrientationCheckbox4)]) { portraitLandscapeSetting = 0; }
            else if (tempUserPref4BitArray[(int)(UserPref4Status.PrintOrientationCheckbox5)]) { portraitLandscapeSetting = 1; }
            else if (tempUserPref4BitArray[(int)(UserPref4Status.PrintOrientationCheckbox6)]) { portraitLandscapeSetting = 2; }
            else if (tempUserPref4BitArray[(int)(UserPref4Status.PrintOrientationCheckbox7)]) { portraitLandscapeSetting = 3; }
            // Takes the same value as defaultAllocationMethod; the cast throws
            // InvalidOperationException if that value is null.
            short defaultPaperSize = (short)defaultAllocationMethod;

			// Explicitly set, meant to be true
			tempMoreUserPrefBitArray[(int)(MoreUserPreference.eTimeSheet)] = true;

			// Arguments are positional and must follow the adapter's Insert parameter order. The
			// Disable and ExpandJobTree bits are negated, so a set prm bit stores false.
			_userPreferencesTableAdapter.Insert(userRecordId,
				tempUserPreferenceBitArray[(int)(UserPreference.Statusbar)],
				tempUserPreferenceBitArray[(int)(UserPreference.ShowChequeForm)],
				tempUserPreferenceBitArray[(int)(UserPreference.ShowReceiptForm)],
				!tempUserPreferenceBitArray[(int)(UserPreference.DisableDataValidation)],
				!tempUserPreferenceBitArray[(int)(UserPreference.DisableDoubleBookingChecking)],
				tempUserPreferenceBitArray[(int)(UserPreference.ConfirmationScreen)],
				tempUserPreferenceBitArray[(int)(UserPreference.RememberTransactionDate)],
				tempUserPreferenceBitArray[(int)(UserPreference.EnableTransactionTimeEntry)],
				tempUserPreferenceBitArray[(int)(UserPreference.EnableGstClassChange)],
				tempUserPreferenceBitArray[(int)(UserPreference.EnableJobAllocationReport)],
				tempUserPreferenceBitArray[(int)(UserPreference.JobSummaryReportPrint)],
				tempUserPreferenceBitArray[(int)(UserPreference.ClassReportPrint)],
				!tempUserPreferenceBitArray[(int)(UserPreference.EnableAutoCommitIgnoreScriptErrors)],
				!tempUserPreferenceBitArray[(int)(UserPreference.EnableAutoCommitDisplayScriptErrors)],
				!tempMoreUserPrefBitArray[(int)(MoreUserPreference.ExpandJobTree)],
				tempMoreUserPrefBitArray[(int)(MoreUserPreference.JOBTREESMALLCONTRACT)],
				tempMoreUserPrefBitArray[(int)(MoreUserPreference.JOBTREELARGECONTRACT)],
				tempMoreUserPrefBitArray[(int)(MoreUserPreference.SCHEDULENARROW)],
				tempMoreUserPrefBitArray[(int)(MoreUserPreference.ROSTERSHOWCOSTTOTALS)],
				tempMoreUserPrefBitArray[(int)(MoreUserPreference.ROSTERAUTOEXPANDWEEKINCREMENTS)],
				tempMoreUserPrefBitArray[(int)(MoreUserPreference.ROEntitlementUnitSelectionModified)],
				tempMoreUserPrefBitArray[(int)(MoreUserPreference.ShowTimerWindow)],
				tempMoreUserPrefBitArray[(int)(MoreUserPreference.eTimeSheet)],
				tempUserPref3BitArray[(int)(UserPref3Status.AnOptionButtonofTimesheetprinting)],
				tempUserPref3BitArray[(int)(UserPref3Status.PrintFooterCheckbox)],
				automaticapproval,
				approvalrequired,
				useToDosForTimesheetApproval,
				defaultTimeBillingRate,
				defaultBillingRounding,
				defaultBillingIncrement,
                true,
			    (byte) defaultPrintFooterCheckboxSetting,
                (byte) portraitLandscapeSetting,
			    defaultPaperSize);
		}

		private void InsertUserPrintFormsUsed(PrmDataRow dataRow, int userRecordId)
		{
			// Writes 2 × 35 = 70 rows per user, reading columns such as "prtFormsUsed(1)(34)" for
			// type 1, report 34.
			for (int reportTypeSelection = 0; reportTypeSelection < 2; reportTypeSelection++)
			{
				for (int reportSelection = 0; reportSelection < 35; reportSelection++)
				{
					short prtFormsUsedValue =
						(short)dataRow[PrtFormsUsed + "(" + reportTypeSelection + ")(" + reportSelection + ")"];
					_userPrintFormsUsedTableAdapter.Insert(userRecordId, (short)reportTypeSelection, (short)reportSelection,
														   prtFormsUsedValue);
				}
			}
		}

		/// <summary>
		/// One audit row stamped with DateUtility.NowForServices and the context's user and
		/// session, with an empty record image.
		/// </summary>
		private void InsertUserAuditSession()
		{
            var context = UserSessionMigrationContext.GetInstance();
			_userAuditTableAdapter.Insert(DateUtility.NowForServices(), context.CurrentUserId, context.CurrentUserName,
			                              (byte) ChangeType.UpdateOrInsert, context.CurrentSessionId,
			                              recordImage: new byte[0]);
		}


		protected override void Dispose(bool disposing)
		{
			// Base disposal runs first, then each adapter created in the constructor is released.
			base.Dispose(disposing);
			if (disposing)
			{
                _userTableAdapter.Dispose();
                _userPreferencesTableAdapter.Dispose();
                _userPrintFormsUsedTableAdapter.Dispose();
                _userSettingsTableAdapter.Dispose();
                _userDataTableAdapter.Dispose();
                _userRoleTableAdapter.Dispose();
                _userPropertyTableAdapter.Dispose();
                _userAuditTableAdapter.Dispose();
			}

		}
	}
    
}
