-- Cards: cards by record type: 15 customers (101-103), 16 suppliers (201-203, 203 the tax authority),
-- 17 employees (301-302), 18 personal (401). cf bits (CardFlagsOffset): 0 individual (name[52] holds 31 characters of
-- last name and 21 of first name), 1 hourly, 7 charge, 8/9 male/female, 19/20 employment status, 20 cheques enabled and
-- 26/27 do-not-use/registrations (suppliers, Tables.CFlags), 22 maintain credit limit. notesPtr, notes2Ptr,
-- moreEmpAlphaInfo and EmpAlphaInfo are alpha records; address1Ptr-address5Ptr AddressDetails; customList(i) custom
-- list values (Comments); codes bits 0-25 tags 1-26; recurPayRec the employee's recurring pay (PL); maritalStatus(0)
-- the tax table; numBankAccts the net pay allocations (netPayAllocType/netPayAllocAmount per account).
CREATE TABLE Cards (recordID INT, recordType SHORT, "cardID[16]" BYTES, "name[52]" TEXT, cf BITS,
    isInactive SHORT, notesPtr INT, notes2Ptr INT, paymentMethod INT, CurrencyRecordID INT, address1Ptr INT,
    address2Ptr INT, address3Ptr INT, address4Ptr INT, address5Ptr INT, "customList(0)" INT, "customList(1)" INT,
    "customList(2)" INT, codes BITS, paidInvoices INT, daysTillPaid INT, currentBalance DECIMAL,
    highestInvoice DECIMAL, highestBalance DECIMAL, lastTransaction DATE, lastPayment DATE, associatedSince DATE,
    invType SHORT, invDelType SHORT, billingRate DECIMAL, creditLimit DECIMAL, discPerCent DECIMAL, termsPtr INT,
    itemPriceLevel SHORT, defaultAcct INT, salesperson INT, invoiceComment INT, shippingMethod INT, taxStatus INT,
    taxStatusFreight INT, costPerHour DECIMAL, remittanceType SHORT, birthDate DATE, hireDate DATE,
    employmentBasis SHORT, employmentCategory SHORT, employmentStatus SHORT, employmentClassification INT,
    paySlipDelType SHORT, basePay DECIMAL, payFrequency SHORT, hoursInWorkFreq DECIMAL, witholdingVarTax DECIMAL,
    "maritalStatus(0)" SHORT, "allowances(0)" DECIMAL, "extraWithheld(0)" DECIMAL, termDate DATE,
    methodTermination SHORT, moreEmpAlphaInfo INT, recurPayRec INT, EmpAlphaInfo INT, numBankAccts SHORT,
    "netPayAllocType(0)" SHORT DEFAULT 0, "netPayAllocAmount(0)" DECIMAL DEFAULT 0,
    "netPayAllocType(1)" SHORT DEFAULT 0, "netPayAllocAmount(1)" DECIMAL DEFAULT 0,
    "netPayAllocType(2)" SHORT DEFAULT 0, "netPayAllocAmount(2)" DECIMAL DEFAULT 0);
INSERT INTO Cards VALUES (101, 15, CAST(X'435553303031' || zeroblob(10) AS BLOB), 'Brown Retail Pty Ltd',
    X'80004000', 0, 22, 23, 9, NULL, 1, 2, NULL, NULL, NULL, 14, NULL, NULL, X'05000000', 3, 21, 1100, 1100, 1650,
    '2016-06-10', '2016-03-20', '2015-07-01', 1, 1, 80, 5000, 0, 3, 1, 41, 301, 1, 3, 1, 1, 0, 0, NULL, NULL,
    NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0,
    0, 0, 0, 0, 0);
INSERT INTO Cards VALUES (102, 15, CAST(X'435553303032' || zeroblob(10) AS BLOB),
    'Green                          Tom                  ', X'01000000', 0, 24, NULL, 8, NULL, 3, NULL, NULL,
    NULL, NULL, 15, NULL, NULL, X'00000000', 1, 14, 0, 220, 220, '2016-02-01', '2016-02-15', '2015-09-01', 0, 0,
    80, 0, 5, 4, 0, NULL, NULL, NULL, NULL, NULL, NULL, 0, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL,
    NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, 0, 0, 0, 0, 0);
