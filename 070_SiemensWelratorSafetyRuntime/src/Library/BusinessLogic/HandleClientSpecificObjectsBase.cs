/*
 * Shared base for handlers that decide which extra objects travel with a safety block or data type
 * when it is released, updated in a PLC, copied or instantiated. Public entry points check their
 * arguments, then either compute the result here or delegate to abstract methods and virtual hooks
 * that derived classes fill in. The injected failsafe object factory turns core objects into
 * failsafe object-model views, and the classifier decides whether post-processing after instance
 * creation applies. Type-library client-specific usage is not supported here, because both related
 * queries return false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interfaces;


namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
    internal abstract class HandleClientSpecificObjectsBase : IHandleClientSpecificObjectsBase
    {
        #region IHandleClientSpecificObjects Members
        public IEnumerable<Automation.ObjectFrame.ICoreObject> GetAdditionalObjectsForRelease(Automation.ObjectFrame.ICoreObject instanceCoreObject)
        {
            if (instanceCoreObject == null) throw new ArgumentNullException("instanceCoreObject");

            // Derived classes decide which objects are needed for release; this method only
            // rejects a null object.
            return GetAdditionalObjectsForReleaseInternal(instanceCoreObject);
        }

        public IEnumerable<Automation.ObjectFrame.ICoreObject> GetAdditionalObjectsForPlcUpdate(Automation.ObjectFrame.ICoreObject plainBlockToInstanciate)
        {
            if (plainBlockToInstanciate == null) throw new ArgumentNullException("plainBlockToInstanciate");

            // FOBs, blocks whose extension marks them as failsafe or standard coded blocks, and
            // operator-control-program blocks are treated as complete on their own: the result is
            // a one-element list containing the block itself.
            if(IsFobOrSplitFobOrCommunicationCoverOrCodedBlock(plainBlockToInstanciate))
            {
                return new List<Automation.ObjectFrame.ICoreObject>{plainBlockToInstanciate};
            }

            // Any other block must carry a plain-block extension; GetFomObjectPlainBlock throws
            // InvalidOperationException otherwise.
            IFPlainBlock fPlainBlock = GetFomObjectPlainBlock(plainBlockToInstanciate);

            // A plain block without a coded counterpart needs nothing extra, so the result is
            // empty rather than null.
            if(fPlainBlock.HasCodedBlock == false) return Enumerable.Empty<Automation.ObjectFrame.ICoreObject>();

            // Otherwise the result holds exactly one object, the core object behind the plain
            // block's coded block.
            var additionalCoreObjects = new List<Automation.ObjectFrame.ICoreObject> { fPlainBlock.CodedBlock.FBlock.ExtractEncapsulatedCoreObject() };

            return additionalCoreObjects;
        }

        public void AfterCreateVersionContent(Automation.ObjectFrame.ICoreObject copyInstanceCoreObject)
        {
            if (copyInstanceCoreObject == null) throw new ArgumentNullException("copyInstanceCoreObject");

            // Only plain blocks are accepted; a block with any other extension fails here, before
            // the derived hook runs.
            IFPlainBlock fPlainBlock = GetFomObjectPlainBlock(copyInstanceCoreObject);
            AfterCreateVersionContentInternal(fPlainBlock);
        }

        public void AfterCreateInstance(Automation.ObjectFrame.ICoreObject instanceCoreObject, IEnumerable<Automation.ObjectFrame.ICoreObject> additionalCoreObjects)
        {
            if (instanceCoreObject == null) throw new ArgumentNullException("instanceCoreObject");
            if (additionalCoreObjects == null) throw new ArgumentNullException("additionalCoreObjects");

            // The hook runs only for failsafe-compliant user data types or for objects the
            // classifier places inside its domain; other objects are left untouched without error.
            if (IsRelevantForAfterCreateInstance(instanceCoreObject))
            {
                AfterCreateInstanceInternal(instanceCoreObject, additionalCoreObjects);
            }
        }

        public void RelinkInstanceWithAdditionalObjects(Automation.ObjectFrame.ICoreObject instanceCoreObject, IEnumerable<Automation.ObjectFrame.ICoreObject> additionalCoreObjects)
        {
            if (instanceCoreObject == null) throw new ArgumentNullException("instanceCoreObject");
            if (additionalCoreObjects == null) throw new ArgumentNullException("additionalCoreObjects");

            // Unlike AfterCreateInstance, no relevance filter is applied, so the hook always
            // receives the call.
            RelinkTypeObjectWithAdditionalObjectsInternal(instanceCoreObject, additionalCoreObjects);
        }

        public bool CanInstantiateAdditionalObject(Automation.ObjectFrame.ICoreObject controllerTarget, Automation.ObjectFrame.ICoreObject additionalObject)
        {
#pragma warning disable 219
            IFCpu fCpu;
#pragma warning restore 219

            // The answer depends only on whether the controller target can be viewed as a failsafe
            // CPU; additionalObject is not examined.
            return FailsafeObjectFactory.TryCreate(controllerTarget, out fCpu);
        }
        #endregion

        #region Template Methods
        /// <summary>
        /// Called after a new instance (either copy or paste-instance) was created. The instance contains
        /// both the interface and the (not necessarily empty ) logic program. It is possible
        /// to make modifications to the block within this function. For example adding blocks to generic blocks.
        /// </summary>
        /// <param name="instanceCoreObject">The block instance.</param>
        /// <param name="additionalCoreObjects">The additional core objects.</param>
        protected virtual void AfterCreateInstanceInternal(Automation.ObjectFrame.ICoreObject instanceCoreObject, IEnumerable<Automation.ObjectFrame.ICoreObject> additionalCoreObjects)
        {
        }

        /// <summary>
        /// Called if an instance block (or a type) was deserialized or is newly created (AddBlockFromTemplate). The instance could be a copy or paste-instance (therefore not an instance block).
        /// </summary>
        /// <param name="typeObject">Contains both the interface and the (not necessarily empty ) logic program. The type object should be modified such that the correct version plan</param>
        /// <param name="additionalCoreObjects">The additional object.</param>
        protected virtual void RelinkTypeObjectWithAdditionalObjectsInternal(Automation.ObjectFrame.ICoreObject typeObject, IEnumerable<Automation.ObjectFrame.ICoreObject> additionalCoreObjects)
        {
        }
        #endregion

        #region protected Methods
        protected Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFPlainBlock GetFomObjectPlainBlock(Automation.ObjectFrame.ICoreObject instanceCoreObject)
        {
            var fomObjectBlock = FailsafeObjectFactory.Create<IFBlock>(instanceCoreObject);

            var fomPlainBlock = fomObjectBlock.FBlockExtension as IFPlainBlock;

            // The exception message names the block whose extension is missing or of another kind.
            if (fomPlainBlock == null) throw new InvalidOperationException("Block " + fomObjectBlock.Name + " is no IFPlainBlock!");

            return fomPlainBlock;
        }

        private bool IsRelevantForAfterCreateInstance(Automation.ObjectFrame.ICoreObject instanceCoreObject)
        {
            // User data types are judged by their own failsafe compliance and never go to the
            // classifier.
            if (instanceCoreObject.IsUserTypeData())
            {
                IUdt udt;
                return FailsafeObjectFactory.TryCreate(instanceCoreObject, out udt) && udt.IsFailsafeCompliant;
            }

            // Any non-UDT object counts as relevant only on an Inside result; any other classifier
            // result skips the hook.
            return m_Classifier.IsInDomain(instanceCoreObject) == ClassifierResult.Inside;
        }
        #endregion

        #region Private Methods
        private bool IsFobOrSplitFobOrCommunicationCoverOrCodedBlock(Automation.ObjectFrame.ICoreObject plainBlockToInstanciate)
        {
            var fCodeBlock = FailsafeObjectFactory.Create<IFBlock>(plainBlockToInstanciate);

            // IsFob alone decides when it is true; otherwise HasBlockExtension short-circuits, so
            // Group and Role are read only for blocks that have an extension.
            return fCodeBlock.IsFob ||
                   (fCodeBlock.HasBlockExtension && 
                   (fCodeBlock.FBlockExtension.Group == BlockGroup.FailsafeCodedBlock || 
                    fCodeBlock.FBlockExtension.Group == BlockGroup.StandardCodedBlock || 
                    fCodeBlock.FBlockExtension.Role == BlockMainRole.OperatorControlProgram));
        }
        #endregion

        #region Constructor
        protected HandleClientSpecificObjectsBase(IFailsafeObjectFactory failsafeObjectFactory, IClassifier classifier, IPlainCodedLinkLogic plainCodedLinkLogic)
        {
            // All three dependencies are mandatory; a null one fails construction with an
            // ArgumentNullException naming the parameter.
            if (failsafeObjectFactory == null) throw new ArgumentNullException("failsafeObjectFactory");
            if (classifier == null) throw new ArgumentNullException("classifier");
            if (plainCodedLinkLogic == null) throw new ArgumentNullException("plainCodedLinkLogic");

            m_Classifier = classifier;
            FailsafeObjectFactory = failsafeObjectFactory;
            PlainCodedLinkLogic = plainCodedLinkLogic;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Set only in the constructor, so derived classes can read the factory and the link logic
        /// but cannot replace them.
        /// </summary>
        protected IFailsafeObjectFactory FailsafeObjectFactory { get; private set; }
        protected IPlainCodedLinkLogic PlainCodedLinkLogic { get; private set; }
        #endregion

        #region Abstract Method
        /// <summary>
        /// Supplies the release objects for a non-null instance; the result is passed back to the
        /// caller unchanged.
        /// </summary>
        protected abstract IEnumerable<Automation.ObjectFrame.ICoreObject> GetAdditionalObjectsForReleaseInternal(Automation.ObjectFrame.ICoreObject instanceCoreObject);

        /// <summary>
        /// Receives the plain-block view of a copied instance after AfterCreateVersionContent has
        /// checked it.
        /// </summary>
        protected abstract void AfterCreateVersionContentInternal(IFPlainBlock plainBlock);
        #endregion

        #region Private
        private readonly IClassifier m_Classifier;
        #endregion

        #region Copy support for special objects (blocks only support it in the main IHandleClientSpecificObjects class)

        /// <summary>
        /// This method returns true when the given object supports type library client specific use ages.
        /// </summary>
        /// <param name="sourceObject">The FOM object which should be tested for type library client specific usages.</param>
        /// <returns></returns>
        public bool HasTypeLibraryClientSpecificUsage(Automation.ObjectFrame.ICoreObject sourceObject)
        {
            // Returns false for every argument, null included.
            return false;
        }

        /// <summary>
        /// Called if the IHandleClientSpecificObjects supports UpdateRequiredTypeLibraryObjects and <paramref name="sourceObject"/>
        /// results in <see cref="Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFPlainBlock"/>.
        /// </summary>
        /// <param name="sourceObject">The source block</param>
        /// <param name="targetObject">The target block</param>
        /// <returns></returns>
        public bool UpdateTypeLibraryClientSpecificUsages(Automation.ObjectFrame.ICoreObject sourceObject, Automation.ObjectFrame.ICoreObject targetObject)
        {
            // Returns false for every pair of arguments, without touching either block.
            return false;
        }
        #endregion
    }
}
