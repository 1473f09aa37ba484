-- ItemHistory: item history by record type: 9 sales and 10 purchases per fiscal month (unitsSold, dollarsSold,
-- cogsSold; an activity's sales history covers months 0-11), 127 the item register (beginUnits/beginDollars and
-- units/dollars per month); theYear the fiscal year; month 0 is the first month of that year (July).
CREATE TABLE ItemHistory (recordID INT, recordType SHORT, invItemPtr INT, theYear SHORT,
    "unitsSold(0)" DECIMAL DEFAULT 0, "dollarsSold(0)" DECIMAL DEFAULT 0, "cogsSold(0)" DECIMAL DEFAULT 0,
    "unitsSold(1)" DECIMAL DEFAULT 0, "dollarsSold(1)" DECIMAL DEFAULT 0, "cogsSold(1)" DECIMAL DEFAULT 0,
    "unitsSold(2)" DECIMAL DEFAULT 0, "dollarsSold(2)" DECIMAL DEFAULT 0, "cogsSold(2)" DECIMAL DEFAULT 0,
    "unitsSold(3)" DECIMAL DEFAULT 0, "dollarsSold(3)" DECIMAL DEFAULT 0, "cogsSold(3)" DECIMAL DEFAULT 0,
    "unitsSold(4)" DECIMAL DEFAULT 0, "dollarsSold(4)" DECIMAL DEFAULT 0, "cogsSold(4)" DECIMAL DEFAULT 0,
    "unitsSold(5)" DECIMAL DEFAULT 0, "dollarsSold(5)" DECIMAL DEFAULT 0, "cogsSold(5)" DECIMAL DEFAULT 0,
    "unitsSold(6)" DECIMAL DEFAULT 0, "dollarsSold(6)" DECIMAL DEFAULT 0, "cogsSold(6)" DECIMAL DEFAULT 0,
    "unitsSold(7)" DECIMAL DEFAULT 0, "dollarsSold(7)" DECIMAL DEFAULT 0, "cogsSold(7)" DECIMAL DEFAULT 0,
    "unitsSold(8)" DECIMAL DEFAULT 0, "dollarsSold(8)" DECIMAL DEFAULT 0, "cogsSold(8)" DECIMAL DEFAULT 0,
    "unitsSold(9)" DECIMAL DEFAULT 0, "dollarsSold(9)" DECIMAL DEFAULT 0, "cogsSold(9)" DECIMAL DEFAULT 0,
    "unitsSold(10)" DECIMAL DEFAULT 0, "dollarsSold(10)" DECIMAL DEFAULT 0, "cogsSold(10)" DECIMAL DEFAULT 0,
    "unitsSold(11)" DECIMAL DEFAULT 0, "dollarsSold(11)" DECIMAL DEFAULT 0, "cogsSold(11)" DECIMAL DEFAULT 0,
    "unitsSold(12)" DECIMAL DEFAULT 0, "dollarsSold(12)" DECIMAL DEFAULT 0, "cogsSold(12)" DECIMAL DEFAULT 0,
    beginUnits DECIMAL DEFAULT 0, beginDollars DECIMAL DEFAULT 0, "units(0)" DECIMAL DEFAULT 0,
    "dollars(0)" DECIMAL DEFAULT 0, "units(1)" DECIMAL DEFAULT 0, "dollars(1)" DECIMAL DEFAULT 0,
    "units(2)" DECIMAL DEFAULT 0, "dollars(2)" DECIMAL DEFAULT 0, "units(3)" DECIMAL DEFAULT 0,
    "dollars(3)" DECIMAL DEFAULT 0, "units(4)" DECIMAL DEFAULT 0, "dollars(4)" DECIMAL DEFAULT 0,
    "units(5)" DECIMAL DEFAULT 0, "dollars(5)" DECIMAL DEFAULT 0, "units(6)" DECIMAL DEFAULT 0,
    "dollars(6)" DECIMAL DEFAULT 0, "units(7)" DECIMAL DEFAULT 0, "dollars(7)" DECIMAL DEFAULT 0,
    "units(8)" DECIMAL DEFAULT 0, "dollars(8)" DECIMAL DEFAULT 0, "units(9)" DECIMAL DEFAULT 0,
    "dollars(9)" DECIMAL DEFAULT 0, "units(10)" DECIMAL DEFAULT 0, "dollars(10)" DECIMAL DEFAULT 0,
    "units(11)" DECIMAL DEFAULT 0, "dollars(11)" DECIMAL DEFAULT 0, "units(12)" DECIMAL DEFAULT 0,
    "dollars(12)" DECIMAL DEFAULT 0);
INSERT INTO ItemHistory (recordID, recordType, invItemPtr, theYear, "unitsSold(0)", "dollarsSold(0)",
    "cogsSold(0)", "unitsSold(11)", "dollarsSold(11)", "cogsSold(11)") VALUES (1, 9, 1, 2016, 2, 200, 100, 1, 100,
    50);
INSERT INTO ItemHistory (recordID, recordType, invItemPtr, theYear, "unitsSold(0)", "dollarsSold(0)",
    "cogsSold(0)") VALUES (2, 10, 1, 2016, 5, 250, 0);
INSERT INTO ItemHistory (recordID, recordType, invItemPtr, theYear, "unitsSold(10)", "dollarsSold(10)",
    "cogsSold(10)") VALUES (3, 9, 2, 2016, 2, 90, 45);
INSERT INTO ItemHistory (recordID, recordType, invItemPtr, theYear, "unitsSold(1)", "dollarsSold(1)",
    "cogsSold(1)") VALUES (4, 9, 3, 2016, 4, 480, 0);
INSERT INTO ItemHistory (recordID, recordType, invItemPtr, theYear, beginUnits, beginDollars, "units(0)",
    "dollars(0)", "units(1)", "dollars(1)") VALUES (5, 127, 1, 2016, 0, 0, 5, 250, -2, -100);
INSERT INTO ItemHistory (recordID, recordType, invItemPtr, theYear, beginUnits, beginDollars, "units(10)",
    "dollars(10)") VALUES (6, 127, 2, 2016, 2, 45, -2, -45);
