-- IPText: sale and purchase texts of 7 NUL-separated parts: ship-to addresses (parentFile 15 invoices, 27 recurring
-- sales) and line descriptions (parentFile 16, the invoice line).
CREATE TABLE IPText (recordID INT, recordType SHORT, parentFile SHORT, parentPtr INT, "alphaInfo[V]" TEXT);
INSERT INTO IPText VALUES (1, 1, 15, 1,
    CAST(replace('Brown Retail Pty Ltd|10 High Street|Parramatta NSW 2150|Australia|||', '|', char(0)) AS BLOB));
INSERT INTO IPText VALUES (2, 1, 16, 1, CAST(replace('Widget, blue||||||', '|', char(0)) AS BLOB));
INSERT INTO IPText VALUES (3, 1, 27, 1,
    CAST(replace('Brown Retail Pty Ltd|PO Box 10|Parramatta NSW 2150||||', '|', char(0)) AS BLOB));
INSERT INTO IPText VALUES (4, 1, 16, 2,
    CAST(replace('Installation services|September|||||', '|', char(0)) AS BLOB));
INSERT INTO IPText VALUES (5, 1, 16, 7, CAST(replace('Consulting, February||||||', '|', char(0)) AS BLOB));
