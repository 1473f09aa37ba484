-- Location: the first record is the default location. lf bit 0/1 set: open for buying/selling;
-- addressPtr and notesPtr are alpha records.
CREATE TABLE Location (recordID INT, recordType SHORT, "locationID[11]" BYTES, "locationName[31]" BYTES,
    addressPtr INT, notesPtr INT, lf BITS);
INSERT INTO Location VALUES (1, 1, CAST('HQ' AS BLOB), CAST('Head Office' AS BLOB), 14, 15, X'03000000');
INSERT INTO Location VALUES (2, 1, CAST('STORE' AS BLOB), CAST('Botany Store' AS BLOB), 16, NULL,
    X'02000000');
