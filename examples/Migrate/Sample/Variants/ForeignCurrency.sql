-- Foreign-currency use: AUD is the local currency; USD links the trade debtors and creditors
-- accounts 14 and 15. Account 13 is a USD receivable; invoices 5 and 6 and cash sets 4 and 5 are
-- in foreign currencies (CurrencyTag set).
INSERT INTO Currency VALUES (1, 1, CAST('AUD' AS BLOB), NULL, NULL);
INSERT INTO Currency VALUES (2, 1, CAST('USD' AS BLOB), 14, 15);
INSERT INTO Currency VALUES (3, 1, CAST('NZD' AS BLOB), NULL, NULL);
INSERT INTO Chart VALUES (12, 1, 1, 2);
INSERT INTO Chart VALUES (13, 1, 2, 2);
INSERT INTO Chart VALUES (14, 1, 2, 2);
INSERT INTO Chart VALUES (15, 1, 7, 2);
INSERT INTO Invoice VALUES (5, 22, 3, 1, 26, 1);
INSERT INTO Invoice VALUES (6, 23, 2, 2, 27, 2);
INSERT INTO JET VALUES (7, 1, 4, 0, 19, 12, NULL, 0, 3);
INSERT INTO JET VALUES (8, 1, 4, 1, 19, 13, NULL, 0, 3);
INSERT INTO JET VALUES (9, 1, 5, 0, 22, 12, NULL, 0, 4);
INSERT INTO JET VALUES (10, 1, 5, 1, 22, 61, NULL, 0, 4);
INSERT INTO TaxInfo VALUES (4, 15, 5, 1, 12.00);
INSERT INTO TaxInfo VALUES (5, 7, 9, 1, 3.00);
