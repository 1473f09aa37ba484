-- TaxInfo: the tax of a transaction per tax code; recordType is the owner's file (15 invoice, 7 cash transaction),
-- ownerPtr its record (for cash, the first line of the set); elementPtr the element of a consolidated code. The
-- tax of a purchase or a spend money is negative.
-- Cash: 3 set 1, 6 set 6, 7 set 7; invoices: the rest. 4-5 are in Variants/ForeignCurrency.sql.
CREATE TABLE TaxInfo (recordID INT, recordType SHORT, ownerPtr INT, taxCodeID INT, elementPtr INT, tif BITS,
    subTotal DECIMAL, taxBasis DECIMAL, taxTotal DECIMAL, rate DECIMAL, ECRate DECIMAL);
INSERT INTO TaxInfo VALUES (1, 15, 1, 1, NULL, X'00000000', 100, 100, 10.0, 10, 0);
INSERT INTO TaxInfo VALUES (2, 15, 2, 2, NULL, X'00000000', 200, 0, 0, 0, 0);
INSERT INTO TaxInfo VALUES (3, 7, 1, 1, NULL, X'00000000', -50, -50, -5.0, 10, 0);
INSERT INTO TaxInfo VALUES (6, 7, 11, 1, NULL, X'00000000', 200, 200, 20, 10, 0);
INSERT INTO TaxInfo VALUES (7, 7, 13, 2, NULL, X'00000000', 100, 0, 0, 0, 0);
INSERT INTO TaxInfo VALUES (8, 15, 3, 1, NULL, X'00000000', -100, -100, -10, 10, 0);
INSERT INTO TaxInfo VALUES (9, 15, 4, 1, NULL, X'00000000', -90, -90, -9, 10, 0);
INSERT INTO TaxInfo VALUES (10, 15, 7, 1, NULL, X'00000000', 90, 90, 9, 10, 0);
INSERT INTO TaxInfo VALUES (11, 15, 8, 1, NULL, X'00000000', 260, 260, 26, 10, 0);
INSERT INTO TaxInfo VALUES (12, 15, 9, 1, NULL, X'00000000', 274, 274, 27.4, 10, 0);
INSERT INTO TaxInfo VALUES (13, 15, 10, 1, NULL, X'00000000', -80, -80, -8, 10, 0);
INSERT INTO TaxInfo VALUES (14, 15, 11, 1, NULL, X'00000000', -115, -115, -11.5, 10, 0);
INSERT INTO TaxInfo VALUES (15, 15, 12, 3, NULL, X'00000000', 0, 0, 0, 0, 0);
INSERT INTO TaxInfo VALUES (16, 15, 13, 1, NULL, X'00000000', 130, 130, 13, 10, 0);
