-- RecurringJET: recurring cash transactions, grouped by setID (line 0 the header). sourceWindow compares with
-- PremierWindowOwner: 5 payments, 6 receipts, 4 general journal, 21 transfers. rcf bit 7 tax inclusive, 10-11 BAS
-- report type, 13 do not recur, 14 stop after performTimes, 15 stop on stopDate, 16 prompt, 17 automatic, 20 paid;
-- recurPeriod the frequency; alertType 0 none.
CREATE TABLE RecurringJET (recordID INT, recordType SHORT, setID INT, lineNumber INT, sourceWindow SHORT,
    "recurName[32]" BYTES, "followingID[10]" BYTES, origDate DATE, lastDoneDate DATE, nextDue DATE,
    repeatedDate DATE, stopDate DATE, recurPeriod SHORT, performTimes SHORT, remainingTimes SHORT,
    advDayRemind SHORT, advDayRemindLeft SHORT, alertType SHORT, alertUserID INT, rcf BITS, CurrencyRecordID INT,
    paymentMethod INT, memoPtr INT, CategoryID INT, acctPtr INT, amount DECIMAL, inclusiveAmount DECIMAL,
    cardPtr INT, remitStatus SHORT, jobPtr INT, lineMemoPtr INT, units DECIMAL, taxCodeID INT);
INSERT INTO RecurringJET VALUES (1, 1, 1, 0, 5, CAST('Monthly parts order' AS BLOB), CAST('1003' AS BLOB),
    '2015-08-01', '2016-06-01', '2016-07-01', NULL, NULL, 2, 0, 0, 0, 0, 0, 1, X'80000200', NULL, 8, 9, 10, 11,
    110, 110, 202, 0, NULL, NULL, 0, NULL);
INSERT INTO RecurringJET VALUES (2, 1, 1, 1, 5, CAST('Monthly parts order' AS BLOB), CAST('1003' AS BLOB),
    '2015-08-01', '2016-06-01', '2016-07-01', NULL, NULL, 2, 0, 0, 0, 0, 0, 1, X'80000000', NULL, NULL, NULL,
    NULL, 61, 100, 110, NULL, 0, 2, NULL, 0, 1);
INSERT INTO RecurringJET VALUES (3, 1, 2, 0, 4, CAST('Quarterly accrual' AS BLOB), CAST('GJ0002' AS BLOB),
    '2015-09-30', '2016-03-31', '2016-06-30', NULL, '2016-12-31', 3, 4, 1, 0, 0, 0, 1, X'00400100', NULL, NULL, 6,
    NULL, 61, 50, 50, NULL, 0, NULL, NULL, 0, 2);
INSERT INTO RecurringJET VALUES (4, 1, 2, 1, 4, CAST('Quarterly accrual' AS BLOB), CAST('GJ0002' AS BLOB),
    '2015-09-30', '2016-03-31', '2016-06-30', NULL, '2016-12-31', 3, 4, 1, 0, 0, 0, 1, X'00010000', NULL, NULL,
    NULL, NULL, 11, 50, 50, NULL, 0, NULL, NULL, 0, NULL);
