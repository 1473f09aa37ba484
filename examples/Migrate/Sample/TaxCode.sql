-- TaxCode: the tax codes; N-T is the default item tax code. taxCodeType: 0 consolidated, 3 GST, 5 input taxed,
-- 6 luxury car tax (TaxCodeType); cardPtr the tax authority (supplier card 203); tcf bit 2 includes the code in the
-- tax return. Code 6 consolidates GST and LCT (ConsolidatedTaxCodes).
CREATE TABLE TaxCode (recordID INT, recordType SHORT, "code[4]" BYTES, "description[32]" BYTES,
    taxCodeType SHORT, rate DECIMAL, taxThreshold DECIMAL, cardPtr INT, taxPaidAcct INT, taxCollectedAcct INT,
    tcf BITS);
INSERT INTO TaxCode VALUES (1, 1, CAST('GST' AS BLOB), CAST('Goods & Services Tax' AS BLOB), 3, 10, 0, 203,
    24, 23, X'04000000');
INSERT INTO TaxCode VALUES (2, 1, CAST('N-T' AS BLOB), CAST('Not Reportable' AS BLOB), 3, 0, 0, NULL, NULL,
    NULL, X'00000000');
INSERT INTO TaxCode VALUES (3, 1, CAST('FRE' AS BLOB), CAST('GST Free' AS BLOB), 3, 0, 0, NULL, 24, 23,
    X'04000000');
INSERT INTO TaxCode VALUES (4, 1, CAST('ITS' AS BLOB), CAST('Input Taxed' AS BLOB), 5, 0, 0, NULL, 24, 23,
    X'04000000');
INSERT INTO TaxCode VALUES (5, 1, CAST('LCT' AS BLOB), CAST('Luxury Car Tax' AS BLOB), 6, 25, 57466, 203, 24,
    23, X'04000000');
INSERT INTO TaxCode VALUES (6, 1, CAST('GCT' AS BLOB), CAST('GST and Luxury Car Tax' AS BLOB), 0, 0, 0, NULL,
    NULL, NULL, X'04000000');
