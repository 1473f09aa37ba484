-- RecurringSaleInvoices: recurring and memorised sales (type 22) and purchases (type 23); status 1 recurring,
-- 0 memorised (BusinessEventRecordStatus); rivf bit 2 tax inclusive; shipToPtr an IPText record; freight totals
-- and taxCodeFreight give the freight line.
CREATE TABLE RecurringSaleInvoices (recordID INT, recordType SHORT, sourceWindow SHORT, status SHORT,
    invType SHORT, "recurName[32]" BYTES, "followingID[10]" BYTES, origDate DATE, lastDoneDate DATE, nextDue DATE,
    repeatedOnDate DATE, stopDate DATE, recurPeriod SHORT, performTimes SHORT, remainingTimes SHORT,
    advDayRemind SHORT, advDayRemindLeft SHORT, alertType SHORT, alertUserID INT, rivf BITS, CurrencyRecordID INT,
    customer INT, salesman INT, shipToPtr INT, shipViaPtr INT, termsPtr INT, inqSourcePtr INT, CategoryID INT,
    invDelType SHORT, totalFreight DECIMAL, totalInclusiveFreight DECIMAL, taxCodeFreight INT);
INSERT INTO RecurringSaleInvoices VALUES (1, 22, 26, 1, 1, CAST('Monthly widgets' AS BLOB),
    CAST('00000014' AS BLOB), '2015-07-01', '2016-06-01', '2016-07-01', NULL, NULL, 2, 0, 0, 0, 0, 0, 1,
    X'40000000', NULL, 101, 301, 3, 3, 3, 5, 10, 0, 10, 11, 1);
INSERT INTO RecurringSaleInvoices VALUES (2, 23, 27, 0, 2, CAST('Parts order' AS BLOB), CAST('' AS BLOB),
    '2016-02-15', NULL, NULL, NULL, NULL, NULL, 0, 0, 0, 0, 0, NULL, X'04000000', NULL, 202, NULL, NULL, NULL, 7,
    NULL, NULL, 0, 0, 0, NULL);
