-- ConsolidatedTaxCodes: the elements (tcElementID) of consolidated tax code 6, in seqNum order.
CREATE TABLE ConsolidatedTaxCodes (recordID INT, recordType SHORT, tcOwnerID INT, tcElementID INT,
    seqNum INT);
INSERT INTO ConsolidatedTaxCodes VALUES (1, 1, 6, 1, 1);
INSERT INTO ConsolidatedTaxCodes VALUES (2, 1, 6, 5, 2);
