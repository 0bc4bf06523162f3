/*
 * Resolves a value-DB member supply either to one long value or to an array of longs.
 */
namespace Siemens.Welrator.Safety.Compiler.Interfaces.Compiler.BlockSupply
{
    using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;

    internal interface IValueSelection
    {
        long GetValue(ValueDbMemberSupply memberSupply);

        long[] GetArrayValues(ValueDbMemberSupply memberSupply);
    }
}
