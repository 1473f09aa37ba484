-- TaxCode: the tax codes; N-T is the default item tax code.
CREATE TABLE TaxCode (recordID INT, recordType SHORT, "code[4]" BYTES, taxCodeType SHORT);
INSERT INTO TaxCode VALUES (1, 1, CAST('GST' AS BLOB), 1);
INSERT INTO TaxCode VALUES (2, 1, CAST('N-T' AS BLOB), 1);
INSERT INTO TaxCode VALUES (3, 1, CAST('FRE' AS BLOB), 1);
