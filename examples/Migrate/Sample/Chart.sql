-- Chart: accounts. acctType is the account type minus one (0 asset, 1 liability, 2 equity, 3 income, 4 cost of
-- sales, 5 expense); subAcctType 1 bank, 2 receivable, 3 other current asset, 6 credit card, 7 payable, 8 other current
-- liability, 11 equity; level 1 headers, level 2 details under upPtr; caf bit 0 credit account, bits 7/8 direct entry
-- and valid BSB of a checking account (caAlphaInfo: bank details); no account has a foreign currency.
-- netActivity(y)(m): last and this fiscal year by month, budgets(y)(m): this and next fiscal year (12: 13th period).
CREATE TABLE Chart (recordID INT, recordType SHORT, acctType SHORT, subAcctType SHORT, acctNum INT,
    "acctName[32]" BYTES, level SHORT, upPtr INT, isHeader SHORT, isChecking SHORT, isInactive SHORT,
    caAlphaInfo INT, caf BITS, currentBalance DECIMAL, preActivity DECIMAL, beginBalance DECIMAL,
    openBalance DECIMAL, lastCheck INT, TaxCodeID INT, statementDate DATE, CurrencyRecordID INT,
    CurrExchAcctRecordID INT, "netActivity(0)(0)" DECIMAL DEFAULT 0, "netActivity(0)(1)" DECIMAL DEFAULT 0,
    "netActivity(0)(2)" DECIMAL DEFAULT 0, "netActivity(0)(3)" DECIMAL DEFAULT 0,
    "netActivity(0)(4)" DECIMAL DEFAULT 0, "netActivity(0)(5)" DECIMAL DEFAULT 0,
    "netActivity(0)(6)" DECIMAL DEFAULT 0, "netActivity(0)(7)" DECIMAL DEFAULT 0,
    "netActivity(0)(8)" DECIMAL DEFAULT 0, "netActivity(0)(9)" DECIMAL DEFAULT 0,
    "netActivity(0)(10)" DECIMAL DEFAULT 0, "netActivity(0)(11)" DECIMAL DEFAULT 0,
    "netActivity(0)(12)" DECIMAL DEFAULT 0, "netActivity(1)(0)" DECIMAL DEFAULT 0,
    "netActivity(1)(1)" DECIMAL DEFAULT 0, "netActivity(1)(2)" DECIMAL DEFAULT 0,
    "netActivity(1)(3)" DECIMAL DEFAULT 0, "netActivity(1)(4)" DECIMAL DEFAULT 0,
    "netActivity(1)(5)" DECIMAL DEFAULT 0, "netActivity(1)(6)" DECIMAL DEFAULT 0,
    "netActivity(1)(7)" DECIMAL DEFAULT 0, "netActivity(1)(8)" DECIMAL DEFAULT 0,
    "netActivity(1)(9)" DECIMAL DEFAULT 0, "netActivity(1)(10)" DECIMAL DEFAULT 0,
    "netActivity(1)(11)" DECIMAL DEFAULT 0, "netActivity(1)(12)" DECIMAL DEFAULT 0,
    "budgets(0)(0)" DECIMAL DEFAULT 0, "budgets(0)(1)" DECIMAL DEFAULT 0, "budgets(0)(2)" DECIMAL DEFAULT 0,
    "budgets(0)(3)" DECIMAL DEFAULT 0, "budgets(0)(4)" DECIMAL DEFAULT 0, "budgets(0)(5)" DECIMAL DEFAULT 0,
    "budgets(0)(6)" DECIMAL DEFAULT 0, "budgets(0)(7)" DECIMAL DEFAULT 0, "budgets(0)(8)" DECIMAL DEFAULT 0,
    "budgets(0)(9)" DECIMAL DEFAULT 0, "budgets(0)(10)" DECIMAL DEFAULT 0, "budgets(0)(11)" DECIMAL DEFAULT 0,
    "budgets(1)(0)" DECIMAL DEFAULT 0, "budgets(1)(1)" DECIMAL DEFAULT 0, "budgets(1)(2)" DECIMAL DEFAULT 0,
    "budgets(1)(3)" DECIMAL DEFAULT 0, "budgets(1)(4)" DECIMAL DEFAULT 0, "budgets(1)(5)" DECIMAL DEFAULT 0,
    "budgets(1)(6)" DECIMAL DEFAULT 0, "budgets(1)(7)" DECIMAL DEFAULT 0, "budgets(1)(8)" DECIMAL DEFAULT 0,
    "budgets(1)(9)" DECIMAL DEFAULT 0, "budgets(1)(10)" DECIMAL DEFAULT 0, "budgets(1)(11)" DECIMAL DEFAULT 0);
