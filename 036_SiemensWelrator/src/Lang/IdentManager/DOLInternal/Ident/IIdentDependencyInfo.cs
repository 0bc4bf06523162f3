using System.Collections.Generic;

using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.SplContracts.DOLInternal.Attributes;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    /// <summary>
    /// The members of this interface are governed by the referenced contract file.
    /// </summary>
    [SplContract(ContractFile = @"src\SPL\BASE\PLInternal\IdentManager\DOLInternal\Ident\Contracts\Contract_IIdentDependencyInfo.xml")]
    public interface IIdentDependencyInfo
    {
        /// <summary>
        /// The manager that owns this ident and resolves its reference ids.
        /// </summary>
        IBaseIdentManager BaseIdentManager { get; }
        /// <summary>
        /// Reference id of the ident this dependency information belongs to.
        /// </summary>
        int RefId { get; }

        /// <remarks>You should not add idents that already reside on <see cref="GetIdentsThisIdentUsesAsDirectDependency"/> 
        /// or <see cref="GetIdentsThisIdentUsesAsIndexDependency"/></remarks>
        IEnumerable<IIdent> GetIdentsDependingOnThisIdent();

        /// <summary>
        /// Idents used directly; index dependencies come from the separate query below.
        /// </summary>
        IEnumerable<IIdent> GetIdentsThisIdentUsesAsDirectDependency();

        /// <summary>
        /// No null references are returned
        /// </summary>
        IEnumerable<IIdent> GetIdentsThisIdentUsesAsIndexDependency();
    }
}
