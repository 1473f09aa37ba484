-- Terms: payment terms. financeType is the payment type (2 net days, 5 day of month after EOM);
-- termsDays/termsPercent the early payment discount, financeDays/financePercent the balance due and late charge.
CREATE TABLE Terms (recordID INT, recordType SHORT, termsPercent DECIMAL, financePercent DECIMAL,
    financeType SHORT, termsDays SHORT, financeDays SHORT);
INSERT INTO Terms VALUES (1, 1, 2.0, 1.5, 2, 7, 30);
INSERT INTO Terms VALUES (2, 1, 0, 0, 5, 0, 15);
