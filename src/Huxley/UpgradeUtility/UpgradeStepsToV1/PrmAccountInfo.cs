/*
 * Groups an account's record id, type, sub-type, number and name with an optional reconciliation
 * date; in a default instance, ReconDate and AccountName are null.
 */
using System;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    public struct PrmAccountInfo
    {
        public int RecordId;
        public DateTime? ReconDate;
        public AccountType AcctType;
        public SubAccountType SubAcctType;
        public int AccountNumber;
        public string AccountName;
    }
}
