-- CurrencyTag: the currency and rate of a foreign-currency transaction (OwnerFileID 15 invoice, 7 cash
-- transaction); empty in a single-currency file (Variants/ForeignCurrency.sql adds tags).
CREATE TABLE CurrencyTag (recordID INT, recordType SHORT, ExchangeRate DECIMAL, CurrencyRecordID INT,
    OwnerRecordID INT, OwnerFileID SHORT);
