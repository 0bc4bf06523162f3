using System;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.XRefContainer.ChangeContainer
{
    /// <summary>
    /// base for making an identxreflocation persistent
    /// </summary>
    internal abstract class IdentXRefLocationCreator
    {
        private IIdentManager m_IdentManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="IdentXRefLocationCreator"/> class.
        /// </summary>
        /// <param name="identManager">The ident manager.</param>
        /// <exception cref="ArgumentNullException">identManager is null.</exception>
        public IdentXRefLocationCreator(IIdentManager identManager)
        {
            if (null == identManager) { throw new ArgumentNullException("identManager"); }

            m_IdentManager = identManager;
        }

        /// <summary>
        /// Gets the ident manager.
        /// </summary>
        /// <value>The ident manager.</value>
        protected IIdentManager IdentManager
        {
            get { return m_IdentManager; }
        }

        /// <summary>
        /// Creates an identxreflocation.
        /// </summary>
        /// <param name="ident">A temporary IIdent</param>
        /// <returns>an object of the specified type or null</returns>
        public static IdentXRefLocationCreator CreateIdentXRefLocationCreator(IIdent ident)
        {
            if(null == ident)
            {
                return null;
            }

            // The order of these type tests decides the creator when an ident implements more than
            // one interface. The first match wins.
            if(ident is IConstant)
            {
                // If the ident's manager is not an IIdentManager, the cast yields null and the
                // base constructor throws ArgumentNullException.
                return new IdentXRefLocationCreatorIConstantIdent(ident.IdentManager as IIdentManager);
            }

            if(ident is ILabel)
            {
                return new IdentXRefLocationCreatorILabelIdent(ident.IdentManager as IIdentManager);
            }

            if(ident is IInterfaceAccess)
            {
                return new IdentXRefLocationCreatorIInterfaceAccessIdent(ident.IdentManager as IIdentManager);
            }

            if(ident is ISimpleAccess)
            {
                return new IdentXRefLocationCreatorISimpleAccessIdent(ident.IdentManager as IIdentManager);
            }

            // Any ident type not listed above throws; it does not return null.
            throw new NetException("unhandled ident type: " + ident.GetType().ToString());
        }

        /// <summary>
        /// Converts temporary idents into persistent ones.
        /// </summary>
        /// <param name="identManager">The ident manager.</param>
        /// <param name="tempIdentToConvert">The temp ident to convert.</param>
        /// <param name="newIIdentXRefLocation">The new I ident X ref location.</param>
        /// <param name="tempIdentReferenceCountToDelete">The temp ident reference count to delete.</param>
        /// <returns>persistent ident</returns>
        /// <exception cref="ArgumentNullException">identManager is null.</exception>
        public IIdent ConvertReferencesWithIdents(IIdentManager identManager, IIdent tempIdentToConvert, CrossRefLocation newIIdentXRefLocation, int tempIdentReferenceCountToDelete)
        {
            if (null == identManager) { throw new ArgumentNullException("identManager"); }

            // We do a security check for negative values because of invalid input
            // from outside, but only to be secure against programm crashes with
            // negative array indexes
            if (tempIdentReferenceCountToDelete < 0)
            {
                // A negative count is treated as zero. The loop below then deletes nothing and the
                // cleanup loop removes every reference.
                tempIdentReferenceCountToDelete = 0;
            }

            // This has to happen before the references are deleted. Once the last reference is
            // gone the temporary ident no longer exists in the manager.
            SaveIdentInformation(tempIdentToConvert);

            // Explicit deletion of references to the temp. ident to ensure correct compiling.
            for (int i = 0; i < tempIdentReferenceCountToDelete; ++i)
            {
                // Check if the temp. ident already is deleted.
                if (null == identManager.Get(tempIdentToConvert.RefId))
                {
                    // Stops early once the ident has left the manager, so a count larger than the
                    // remaining references does no harm.
                    break;
                }
                // remove the temporary ident from list
                tempIdentToConvert.DeleteReference();
            }

            // We want to be secure that all references to the temp. ident are deleted
            // so we will delete all remaining references if neccessary.
            if (null != identManager.Get(tempIdentToConvert.RefId))
            {
                // remove the temporary ident from list
                while (null != identManager.Get(tempIdentToConvert.RefId))
                {
                    // remove the temporary ident from list
                    tempIdentToConvert.DeleteReference();
                }
            }

            tempIdentToConvert = null;

            // The new ident is created only after the temporary one is fully removed from the
            // manager.
            IIdent persistentIdent = CreatePersistentIdent(newIIdentXRefLocation);

            // A result that is null or still temporary is returned as null. The caller treats that
            // as a failed conversion.
            if((persistentIdent == null) || IdentManagerStaticHelper.IsTemporaryIdent(persistentIdent))
            {
                return null;
            }

            return persistentIdent as IIdent;
        }

        /// <summary>
        /// Saves the ident information into internal private members.
        /// </summary>
        /// <param name="ident">The ident.</param>
        protected abstract void SaveIdentInformation(IIdent ident);

        /// <summary>
        /// Creates the persistent ident.
        /// </summary>
        /// <param name="location">New location</param>
        /// <returns>persistent ident</returns>
        protected abstract IIdent CreatePersistentIdent(CrossRefLocation location);
       
    }
}
