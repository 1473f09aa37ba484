-- Currency: empty in a single-currency file (Variants/ForeignCurrency.sql adds currencies). ExchangeRate is
-- local units per unit of the currency; LinkedAccounts(0) is the trade debtors account, LinkedAccounts(6) the trade
-- creditors account.
CREATE TABLE Currency (recordID INT, recordType SHORT, "Code[4]" BYTES, ExchangeRate DECIMAL,
    "LinkedAccounts(0)" INT, "LinkedAccounts(6)" INT);
