/*
 * Decides whether a changed engineering object counts as safety relevant for access control.
 * IsSafetyRelevantObject looks only at changes to core objects and passes them to
 * CheckCoreObjectForSafetyRelevance. That method first swaps a changed event data object for its
 * parent through GetRelevantObjectForSafetyCheck. It then applies its tests in a fixed order:
 * deleted folders without failsafe blocks, the fixed set of failsafe types, UDTs, other deleted
 * objects, and finally the classifier. The first test that matches decides the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.ChangedObjects;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using FCommunication = global::Siemens.Welrator.Safety.Model.FCommunication;

namespace Siemens.Welrator.Safety.Tia.AccessControl
{
    internal class FailsafeAccessControlSafetyDetector : IFailsafeAccessControlSafetyDetector
    {
        /// <summary>
        /// Both dependencies are required, and a null argument throws ArgumentNullException here,
        /// so later calls use them without null checks.
        /// </summary>
        public FailsafeAccessControlSafetyDetector(IClassifier classifier, IFailsafeObjectFactory failsafeObjectFactory)
        {
            Classifier = classifier ?? throw new ArgumentNullException(nameof(classifier));
            FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException(nameof(failsafeObjectFactory));
        }

        /// <summary>
        /// Returns false for any change whose causing object is not a core object. It also returns
        /// false when evaluating the change throws FomFailsafeObjectCreationException, which is
        /// swallowed so the caller gets "not relevant" instead of an error.
        /// </summary>
        public bool IsSafetyRelevantObject(IFailsafeObjectChangedEventArgs failsafeObjectChangedEventArgs)
        {
            bool safetyRelevant = false;
            try
            {
                if (failsafeObjectChangedEventArgs.CausingObject.ObjectType == ChangedObjectType.CoreObject)
                {
                    safetyRelevant = CheckCoreObjectForSafetyRelevance(failsafeObjectChangedEventArgs);
                }
            }
            // Potential exception that may be thrown when evaluating the failsafeObjectChangedEventArgs
            catch (FomFailsafeObjectCreationException)
            {
            }

            return safetyRelevant;
        }

        private bool CheckCoreObjectForSafetyRelevance(IFailsafeObjectChangedEventArgs failsafeObjectChangedEventArgs)
        {
            // The cast relies on the ObjectType check in IsSafetyRelevantObject having already
            // confirmed a core object.
            ICoreObject coreCausingObject = (ICoreObject)failsafeObjectChangedEventArgs.CausingObject.CausingObject;
            coreCausingObject = GetRelevantObjectForSafetyCheck(coreCausingObject);

            // A deleted folder counts only if it still holds failsafe blocks somewhere below it.
            // This test must come before the type set lookup, because that set contains FolderData
            // and would otherwise return true for every folder.
            if (coreCausingObject.IsTypeOf(typeof(FolderData)) && coreCausingObject.IsDeleted &&
                !FailsafeObjectFactory.Create<IFolder>(coreCausingObject).FailsafeBlocksDeep.Any())
            {
                return false;
            }

            if (m_FailsafeObjectsNotInClassifier.Contains(coreCausingObject.GetObjectType().Id))
            {
                return true;
            }

            if (coreCausingObject.IsTypeOf(typeof(UserTypeData)))
            {
                // A UDT is only defined as safety relevant by this detector if it is NOT classified by the classifier identical.
                // Otherwise the UDT would be classified as safety relevant by this detector, and would evaluate in a UMAC tag protection which should only be 
                // applied to sub tags of a failsafe UDT and not to the UDT itself.
                return (Classifier.HasDomainProperty(coreCausingObject, "FailsafeCompliant") ==
                    ClassifierResult.Success) &&
                    InternalUtilities.IsFailSafeUDT(coreCausingObject);
            }

            // Deleted objects are judged by their own IFailSafe attribute set rather than by the
            // classifier, and a missing set yields false.
            if (coreCausingObject.IsDeleted)
            {
                IFailSafe failSafeDeleted = coreCausingObject.TryGetAttributeSet(typeof(IFailSafe), false) as IFailSafe;

                return failSafeDeleted != null && failSafeDeleted.IsFailSafe;
            }

            // Any remaining live object is relevant only when the classifier reports Success for
            // domain membership; every other result counts as not relevant.
            return Classifier.IsInDomain(coreCausingObject) == ClassifierResult.Success;
        }

        private ICoreObject GetRelevantObjectForSafetyCheck(ICoreObject changedObject)
        {
            // A change to one of these event data objects is checked as a change to its parent, so
            // a ProgramCycleEventData change is judged by its parent. When there is no parent, the
            // object itself is checked.
            if (m_FobEventdataTypes.Contains(changedObject.GetObjectType().Id))
            {
                var parent = changedObject.GetParent();

                if (parent != null)
                {
                    return parent;
                }
            }

            return changedObject;
        }

        private IClassifier Classifier { get; }

        private IFailsafeObjectFactory FailsafeObjectFactory { get; }

        /// <summary>
        /// Objects of these types are treated as safety relevant by type id alone, without asking
        /// the classifier.
        /// </summary>
        private readonly HashSet<TypeId> m_FailsafeObjectsNotInClassifier = new HashSet<TypeId>
        {
            FailsafeProgramSettings.TypeId,
            FCommunication.TypeId,
            FailsafeCompilationInfo.TypeId,
            FailsafeProgramSettings.TypeId,
            FKey.TypeId,
            FModuleInfo.TypeId,
            FChannelInfo.TypeId,
            FBlockInfo.TypeId,
            FSignature.TypeId,
            RuntimegroupInfo.TypeId,
            RuntimegroupCommunicationInfo.TypeId,
            SafetyOverOpcUaConsumer.TypeId,
            SafetyOverOpcUaProvider.TypeId,
            FolderData.TypeId,
        };

        /// <summary>
        /// Event data types whose changes are redirected to their parent object before the checks
        /// run.
        /// </summary>
        private readonly HashSet<TypeId> m_FobEventdataTypes = new HashSet<TypeId>
        {
            ProgramCycleEventData.TypeId,
            SynchronousCycleEventData.TypeId,
            CyclicInterruptEventData.TypeId
        };
    }
}
