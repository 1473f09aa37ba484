-- PL: recurring pay lines of the employees, grouped by setID (set 1 employee 301, set 2 employee 302); the first
-- line of a set holds the default category (CategoryID) and the memo (memoPtr); rcf bit 2 user-defined amount.
CREATE TABLE PL (recordID INT, recordType SHORT, setID INT, payrollCat INT, CategoryID INT, memoPtr INT,
    jobPtr INT, amount DECIMAL, units DECIMAL, rcf BITS);
INSERT INTO PL VALUES (1, 1, 1, 1, 1, 3, NULL, 2000, 0, X'00000000');
INSERT INTO PL VALUES (2, 1, 1, 7, NULL, NULL, NULL, 10, 0, X'04000000');
INSERT INTO PL VALUES (3, 1, 1, 8, NULL, NULL, NULL, 190, 0, X'00000000');
INSERT INTO PL VALUES (4, 1, 2, 2, 2, 4, 1, 950, 38, X'00000000');
INSERT INTO PL VALUES (5, 1, 2, 3, NULL, NULL, NULL, 0, 0, X'00000000');
