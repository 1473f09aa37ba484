-- JET: cash transaction lines, grouped by setID (line 0 first). entryWindow/sourceWindow are the Premier window codes
-- the first-commit code compares literally: 19 general journal, 22 spend money, 23 receive money, 26 sale, 27 purchase,
-- 30 receive payments, 31 pay bills, 35 inventory adjustment, 36 build items, 113 pay employee; 21 transfer money
-- (PremierWindowOwner) and 157 bank deposit (assumed). sourceJournal 0 general, 1 sales, 2 purchases, 3 payments,
-- 4 receipts, 5 inventory. cf bit 8 credit line, 1 transfer line, 10 bank deposit line, 15 foreign row, 17 tax inclusive.
-- Sets: 1 spend money (tax TaxInfo 3), 2 receives payment for invoice 1 (deposited), 3 pays part of bill 3, 6 receive
-- money to undeposited funds 17, deposited by set 8, 7 general journal, 9-14 the journals of invoices 1, 2, 3, 9, 11
-- and 13, 15 inventory adjustment, 16 build of item 4, 17-18 pays of employees 301 and 302 (bankDetail:
-- EmployeePayment, leavePtr: Leave), 19 transfer money. Sets 4-5 (records 7-10) are in Variants/ForeignCurrency.sql.
CREATE TABLE JET (recordID INT, recordType SHORT, setID INT, lineNumber INT, sourceWindow SHORT,
    entryWindow SHORT, sourceJournal SHORT, transDate DATE, entryDate DATE, entryTime INT DEFAULT 0,
    "idNumber[10]" BYTES, thePeriod SHORT, theYear SHORT, acctPtr INT, amount DECIMAL, inclusiveAmount DECIMAL,
    cf BITS, cardPtr INT, cardRef INT, invoicePtr INT, jobPtr INT, taxCodeID INT, memoPtr INT, lineMemoPtr INT,
    memo2Ptr INT, itemPtr INT, locPtr INT, units DECIMAL DEFAULT 0, payrollCat INT,
    numPayPeriods DECIMAL DEFAULT 0, payFrequency SHORT DEFAULT 0, thePayDate DATE, payStartDate DATE,
    leavePtr INT, bankDetail INT, AdvHolTaxPeriod SHORT DEFAULT 0, userID INT, reqChkPriv SHORT DEFAULT 0,
    authStatus SHORT DEFAULT 0, reconDate DATE, status SHORT DEFAULT 0, paymentMethod INT, depositID INT,
    depositStatus SHORT DEFAULT 0, negInvPtr INT, negInvLinePtr INT, remitStatus SHORT DEFAULT 0,
    CurrencyTag INT);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, memoPtr, userID, paymentMethod) VALUES (1, 1, 1, 0, 22, 22, 3, '2015-08-05',
    '2015-08-05', 36000, CAST('1001' AS BLOB), 2, 2016, 11, 55, 55, X'00010000', 202, 202, NULL, 5, 1, 8);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, jobPtr, taxCodeID, userID) VALUES (2, 1, 1, 1, 22, 22, 3, '2015-08-05', '2015-08-05',
    36001, CAST('1001' AS BLOB), 2, 2016, 61, 50, 55, X'00000000', 202, 202, NULL, 2, 1, 1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, userID, reconDate, status, paymentMethod, depositStatus) VALUES (3, 1, 2, 0, 30, 30, 4,
    '2015-09-10', '2015-09-10', 36000, CAST('CR0001' AS BLOB), 3, 2016, 11, 110, 110, X'00000000', 101, 101, 1, 1,
    '2015-09-30', 0, 9, 2);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, userID, reconDate, status, depositStatus) VALUES (4, 1, 2, 1, 30, 30, 4, '2015-09-10',
    '2015-09-10', 36001, CAST('CR0001' AS BLOB), 3, 2016, 21, 110, 110, X'00010000', 101, 101, 1, 1, '2015-09-30',
    0, 2);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, userID, paymentMethod) VALUES (5, 1, 3, 0, 31, 31, 3, '2015-10-01', '2015-10-01', 36000,
    CAST('1002' AS BLOB), 4, 2016, 11, 55, 55, X'00010000', 201, 201, 3, 1, 8);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, userID) VALUES (6, 1, 3, 1, 31, 31, 3, '2015-10-01', '2015-10-01', 36001,
    CAST('1002' AS BLOB), 4, 2016, 22, 55, 55, X'00000000', 201, 201, 3, 1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, userID, paymentMethod, depositID, depositStatus) VALUES (11, 1, 6, 0, 23, 23, 4,
    '2015-11-02', '2015-11-02', 36000, CAST('CR0002' AS BLOB), 5, 2016, 17, 220, 220, X'00040000', 102, 102, NULL,
    1, 7, 15, 2);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, taxCodeID, userID) VALUES (12, 1, 6, 1, 23, 23, 4, '2015-11-02', '2015-11-02', 36001,
    CAST('CR0002' AS BLOB), 5, 2016, 41, 200, 220, X'00010000', 102, 102, NULL, 1, 1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, taxCodeID, memoPtr, userID) VALUES (13, 1, 7, 0, 19, 19, 0, '2015-12-31', '2015-12-31',
    36000, CAST('GJ0001' AS BLOB), 6, 2016, 61, 100, 100, X'00000000', NULL, NULL, NULL, 2, 6, 1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, userID) VALUES (14, 1, 7, 1, 19, 19, 0, '2015-12-31', '2015-12-31', 36001,
    CAST('GJ0001' AS BLOB), 6, 2016, 11, 100, 100, X'00010000', NULL, NULL, NULL, 1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, userID) VALUES (15, 1, 8, 0, 157, 157, 4, '2015-11-03', '2015-11-03', 36000,
    CAST('DEP001' AS BLOB), 5, 2016, 11, 220, 220, X'00000000', NULL, NULL, NULL, 1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, userID, depositStatus) VALUES (16, 1, 8, 1, 157, 157, 4, '2015-11-03', '2015-11-03',
    36001, CAST('DEP001' AS BLOB), 5, 2016, 17, 220, 220, X'00050000', NULL, NULL, NULL, 1, 2);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, userID) VALUES (17, 1, 9, 0, 26, 26, 1, '2015-09-01', '2015-09-01', 36000,
    CAST('00000001' AS BLOB), 3, 2016, 21, 110, 110, X'00000000', 101, 101, 1, 1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, taxCodeID, itemPtr, locPtr, units, userID) VALUES (18, 1, 9, 1, 26, 26, 1, '2015-09-01',
    '2015-09-01', 36001, CAST('00000001' AS BLOB), 3, 2016, 41, 100, 110, X'00010000', 101, 101, 1, 1, 1, 1, 1,
    1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, userID) VALUES (19, 1, 10, 0, 26, 26, 1, '2015-09-15', '2015-09-15', 36000,
    CAST('00000002' AS BLOB), 3, 2016, 21, 200, 200, X'00000000', 102, 102, 2, 1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, taxCodeID, userID) VALUES (20, 1, 10, 1, 26, 26, 1, '2015-09-15', '2015-09-15', 36001,
    CAST('00000002' AS BLOB), 3, 2016, 41, 200, 200, X'00010000', 102, 102, 2, 2, 1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, userID) VALUES (21, 1, 11, 0, 27, 27, 2, '2015-09-20', '2015-09-20', 36000,
    CAST('00000003' AS BLOB), 3, 2016, 22, 110, 110, X'00010000', 201, 201, 3, 1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, taxCodeID, itemPtr, locPtr, units, userID) VALUES (22, 1, 11, 1, 27, 27, 2, '2015-09-20',
    '2015-09-20', 36001, CAST('00000003' AS BLOB), 3, 2016, 18, 100, 110, X'00000000', 201, 201, 3, 1, 1, 1, 2,
    1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, userID) VALUES (23, 1, 12, 0, 26, 26, 1, '2016-02-28', '2016-02-28', 36000,
    CAST('00000009' AS BLOB), 8, 2016, 21, 301.4, 301.4, X'00000000', 103, 103, 9, 1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, jobPtr, taxCodeID, userID) VALUES (24, 1, 12, 1, 26, 26, 1, '2016-02-28', '2016-02-28',
    36001, CAST('00000009' AS BLOB), 8, 2016, 41, 274, 301.4, X'00010000', 103, 103, 9, 3, 1, 1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, userID) VALUES (25, 1, 13, 0, 27, 27, 2, '2016-03-10', '2016-03-10', 36000,
    CAST('00000011' AS BLOB), 9, 2016, 22, 126.5, 126.5, X'00010000', 202, 202, 11, 1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, taxCodeID, userID) VALUES (26, 1, 13, 1, 27, 27, 2, '2016-03-10', '2016-03-10', 36001,
    CAST('00000011' AS BLOB), 9, 2016, 61, 100, 110, X'00000000', 202, 202, 11, 1, 1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, taxCodeID, userID) VALUES (27, 1, 13, 2, 27, 27, 2, '2016-03-10', '2016-03-10', 36002,
    CAST('00000011' AS BLOB), 9, 2016, 64, 15, 16.5, X'00000000', 202, 202, 11, 1, 1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, userID) VALUES (28, 1, 14, 0, 26, 26, 1, '2016-04-05', '2016-04-05', 36000,
    CAST('00000013' AS BLOB), 10, 2016, 21, 143, 143, X'00000000', 101, 101, 13, 1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, taxCodeID, userID) VALUES (29, 1, 14, 1, 26, 26, 1, '2016-04-05', '2016-04-05', 36001,
    CAST('00000013' AS BLOB), 10, 2016, 41, 100, 110, X'00010000', 101, 101, 13, 1, 1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, taxCodeID, userID) VALUES (30, 1, 14, 2, 26, 26, 1, '2016-04-05', '2016-04-05', 36002,
    CAST('00000013' AS BLOB), 10, 2016, 42, 30, 33, X'00010000', 101, 101, 13, 1, 1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, memoPtr, itemPtr, locPtr, units, userID) VALUES (31, 1, 15, 0, 35, 35, 5, '2016-01-15',
    '2016-01-15', 36000, CAST('IJ0001' AS BLOB), 7, 2016, 18, 22.5, 22.5, X'00000000', NULL, NULL, NULL, 7, 2, 1,
    1, 1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, userID) VALUES (32, 1, 15, 1, 35, 35, 5, '2016-01-15', '2016-01-15', 36001,
    CAST('IJ0001' AS BLOB), 7, 2016, 61, 22.5, 22.5, X'00010000', NULL, NULL, NULL, 1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, itemPtr, locPtr, units, userID) VALUES (33, 1, 16, 0, 36, 36, 5, '2016-01-20',
    '2016-01-20', 36000, CAST('IJ0002' AS BLOB), 7, 2016, 18, 100, 100, X'00010000', NULL, NULL, NULL, 1, 1, -2,
    1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, itemPtr, locPtr, units, userID) VALUES (34, 1, 16, 1, 36, 36, 5, '2016-01-20',
    '2016-01-20', 36001, CAST('IJ0002' AS BLOB), 7, 2016, 18, 22.5, 22.5, X'00010000', NULL, NULL, NULL, 2, 1, -1,
    1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, itemPtr, locPtr, units, userID) VALUES (35, 1, 16, 2, 36, 36, 5, '2016-01-20',
    '2016-01-20', 36002, CAST('IJ0002' AS BLOB), 7, 2016, 18, 122.5, 122.5, X'00000000', NULL, NULL, NULL, 4, 1,
    1, 1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, numPayPeriods, payFrequency, thePayDate, payStartDate, bankDetail, userID) VALUES (36, 1,
    17, 0, 113, 113, 3, '2016-06-15', '2016-06-15', 36000, CAST('PAY0001' AS BLOB), 12, 2016, 11, 1610, 1610,
    X'00010000', 301, 301, NULL, 1, 2, '2016-06-15', '2016-06-01', 1, 1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, units, payrollCat, numPayPeriods, payFrequency, thePayDate, payStartDate,
    userID) VALUES (37, 1, 17, 1, 113, 113, 3, '2016-06-15', '2016-06-15', 36001, CAST('PAY0001' AS BLOB), 12,
    2016, 62, 2000, 2000, X'00000000', 301, 301, NULL, 76, 1, 1, 2, '2016-06-15', '2016-06-01', 1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, payrollCat, numPayPeriods, payFrequency, thePayDate, payStartDate, userID) VALUES (38, 1,
    17, 2, 113, 113, 3, '2016-06-15', '2016-06-15', 36002, CAST('PAY0001' AS BLOB), 12, 2016, 25, 380, 380,
    X'00010000', 301, 301, NULL, 6, 1, 2, '2016-06-15', '2016-06-01', 1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, payrollCat, numPayPeriods, payFrequency, thePayDate, payStartDate, userID) VALUES (39, 1,
    17, 3, 113, 113, 3, '2016-06-15', '2016-06-15', 36003, CAST('PAY0001' AS BLOB), 12, 2016, 25, 10, 10,
    X'00010000', 301, 301, NULL, 7, 1, 2, '2016-06-15', '2016-06-01', 1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, payrollCat, numPayPeriods, payFrequency, thePayDate, payStartDate, userID) VALUES (40, 1,
    17, 4, 113, 113, 3, '2016-06-15', '2016-06-15', 36004, CAST('PAY0001' AS BLOB), 12, 2016, 27, 190, 190,
    X'00010000', 301, 301, NULL, 8, 1, 2, '2016-06-15', '2016-06-01', 1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, payrollCat, numPayPeriods, payFrequency, thePayDate, payStartDate, userID) VALUES (41, 1,
    17, 5, 113, 113, 3, '2016-06-15', '2016-06-15', 36005, CAST('PAY0001' AS BLOB), 12, 2016, 63, 190, 190,
    X'00000000', 301, 301, NULL, 8, 1, 2, '2016-06-15', '2016-06-01', 1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, memo2Ptr, units, payrollCat, numPayPeriods, payFrequency, thePayDate, payStartDate,
    leavePtr, userID) VALUES (42, 1, 17, 6, 113, 113, 3, '2016-06-15', '2016-06-15', 36006,
    CAST('PAY0001' AS BLOB), 12, 2016, 62, 0, 0, X'00000000', 301, 301, NULL, 8, 5.85, 10, 1, 2, '2016-06-15',
    '2016-06-01', 1, 1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, numPayPeriods, payFrequency, thePayDate, payStartDate, bankDetail, userID) VALUES (43, 1,
    18, 0, 113, 113, 3, '2016-06-10', '2016-06-10', 36000, CAST('PAY0002' AS BLOB), 12, 2016, 11, 912, 912,
    X'00010000', 302, 302, NULL, 1, 1, '2016-06-10', '2016-06-04', 2, 1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, units, payrollCat, numPayPeriods, payFrequency, thePayDate, payStartDate,
    userID) VALUES (44, 1, 18, 1, 113, 113, 3, '2016-06-10', '2016-06-10', 36001, CAST('PAY0002' AS BLOB), 12,
    2016, 62, 950, 950, X'00000000', 302, 302, NULL, 38, 2, 1, 1, '2016-06-10', '2016-06-04', 1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, payrollCat, numPayPeriods, payFrequency, thePayDate, payStartDate, leavePtr,
    userID) VALUES (45, 1, 18, 2, 113, 113, 3, '2016-06-10', '2016-06-10', 36002, CAST('PAY0002' AS BLOB), 12,
    2016, 25, 38, 38, X'00010000', 302, 302, NULL, 6, 1, 1, '2016-06-10', '2016-06-04', 2, 1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, userID) VALUES (46, 1, 19, 0, 21, 21, 0, '2016-05-01', '2016-05-01', 36000,
    CAST('TR0001' AS BLOB), 11, 2016, 11, 100, 100, X'02010000', NULL, NULL, NULL, 1);
INSERT INTO JET (recordID, recordType, setID, lineNumber, sourceWindow, entryWindow, sourceJournal, transDate,
    entryDate, entryTime, "idNumber[10]", thePeriod, theYear, acctPtr, amount, inclusiveAmount, cf, cardPtr,
    cardRef, invoicePtr, userID) VALUES (47, 1, 19, 1, 21, 21, 0, '2016-05-01', '2016-05-01', 36001,
    CAST('TR0001' AS BLOB), 11, 2016, 26, 100, 100, X'02000000', NULL, NULL, NULL, 1);
