-- InvoiceLines: lines of sales (type 24) and purchases (type 25), parentPtr the invoice; lineType 0 data line;
-- itemPtr an item or activity; descPtr an Alpha record (the description); a sale's amounts positive, a purchase's quantities and amounts
-- negative (negated on migration), inclusiveAmount/inclusivePrice with tax; qtyReceived/qtyBilled received and billed
-- quantities.
CREATE TABLE InvoiceLines (recordID INT, recordType SHORT, parentPtr INT, lineNumber INT, lineType SHORT,
    lineDate DATE, itemPtr INT, jobPtr INT, descPtr INT, acctPtr INT, taxCodeID INT, locationPtr INT,
    orderBillPtr INT, quantity DECIMAL, unitPrice DECIMAL, discount DECIMAL, amount DECIMAL,
    inclusiveAmount DECIMAL, inclusivePrice DECIMAL, taxBasisAmt DECIMAL, cogsAmount DECIMAL, qtyReceived DECIMAL,
    qtyBilled DECIMAL, ilf BITS, calcMethod SHORT);
INSERT INTO InvoiceLines VALUES (1, 24, 1, 0, 0, '2015-09-01', 1, NULL, 43, NULL, 1, 1, NULL, 1, 100, 0, 100,
    110.0, 110.0, 100, 50, 1, 1, X'00000000', 0);
INSERT INTO InvoiceLines VALUES (2, 24, 2, 0, 0, '2015-09-15', NULL, NULL, 44, 41, 2, NULL, NULL, 1, 200, 0,
    200, 200, 200, 200, 0, 0, 0, X'00000000', 0);
INSERT INTO InvoiceLines VALUES (3, 25, 3, 0, 0, '2015-09-20', 1, NULL, NULL, NULL, 1, 1, NULL, -2, 50, 0, -100,
    -110.0, 55.0, -100, 0, -2, -2, X'00000000', 0);
INSERT INTO InvoiceLines VALUES (4, 25, 4, 0, 0, '2015-10-15', 2, NULL, NULL, NULL, 1, 2, NULL, -4, 22.5, 0,
    -90, -99.0, 24.75, -90, 0, 0, 0, X'00000000', 0);
INSERT INTO InvoiceLines VALUES (5, 24, 7, 0, 0, '2016-01-05', 2, NULL, NULL, NULL, 1, 1, NULL, 2, 45, 0, 90,
    99.0, 49.5, 90, 0, 0, 0, X'00000000', 0);
INSERT INTO InvoiceLines VALUES (6, 24, 8, 0, 0, '2016-03-01', 4, NULL, NULL, NULL, 1, 1, NULL, 1, 260, 0,
    260, 286.0, 286.0, 260, 0, 0, 0, X'00000000', 0);
INSERT INTO InvoiceLines VALUES (7, 24, 9, 0, 0, '2016-02-10', 3, 3, 45, NULL, 1, NULL, NULL, 2, 120, 0, 240,
    264.0, 132.0, 240, 0, 2, 2, X'00000000', 0);
INSERT INTO InvoiceLines VALUES (8, 24, 9, 1, 0, '2016-02-11', 6, 3, NULL, NULL, 1, NULL, NULL, 40, 0.85, 0,
    34, 37.4, 0.94, 34, 0, 40, 40, X'00000000', 0);
INSERT INTO InvoiceLines VALUES (9, 25, 10, 0, 0, '2016-02-15', NULL, NULL, NULL, 61, 1, NULL, NULL, -1, 80, 0,
    -80, -88.0, 88.0, -80, 0, 0, 0, X'00000000', 0);
INSERT INTO InvoiceLines VALUES (10, 25, 11, 0, 0, '2016-03-10', NULL, 2, NULL, 61, 1, NULL, NULL, -1, 100, 0,
    -100, -110.0, 110.0, -100, 0, 0, 0, X'00000000', 0);
INSERT INTO InvoiceLines VALUES (11, 24, 12, 0, 0, '2016-03-15', NULL, NULL, NULL, 41, 2, NULL, NULL, 1, 0, 0,
    0, 0, 0, 0, 0, 0, 0, X'00000000', 0);
INSERT INTO InvoiceLines VALUES (12, 24, 13, 0, 0, '2016-04-05', NULL, NULL, NULL, 41, 1, NULL, NULL, 1, 100,
    0, 100, 110.0, 110.0, 100, 0, 0, 0, X'00000000', 0);
