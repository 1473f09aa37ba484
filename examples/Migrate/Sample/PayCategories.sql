-- PayCategories: payroll categories by record type: 38 wages (isDetail 0: built-in totals by sortOrder, 0 gross
-- wages, 32 gross hours; prcf bit 1 hourly), 39 deductions, 40 tax, 41 employer expenses, 50 entitlements,
-- 205 superannuation (prcf bits 10-12 the super type, 6 guarantee, 4 salary sacrifice); prcf bits 6-7 the calculation
-- and 8-9 the limit kind; deductPctBase/limitPctBase name the basis category. 1 base salary, 2 base hourly (company
-- baseWageRec).
CREATE TABLE PayCategories (recordID INT, recordType SHORT, "name[32]" BYTES, prcf BITS, isDetail SHORT,
    sortOrder SHORT, expenseAcct INT, payableAcct INT, reduceBaseHours SHORT, payMult DECIMAL, fixedRate DECIMAL,
    deductPct DECIMAL, deductAmt DECIMAL, deductAmtBase SHORT, deductPctBase INT, limitPct DECIMAL,
    limitAmt DECIMAL, limitAmtBase SHORT, limitPctBase INT, threshold DECIMAL, exclusionLimit DECIMAL);
INSERT INTO PayCategories VALUES (1, 38, CAST('Base Salary' AS BLOB), X'00000000', 1, 0, 62, NULL, 0, 1, NULL,
    NULL, NULL, 0, NULL, NULL, NULL, 0, NULL, NULL, NULL);
INSERT INTO PayCategories VALUES (2, 38, CAST('Base Hourly' AS BLOB), X'02000000', 1, 0, 62, NULL, 0, 1, NULL,
    NULL, NULL, 0, NULL, NULL, NULL, 0, NULL, NULL, NULL);
INSERT INTO PayCategories VALUES (3, 38, CAST('Overtime (1.5x)' AS BLOB), X'22000000', 1, 0, 62, NULL, 1, 1.5,
    NULL, NULL, NULL, 0, NULL, NULL, NULL, 0, NULL, NULL, NULL);
INSERT INTO PayCategories VALUES (4, 38, CAST('Gross Wages' AS BLOB), X'00000000', 0, 0, NULL, NULL, 0, NULL,
    NULL, NULL, NULL, 0, NULL, NULL, NULL, 0, NULL, NULL, NULL);
INSERT INTO PayCategories VALUES (5, 38, CAST('Gross Hours' AS BLOB), X'00000000', 0, 32, NULL, NULL, 0, NULL,
    NULL, NULL, NULL, 0, NULL, NULL, NULL, 0, NULL, NULL, NULL);
INSERT INTO PayCategories VALUES (6, 40, CAST('PAYG Withholding' AS BLOB), X'00000000', 1, 0, NULL, 25, 0,
    NULL, NULL, NULL, NULL, 0, NULL, NULL, NULL, 0, NULL, NULL, NULL);
INSERT INTO PayCategories VALUES (7, 39, CAST('Union Fees' AS BLOB), X'80000000', 1, 0, NULL, 25, 0, NULL,
    NULL, 0, 10, 1, NULL, 0, 0, 0, NULL, NULL, NULL);
INSERT INTO PayCategories VALUES (8, 205, CAST('Superannuation Guarantee' AS BLOB), X'40180000', 1, 0, 63, 27,
    0, NULL, NULL, 9.5, 0, 0, 4, 0, 0, 0, NULL, 450, 450);
INSERT INTO PayCategories VALUES (9, 205, CAST('Salary Sacrifice' AS BLOB), X'80100000', 1, 0, NULL, 27, 0,
    NULL, NULL, 0, 50, 1, NULL, 0, 0, 0, NULL, 0, 0);
INSERT INTO PayCategories VALUES (10, 50, CAST('Holiday Leave Accrual' AS BLOB), X'40000000', 1, 0, NULL,
    NULL, 0, NULL, NULL, 7.6923, 0, 0, 5, NULL, NULL, 0, NULL, NULL, NULL);
INSERT INTO PayCategories VALUES (11, 50, CAST('Sick Leave Accrual' AS BLOB), X'80000000', 1, 0, NULL, NULL,
    0, NULL, NULL, 0, 3, 1, NULL, NULL, NULL, 0, NULL, NULL, NULL);
INSERT INTO PayCategories VALUES (13, 39, CAST('Child Support' AS BLOB), X'40000000', 1, 0, NULL, 25, 0, NULL,
    NULL, 5, 0, 0, 4, 0, 0, 0, NULL, NULL, NULL);
INSERT INTO PayCategories VALUES (12, 41, CAST('Workers Compensation' AS BLOB), X'40000000', 1, 0, 61, 25, 0,
    NULL, NULL, 1.5, 0, 0, 4, 0, 0, 0, NULL, 0, NULL);
