/*
 * Groups the variables of one named interface section as an IVariableInformation array.
 */
namespace Siemens.Welrator.Lang.BlockInterface.DOLInternal.DbeImport
{
    public interface IInterfaceSectionInformation
    {
        string Name { get; }

        IVariableInformation[] Variables { get; }
    }
}
