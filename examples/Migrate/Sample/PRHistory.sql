-- PRHistory: payroll history of an employee (empRec) per category (catRec); type 42 history records (43 weekly
-- records are skipped); histType 0 amounts, 1 entitlement accruals; dollars(y,m) by year (0 last, 1 current payroll
-- year) and month from July.
CREATE TABLE PRHistory (recordID INT, recordType SHORT, catRec INT, empRec INT, histType SHORT,
    "carryOver(0)" DECIMAL, "carryOver(1)" DECIMAL, "w2Adjustment(0)" DECIMAL, "w2Adjustment(1)" DECIMAL,
    "dollars(0,0)" DECIMAL DEFAULT 0, "dollars(0,1)" DECIMAL DEFAULT 0, "dollars(0,2)" DECIMAL DEFAULT 0,
    "dollars(0,3)" DECIMAL DEFAULT 0, "dollars(0,4)" DECIMAL DEFAULT 0, "dollars(0,5)" DECIMAL DEFAULT 0,
    "dollars(0,6)" DECIMAL DEFAULT 0, "dollars(0,7)" DECIMAL DEFAULT 0, "dollars(0,8)" DECIMAL DEFAULT 0,
    "dollars(0,9)" DECIMAL DEFAULT 0, "dollars(0,10)" DECIMAL DEFAULT 0, "dollars(0,11)" DECIMAL DEFAULT 0,
    "dollars(1,0)" DECIMAL DEFAULT 0, "dollars(1,1)" DECIMAL DEFAULT 0, "dollars(1,2)" DECIMAL DEFAULT 0,
    "dollars(1,3)" DECIMAL DEFAULT 0, "dollars(1,4)" DECIMAL DEFAULT 0, "dollars(1,5)" DECIMAL DEFAULT 0,
    "dollars(1,6)" DECIMAL DEFAULT 0, "dollars(1,7)" DECIMAL DEFAULT 0, "dollars(1,8)" DECIMAL DEFAULT 0,
    "dollars(1,9)" DECIMAL DEFAULT 0, "dollars(1,10)" DECIMAL DEFAULT 0, "dollars(1,11)" DECIMAL DEFAULT 0);
INSERT INTO PRHistory VALUES (1, 42, 1, 301, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 5000, 5000, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO PRHistory VALUES (2, 42, 6, 301, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1000, 1000, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO PRHistory VALUES (3, 42, 8, 301, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 475, 475, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO PRHistory VALUES (4, 42, 10, 301, 1, 0, 38, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 12.67,
    12.67, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO PRHistory VALUES (5, 42, 2, 302, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 800, 850, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO PRHistory VALUES (6, 43, 2, 302, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0);
