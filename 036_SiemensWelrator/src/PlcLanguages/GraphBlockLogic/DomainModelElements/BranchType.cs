/*
 * Lists the branch begin and end markers for two branch forms, plus None.
 */
namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements
{
    public enum BranchType
    {
        None,
        AltBegin,
        AltEnd,
        SimBegin,
        SimEnd,
    }
}
