-- Leave: leave taken on a pay line (JET leavePtr); notesPtr a memo.
CREATE TABLE Leave (recordID INT, recordType SHORT, notesPtr INT, leaveStartDate DATE, leaveEndDate DATE);
INSERT INTO Leave VALUES (1, 1, 8, '2016-06-06', '2016-06-07');
INSERT INTO Leave VALUES (2, 1, NULL, '2016-06-08', NULL);
