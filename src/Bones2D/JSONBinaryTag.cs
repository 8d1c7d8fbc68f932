/*
 * Numeric tags for array, class and value kinds, numbered from one.
 */
namespace Bones2D
{
    public enum JSONBinaryTag : int
    {
        Array = 1,
        Class = 2,
        Value = 3,
        IntValue = 4,
        DoubleValue = 5,
        BoolValue = 6,
        FloatValue = 7,
    }
}
