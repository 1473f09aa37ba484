-- Items: stock items (type 8) and activities (type 57); no quantity on hand is negative. 1 widget, 2 gadget,
-- 4 kit (built from 1 and 2, AutoItems), 5 freight (bought, not stocked); activities 3 consulting (hourly), 6 travel.
-- isSold/isBought/isInventory 0 or 1; iif bit 0 high precision, bit 1 prices include tax; calcSalesTaxOn 0 actual
-- selling price; priceBreak(r) the quantity breaks and priceLevel(l)(r) the price of level l at break r.
-- PreMigrateChecking: currentBalance/onHand is the average cost (costPrice when nothing is on hand).
CREATE TABLE Items (recordID INT, recordType SHORT, "itemNumber[32]" BYTES, "itemName[32]" BYTES,
    itemAlphaInfo INT, isSold SHORT, isBought SHORT, isInventory SHORT, isInactive SHORT, iif BITS,
    incomeAcctPtr INT, inventoryAcctPtr INT, expenseAcctPtr INT, sellPrice DECIMAL, sellTaxCodeID INT,
    "sellUnit[6]" BYTES, sellRatioUnits SHORT, calcSalesTaxOn SHORT, "priceBreak(0)" DECIMAL DEFAULT 0,
    "priceBreak(1)" DECIMAL DEFAULT 0, "priceBreak(2)" DECIMAL DEFAULT 0, "priceBreak(3)" DECIMAL DEFAULT 0,
    "priceBreak(4)" DECIMAL DEFAULT 0, "priceLevel(0)(0)" DECIMAL DEFAULT 0, "priceLevel(0)(1)" DECIMAL DEFAULT 0,
    "priceLevel(0)(2)" DECIMAL DEFAULT 0, "priceLevel(0)(3)" DECIMAL DEFAULT 0,
    "priceLevel(0)(4)" DECIMAL DEFAULT 0, "priceLevel(1)(0)" DECIMAL DEFAULT 0,
    "priceLevel(1)(1)" DECIMAL DEFAULT 0, "priceLevel(1)(2)" DECIMAL DEFAULT 0,
    "priceLevel(1)(3)" DECIMAL DEFAULT 0, "priceLevel(1)(4)" DECIMAL DEFAULT 0,
    "priceLevel(2)(0)" DECIMAL DEFAULT 0, "priceLevel(2)(1)" DECIMAL DEFAULT 0,
    "priceLevel(2)(2)" DECIMAL DEFAULT 0, "priceLevel(2)(3)" DECIMAL DEFAULT 0,
    "priceLevel(2)(4)" DECIMAL DEFAULT 0, "priceLevel(3)(0)" DECIMAL DEFAULT 0,
    "priceLevel(3)(1)" DECIMAL DEFAULT 0, "priceLevel(3)(2)" DECIMAL DEFAULT 0,
    "priceLevel(3)(3)" DECIMAL DEFAULT 0, "priceLevel(3)(4)" DECIMAL DEFAULT 0,
    "priceLevel(4)(0)" DECIMAL DEFAULT 0, "priceLevel(4)(1)" DECIMAL DEFAULT 0,
    "priceLevel(4)(2)" DECIMAL DEFAULT 0, "priceLevel(4)(3)" DECIMAL DEFAULT 0,
    "priceLevel(4)(4)" DECIMAL DEFAULT 0, "priceLevel(5)(0)" DECIMAL DEFAULT 0,
    "priceLevel(5)(1)" DECIMAL DEFAULT 0, "priceLevel(5)(2)" DECIMAL DEFAULT 0,
    "priceLevel(5)(3)" DECIMAL DEFAULT 0, "priceLevel(5)(4)" DECIMAL DEFAULT 0, buyTaxCodeID INT, vendorPtr INT,
    "buyUnit[6]" BYTES, standardCost DECIMAL, reorderLevel DECIMAL, buyQuantity DECIMAL, buyRatioUnits SHORT,
    buyPrice DECIMAL, defSellLocation INT, defRecvLocation INT, onHand DECIMAL, currentBalance DECIMAL,
    costPrice DECIMAL, "customList(0)" INT, "customList(1)" INT, "customList(2)" INT, useThisRate SHORT,
    isHourly SHORT);
