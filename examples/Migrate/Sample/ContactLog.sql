-- ContactLog: contacts with a card (whatCard); notesPtr an alpha record; logTime the time of day.
CREATE TABLE ContactLog (recordID INT, recordType SHORT, whatCard INT, logDate DATE, logTime INT,
    nextContact DATE, notesPtr INT);
INSERT INTO ContactLog VALUES (1, 1, 101, '2016-03-01', 36000, '2016-04-01', 30);
INSERT INTO ContactLog VALUES (2, 1, 201, '2016-05-02', 50400, NULL, 31);
