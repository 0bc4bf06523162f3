/*
 * Classifies networks; Unknown, as the first member, is the default zero value.
 */
namespace Siemens.Welrator.Safety.Compiler.Interfaces.SemanticCheck
{
    internal enum NetworkType
    {
        Unknown,
        Simple,
        SendDp,
        RcvDp,
        SendS7,
        RcvS7,
        SendDpCaller,
        RcvDpCaller,
    }
}