INSERT INTO Items VALUES (1, 8, CAST('W-100' AS BLOB), CAST('Widget' AS BLOB), 32, 1, 1, 1, 0, X'00000000',
    41, 18, 51, 100, 1, CAST('ea' AS BLOB), 1, 0, 0, 10, 50, 0, 0, 100, 95, 90, 0, 0, 90, 85, 80, 0, 0, 80, 75,
    70, 0, 0, 100, 95, 90, 0, 0, 100, 95, 90, 0, 0, 100, 95, 90, 0, 0, 1, 201, CAST('ea' AS BLOB), 50, 2, 10, 1,
    50, 1, 1, 3, 150.0, 50.0, 16, NULL, NULL, 0, NULL);
INSERT INTO Items VALUES (2, 8, CAST('G-200' AS BLOB), CAST('Gadget' AS BLOB), 33, 1, 1, 1, 0, X'02000000',
    41, 18, 51, 45, 1, CAST('ea' AS BLOB), 1, 0, 0, 0, 0, 0, 0, 45, 0, 0, 0, 0, 40, 0, 0, 0, 0, 38, 0, 0, 0, 0,
    45, 0, 0, 0, 0, 45, 0, 0, 0, 0, 45, 0, 0, 0, 0, 1, 201, CAST('box' AS BLOB), 22.5, 0, 1, 1, 22.5, 1, 2, 0, 0,
    22.5, 16, NULL, NULL, 0, NULL);
INSERT INTO Items VALUES (3, 57, CAST('CONSULT' AS BLOB), CAST('Consulting' AS BLOB), 34, 1, 0, 0, 0,
    X'00000000', 41, NULL, NULL, 120, 1, CAST('hr' AS BLOB), 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, NULL, NULL, CAST('' AS BLOB), 0, 0, 0, 1, 0, 1, 1, 0,
    0, 0, NULL, NULL, NULL, 1, 1);
INSERT INTO Items VALUES (4, 8, CAST('K-300' AS BLOB), CAST('Widget Kit' AS BLOB), 35, 1, 0, 1, 0,
    X'00000000', 41, 18, 51, 260, 1, CAST('kit' AS BLOB), 1, 0, 0, 0, 0, 0, 0, 260, 0, 0, 0, 0, 250, 0, 0, 0, 0,
    240, 0, 0, 0, 0, 260, 0, 0, 0, 0, 260, 0, 0, 0, 0, 260, 0, 0, 0, 0, NULL, NULL, CAST('' AS BLOB), 0, 0, 0, 1,
    0, 1, 1, 0, 0, 122.5, 17, NULL, NULL, 0, NULL);
INSERT INTO Items VALUES (5, 8, CAST('FRT' AS BLOB), CAST('Freight In' AS BLOB), 36, 0, 1, 0, 0, X'00000000',
    NULL, NULL, 64, NULL, NULL, CAST('' AS BLOB), 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 202, CAST('ea' AS BLOB), 15, 0, 1, 1, 15, 1, 1, 0, 0, 15,
    NULL, NULL, NULL, 0, NULL);
INSERT INTO Items VALUES (6, 57, CAST('TRAVEL' AS BLOB), CAST('Travel' AS BLOB), NULL, 1, 0, 0, 0,
    X'01000000', 41, NULL, NULL, 0.85, 3, CAST('km' AS BLOB), 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, NULL, NULL, CAST('' AS BLOB), 0, 0, 0, 1, 0, 1, 1,
    0, 0, 0, NULL, NULL, NULL, 0, 0);
