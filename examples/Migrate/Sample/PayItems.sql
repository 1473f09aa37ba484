-- PayItems: payroll lists of up to 20 record ids (recList) by record type, owned by parentRec, parentFile the
-- option: 77 an employee's pay categories (parentFile 11), 224 categories linked to an entitlement, 228 state payroll
-- tax categories (option 1), 72 exemptions of a category (option 24), 78-109 payment summary boxes 1-32 (option 23).
CREATE TABLE PayItems (recordID INT, recordType SHORT, parentRec INT, parentFile SHORT, "recList(0)" INT,
    "recList(1)" INT, "recList(2)" INT, "recList(3)" INT, "recList(4)" INT, "recList(5)" INT, "recList(6)" INT,
    "recList(7)" INT, "recList(8)" INT, "recList(9)" INT, "recList(10)" INT, "recList(11)" INT, "recList(12)" INT,
    "recList(13)" INT, "recList(14)" INT, "recList(15)" INT, "recList(16)" INT, "recList(17)" INT,
    "recList(18)" INT, "recList(19)" INT);
INSERT INTO PayItems (recordID, recordType, parentRec, parentFile, "recList(0)", "recList(1)", "recList(2)",
    "recList(3)", "recList(4)", "recList(5)", "recList(6)") VALUES (1, 77, 301, 11, 1, 6, 7, 8, 9, 10, 12);
INSERT INTO PayItems (recordID, recordType, parentRec, parentFile, "recList(0)", "recList(1)", "recList(2)",
    "recList(3)", "recList(4)") VALUES (2, 77, 302, 11, 2, 3, 6, 8, 11);
INSERT INTO PayItems (recordID, recordType, parentRec, parentFile, "recList(0)", "recList(1)") VALUES (3, 224,
    10, 0, 1, 2);
INSERT INTO PayItems (recordID, recordType, parentRec, parentFile, "recList(0)", "recList(1)", "recList(2)",
    "recList(3)") VALUES (4, 228, 0, 1, 1, 2, 3, 8);
INSERT INTO PayItems (recordID, recordType, parentRec, parentFile, "recList(0)") VALUES (5, 72, 9, 24, 6);
INSERT INTO PayItems (recordID, recordType, parentRec, parentFile, "recList(0)", "recList(1)",
    "recList(2)") VALUES (6, 78, 4, 23, 1, 2, 3);
INSERT INTO PayItems (recordID, recordType, parentRec, parentFile, "recList(0)") VALUES (7, 106, 6, 23, 6);
