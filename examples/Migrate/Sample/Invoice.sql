-- Invoice: sales (type 22, window 26) and purchases (type 23, window 27).
-- status: 0 quote, 1 order, 2 bill, 3 completed; invType: 0 service, 1 item, 2 professional.
-- Purchase order 4 has no deposit, so no order waits for items to be received.
CREATE TABLE Invoice (recordID INT, recordType SHORT, status SHORT, invType SHORT, sourceWindow SHORT, CurrencyTag INT);
INSERT INTO Invoice VALUES (1, 22, 3, 1, 26, NULL);
INSERT INTO Invoice VALUES (2, 22, 2, 0, 26, NULL);
INSERT INTO Invoice VALUES (3, 23, 2, 1, 27, NULL);
INSERT INTO Invoice VALUES (4, 23, 1, 1, 27, NULL);
