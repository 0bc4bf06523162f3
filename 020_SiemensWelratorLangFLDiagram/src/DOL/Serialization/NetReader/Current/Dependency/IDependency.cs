/*
 * Dependency for the current net reader: the FLD net to read from and the serialization scenario,
 * which decides how errors are handled.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.NetReader.Current.Dependency
{
    internal interface IDependency : IBaseDependency
    {
        IFLDNet Net { get; }
        SerializationSzenario Szenario { get; }
    }
}
