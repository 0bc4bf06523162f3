/*
 * Tells which interface section, input or output, a member belongs to.
 */
namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements
{
    public enum GraphInterfaceMemberSections
    {
        None,
        Input,
        Output
    }
}
