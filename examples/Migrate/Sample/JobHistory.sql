-- JobHistory: job history (type 51, jobPtr a job) and category history (type 131, jobPtr a category) per account:
-- balances and budget, totalBalance(y)(m) by fiscal year (0 last, 1 this) and month (12: 13th period).
CREATE TABLE JobHistory (recordID INT, recordType SHORT, jobPtr INT, accountPtr INT, openBalance DECIMAL,
    preBalance DECIMAL, currentBalance DECIMAL, postBalance DECIMAL, budget DECIMAL,
    "totalBalance(0)(0)" DECIMAL DEFAULT 0, "totalBalance(0)(1)" DECIMAL DEFAULT 0,
    "totalBalance(0)(2)" DECIMAL DEFAULT 0, "totalBalance(0)(3)" DECIMAL DEFAULT 0,
    "totalBalance(0)(4)" DECIMAL DEFAULT 0, "totalBalance(0)(5)" DECIMAL DEFAULT 0,
    "totalBalance(0)(6)" DECIMAL DEFAULT 0, "totalBalance(0)(7)" DECIMAL DEFAULT 0,
    "totalBalance(0)(8)" DECIMAL DEFAULT 0, "totalBalance(0)(9)" DECIMAL DEFAULT 0,
    "totalBalance(0)(10)" DECIMAL DEFAULT 0, "totalBalance(0)(11)" DECIMAL DEFAULT 0,
    "totalBalance(0)(12)" DECIMAL DEFAULT 0, "totalBalance(1)(0)" DECIMAL DEFAULT 0,
    "totalBalance(1)(1)" DECIMAL DEFAULT 0, "totalBalance(1)(2)" DECIMAL DEFAULT 0,
    "totalBalance(1)(3)" DECIMAL DEFAULT 0, "totalBalance(1)(4)" DECIMAL DEFAULT 0,
    "totalBalance(1)(5)" DECIMAL DEFAULT 0, "totalBalance(1)(6)" DECIMAL DEFAULT 0,
    "totalBalance(1)(7)" DECIMAL DEFAULT 0, "totalBalance(1)(8)" DECIMAL DEFAULT 0,
    "totalBalance(1)(9)" DECIMAL DEFAULT 0, "totalBalance(1)(10)" DECIMAL DEFAULT 0,
    "totalBalance(1)(11)" DECIMAL DEFAULT 0, "totalBalance(1)(12)" DECIMAL DEFAULT 0);
INSERT INTO JobHistory VALUES (1, 51, 2, 41, 0, 0, 100, 100, 5000, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 100, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO JobHistory VALUES (2, 51, 2, 61, 0, 20, 50, 50, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 20, 0, 50, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO JobHistory VALUES (3, 51, 3, 41, 0, 0, 240, 240, 1000, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 240, 0, 0, 0, 0, 0);
INSERT INTO JobHistory VALUES (4, 131, 10, 61, 0, 15, 100, 100, 0, 0, 0, 0, 15, 0, 0, 0, 0, 0, 0, 0, 0, 5,
    100, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO JobHistory VALUES (5, 131, 11, 41, 0, 0, 200, 200, 0, 0, 0, 0, 0, 0, 200, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
