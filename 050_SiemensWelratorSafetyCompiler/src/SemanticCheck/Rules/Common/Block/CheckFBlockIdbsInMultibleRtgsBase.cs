namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Block
{
    public class CheckFBlockIdbsInMultibleRtgsBase
    {
    }
}
