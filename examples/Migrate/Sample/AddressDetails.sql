-- AddressDetails: card addresses of 17 NUL-separated parts (contact, department, lines 1-3, ABN, line 4, city,
-- state, postcode, country, phone, fax, email, website, phone 2, phone 3). 1-2 customer 101, 3 customer 102, 4 customer
-- 103, 5 supplier 201, 6 supplier 202, 7 supplier 203, 8 employee 301, 10 personal card 401;
-- employee 302 has no address.
CREATE TABLE AddressDetails (recordID INT, recordType SHORT, "addressInfo[V]" TEXT);
INSERT INTO AddressDetails VALUES (1, 1,
    CAST(replace('Jane Brown|Accounts|10 High Street|||51 824 753 556||Parramatta|NSW|2150|Australia|02 9000 1000|02 9000 1001|jane@brown.example|www.brown.example||', '|', char(0)) AS BLOB));
INSERT INTO AddressDetails VALUES (2, 1,
    CAST(replace('Jane Brown|Store|PO Box 10|||||Parramatta|NSW|2150|Australia||||||', '|', char(0)) AS BLOB));
INSERT INTO AddressDetails VALUES (3, 1,
    CAST(replace('Tom Green||22 Park Road|||||Melbourne|VIC|3000|Australia|03 9000 2000|||||', '|', char(0)) AS BLOB));
INSERT INTO AddressDetails VALUES (4, 1,
    CAST(replace('Ann White||3 Beach Lane|||||Brisbane|QLD|4000|Australia|07 3000 3000|||||', '|', char(0)) AS BLOB));
INSERT INTO AddressDetails VALUES (5, 1,
    CAST(replace('Bob Supplies|Sales|7 Factory Way|||33 102 417 032||Sydney|NSW|2000|Australia|02 8000 4000|||||', '|', char(0)) AS BLOB));
INSERT INTO AddressDetails VALUES (6, 1,
    CAST(replace('Carol Parts||9 Depot Street|||||Adelaide|SA|5000|Australia||||||', '|', char(0)) AS BLOB));
INSERT INTO AddressDetails VALUES (7, 1,
    CAST(replace('Australian Taxation Office||Locked Bag 1936|||||Albury|NSW|2640|Australia|13 28 66|||||', '|', char(0)) AS BLOB));
INSERT INTO AddressDetails VALUES (8, 1,
    CAST(replace('Sam Staff||4 Worker Street|||||Sydney|NSW|2000|Australia|0400 000 001|||||', '|', char(0)) AS BLOB));
INSERT INTO AddressDetails VALUES (10, 1,
    CAST(replace('Lee Personal||6 Home Road|||||Sydney|NSW|2000|Australia||||||', '|', char(0)) AS BLOB));
