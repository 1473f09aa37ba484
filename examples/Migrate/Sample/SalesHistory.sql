-- SalesHistory: sales history of a card by fiscal year (type 19: dollarsSold(m) by month from July, 12 the 13th
-- period) and payment summary adjustments of an employee (type 63, 144 lump sum: gcBoxAdjust(i) per box, descPtr an
-- alpha record of descriptions, RFBAmount[8] a double unless gcf bit 11 is set).
CREATE TABLE SalesHistory (recordID INT, recordType SHORT, cardPtr INT, theYear SHORT,
    "dollarsSold(0)" DECIMAL DEFAULT 0, "dollarsSold(1)" DECIMAL DEFAULT 0, "dollarsSold(2)" DECIMAL DEFAULT 0,
    "dollarsSold(3)" DECIMAL DEFAULT 0, "dollarsSold(4)" DECIMAL DEFAULT 0, "dollarsSold(5)" DECIMAL DEFAULT 0,
    "dollarsSold(6)" DECIMAL DEFAULT 0, "dollarsSold(7)" DECIMAL DEFAULT 0, "dollarsSold(8)" DECIMAL DEFAULT 0,
    "dollarsSold(9)" DECIMAL DEFAULT 0, "dollarsSold(10)" DECIMAL DEFAULT 0, "dollarsSold(11)" DECIMAL DEFAULT 0,
    "dollarsSold(12)" DECIMAL DEFAULT 0, deathBenefitPopup SHORT DEFAULT 0, "gcBoxAdjust(0)" DECIMAL DEFAULT 0,
    "gcBoxAdjust(1)" DECIMAL DEFAULT 0, "gcBoxAdjust(2)" DECIMAL DEFAULT 0, "gcBoxAdjust(3)" DECIMAL DEFAULT 0,
    "gcBoxAdjust(4)" DECIMAL DEFAULT 0, "gcBoxAdjust(5)" DECIMAL DEFAULT 0, "gcBoxAdjust(6)" DECIMAL DEFAULT 0,
    "gcBoxAdjust(7)" DECIMAL DEFAULT 0, "gcBoxAdjust(8)" DECIMAL DEFAULT 0, "gcBoxAdjust(9)" DECIMAL DEFAULT 0,
    "gcBoxAdjust(10)" DECIMAL DEFAULT 0, "gcBoxAdjust(11)" DECIMAL DEFAULT 0, "gcBoxAdjust(12)" DECIMAL DEFAULT 0,
    "gcBoxAdjust(13)" DECIMAL DEFAULT 0, "gcBoxAdjust(14)" DECIMAL DEFAULT 0, "gcBoxAdjust(15)" DECIMAL DEFAULT 0,
    "gcBoxAdjust(16)" DECIMAL DEFAULT 0, "gcBoxAdjust(17)" DECIMAL DEFAULT 0, "gcBoxAdjust(18)" DECIMAL DEFAULT 0,
    "gcBoxAdjust(19)" DECIMAL DEFAULT 0, "gcBoxAdjust(20)" DECIMAL DEFAULT 0, "gcBoxAdjust(21)" DECIMAL DEFAULT 0,
    "gcBoxAdjust(22)" DECIMAL DEFAULT 0, "gcBoxAdjust(23)" DECIMAL DEFAULT 0, "gcBoxAdjust(24)" DECIMAL DEFAULT 0,
    "gcBoxAdjust(25)" DECIMAL DEFAULT 0, "gcBoxAdjust(26)" DECIMAL DEFAULT 0, "gcBoxAdjust(27)" DECIMAL DEFAULT 0,
    "gcBoxAdjust(28)" DECIMAL DEFAULT 0, "gcBoxAdjust(29)" DECIMAL DEFAULT 0, "gcBoxAdjust(30)" DECIMAL DEFAULT 0,
    "gcBoxAdjust(31)" DECIMAL DEFAULT 0, descPtr INT, "RFBAmount[8]" BYTES, gcf BITS,
    RESCAmount DECIMAL DEFAULT 0, RESCAdjustmentAmt DECIMAL DEFAULT 0, PaymentDate DATE);
INSERT INTO SalesHistory (recordID, recordType, cardPtr, theYear, "dollarsSold(2)",
    "dollarsSold(9)") VALUES (1, 19, 101, 2016, 110, 143);
INSERT INTO SalesHistory (recordID, recordType, cardPtr, theYear, "dollarsSold(2)") VALUES (2, 19, 102, 2016,
    200);
INSERT INTO SalesHistory (recordID, recordType, cardPtr, theYear, "gcBoxAdjust(0)", "gcBoxAdjust(20)",
    descPtr, "RFBAmount[8]", gcf, PaymentDate) VALUES (3, 63, 301, 2016, 100, 10, 41, X'0000000000000000',
    X'00000000', NULL);
INSERT INTO SalesHistory (recordID, recordType, cardPtr, theYear, descPtr, "RFBAmount[8]", gcf,
    PaymentDate) VALUES (4, 144, 302, 2016, NULL, X'0000000000000000', X'00000000', NULL);