INSERT INTO Chart VALUES (1, 1, 0, 0, 0, CAST('Assets' AS BLOB), 1, NULL, 1, 0, 0, NULL, X'00000000', 0, 0, 0,
    0, 0, NULL, NULL, NULL, NULL, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Chart VALUES (11, 1, 0, 1, 1110, CAST('Cheque Account' AS BLOB), 2, 1, 0, 1, 0, 10, X'80010000',
    12450, 0, 12500, 0, 1005, NULL, '2016-05-31', NULL, NULL, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1500, -250,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Chart VALUES (16, 1, 0, 1, 1120, CAST('Electronic Clearing Account' AS BLOB), 2, 1, 0, 0, 0, NULL,
    X'00000000', 0, 0, 0, 0, 0, NULL, NULL, NULL, NULL, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Chart VALUES (17, 1, 0, 1, 1130, CAST('Undeposited Funds' AS BLOB), 2, 1, 0, 0, 0, NULL,
    X'00000000', 0, 0, 0, 0, 0, NULL, NULL, NULL, NULL, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Chart VALUES (18, 1, 0, 3, 1300, CAST('Inventory' AS BLOB), 2, 1, 0, 0, 0, NULL, X'00000000', 150,
    0, 150, 0, 0, NULL, NULL, NULL, NULL, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Chart VALUES (21, 1, 0, 2, 1200, CAST('Trade Debtors' AS BLOB), 2, 1, 0, 0, 0, NULL, X'00000000',
    1100, 0, 1100, 0, 0, NULL, NULL, NULL, NULL, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1100, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Chart VALUES (2, 1, 1, 0, 0, CAST('Liabilities' AS BLOB), 1, NULL, 1, 0, 0, NULL, X'01000000', 0,
    0, 0, 0, 0, NULL, NULL, NULL, NULL, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Chart VALUES (22, 1, 1, 7, 2200, CAST('Trade Creditors' AS BLOB), 2, 2, 0, 0, 0, NULL,
    X'01000000', 550, 0, 550, 0, 0, NULL, NULL, NULL, NULL, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Chart VALUES (23, 1, 1, 8, 2310, CAST('GST Collected' AS BLOB), 2, 2, 0, 0, 0, NULL, X'01000000',
    100, 0, 100, 0, 0, NULL, NULL, NULL, NULL, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Chart VALUES (24, 1, 1, 8, 2330, CAST('GST Paid' AS BLOB), 2, 2, 0, 0, 0, NULL, X'01000000', -55,
    0, -55, 0, 0, NULL, NULL, NULL, NULL, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Chart VALUES (25, 1, 1, 8, 2410, CAST('PAYG Withholding Payable' AS BLOB), 2, 2, 0, 0, 0, NULL,
    X'01000000', 300, 0, 300, 0, 0, NULL, NULL, NULL, NULL, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Chart VALUES (26, 1, 1, 6, 2100, CAST('Business Credit Card' AS BLOB), 2, 2, 0, 1, 0, 11,
    X'01010000', 0, 0, 0, 0, 0, NULL, NULL, NULL, NULL, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Chart VALUES (27, 1, 1, 8, 2420, CAST('Superannuation Payable' AS BLOB), 2, 2, 0, 0, 0, NULL,
    X'01000000', 95, 0, 95, 0, 0, NULL, NULL, NULL, NULL, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Chart VALUES (3, 1, 2, 0, 0, CAST('Equity' AS BLOB), 1, NULL, 1, 0, 0, NULL, X'01000000', 0, 0, 0,
    0, 0, NULL, NULL, NULL, NULL, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Chart VALUES (31, 1, 2, 11, 3800, CAST('Retained Earnings' AS BLOB), 2, 3, 0, 0, 0, NULL,
    X'01000000', 10000, 0, 10000, 0, 0, NULL, NULL, NULL, NULL, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Chart VALUES (32, 1, 2, 11, 3900, CAST('Current Year Earnings' AS BLOB), 2, 3, 0, 0, 0, NULL,
    X'01000000', 0, 0, 0, 0, 0, NULL, NULL, NULL, NULL, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Chart VALUES (33, 1, 2, 11, 3910, CAST('Historical Balancing' AS BLOB), 2, 3, 0, 0, 0, NULL,
    X'01000000', 0, 0, 0, 0, 0, NULL, NULL, NULL, NULL, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Chart VALUES (4, 1, 3, 0, 0, CAST('Income' AS BLOB), 1, NULL, 1, 0, 0, NULL, X'01000000', 0, 0, 0,
    0, 0, NULL, NULL, NULL, NULL, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Chart VALUES (41, 1, 3, 0, 4100, CAST('Sales' AS BLOB), 2, 4, 0, 0, 0, NULL, X'01000000', 1000, 0,
    1000, 0, 0, 1, NULL, NULL, NULL, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 2000, 2000, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Chart VALUES (42, 1, 3, 0, 4200, CAST('Freight Collected' AS BLOB), 2, 4, 0, 0, 0, NULL,
    X'01000000', 0, 0, 0, 0, 0, 1, NULL, NULL, NULL, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Chart VALUES (43, 1, 3, 0, 4300, CAST('Late Fees Collected' AS BLOB), 2, 4, 0, 0, 0, NULL,
    X'01000000', 0, 0, 0, 0, 0, 3, NULL, NULL, NULL, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Chart VALUES (5, 1, 4, 0, 0, CAST('Cost of Sales' AS BLOB), 1, NULL, 1, 0, 0, NULL, X'00000000',
    0, 0, 0, 0, 0, NULL, NULL, NULL, NULL, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Chart VALUES (51, 1, 4, 0, 5100, CAST('Purchases' AS BLOB), 2, 5, 0, 0, 0, NULL, X'00000000', 500,
    0, 500, 0, 0, 1, NULL, NULL, NULL, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Chart VALUES (6, 1, 5, 0, 0, CAST('Expenses' AS BLOB), 1, NULL, 1, 0, 0, NULL, X'00000000', 0, 0,
    0, 0, 0, NULL, NULL, NULL, NULL, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Chart VALUES (61, 1, 5, 0, 6100, CAST('General Expenses' AS BLOB), 2, 6, 0, 0, 0, NULL,
    X'00000000', 50, 0, 50, 0, 0, 1, NULL, NULL, NULL, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 100, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Chart VALUES (62, 1, 5, 0, 6200, CAST('Wages & Salaries' AS BLOB), 2, 6, 0, 0, 0, NULL,
    X'00000000', 1000, 0, 1000, 0, 0, 2, NULL, NULL, NULL, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Chart VALUES (63, 1, 5, 0, 6300, CAST('Superannuation' AS BLOB), 2, 6, 0, 0, 0, NULL, X'00000000',
    95, 0, 95, 0, 0, 2, NULL, NULL, NULL, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Chart VALUES (64, 1, 5, 0, 6400, CAST('Freight Paid' AS BLOB), 2, 6, 0, 0, 0, NULL, X'00000000',
    0, 0, 0, 0, 0, 1, NULL, NULL, NULL, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Chart VALUES (65, 1, 5, 0, 6500, CAST('Late Fees Paid' AS BLOB), 2, 6, 0, 0, 0, NULL, X'00000000',
    0, 0, 0, 0, 0, 3, NULL, NULL, NULL, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
