-- Comments: named list entries by record type: 29 comments, 46 shipping methods, 145 referral sources,
-- 146 payment methods (paymentType 2 or 3: credit card), 132 superannuation funds (alphaInfo: notes), 209 employment classes,
-- 110-124 custom list values.
CREATE TABLE Comments (recordID INT, recordType SHORT, "textInfo[V]" TEXT, paymentType SHORT, alphaInfo INT);
INSERT INTO Comments VALUES (1, 29, 'Thank you for your business.', 0, NULL);
INSERT INTO Comments VALUES (2, 29, 'Please pay within terms.', 0, NULL);
INSERT INTO Comments VALUES (3, 46, 'Courier', 0, NULL);
INSERT INTO Comments VALUES (4, 46, 'Post', 0, NULL);
INSERT INTO Comments VALUES (5, 145, 'Web search', 0, NULL);
INSERT INTO Comments VALUES (6, 145, 'Word of mouth', 0, NULL);
INSERT INTO Comments VALUES (7, 146, 'Cash', 0, NULL);
INSERT INTO Comments VALUES (8, 146, 'Cheque', 1, NULL);
INSERT INTO Comments VALUES (9, 146, 'Visa', 2, NULL);
INSERT INTO Comments VALUES (10, 132, 'Sample Super Fund', 0, 9);
INSERT INTO Comments VALUES (11, 132, 'Spectrum Super', 0, NULL);
INSERT INTO Comments VALUES (12, 209, 'Full time', 0, NULL);
INSERT INTO Comments VALUES (13, 209, 'Casual', 0, NULL);
INSERT INTO Comments VALUES (14, 113, 'Retail customer', 0, NULL);
INSERT INTO Comments VALUES (15, 113, 'Trade customer', 0, NULL);
INSERT INTO Comments VALUES (16, 110, 'Hardware', 0, NULL);
INSERT INTO Comments VALUES (17, 110, 'Software', 0, NULL);
