-- RecurringSaleJournal: lines of recurring sales (type 32) and purchases (type 33), parentPtr the template; lineType
-- 0 data line; descPtr an alpha record (memo); rilf bit 0 include tax.
CREATE TABLE RecurringSaleJournal (recordID INT, recordType SHORT, parentPtr INT, lineNumber INT,
    lineType SHORT, lineDate DATE, itemPtr INT, jobPtr INT, descPtr INT, acctPtr INT, taxCodeID INT,
    locationPtr INT, quantity DECIMAL, unitPrice DECIMAL, discount DECIMAL, amount DECIMAL,
    inclusiveAmount DECIMAL, inclusivePrice DECIMAL, rilf BITS);
INSERT INTO RecurringSaleJournal VALUES (1, 32, 1, 0, 0, NULL, 1, NULL, NULL, NULL, 1, NULL, 2, 100, 0, 200,
    220, 110, X'00000000');
INSERT INTO RecurringSaleJournal VALUES (2, 32, 1, 1, 0, NULL, NULL, 2, 42, 41, 1, NULL, 1, 50, 0, 50, 55, 55,
    X'01000000');
INSERT INTO RecurringSaleJournal VALUES (3, 33, 2, 0, 0, NULL, NULL, NULL, NULL, 61, 1, NULL, 1, 80, 0, 80,
    88, 88, X'00000000');
INSERT INTO RecurringSaleJournal VALUES (4, 33, 2, 1, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL,
    NULL, NULL, 0, NULL, X'00000000');
