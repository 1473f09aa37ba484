-- ActivitySlips: activity slips (type 59) and timesheet entries (type 220) of a card (cardPtr); custPtr the customer,
-- activityPtr the activity, jobPtr the job, payrollCategory the pay category, cashPtr the pay line that paid it;
-- sf bits 0-3 the timesheet status (3 paid); payStatus 0 pay, 1 don't pay; times in seconds since 1904 (0: none).
-- Slip 5 has no date and is skipped.
CREATE TABLE ActivitySlips (recordID INT, recordType SHORT, cardPtr INT, "slipNumber[10]" BYTES,
    slipDate DATE, custPtr INT, activityPtr INT, billingUnits DECIMAL, adjustment DECIMAL, alreadyBilled DECIMAL,
    activityRate DECIMAL, adjustDollars DECIMAL, billedDollars DECIMAL, startTime INT, stopTime INT, jobPtr INT,
    payrollCategory INT, sf BITS, payStatus SHORT, duration INT, slipAlphaInfo INT, cashPtr INT);
INSERT INTO ActivitySlips VALUES (1, 59, 301, CAST('SL0001' AS BLOB), '2016-02-10', 103, 3, 2, 0, 2, 120, 0,
    240, 2082877200, 2082884400, 3, NULL, X'00000000', 1, 7200, 40, NULL);
INSERT INTO ActivitySlips VALUES (2, 59, 301, CAST('SLIPNO0002' AS BLOB), '2016-02-11', 103, 6, 40, 0, 40,
    0.85, 0, 34, 0, 0, 3, NULL, X'00000000', 1, NULL, NULL, NULL);
INSERT INTO ActivitySlips VALUES (3, 220, 302, CAST('TS0001' AS BLOB), '2016-06-03', NULL, NULL, 38, 0, 0, 25,
    0, 0, 0, 0, NULL, 2, X'03000000', 0, NULL, NULL, 44);
INSERT INTO ActivitySlips VALUES (4, 220, 302, CAST('TS0002' AS BLOB), '2016-06-03', 101, NULL, 2, 0, 0, 37.5,
    0, 0, 0, 0, 2, 3, X'03000000', 0, NULL, NULL, 44);
INSERT INTO ActivitySlips VALUES (5, 59, 302, CAST('SL0005' AS BLOB), NULL, 101, 3, 1, 0, 0, 120, 0, 0, 0, 0,
    NULL, NULL, X'00000000', 1, NULL, NULL, NULL);
