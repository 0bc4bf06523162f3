/*
 * Declares a make dependency's DependencyFrom and DependencyTo collections of ISplMakeDependency
 * and a system-defined flag.
 */
using System.Collections.Generic;


namespace Siemens.Welrator.Lang.Build.DACPrivate
{
    internal interface ISplMakeDependencyDataAccess
    {
        ICollection<DOLInternal.ISplMakeDependency> DependencyFrom { get; }
        ICollection<DOLInternal.ISplMakeDependency> DependencyTo { get; }
        bool IsSystemDefined { get; }
    }
}
