/*
 * Domain object for one node in a make dependency graph. It has a byte id, a dependency type and
 * two collections that link it to other dependencies in each direction.
 */
using System.Collections.Generic;
using Siemens.Automation.DomainObject;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.CrossReference.DACommon;
using Siemens.Welrator.Lang.Build.DOLInternal;
using Siemens.Welrator.Lang.Build.DOLInternal.Make.StateRepo;
using Siemens.Welrator.Lang.ProjectObject;
using Siemens.Welrator.Lang.Projects.DataAccessLayer.Itf;
using Siemens.Welrator.Lang.Types.DOL.DataType;
using Siemens.Welrator.PlcLanguages.DataModel.PropertyPages.GeneralProperties;

namespace Siemens.Welrator.Lang.Build.DOLInternal
{
    public interface ISplMakeDependency : IDomainObject
    {
        IReadOnlyCollection<byte> Id { get; }
        SplMakeDependencyType DependencyType { get; }
        /// <summary>
        /// Both link collections are ICollection rather than read-only, so callers can add or
        /// remove edges directly.
        /// </summary>
        ICollection<ISplMakeDependency> DependencyFrom { get; }
        ICollection<ISplMakeDependency> DependencyTo { get; }
        bool IsSystemDefined { get; }
    }
}
