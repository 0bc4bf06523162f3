/*
 * Base for the V11 converters: the constructor rejects a null dependency and exposes it to
 * subclasses through a read-only property.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V11
{
using System;


internal abstract class BaseToV11
{
    Dependency.IDependency m_Dependency;

    protected BaseToV11(Dependency.IDependency dependency)
    {
        if (dependency == null) throw new ArgumentNullException("dependency");
        m_Dependency = dependency;
    }

    protected Dependency.IDependency Dependency { get { return m_Dependency; } }
}

}
