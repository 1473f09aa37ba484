-- Cards: cards by record type: 15 customers (101-103), 16 suppliers (201-203), 17 employees (301-302).
-- Employees: notesPtr and EmpAlphaInfo are alpha records of the bank details; numBankAccts net pay allocations
-- (netPayAllocType/netPayAllocAmount per account).
CREATE TABLE Cards (recordID INT, recordType SHORT, notesPtr INT, EmpAlphaInfo INT, numBankAccts SHORT,
    "netPayAllocType(0)" SHORT DEFAULT 0, "netPayAllocAmount(0)" DECIMAL DEFAULT 0,
    "netPayAllocType(1)" SHORT DEFAULT 0, "netPayAllocAmount(1)" DECIMAL DEFAULT 0,
    "netPayAllocType(2)" SHORT DEFAULT 0, "netPayAllocAmount(2)" DECIMAL DEFAULT 0);
INSERT INTO Cards (recordID, recordType, notesPtr, EmpAlphaInfo, numBankAccts, "netPayAllocType(0)",
    "netPayAllocAmount(0)", "netPayAllocType(1)", "netPayAllocAmount(1)") VALUES (301, 17, 19, 20, 2, 1, 0, 2,
    200);
INSERT INTO Cards (recordID, recordType, notesPtr, EmpAlphaInfo, numBankAccts,
    "netPayAllocType(0)") VALUES (302, 17, 21, NULL, 1, 1);
