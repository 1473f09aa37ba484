-- Terms: payment terms. financeType is the payment type (2 net days, 5 day of month after EOM);
-- termsDays/termsPercent the early payment discount, financeDays/financePercent the balance due and late charge.
-- 1-2 company defaults (customers, suppliers), 3-8 cards (101-103, 201-203).
CREATE TABLE Terms (recordID INT, recordType SHORT, termsPercent DECIMAL, financePercent DECIMAL,
    financeType SHORT, termsDays SHORT, financeDays SHORT);
INSERT INTO Terms VALUES (1, 1, 2.0, 1.5, 2, 7, 30);
INSERT INTO Terms VALUES (2, 1, 0, 0, 5, 0, 15);
INSERT INTO Terms VALUES (3, 1, 2.0, 1.5, 2, 7, 30);
INSERT INTO Terms VALUES (4, 1, 0, 0, 2, 0, 14);
INSERT INTO Terms VALUES (5, 1, 0, 2.0, 3, 0, 20);
INSERT INTO Terms VALUES (6, 1, 0, 0, 5, 0, 30);
INSERT INTO Terms VALUES (7, 1, 1.0, 0, 4, 10, 30);
INSERT INTO Terms VALUES (8, 1, 0, 0, 2, 0, 21);
