/*
 * Declares a public class with no members, so it holds no state.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.CodeObjectRepresentation.OrganizationBlocks.Visitor
{
    public class CallValueSupplyCollection
    {
    }
}
