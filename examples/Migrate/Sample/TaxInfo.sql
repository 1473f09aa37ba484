-- TaxInfo: the tax of a transaction; recordType is the owner's file (15 invoice, 7 cash transaction),
-- ownerPtr its record (for cash, the first line of the set).
CREATE TABLE TaxInfo (recordID INT, recordType SHORT, ownerPtr INT, taxCodeID INT, taxTotal DECIMAL);
INSERT INTO TaxInfo VALUES (1, 15, 1, 1, 10.00);
INSERT INTO TaxInfo VALUES (2, 15, 2, 2, 0);
INSERT INTO TaxInfo VALUES (3, 7, 1, 1, 5.00);
