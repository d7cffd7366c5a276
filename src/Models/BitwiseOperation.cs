/*
 * Byte-backed bitwise operations, including negated forms, logical difference and NOT.
 */
namespace GALMEZA.Vision.Core.Models;

public enum BitwiseOperation : byte
{
    AND,
    NAND,
    OR,
    NOR,
    XOR,
    XNOR,
    LogicalDifference,
    NOT
}
