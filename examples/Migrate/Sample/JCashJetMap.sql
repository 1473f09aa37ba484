-- JCashJetMap: job and category allocations of cash lines (parentCash, a JET record): type 12 jobs (jobPtr;
-- itemLine the invoice line; isReimbursed), type 130 categories (jobPtr the category); jcf bit 0 negates the amount.
CREATE TABLE JCashJetMap (recordID INT, recordType SHORT, parentCash INT, jobPtr INT, itemLine INT,
    isReimbursed SHORT, amount DECIMAL, jcf BITS, isBalanceSheet SHORT, sourceJournal SHORT);
INSERT INTO JCashJetMap VALUES (1, 12, 2, 2, NULL, 0, 50, X'00000000', 0, 3);
INSERT INTO JCashJetMap VALUES (2, 12, 24, 3, 7, 1, 240, X'01000000', 0, 1);
INSERT INTO JCashJetMap VALUES (3, 130, 12, 11, NULL, 0, 200, X'00000000', 0, 4);
INSERT INTO JCashJetMap VALUES (4, 130, 13, 10, NULL, 0, 100, X'00000000', 0, 0);
