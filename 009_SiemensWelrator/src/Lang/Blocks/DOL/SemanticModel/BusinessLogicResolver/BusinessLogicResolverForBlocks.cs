/*
 * Finds the object behind a block or data type declaration in the semantic model. It climbs to the
 * root scope to reach the program's software target and asks domain entity access for that
 * target's core object and its context. It then parses the declaration's Location as an object id
 * and looks it up in that context. The result is returned as the IEC PLC object or as its ident
 * manager, depending on the requested type.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Online.Internal;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.Block;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.Type;
using Siemens.Welrator.Lang.Toolbox.SPL.Legacy.DomainModel;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using ObjectId = Siemens.Automation.ObjectFrame.ObjectId;

namespace Siemens.Welrator.Lang.Blocks.DOL.SemanticModel.BusinessLogicResolver
{
    #region  - BusinessLogicResolverForBlocks -

    public class BusinessLogicResolverForBlocks : IBusinessLogicResolver
    {
        #region - Properties -

        private IWorkingContext WorkingContext { get; }

        private IDomainEntityAccess DomainEntityAccess { get; }

        #endregion

        #region - Constructor -

        public BusinessLogicResolverForBlocks(IWorkingContext workingContext, IDomainEntityAccess domainEntityAccess)
        {
            WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
            DomainEntityAccess = domainEntityAccess ?? throw new ArgumentNullException(nameof(domainEntityAccess));
        }

        #endregion

        #region - IBusinessLogicResolver Members -

        public T GetBusinessLogic<T>(IDeclaration declaration)
            where T : class
        {
            if (declaration is null)
            {
                throw new ArgumentNullException(nameof(declaration));
            }

            // Other declaration kinds resolve to null.
            if (!(declaration is IBlockDeclaration) && !(declaration is IDataTypeDeclaration)) return default;

            // Without a location string there is no object id to parse.
            if (string.IsNullOrEmpty(declaration.Location)) return default;

            var coreContextLocation = GetCoreContext(declaration);
            if (coreContextLocation is null) return default;

            // Location holds the object id in text form.
            var objectId = ObjectId.Parse(declaration.Location);
            var coreObject = coreContextLocation.LookupInstance(objectId);

            // Matches when T is IIECPLObject or a type derived from it; the 'as' yields null if
            // the object is not of that type.
            if (typeof(IIECPLObject).IsAssignableFrom(typeof(T))) return coreObject?.GetIECPLObject() as T;
            // Checked second, so a T that matches both tests gets the IEC PLC object.
            if (typeof(Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal)
                .IsAssignableFrom(typeof(T))) return coreObject?.GetIECPLObject().IdentManager as T;

            // Any other requested type yields null.
            return default;
        }

        #endregion

        #region - Privates -

        private ICoreContext GetCoreContext(IDeclaration declaration)
        {
            // Walks up to the outermost scope; only a program declaration there yields a target.
            var scope = declaration.ParentScope;
            while (scope.ParentScope is not null) scope = scope.ParentScope;
            var target = (scope.ScopeGivingDeclaration as IProgramDeclaration)?.Target as Lang.SwTarget.DOLExternal.ISplSwTarget;
            if (target is null) return null;

            // A null core object means no context and therefore a null result.
            var blockObject = DomainEntityAccess.TryGetCoreObject(target,
                 WorkingContext);
            return blockObject?.Context;
        }

        #endregion
    }

    #endregion
}
