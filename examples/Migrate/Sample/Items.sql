-- Items: stock items (type 8) and activities (type 57); no quantity on hand is negative.
CREATE TABLE Items (recordID INT, recordType SHORT, onHand DECIMAL, currentBalance DECIMAL, costPrice DECIMAL);
INSERT INTO Items VALUES (1, 8, 3, 150.00, 50.00);
INSERT INTO Items VALUES (2, 8, 0, 0, 22.50);
INSERT INTO Items VALUES (3, 57, 0, 0, 0);
