-- Memos: notes of 17 NUL-separated parts (memoInfo[V]) owned by parentPtr in file parentFile.
-- 3-4 recurring pay memos.
CREATE TABLE Memos (recordID INT, recordType SHORT, parentPtr INT, parentFile SHORT, "memoInfo[V]" TEXT);
INSERT INTO Memos VALUES (1, 1, 101, 2,
    CAST(replace('Prefers delivery before noon.|Call ahead.|||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Memos VALUES (2, 1, 1, 18,
    CAST(replace('Fragile: pack with care.||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Memos VALUES (3, 1, 1, 38,
    CAST(replace('Standard fortnightly pay||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Memos VALUES (4, 1, 4, 38,
    CAST(replace('Standard weekly pay||||||||||||||||', '|', char(0)) AS BLOB));
