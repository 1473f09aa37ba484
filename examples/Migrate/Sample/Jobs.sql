-- Jobs: jobs (type 20: 1 header, 2 for customer 101, 3 for customer 103) and categories (type 128: 10, 11);
-- income, budget and adjusted budget are stored negated; descPtr an alpha record; jf bit 0 taxable.
CREATE TABLE Jobs (recordID INT, recordType SHORT, "jobNumber[16]" BYTES, upPtr INT, customerCardID INT,
    descPtr INT, isHeader SHORT, isInactive SHORT, jf BITS, openIncome DECIMAL, currentIncome DECIMAL,
    openCosts DECIMAL, currentCosts DECIMAL, openExpenses DECIMAL, currentExpenses DECIMAL, budget DECIMAL,
    adjBudget DECIMAL, percentCompleted DECIMAL, startDate DATE, endDate DATE, "totalIncome(0)(12)" DECIMAL,
    "totalCosts(0)(12)" DECIMAL, "totalExpenses(0)(12)" DECIMAL);
INSERT INTO Jobs VALUES (1, 20, CAST('J100' AS BLOB), NULL, NULL, NULL, 1, 0, X'00000000', 0, 0, 0, 0, 0, 0,
    0, 0, 0, NULL, NULL, 0, 0, 0);
INSERT INTO Jobs VALUES (2, 20, CAST('J101' AS BLOB), 1, 101, 37, 0, 0, X'01000000', 0, -100, 0, 0, 0, 50,
    -5000, -2500, 50, '2015-09-01', '2016-12-31', -100, 0, 50);
INSERT INTO Jobs VALUES (3, 20, CAST('J102' AS BLOB), 1, 103, 38, 0, 0, X'01000000', 0, -240, 0, 0, 0, 0,
    -1000, 0, 25, '2016-02-01', NULL, -240, 0, 0);
INSERT INTO Jobs VALUES (10, 128, CAST('NORTH     ' AS BLOB), NULL, NULL, 39, 0, 0, X'00000000', 0, 0, 0, 0,
    0, 0, 0, 0, 0, NULL, NULL, 0, 0, 0);
INSERT INTO Jobs VALUES (11, 128, CAST('SOUTH' AS BLOB), NULL, NULL, NULL, 0, 0, X'00000000', 0, 0, 0, 0, 0,
    0, 0, 0, 0, NULL, NULL, 0, 0, 0);
