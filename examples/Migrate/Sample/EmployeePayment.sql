-- EmployeePayment: the net pay allocation of a pay (type 210; parentPtr the pay's first line, bankAlphaInfo the
-- bank details alpha record; per account netPayAllocType/netPayAllocAmount and the calculated calcAmount).
CREATE TABLE EmployeePayment (recordID INT, recordType SHORT, parentPtr INT, bankAlphaInfo INT,
    numBankAccts SHORT, "netPayAllocType(0)" SHORT DEFAULT 0, "netPayAllocAmount(0)" DECIMAL DEFAULT 0,
    "calcAmount(0)" DECIMAL DEFAULT 0, "netPayAllocType(1)" SHORT DEFAULT 0,
    "netPayAllocAmount(1)" DECIMAL DEFAULT 0, "calcAmount(1)" DECIMAL DEFAULT 0,
    "netPayAllocType(2)" SHORT DEFAULT 0, "netPayAllocAmount(2)" DECIMAL DEFAULT 0,
    "calcAmount(2)" DECIMAL DEFAULT 0);
INSERT INTO EmployeePayment VALUES (1, 210, 36, 20, 2, 1, 0, 1410, 2, 200, 200, 0, 0, 0);
INSERT INTO EmployeePayment VALUES (2, 210, 43, 21, 1, 1, 0, 912, 0, 0, 0, 0, 0, 0);
