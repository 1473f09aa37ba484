-- BusinessCal: one record per year; holidays[46] has bit i set when day i of the year (from 1 January) is a
-- holiday; impDates is an alpha record of month notes.
CREATE TABLE BusinessCal (recordID INT, recordType SHORT, impDates INT, year SHORT, "holidays[46]" BYTES);
INSERT INTO BusinessCal VALUES (1, 1, 12, 2015, CAST(X'01000002' || zeroblob(42) AS BLOB));
INSERT INTO BusinessCal VALUES (2, 1, 13, 2016, CAST(X'01000002' || zeroblob(42) AS BLOB));
