-- Payroll: payroll settings (type 61) and tax table rows (type 62, eWages.eTaxTable).
CREATE TABLE Payroll (recordID INT, recordType SHORT, feesDesc INT, descPtr INT,
    maritalStatus SHORT, lowEnd DECIMAL, highEnd DECIMAL, taxAmount DECIMAL, taxPercent DECIMAL);
INSERT INTO Payroll (recordID, recordType, feesDesc, descPtr) VALUES (1, 61, NULL, NULL);
INSERT INTO Payroll (recordID, recordType, maritalStatus, lowEnd, highEnd, taxAmount, taxPercent) VALUES (2, 62, 1, 0, 355, 0, 0);
INSERT INTO Payroll (recordID, recordType, maritalStatus, lowEnd, highEnd, taxAmount, taxPercent) VALUES (3, 62, 1, 355, 99999, 0, 19);
INSERT INTO Payroll (recordID, recordType, maritalStatus, lowEnd, highEnd, taxAmount, taxPercent) VALUES (4, 62, 2, 0, 99999, 0, 32.5);
