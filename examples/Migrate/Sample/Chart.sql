-- Chart: accounts. subAcctType 1 bank, 2 receivable, 7 payable; no account has a foreign currency.
CREATE TABLE Chart (recordID INT, recordType SHORT, subAcctType SHORT, CurrencyRecordID INT);
INSERT INTO Chart VALUES (11, 1, 1, NULL);
INSERT INTO Chart VALUES (21, 1, 2, NULL);
INSERT INTO Chart VALUES (22, 1, 7, NULL);
INSERT INTO Chart VALUES (61, 1, 0, NULL);
