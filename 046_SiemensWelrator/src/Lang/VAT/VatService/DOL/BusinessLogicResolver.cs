/*
 * Resolves business logic for a semantic-model declaration. It handles only variable-table
 * declarations with a non-empty Location, and only when T is IIdentManagerExternal or a type
 * derived from it. For those it parses the Location into an ObjectFrame object id and looks the
 * object up in the core context given at construction. It then returns that object's ident manager
 * cast to T. Every other case returns null, and only a null declaration throws.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Utilities;
using Siemens.Welrator.Lang.VAT.Internal;
using Siemens.Automation.ObjectFrame.Util;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Lang.VAT.VatService.DOL
{
    public class BusinessLogicResolver : Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.IBusinessLogicResolver
    {
        private ICoreContext m_CoreContext;

        public BusinessLogicResolver(ICoreContext context)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));
            m_CoreContext = context;
        }

        #region IBusinessLogicResolver member

        public T GetBusinessLogic<T>(Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.IDeclaration declaration) where T : class
        {
            if (declaration == null)
                throw new ArgumentNullException(nameof(declaration));

            if (!(declaration is Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.VariableTable.IVariableTableDeclaration))
                return null;

            string formattedObjectId = declaration.Location;
            if (String.IsNullOrEmpty(formattedObjectId))
                return null;

            // IsAssignableFrom holds when T is IIdentManagerExternal itself or a type that
            // implements or derives from it.
            if (typeof(IIdentManagerExternal).IsAssignableFrom(typeof(T)))
            {
                // Converts the DD:DT:DT:DN Location as ObjectFrame objectId
                ObjectId objectId = ObjectId.Parse(declaration.Location);

                ICoreObject vatCoreObject = m_CoreContext.LookupInstance(objectId);

                // The as cast gives null when the ident manager is not of type T, e.g. when T is a
                // narrower type the manager does not implement.
                return IdentManagerUtilities.GetIdentManager(vatCoreObject) as T;
            }

            return null;
        }
        #endregion
    }
}
