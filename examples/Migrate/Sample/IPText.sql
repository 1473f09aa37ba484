-- IPText: sale and purchase texts of 7 NUL-separated parts. An invoice's (parentFile 15, its shipToPtr): 0 the ship-to
-- address, 1 the memo, 2 the comment; a recurring sale's (parentFile 27): 0 the ship-to address, 1 the bill-to
-- address, 2 the memo. Address lines are separated by a carriage return.
CREATE TABLE IPText (recordID INT, recordType SHORT, parentFile SHORT, parentPtr INT, "alphaInfo[V]" TEXT);
INSERT INTO IPText VALUES (1, 1, 15, 1, CAST(replace(replace(
    'Brown Retail Pty Ltd~10 High Street~Parramatta NSW 2150~Australia|Widgets for the new store|Thank you for your business||||',
    '~', char(13)), '|', char(0)) AS BLOB));
INSERT INTO IPText VALUES (3, 1, 27, 1, CAST(replace(replace(
    'Brown Retail Pty Ltd~10 High Street~Parramatta NSW 2150|Brown Retail Pty Ltd~PO Box 10~Parramatta NSW 2150|Monthly delivery||||',
    '~', char(13)), '|', char(0)) AS BLOB));
