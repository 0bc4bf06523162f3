using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.Lang.Types.Entities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Implementation;
using Siemens.Welrator.Safety.Interface.Dlc;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interfaces;
using IFBlock = Siemens.Welrator.Safety.Interface.FOM.IFBlock;
using IFCodeBlock = Siemens.Welrator.Safety.Interface.FOM.IFCodeBlock;
using PlainCodedLinkLogic = Siemens.Welrator.Safety.Interface.FOM.PlainCodedLinkLogic;


namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    internal class HandleClientSpecificObjects : AbstractDlc, IHandleClientSpecificObjects
    {
        /// <summary>
        /// The value is parsed once into s_ClientGuid, so it must stay a valid GUID string.
        /// </summary>
        internal const string HandleClientSpecificObjectsGuid = "{60c74fff-b16b-473d-a7d8-c93cce52f98a}";

        private HandleClientSpecificObjects()
        {
        }

        #region IServiceClient Members

        public Guid ClientID
        {
            get { return s_ClientGuid; } // must be the same string as above
        }

        #endregion

        #region Attach/Detach

        protected override void OnPostAttach()
        {
            // The factory has to be registered before it is resolved below, because the factory is
            // taken from this container.
            Register<IHandleClientSpecificObjectsFactory, HandleClientSpecificObjectsFactory>();
            Register<IClassifier>(Dlcs.FailsafeClassifierService);

            m_Factory = Resolve<IHandleClientSpecificObjectsFactory>();
        }
        #endregion

        #region IHandleClientSpecificObjectsBase
        uint IHandleClientSpecificObjects.Role
        {
            // The role is reported as the numeric value of the enum member.
            get { return Convert.ToUInt32(UserKnowHowProtectionClientInterfaceRole.COMPLETE_BLOCK_LOGIC); }
        }

        string IHandleClientSpecificObjects.GetSuggestedName(ICoreObject visiblePart)
        {
            if (visiblePart == null) throw new ArgumentNullException("visiblePart");

            return LibraryDependencyHelper.GetNameFromAdditionalPartName(LibraryDependencyHelper.GetCustomerTypePartName(visiblePart));
        }
        #endregion
        #region IHandleClientSpecificObjects

        bool IHandleClientSpecificObjects.IsClientBlock(ICoreObject blockCoreObject)
        {
            IFCodeBlock fomObject;
            // Objects that cannot be wrapped as fail-safe code blocks are never client blocks.
            if (!FailsafeObjectFactory.TryCreate(blockCoreObject, out fomObject)) return false;

            return fomObject.FBlockExtension.Role == Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.BlockMainRole.OperatorControlProgram;
        }

        ICoreObject IHandleClientSpecificObjects.GetClientProgramFolder(ICoreObject controllerTarget)
        {
            if (controllerTarget == null) throw new ArgumentNullException("controllerTarget");

            // SingleOrDefault throws if more than one folder of this type exists; when none
            // exists, null is returned.
            var folder = FailsafeObjectFactory.Create<IProgrammableDevice>(controllerTarget).ProgamBlockFolder.AllSafetyFolders
                                              .SingleOrDefault(folder1 => folder1.IsOfType(FailsafeProgramFolderType.RepresentativesOfOperatorControlBlocks));

            return folder == null ? null : folder.ExtractEncapsulatedCoreObject();
        }

        public bool IsResponsible(ICoreObject instanceCoreObject)
        {
            if (instanceCoreObject == null) throw new ArgumentNullException("instanceCoreObject");

            // User data types are judged only by fail-safe compliance, without asking the
            // classifier.
            if (instanceCoreObject.IsUserTypeData())
            {
                IUdt udt;
                return FailsafeObjectFactory.TryCreate(instanceCoreObject, out udt) && udt.IsFailsafeCompliant;
            }

            // The classifier check runs first, so only objects inside the domain are wrapped as
            // fail-safe blocks.
            return Resolve<IClassifier>().IsInDomain(instanceCoreObject) == ClassifierResult.Inside && IsResponsibleForSafetyObject(instanceCoreObject);
        }

        public IEnumerable<ICoreObject> GetAdditionalObjectsForPlcUpdate(ICoreObject instanceCoreObject)
        {
            // Plc update passes true, so the edit mode of a connected type-library block does not
            // select the coded variant; every other call passes false.
            return m_Factory.GetImplementation(instanceCoreObject, true).GetAdditionalObjectsForPlcUpdate(instanceCoreObject);
        }

        /// <summary>
        /// This functions returns all additional objects which are required for a plc release. Even the TypeLibrary Information, if the system safetyfunction library
        /// is used. In this case the safety function library must not be updated separately.
        /// </summary>
        /// <param name="instanceCoreObject">The object.</param>
        /// <returns></returns>
        public IEnumerable<ICoreObject> GetAdditionalObjectsForRelease(ICoreObject instanceCoreObject)
        {
            return m_Factory.GetImplementation(instanceCoreObject, false).GetAdditionalObjectsForRelease(instanceCoreObject);
        }

        /// <summary>
        /// In case you have the possebilty to deactivate CopyVersionContents (instead of deleting your PLC block) we
        /// revert all changes, we made in BeforeCreateVersionContent.
        /// </summary>
        /// <param name="copyInstanceCoreObject"></param>
        public void AfterCreateVersionContent(ICoreObject copyInstanceCoreObject)
        {
            m_Factory.GetImplementation(copyInstanceCoreObject, false).AfterCreateVersionContent(copyInstanceCoreObject);
        }

        /// <summary>
        /// Called after a new instance for a logic block (OB, FB, FC) was created. The instance contains
        /// both the interface and the (not necessarily empty ) logic program. In this function it is possible
        /// to make modifications to the block. For example adding blocks sta generic blocks. The source is
        /// the type.
        /// </summary>
        /// <param name="instanceCoreObject">The block instance.</param>
        /// <param name="additionalCoreObjects">The additional object.</param>
        public void AfterCreateInstance(ICoreObject instanceCoreObject, IEnumerable<ICoreObject> additionalCoreObjects)
        {
            m_Factory.GetImplementation(instanceCoreObject, false).AfterCreateInstance(instanceCoreObject, additionalCoreObjects);
        }

        public void RelinkInstanceWithAdditionalObjects(ICoreObject instanceCoreObject, IEnumerable<ICoreObject> additonalCoreObjects)
        {
            m_Factory.GetImplementation(instanceCoreObject, false).RelinkInstanceWithAdditionalObjects(instanceCoreObject, additonalCoreObjects);
        }

        public bool CanInstantiateAdditionalObject(ICoreObject controllerTarget, ICoreObject additionalObject)
        {
            // The implementation is chosen from the additional object, not from the controller
            // target.
            return m_Factory.GetImplementation(additionalObject, false).CanInstantiateAdditionalObject(controllerTarget, additionalObject);
        }

        private bool IsResponsibleForSafetyObject(ICoreObject instanceCoreObject)
        {
            IFBlock fBlock = FailsafeObjectFactory.Create<IFBlock>(instanceCoreObject);
            // Only blocks supported in the PLC on a Plus controller are handled; classic
            // controllers are excluded here.
            return fBlock.IsSupportedInPlc && fBlock.FCpu.TypeInformation.IsPlus;
        }

        public bool HasTypeLibraryClientSpecificUsage(ICoreObject sourceObject)
        {
            return m_Factory.GetImplementation(sourceObject, false).HasTypeLibraryClientSpecificUsage(sourceObject);
        }

        public bool UpdateTypeLibraryClientSpecificUsages(ICoreObject sourceObject, ICoreObject targetObject)
        {
            return m_Factory.GetImplementation(sourceObject, false).UpdateTypeLibraryClientSpecificUsages(sourceObject, targetObject);
        }

        #endregion

        /// <summary>
        /// Set in OnPostAttach, so any call made before attach fails on a null factory.
        /// </summary>
        internal IHandleClientSpecificObjectsFactory m_Factory;

        private static readonly Guid s_ClientGuid = new Guid(HandleClientSpecificObjectsGuid);
    }
}
