/*
 * Supplies the library-instance behaviour for user data types by resolving the conformance
 * provider and the name from the underlying core object, checking consistency before an instance
 * operation, and gathering extra objects into a copy set. DoPerformPrepare runs the base check and
 * then each specific check in a fixed order, stopping at the first failure. A failing check such
 * as CheckConsistency_HasErroneousSupervision records ErrorMessageId and MessageParameters before
 * ReportErrorsIfAny runs. GetAdditionalObjectsFromClient asks the helper facade for
 * client-supplied objects and adds each one to the copy set, rejecting duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.PlcLanguages.BlockLogic.FeedbackMessages;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.Support.Instance;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// Implementation of ILibraryBlockInstanceLogicObject for UDTs.
    /// </summary>
    public class UserDataTypeInstanceLogicObject : ByCopyInstanceLogicObject
    {
        ///<summary>
        ///Default constructor
        ///</summary>
        public UserDataTypeInstanceLogicObject(ICoreObject coreObject, 
                                               IIecplFacade iecplFacade, 
                                               IConsistencyCheckHelper consistencyCheckHelper, 
                                               ILibraryTypeHelperFacade libraryTypeHelperFacade)
            : base(coreObject, iecplFacade, consistencyCheckHelper, libraryTypeHelperFacade)
        {
        }

        public override LibraryConformanceProviderBase LibraryConformanceProvider
        {
            get
            {
                // The IECPL object is looked up again on every get, and the direct cast throws
                // InvalidCastException if it is not an IInternalUserDataType.
                IInternalUserDataType iecplObject = (IInternalUserDataType)IecplUtilities.GetIECPLObject(CoreObject);
                return (LibraryConformanceProviderBase)iecplObject.LibraryConformanceProvider;
            }
        }

        protected override IInstanceSupportProvider GetInstanceServiceProvider()
        {
            return new UserDataTypeInstanceSupportProvider(this);
        }

        protected override bool DoPerformPrepare(ConsistencyCheckMode consistencyCheckMode)
        {
            // Each later check runs only while consistent is still true. For example, if
            // CheckConsistency_IsUpToDate returns false, the checks from IsSupported onward never
            // run, so they cannot overwrite the first error's message id.
            bool consistent = base.DoPerformPrepare(consistencyCheckMode);

            if (consistent)
            {
                consistent = CheckConsistency_HasEnabledCoreObjectType();
            }

            if (consistent)
            {
                consistent = CheckConsistency_IsUpToDate();
            }

            if (consistent)
            {
                consistent = CheckConsistency_IsSupported();
            }

            if (consistent)
            {
                consistent = CheckConsistency_IsDerivedFromSytem();
            }

            if (consistent)
            {
                consistent = CheckConsistency_HasDependenciesWithStructuralChanges();
            }

            if (consistent)
            {
                // This is the only specific check that receives the consistency check mode.
                consistent = CheckConsistency_HasAccessToGlobalConstant(consistencyCheckMode);
            }

            if (consistent)
            {
                consistent = CheckConsistency_HasErroneousSupervision();
            }

            if (consistent)
            {
                consistent = CheckConsistency_VersionHasSameNamespacesAsOfTheType();
            }

            // Runs whatever the outcome, including when every check passed.
            ReportErrorsIfAny();

            return consistent;
        }


        /// <summary>
        /// Retrieves all additional objects.
        /// </summary>
        /// <param name="copyMoveSet"> The copy move set. </param>
        /// <param name="clientDlcAddingDependencies"> The client dlc adding dependencies. </param>
        protected override void GetAdditionalObjectsFromClient(ICopyParams copyMoveSet, IHandleClientSpecificObjects clientDlcAddingDependencies)
        {
            // Both arguments are validated before the facade is called, so a null argument fails
            // before any object is added.
            if (copyMoveSet == null)
            {
                throw new ArgumentNullException("copyMoveSet");
            }

            if (clientDlcAddingDependencies == null)
            {
                throw new ArgumentNullException("clientDlcAddingDependencies");
            }

            //Idea: 
            //Get additional objects from various sources and add them to the copyMoveSet of the BE. 

            // ReSharper disable once SuspiciousTypeConversion.Global
            IList<ICoreObject> additionalObjects = ((ILibraryTypeHelperAdditionalObjectsFacade)LibraryTypeHelperFacade).RetrieveAllAdditionalObjectsFromClient(
                                                                                                                      clientDlcAddingDependencies, CoreObject,
                                                                                                                      AdditionalObjectsRetrivalMode.Normal);

            // The facade is reached through a cast of LibraryTypeHelperFacade to the
            // additional-objects interface. Results are retrieved in Normal mode for this core
            // object.
            foreach (ICoreObject additionalObject in additionalObjects)
            {
                // The test covers objects already in the set before this call as well as ones
                // added earlier in this loop. Objects added before the duplicate stay in the set
                // when the exception is thrown.
                if (copyMoveSet.CopyObjectList.Contains(additionalObject))
                {
                    throw new InvalidOperationException("Two DLCs returned the same additional objects!");
                }

                // Each object is added with its visible parts only.
                copyMoveSet.Add(additionalObject, CoreLibraryObject.VisibleParts);
            }
        }


        /// <summary>
        /// Retrieves the name of the object.
        /// </summary>
        /// <returns> The name of the object. </returns>
        protected override string GetObjectName()
        {
            // A direct cast, so a block that is not an IUserDataType throws here, whereas
            // CheckConsistency_HasErroneousSupervision uses a soft cast.
            IUserDataType userDataType = (IUserDataType)IecplFacade.GetBusinessLogicBlock(CoreObject);
            return userDataType.Name;
        }

        /// <summary>
        /// Checks that the udt has no erroneous supervision.
        /// </summary>        
        protected bool CheckConsistency_HasErroneousSupervision()
        {
            bool ok = true;
            IUserDataType udt = IecplFacade.GetBusinessLogicBlock(CoreObject) as IUserDataType;
            // If the block is not a user data type, the check passes rather than failing.
            if (udt == null) return ok;

            // Assumes LibraryConformanceProvider returns a UserDataTypeLibraryConformanceProvider;
            // any other provider type makes this cast throw.
            if (((UserDataTypeLibraryConformanceProvider)LibraryConformanceProvider).HasErroneousSupervision)
            {
                ok = false;
                ErrorMessageId = "BL_LIBRARY_UTC_HASERRONEOUSSUPERVISION";
                var udtName = udt.Name;
                // The UDT name becomes the message cell value. Each resulting parameter is
                // converted through its string form into a MultilingualText.
                MessageParameters = new MessageCellParameters(null, "udt", "Udt", udtName).GetParameters().Select(i => (MultilingualText)i.ToString()).ToArray();
            }
            return ok;
        }

    }
}
