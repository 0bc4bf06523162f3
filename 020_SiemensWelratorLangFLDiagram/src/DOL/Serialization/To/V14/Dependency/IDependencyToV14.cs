/*
 * Dependency for the To V14 path, which needs only the FLD gate library beyond IBaseDependency.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Dependency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.To.V14.Dependency
{
    internal interface IDependencyToV14 : IBaseDependency
    {
        IFLDGateLib GateLib { get; }
    }
}
