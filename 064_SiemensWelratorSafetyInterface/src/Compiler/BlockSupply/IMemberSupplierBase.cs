/*
 * Exposes HandledAlgorithm; covariant TAlgorithm lets suppliers convert to base-typed ones.
 */
namespace Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;

internal interface IMemberSupplierBase<out TAlgorithm>
{
    TAlgorithm HandledAlgorithm { get; }
}
