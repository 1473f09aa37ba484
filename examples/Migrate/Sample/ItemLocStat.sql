-- ItemLocStat: quantity on hand of an item at a location.
CREATE TABLE ItemLocStat (recordID INT, recordType SHORT, itemPtr INT, locationPtr INT, onHand DECIMAL);
INSERT INTO ItemLocStat VALUES (1, 1, 1, 1, 2);
INSERT INTO ItemLocStat VALUES (2, 1, 1, 2, 1);
INSERT INTO ItemLocStat VALUES (3, 1, 4, 1, 0);
