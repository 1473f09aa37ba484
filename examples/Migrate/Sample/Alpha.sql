-- Alpha: text records of 27 NUL-separated slots (alphaInfo[V]), owned by parentPtr in file parentFile.
-- 1-6 company (info, payroll, default emails, custom field and list names, card codes), 7-8 report batch names,
-- 9 super fund notes, 10-11 bank details of accounts 11 and 26, 12-13 calendar notes, 14-16 location address/notes.
-- 17-18 payment summary company details and field descriptions, 19-21 employee notes and bank details.
-- 22-29 card notes (customers 101-102, suppliers 201-202, employee 301 memo and termination, personal 401),
-- 30-31 contact log notes.
-- 32-36 items and activities (supplier item number, custom fields 1-3, description).
-- 37-39 job and category descriptions, 40 activity slip notes.
-- 41 payment summary adjustment descriptions, 42 recurring sale line memo, 43-45 descriptions of invoice lines 1, 2
-- and 7 (parentFile 16).
CREATE TABLE Alpha (recordID INT, recordType SHORT, parentPtr INT, parentFile SHORT, "alphaInfo[V]" TEXT);
INSERT INTO Alpha VALUES (1, 1, 1, 1,
    CAST(replace('1 Main Street|Level 2|Sydney|NSW 2000||Sample Company Pty Ltd||Retail|Wholesale|Trade|Level D|Level E|Level F|Australia|02 9999 0000|||02 9999 0001|info@sample.example|12 345 678 901|ACN 123 456 789|www.sample.example|||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (2, 1, 1, 1,
    CAST(replace('|||||||||||||PT-1234|PT-5678||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (3, 1, 1, 1,
    CAST(replace('Invoice|Please find your invoice attached.|Quote|Please find your quote attached.|Order|Please find your order attached.|Statement|Please find your statement attached.|Receipt|Thank you for your payment.|Remittance|Please find our remittance attached.|Purchase order|Please find our order attached.|Payslip|Please find your payslip attached.|Reminder|Your account is overdue.|||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (4, 1, 1, 1,
    CAST(replace('Field 1|Field 2|Field 3|Field 4|Field 5|Field 6|Field 7|Field 8|Field 9|Field 10|Field 11|Field 12|Field 13|Field 14|Field 15|Field 16|Field 17|Field 18|||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (5, 1, 1, 1,
    CAST(replace('List 1|List 2|List 3|List 4|List 5|List 6|List 7|List 8|List 9|List 10|List 11|List 12|List 13|List 14|List 15||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (6, 1, 1, 1,
    CAST(replace('Code A|Code B|Code C|Code D|Code E|Code F|Code G|Code H|Code I|Code J|Code K|Code L|Code M|Code N|Code O|Code P|Code Q|Code R|Code S|Code T|Code U|Code V|Code W|Code X|Code Y|Code Z|', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (7, 1, 1, 1,
    CAST(replace('Month end reports||||||||||||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (8, 1, 1, 1,
    CAST(replace('Year end reports||||||||||||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (9, 1, 10, 6,
    CAST(replace('Fund ABN 11 111 111 111|||Member 1234|Phone 1300 000 000||||||||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (10, 1, 11, 3,
    CAST(replace('|Sample Bank|123456789|Sample Company Pty Ltd|sbk|SAMPLE CO|123456|||||062-000|Sydney|SBK|||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (11, 1, 26, 3,
    CAST(replace('|Card Bank|4111111111111111|Sample Company Pty Ltd|cbk||||||||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (12, 1, 1, 31,
    CAST(replace('New Year|||||||||||Christmas|||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (13, 1, 2, 31,
    CAST(replace('New Year|||Easter||||||||Christmas|||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (14, 1, 1, 10,
    CAST(replace('1 Main Street|||Sydney|NSW|2000|Head office||||||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (15, 1, 1, 10,
    CAST(replace('Main warehouse||||||||||||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (16, 1, 2, 10,
    CAST(replace('5 Dock Road|||Botany|NSW|2019|Store||||||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (17, 1, 5, 34,
    CAST(replace('||Sample Company Pty Ltd|1 Main Street|Level 2|Sydney|NSW|2000|Australia|Pam Payroll|02 9999 0000|02 9999 0001|payroll@sample.example|12345678901|001|Pam Payroll|Sample Company||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (18, 1, 5, 34,
    CAST(replace('Description 1|Description 2|Description 3|Description 4|Description 5|Description 6|Description 7|Description 8|Description 9|Description 10|Description 11|Description 12|Description 13|Description 14|Description 15|Description 16|Description 17|Description 18|||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (19, 1, 301, 2,
    CAST(replace('Started July 2015|||Salary account||||062-000|12345678|SAM|||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (20, 1, 301, 2,
    CAST(replace('|||||||||063-000|87654321|SAV|||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (21, 1, 302, 2,
    CAST(replace('Casual staff|||||||082-001|11223344|PAT|||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (22, 1, 101, 2,
    X'4B6579206163636F756E740052657461696C004A616E652042726F776E000042524E2D30310031322F3138005245462D42524F574E00566973610000000000476F6C64004E6F727468005765656B6C79007AA9A97477A9A97477A9A97477A9A974004A616E652042726F776E00000055736572203300557365722034000000000000');
INSERT INTO Alpha VALUES (23, 1, 101, 2,
    CAST(replace('Deliver to the loading dock.||||||||||||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (24, 1, 102, 2,
    CAST(replace('Pays by cheque||||||||||||Silver||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (25, 1, 201, 2,
    CAST(replace('|Main supplier||99887766|||V1|Supplier Bank|City branch|032-000|SUPREF|||||||||Restock|JOB1||Bob Supplies||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (26, 1, 202, 2,
    CAST(replace('|Parts||55443322||||Parts Bank||112-879|||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (27, 1, 301, 2,
    CAST(replace('Payslip memo|Employee memo|||||||||||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (28, 1, 301, 2,
    CAST(replace('MEMBER-1|Other reason|||||||||||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (29, 1, 401, 2,
    CAST(replace('Personal contact||||||||||||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (30, 1, 1, 33,
    CAST(replace('Called about order|Will call back|||||||||||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (31, 1, 2, 33,
    CAST(replace('Sent catalogue||||||||||||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (32, 1, 1, 18,
    CAST(replace('BS-W1|Blue|Small||A small blue widget||||||||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (33, 1, 2, 18,
    CAST(replace('BS-G7|Red|||A red gadget||||||||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (34, 1, 3, 18,
    CAST(replace('||||Consulting by the hour||||||||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (35, 1, 4, 18,
    CAST(replace('|Kit|||Two widgets and a gadget, built to order||||||||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (36, 1, 5, 18,
    CAST(replace('CP-FRT||||Inbound freight||||||||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (37, 1, 2, 22,
    CAST(replace('Shop fit-out|Brown Retail new store|Stage 1||||||||||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (38, 1, 3, 22,
    CAST(replace('Consulting|White Consulting review|||||||||||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (39, 1, 10, 22,
    CAST(replace('Northern region|NSW and QLD|||||||||||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (40, 1, 1, 29,
    CAST(replace('EXT-1001|Discussed scope|||||||||||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (41, 1, 3, 25,
    CAST(replace('Union fees|Professional association|Allowance A|||||||Other|||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (42, 1, 2, 28,
    CAST(replace('Monthly service call||||||||||||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (43, 1, 1, 16, CAST(replace('Widget, blue||||||||||||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (44, 1, 2, 16,
    CAST(replace('Installation services, September||||||||||||||||||||||||||', '|', char(0)) AS BLOB));
INSERT INTO Alpha VALUES (45, 1, 7, 16,
    CAST(replace('Consulting, February||||||||||||||||||||||||||', '|', char(0)) AS BLOB));
