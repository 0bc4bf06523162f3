/*
 * Looks up the core object behind a variable table domain object, either from the domain object
 * itself or from a DomainEntityId. Both TryGetCoreObject overloads accept only the ICoreObject
 * role and return null for any other. The id overload first turns the id into a domain object
 * through the VAT domain entity provider DLC loaded from the working context. Both paths then
 * share GetCoreObjectFromDomainObject, which parses the entity id's data as an ObjectId and looks
 * it up in the project context of the core persistence DLC.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.Vat;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.VatService.Navigator
{
    /// <summary>
    /// Resolves the core objects of variable table domain objects.
    /// </summary>
    internal class DomainToCoreObjectSupport : IDomainToCoreObjectSupport
    {
        #region private Members

        private static readonly HashSet<Type> s_SupportedTypes = new HashSet<Type>()
        {
            typeof(ICoreObject)
        };

        private IWorkingContext WorkingContext { get; }

        #endregion

        /// <summary>
        /// Constructor of the <see cref="DomainToCoreObjectSupport"/> class.
        /// </summary>
        /// <param name="workingContext">WorkingContext</param>
        public DomainToCoreObjectSupport(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }
            this.WorkingContext = workingContext;
        }

        /// <summary>
        /// return a corresponding CoreObject for a specified <see cref="IDomainObject"/> 
        /// and specified role.
        /// </summary>
        public ICoreObject TryGetCoreObject(Type role, IDomainObject domainObject)
        {
            if (role == null)
            {
                throw new ArgumentNullException(nameof(role));
            }
            if (domainObject == null)
            {
                throw new ArgumentNullException(nameof(domainObject));
            }
            if (!s_SupportedTypes.Contains(role))
            {
                return null;
            }
            ICoreObject coreObject = this.GetCoreObjectFromDomainObject(domainObject);
            return coreObject;
        }

        /// <summary>
        /// Returns the corresponding CoreObject for a specified <see cref="DomainEntityId"/> and the specified role.
        /// </summary>
        public ICoreObject TryGetCoreObject(Type role, DomainEntityId id)
        {

            if (role == null)
            {
                throw new ArgumentNullException(nameof(role));
            }
            if (!s_SupportedTypes.Contains(role))
            {
                return null;
            }

            // If the DLC manager returns something that is not an IDomainObjectProvider, the as
            // cast yields null, the null-conditional call below gives null, and the method returns
            // null.
            IDomainObjectProvider domainProvider = this.WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.VAT.DomainEntityProvider") as IDomainObjectProvider;

            // The provider is asked for the IVarTableInfo role; an unknown id and a missing
            // provider both end in the null return below.
            IDomainObject domainObject = domainProvider?.TryGet(typeof(IVarTableInfo), id);

            if (domainObject == null)
            {
                return null;
            }
            ICoreObject coreObject = this.GetCoreObjectFromDomainObject(domainObject);
            return coreObject;

        }

        private ICoreObject GetCoreObjectFromDomainObject(IDomainObject domainObject)
        {
            // The entity id's raw bytes must parse as an ObjectId; VarTableInfoAdapter builds its
            // EntityId from CoreobjectId.ToByteArray() under the same provider name, which is the
            // form read here.
            byte[] varTableIdData = domainObject.EntityId.GetData();
            ObjectId objectId = ObjectId.Parse(varTableIdData);
            // LoadDlc runs on each lookup, and only the project context of the core persistence
            // DLC is searched for the parsed id.
            ICoreContext coreContext = ((IWorkingContextDlcFacade)WorkingContextExtensionFacade.Instance).LoadDlc<ICorePersistence>(WorkingContext, "Siemens.Automation.ObjectFrame.CorePersistence").ProjectContext;
            ICoreObject coreObject = coreContext.LookupInstance(objectId);
            return coreObject;
        }
    }
}
