-- Payroll: payment summary settings (type 61: feesDesc, descPtr alpha records of the company details and the
-- field descriptions) and tax table rows (type 62, eWages.eTaxTable; maritalStatus is the tax table id).
CREATE TABLE Payroll (recordID INT, recordType SHORT, feesDesc INT, descPtr INT, maritalStatus SHORT,
    lowEnd DECIMAL, highEnd DECIMAL, taxAmount DECIMAL, taxPercent DECIMAL);
INSERT INTO Payroll (recordID, recordType, feesDesc, descPtr) VALUES (1, 61, NULL, NULL);
INSERT INTO Payroll (recordID, recordType, maritalStatus, lowEnd, highEnd, taxAmount, taxPercent) VALUES (2,
    62, 1, 0, 355, 0, 0);
INSERT INTO Payroll (recordID, recordType, maritalStatus, lowEnd, highEnd, taxAmount, taxPercent) VALUES (3,
    62, 1, 355, 99999, 0, 19);
INSERT INTO Payroll (recordID, recordType, maritalStatus, lowEnd, highEnd, taxAmount, taxPercent) VALUES (4,
    62, 2, 0, 99999, 0, 32.5);
INSERT INTO Payroll (recordID, recordType, feesDesc, descPtr) VALUES (5, 61, 17, 18);
