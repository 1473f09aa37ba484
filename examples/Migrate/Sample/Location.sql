-- Location: the first record is the default location.
CREATE TABLE Location (recordID INT, recordType SHORT);
INSERT INTO Location VALUES (1, 1);
INSERT INTO Location VALUES (2, 1);