INSERT INTO Cards VALUES (103, 15, CAST(X'435553303033' || zeroblob(10) AS BLOB), 'White Consulting',
    X'00000000', 0, NULL, NULL, NULL, NULL, 4, NULL, NULL, NULL, NULL, NULL, NULL, NULL, X'00000000', 0, 0, 0, 0,
    0, NULL, NULL, '2016-01-10', 3, 2, 120, 2000, 0, 5, 2, 41, 302, 2, 4, 1, 1, 0, 0, NULL, NULL, NULL, NULL,
    NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, 0, 0, 0, 0,
    0);
INSERT INTO Cards VALUES (201, 16, CAST(X'535550303031' || zeroblob(10) AS BLOB), 'Bob Supplies Pty Ltd',
    X'00001000', 0, 25, NULL, NULL, NULL, 5, NULL, NULL, NULL, NULL, NULL, NULL, NULL, X'02000000', 2, 30, -550,
    -550, -1100, '2016-05-20', '2016-04-30', '2015-07-01', 1, 0, 0, 10000, 0, 6, 0, 51, NULL, 2, 4, 1, 1, 40, 0,
    NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL,
    NULL, NULL, 0, 0, 0, 0, 0, 0);
INSERT INTO Cards VALUES (202, 16, CAST(X'535550303032' || zeroblob(10) AS BLOB),
    'Parts                          Carol                ', X'01000008', 0, 26, NULL, NULL, NULL, 6, NULL, NULL,
    NULL, NULL, NULL, NULL, NULL, X'00000000', 0, 0, 0, 0, 0, NULL, NULL, '2015-08-01', 2, 1, 0, 0, 2.5, 7, 0, 61,
    NULL, NULL, NULL, NULL, NULL, NULL, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL,
    NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, 0, 0, 0, 0, 0);
INSERT INTO Cards VALUES (203, 16, CAST(X'41544F' || zeroblob(13) AS BLOB), 'Australian Taxation Office',
    X'00000000', 0, NULL, NULL, NULL, NULL, 7, NULL, NULL, NULL, NULL, NULL, NULL, NULL, X'00000000', 0, 0, 0, 0,
    0, NULL, NULL, '2015-07-01', 0, 0, 0, 0, 0, 8, 0, NULL, NULL, NULL, NULL, 2, 2, 0, 0, NULL, NULL, NULL, NULL,
    NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, 0, 0, 0, 0,
    0);
INSERT INTO Cards VALUES (301, 17, CAST(X'454D50303031' || zeroblob(10) AS BLOB),
    'Staff                          Sam                  ', X'01010800', 0, 19, 27, 9, NULL, 8, NULL, NULL, NULL,
    NULL, NULL, NULL, NULL, X'00000000', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 90, NULL,
    NULL, NULL, NULL, 62, NULL, NULL, NULL, NULL, NULL, 45, NULL, '1980-04-12', '2015-07-01', 1, 1, 0, 12, 1,
    52000, 2, 76, 0, 1, 0, 0, NULL, 0, 28, 1, 20, 2, 1, 0, 2, 200, 0, 0);
INSERT INTO Cards VALUES (302, 17, CAST(X'454D50303032' || zeroblob(10) AS BLOB),
    'Casual                         Pat                  ', X'03021000', 0, 21, NULL, NULL, NULL, NULL, NULL, NULL,
    NULL, NULL, NULL, NULL, NULL, X'00000000', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0,
    NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, NULL, '1995-11-30', '2016-01-04', 2, 1, 1, 13,
    0, 25, 1, 38, 0, 2, 0, 0, '2016-06-30', 1, NULL, 4, NULL, 1, 1, 0, 0, 0, 0, 0);
INSERT INTO Cards VALUES (401, 18, zeroblob(16), 'Personal                       Lee                  ',
    X'01000000', 0, 29, NULL, NULL, NULL, 10, NULL, NULL, NULL, NULL, NULL, NULL, NULL, X'00000000', NULL, NULL,
    NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL,
    NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL,
    NULL, NULL, NULL, NULL, NULL, 0, 0, 0, 0, 0, 0);
