-- AutoItems: the build recipe of item 4: a header (componentItem NULL, quantity built) and its components.
CREATE TABLE AutoItems (recordID INT, recordType SHORT, bldItem INT, componentItem INT, quantity DECIMAL);
INSERT INTO AutoItems VALUES (1, 1, 4, NULL, 1);
INSERT INTO AutoItems VALUES (2, 1, 4, 1, 2);
INSERT INTO AutoItems VALUES (3, 1, 4, 2, 1);
