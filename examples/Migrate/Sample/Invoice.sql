-- Invoice: sales (type 22, window 26) and purchases (type 23, window 27). status: 0 quote, 1 order, 2 open, 3 closed;
-- invType (layout): 0 service, 1 item, 2 professional, 3 time billing. Amounts of sales positive, of purchases
-- negative (negated on migration); totalDue what is left after payments (sets 2 and 3 pay invoices 1 and 3). setID
-- is the invoice's cash set (0: none). ivf bit 2 tax inclusive.
-- 1 paid item sale, 2 open service sale, 3 part paid item bill, 4 purchase order without deposit (no order waits for
-- items to be received), 7 sale quote, 8 sale order, 9 time billing sale (activity slips 1-2), 10 purchase quote,
-- 11 professional bill with freight, 12 zero-amount sale, 13 professional sale with freight; 5-6 are foreign
-- (Variants/ForeignCurrency.sql).
CREATE TABLE Invoice (recordID INT, recordType SHORT, status SHORT, invType SHORT, sourceWindow SHORT,
    CurrencyTag INT, setID INT, "orderNumber[10]" BYTES, "theirNumber[22]" BYTES, date DATE, promiseDate DATE,
    theYear SHORT, thePeriod SHORT, customer INT, salesman INT, shipToPtr INT, shipViaPtr INT, termsPtr INT,
    inqSourcePtr INT, CategoryID INT, invDelType SHORT, orderStatus SHORT, orderBillPtr INT, ivf BITS,
    taxRate DECIMAL, origAmt DECIMAL, totalTaxes DECIMAL, totalFreight DECIMAL, totalInclusiveFreight DECIMAL,
    taxCodeFreight INT, totalPaid DECIMAL, totalDeposits DECIMAL, totalCredits DECIMAL, totalDiscounts DECIMAL,
    totalDue DECIMAL, paidDays SHORT);
INSERT INTO Invoice VALUES (1, 22, 3, 1, 26, NULL, 9, CAST('00000001' AS BLOB), CAST('PO-778' AS BLOB),
    '2015-09-01', NULL, 2016, 3, 101, 301, 1, 3, 3, 5, 10, 0, 0, NULL, X'04000000', 10, 110, 10, 0, 0, NULL, 110,
    0, 0, 0, 0, 14);
INSERT INTO Invoice VALUES (2, 22, 2, 0, 26, NULL, 10, CAST('00000002' AS BLOB), CAST('' AS BLOB),
    '2015-09-15', NULL, 2016, 3, 102, NULL, NULL, NULL, 4, NULL, NULL, 0, 0, NULL, X'00000000', 10, 200, 0, 0, 0,
    NULL, 0, 0, 0, 0, 200, 0);
INSERT INTO Invoice VALUES (3, 23, 2, 1, 27, NULL, 11, CAST('00000003' AS BLOB), CAST('INV-5521' AS BLOB),
    '2015-09-20', NULL, 2016, 3, 201, NULL, NULL, NULL, 6, NULL, NULL, 0, 0, NULL, X'00000000', 10, -110, -10, 0, 0,
    NULL, -55, 0, 0, 0, -55, 0);
INSERT INTO Invoice VALUES (4, 23, 1, 1, 27, NULL, 0, CAST('00000004' AS BLOB), CAST('' AS BLOB),
    '2015-10-15', '2015-11-01', 2016, 4, 201, NULL, NULL, NULL, 6, NULL, NULL, 0, 0, NULL, X'00000000', 10, -99, -9,
    0, 0, NULL, 0, 0, 0, 0, -99, 0);
INSERT INTO Invoice VALUES (7, 22, 0, 1, 26, NULL, 0, CAST('00000007' AS BLOB), CAST('' AS BLOB),
    '2016-01-05', NULL, 2016, 7, 102, NULL, NULL, NULL, 4, NULL, NULL, 0, 0, NULL, X'00000000', 10, 99, 9, 0, 0,
    NULL, 0, 0, 0, 0, 99, 0);
INSERT INTO Invoice VALUES (8, 22, 1, 1, 26, NULL, 0, CAST('00000008' AS BLOB), CAST('' AS BLOB),
    '2016-03-01', '2016-03-20', 2016, 9, 101, 301, NULL, NULL, 3, NULL, NULL, 0, 0, NULL, X'00000000', 10, 286,
    26, 0, 0, NULL, 0, 0, 0, 0, 286, 0);
INSERT INTO Invoice VALUES (9, 22, 2, 3, 26, NULL, 12, CAST('00000009' AS BLOB), CAST('' AS BLOB),
    '2016-02-28', NULL, 2016, 8, 103, 302, NULL, NULL, 5, NULL, NULL, 0, 0, NULL, X'00000000', 10, 301.4, 27.4, 0,
    0, NULL, 0, 0, 0, 0, 301.4, 0);
INSERT INTO Invoice VALUES (10, 23, 0, 2, 27, NULL, 0, CAST('00000010' AS BLOB), CAST('' AS BLOB),
    '2016-02-15', NULL, 2016, 8, 202, NULL, NULL, NULL, 7, NULL, NULL, 0, 0, NULL, X'00000000', 10, -88, -8, 0, 0,
    NULL, 0, 0, 0, 0, -88, 0);
INSERT INTO Invoice VALUES (11, 23, 2, 2, 27, NULL, 13, CAST('00000011' AS BLOB), CAST('CP-19' AS BLOB),
    '2016-03-10', NULL, 2016, 9, 202, NULL, NULL, NULL, 7, NULL, NULL, 0, 0, NULL, X'00000000', 10, -110, -11.5, -15,
    -16.5, 1, 0, 0, 0, 0, -126.5, 0);
INSERT INTO Invoice VALUES (12, 22, 3, 0, 26, NULL, 0, CAST('00000012' AS BLOB), CAST('' AS BLOB),
    '2016-03-15', NULL, 2016, 9, 102, NULL, NULL, NULL, 4, NULL, NULL, 0, 0, NULL, X'00000000', 10, 0, 0, 0, 0,
    NULL, 0, 0, 0, 0, 0, 14);
INSERT INTO Invoice VALUES (13, 22, 2, 2, 26, NULL, 14, CAST('00000013' AS BLOB), CAST('' AS BLOB),
    '2016-04-05', NULL, 2016, 10, 101, NULL, NULL, NULL, 3, NULL, 11, 0, 0, NULL, X'00000000', 10, 110, 13, 30,
    33, 1, 0, 0, 0, 0, 143, 0);
