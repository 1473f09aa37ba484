-- TaxInfo: the tax of a transaction per tax code; recordType is the owner's file (15 invoice, 7 cash transaction),
-- ownerPtr its record (for cash, the first line of the set); elementPtr the element of a consolidated code.
-- Cash: 3 set 1, 6 set 6, 7 set 7; invoices: the rest. 4-5 are in Variants/ForeignCurrency.sql.
CREATE TABLE TaxInfo (recordID INT, recordType SHORT, ownerPtr INT, taxCodeID INT, elementPtr INT, tif BITS,
    subTotal DECIMAL, taxBasis DECIMAL, taxTotal DECIMAL, rate DECIMAL, ECRate DECIMAL);
INSERT INTO TaxInfo VALUES (1, 15, 1, 1, NULL, X'00000000', 100, 100, 10.0, 10, 0);
INSERT INTO TaxInfo VALUES (2, 15, 2, 2, NULL, X'00000000', 200, 0, 0, 0, 0);
INSERT INTO TaxInfo VALUES (3, 7, 1, 1, NULL, X'00000000', 50, 50, 5.0, 10, 0);
INSERT INTO TaxInfo VALUES (6, 7, 11, 1, NULL, X'00000000', 200, 200, 20, 10, 0);
INSERT INTO TaxInfo VALUES (7, 7, 13, 2, NULL, X'00000000', 100, 0, 0, 0, 0);
