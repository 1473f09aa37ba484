-- SINVASLPX: activity slips (slipPtr) billed on an invoice (invPurChqPtr); recordFlag 22 sale, 23 purchase,
-- 10 cash receipt.
CREATE TABLE SINVASLPX (recordID INT, recordType SHORT, slipPtr INT, invPurChqPtr INT, allocatedUnits DECIMAL,
    allocatedDollars DECIMAL, recordFlag SHORT);
INSERT INTO SINVASLPX VALUES (1, 1, 1, 9, 2, 240, 22);
INSERT INTO SINVASLPX VALUES (2, 1, 2, 9, 40, 34, 22);
