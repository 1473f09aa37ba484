-- Foreign-currency use: AUD is the local currency; USD links the trade debtors and creditors
-- accounts 14 and 15. Account 12 is a USD bank account, 13 a USD receivable; invoices 5 and 6 and cash sets 4 and 5
-- are in foreign currencies (CurrencyTag 1-4). Customer 103 trades in USD (its balance, 300 USD, is the balance of
-- 14; invoice 5 is its USD sale). Accounts 19 and 28 are the exchange accounts (CurrExchAcctRecordID) of 14 and 15:
-- a foreign account's balances are in its currency and the exchange account holds the local difference (the code
-- takes a local amount as the USD amount times 0.75: 300 USD is 225, so 19 holds -75; 180 USD is 135, so 28 holds
-- -45). Purchase 6 and spend money set 5 (tax TaxInfo 5) store their amounts negative, as the sample's purchases
-- and spend money do.
INSERT INTO Currency VALUES (1, 1, CAST('AUD' AS BLOB), 1, NULL, NULL);
INSERT INTO Currency VALUES (2, 1, CAST('USD' AS BLOB), 0.75, 14, 15);
INSERT INTO Currency VALUES (3, 1, CAST('NZD' AS BLOB), 1.08, NULL, NULL);
UPDATE Misc SET LocalCurrencyRecordID = 1 WHERE recordType = 2;
INSERT INTO Chart VALUES (12, 1, 0, 1, 1150, CAST('USD Cheque Account' AS BLOB), 2, 1, 0, 0, 0, NULL,
    X'00000000', 750, 0, 750, 0, 0, NULL, NULL, 2, NULL, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Chart VALUES (13, 1, 0, 2, 1210, CAST('USD Receivables' AS BLOB), 2, 1, 0, 0, 0, NULL,
    X'00000000', 0, 0, 0, 0, 0, NULL, NULL, 2, NULL, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Chart VALUES (14, 1, 0, 2, 1220, CAST('USD Trade Debtors' AS BLOB), 2, 1, 0, 0, 0, NULL,
    X'00000000', 300, 0, 300, 0, 0, NULL, NULL, 2, 19, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Chart VALUES (15, 1, 1, 7, 2210, CAST('USD Trade Creditors' AS BLOB), 2, 2, 0, 0, 0, NULL,
    X'01000000', 180, 0, 180, 0, 0, NULL, NULL, 2, 28, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Chart VALUES (19, 1, 0, 2, 1230, CAST('USD Trade Debtors Exchange' AS BLOB), 2, 1, 0, 0, 0, NULL,
    X'00000000', -75, 0, -75, 0, 0, NULL, NULL, NULL, NULL, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Chart VALUES (28, 1, 1, 7, 2220, CAST('USD Trade Creditors Exchange' AS BLOB), 2, 2, 0, 0, 0, NULL,
    X'01000000', -45, 0, -45, 0, 0, NULL, NULL, NULL, NULL, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
UPDATE Cards SET CurrencyRecordID = 2, currentBalance = 300, highestInvoice = 132, highestBalance = 300
    WHERE recordID = 103;
INSERT INTO CurrencyTag VALUES (1, 1, 0.75, 2, 5, 15);
INSERT INTO CurrencyTag VALUES (2, 1, 0.75, 2, 6, 15);
INSERT INTO CurrencyTag VALUES (3, 1, 1.08, 3, 7, 7);
INSERT INTO CurrencyTag VALUES (4, 1, 0.75, 2, 9, 7);
INSERT INTO Invoice VALUES (5, 22, 3, 1, 26, 1, 0, CAST('00000005' AS BLOB), CAST('' AS BLOB), '2016-01-20',
    NULL, 2016, 7, 103, NULL, NULL, NULL, 5, NULL, NULL, 0, 0, NULL, X'00000000', 10, 132, 12, 0, 0, NULL, 132, 0,
    0, 0, 0, 14);
INSERT INTO Invoice VALUES (6, 23, 2, 2, 27, 2, 0, CAST('00000006' AS BLOB), CAST('' AS BLOB), '2016-01-25',
    NULL, 2016, 7, 202, NULL, NULL, NULL, 7, NULL, NULL, 0, 0, NULL, X'00000000', 10, -55, -5, 0, 0, NULL, 0, 0,
    0, 0, -55, 0);
INSERT INTO JET VALUES (7, 1, 4, 0, 19, 19, 0, '2016-02-01', '2016-02-01', 36000, CAST('GJ0003' AS BLOB), 8,
    2016, 12, 300, 300, X'00000000', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, NULL, 0, 0,
    NULL, NULL, NULL, NULL, 0, 1, 0, 0, NULL, 0, NULL, NULL, 0, NULL, NULL, 0, 3);
INSERT INTO JET VALUES (8, 1, 4, 1, 19, 19, 0, '2016-02-01', '2016-02-01', 36001, CAST('GJ0003' AS BLOB), 8,
    2016, 13, 300, 300, X'00010000', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, NULL, 0, 0,
    NULL, NULL, NULL, NULL, 0, 1, 0, 0, NULL, 0, NULL, NULL, 0, NULL, NULL, 0, 3);
INSERT INTO JET VALUES (9, 1, 5, 0, 22, 22, 3, '2016-02-02', '2016-02-02', 36000, CAST('1004' AS BLOB), 8,
    2016, 12, 33, 33, X'00010000', 202, 202, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, NULL, 0, 0, NULL,
    NULL, NULL, NULL, 0, 1, 0, 0, NULL, 0, NULL, NULL, 0, NULL, NULL, 0, 4);
INSERT INTO JET VALUES (10, 1, 5, 1, 22, 22, 3, '2016-02-02', '2016-02-02', 36001, CAST('1004' AS BLOB), 8,
    2016, 61, 30, 33, X'00000000', 202, 202, NULL, NULL, 1, NULL, NULL, NULL, NULL, NULL, 0, NULL, 0, 0, NULL,
    NULL, NULL, NULL, 0, 1, 0, 0, NULL, 0, NULL, NULL, 0, NULL, NULL, 0, 4);
INSERT INTO TaxInfo VALUES (4, 15, 5, 1, NULL, X'00000000', 120, 120, 12.0, 10, 0);
INSERT INTO TaxInfo VALUES (5, 7, 9, 1, NULL, X'00000000', -30, -30, -3.0, 10, 0);
