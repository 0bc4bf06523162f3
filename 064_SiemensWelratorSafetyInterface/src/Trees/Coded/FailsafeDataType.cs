/*
 * Three-way classification; Undefined is 0, so it is the default value.
 */
namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    internal enum FailsafeDataType
    {
        Undefined,
        StandardOperandType,
        Call
    }
}
