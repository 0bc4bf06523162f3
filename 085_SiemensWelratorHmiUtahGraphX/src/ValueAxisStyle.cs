/*
 * Value-axis style values; Label (3) and Right (5) both include bit 1, the same as Axis.
 */
namespace Siemens.Welrator.Hmi.Utah.GraphX
{
    internal enum ValueAxisStyle
    {
        None,
        Axis = 1,
        Label = 3,
        Left = 4,
        Right = 5
    }
}
