namespace VALNEVIK.Huxley.API.Entities
{
    // Bit positions in the "cf" flags of a Premier cash transaction line. Bits 4 to 7 hold the
    // cash origin, 12 a payable category, 15 a foreign or non-GST line, 18 the inclusive
    // calculation, 20 and 21 the employee payment method, 29 an adjustment by amount.

}
