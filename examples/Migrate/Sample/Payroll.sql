-- Payroll: payment summary settings (type 61: feesDesc, descPtr alpha records of the company details and the
-- field descriptions) and tax table rows (type 62, eWages.eTaxTable; maritalStatus is the tax table id).
CREATE TABLE Payroll (recordID INT, recordType SHORT, feesDesc INT, descPtr INT, maritalStatus SHORT,
    lowEnd DECIMAL, highEnd DECIMAL, taxAmount DECIMAL, taxPercent DECIMAL);
INSERT INTO Payroll VALUES (1, 61, NULL, NULL, NULL, NULL, NULL, NULL, NULL);
INSERT INTO Payroll VALUES (2, 62, NULL, NULL, 1, 0, 355, 0, 0);
INSERT INTO Payroll VALUES (3, 62, NULL, NULL, 1, 355, 99999, 0, 19);
INSERT INTO Payroll VALUES (4, 62, NULL, NULL, 2, 0, 99999, 0, 32.5);
INSERT INTO Payroll VALUES (5, 61, 17, 18, NULL, NULL, NULL, NULL, NULL);
