-- Memos: notes of 17 NUL-separated parts (memoInfo[V]) owned by parentPtr in file parentFile.
-- 3-4 recurring pay memos.
-- 5-7 cash transaction memos, 8 leave notes, 9 recurring payment details (MemoInfo3 the encrypted card number).
CREATE TABLE Memos (recordID INT, recordType SHORT, parentPtr INT, parentFile SHORT, "memoInfo[V]" TEXT);
INSERT INTO Memos VALUES (1, 1, 101, 2,
    CAST(replace('Prefers delivery before noon.|Call ahead.|||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Memos VALUES (2, 1, 1, 18,
    CAST(replace('Fragile: pack with care.||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Memos VALUES (3, 1, 1, 38,
    CAST(replace('Standard fortnightly pay||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Memos VALUES (4, 1, 4, 38,
    CAST(replace('Standard weekly pay||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Memos VALUES (5, 1, 1, 7, CAST(replace('Shop supplies||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Memos VALUES (6, 1, 13, 7,
    CAST(replace('Year end accrual||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Memos VALUES (7, 1, 31, 7,
    CAST(replace('Stocktake adjustment||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Memos VALUES (8, 1, 1, 39, CAST(replace('Annual leave||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Memos VALUES (9, 1, 1, 26,
    X'4D6F6E74686C79207061727473206F7264657200007AA9A97477A9A97477A9A97477A9A974004361726F6C2050617274730039204465706F742053747265657400303032333435000000003038322D3030310031313232333334340050617274732042616E6B0000000000');
