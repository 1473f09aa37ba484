-- Misc: the company record (type 2), the system record (type 1) and the users (type 52).
-- Company: empty serial number and registration; CoPref5 bit 2 (enterprise) and bit 8 (CDEP missing) clear;
-- defAccount(4) is the default purchase account.
-- System: customInfo[600] holds the password of files before 7.05 at offset 56 (offset 4 before 2.00).
-- Users: passInfo[16] is MD5 over the ASCII text PASSWORD + recordID + Julian day number of userSince
-- (Administrator: SECRET12457205, Alice: ALICE22457463).
CREATE TABLE Misc (recordID INT, recordType SHORT,
    "compName[42]" BYTES, "serialNumber[14]" BYTES, "regInfo[14]" BYTES, CoPref5 BITS, "defAccount(4)" INT,
    "customInfo[600]" BYTES,
    "userName[26]" BYTES, userSince DATE, "passInfo[16]" BYTES);
INSERT INTO Misc (recordID, recordType, "compName[42]", "serialNumber[14]", "regInfo[14]", CoPref5, "defAccount(4)")
    VALUES (1, 2, CAST('Sample Company Pty Ltd' AS BLOB), CAST('' AS BLOB), CAST('' AS BLOB), X'00000000', 22);
INSERT INTO Misc (recordID, recordType, "customInfo[600]")
    VALUES (2, 1, X'000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000053454352455400');
INSERT INTO Misc (recordID, recordType, "userName[26]", userSince, "passInfo[16]")
    VALUES (1, 52, CAST('Administrator' AS BLOB), '2015-07-01', X'C0D2B2146A947A403ECF36808FFFDCB9');
INSERT INTO Misc (recordID, recordType, "userName[26]", userSince, "passInfo[16]")
    VALUES (2, 52, CAST('Alice' AS BLOB), '2016-03-15', X'FBA4E7A3FDCEE029C427EC7560E57977');
