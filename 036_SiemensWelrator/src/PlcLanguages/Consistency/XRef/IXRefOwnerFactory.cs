/*
 * Two factories build a cross-reference owner, one from a core object and one from a compile unit.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.Consistency.XRef
{
    public interface IXRefOwnerFactory
    {
        IXRefOwner CreateXRefOwner(ICoreObject coreObject);
    }

    public interface IXRefOwnerFactoryCompileUnit
    {
        IXRefOwner CreateXRefOwner(ICompileUnit cu);
    }
}
