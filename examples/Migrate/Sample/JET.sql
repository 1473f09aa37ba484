-- JET: cash transaction lines, grouped by setID. Set 1 spends money (window 22), set 2 receives
-- payment for invoice 1 (window 30), set 3 pays bill 3 (window 31) on the default purchase account 22.
CREATE TABLE JET (recordID INT, recordType SHORT, setID INT, lineNumber INT, entryWindow SHORT,
    acctPtr INT, invoicePtr INT, depositStatus SHORT, CurrencyTag INT);
INSERT INTO JET VALUES (1, 1, 1, 0, 22, 11, NULL, 0, NULL);
INSERT INTO JET VALUES (2, 1, 1, 1, 22, 61, NULL, 0, NULL);
INSERT INTO JET VALUES (3, 1, 2, 0, 30, 11, 1, 2, NULL);
INSERT INTO JET VALUES (4, 1, 2, 1, 30, 21, 1, 2, NULL);
INSERT INTO JET VALUES (5, 1, 3, 0, 31, 11, 3, 0, NULL);
INSERT INTO JET VALUES (6, 1, 3, 1, 31, 22, 3, 0, NULL);
