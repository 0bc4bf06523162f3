/*
 * Turns make-consistency items into wrappers that pair each item's action with a safety object
 * model object. Each item's block object is classified first. Blocks in the failsafe domain become
 * IFBlock, and any other block becomes IStandardBlock when the factory can create one, otherwise
 * IUdt. The list method keeps input order and count. The result method hands the wrappers to
 * MakeServiceResult to be split into check and compile sets.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.PLCrossRef;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.TIAIntegration.Interfaces;
using Siemens.Welrator.Safety.Interfaces;


namespace Siemens.Welrator.Safety.Tia.TIAIntegration.Wrapper
{
    internal class MakeServiceItemFactory : AbstractFactory, IMakeServiceItemFactory
    {
        #region Construction

        public MakeServiceItemFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        #endregion

        #region AbstractFactory Members

        protected override void RegisterServices()
        {
            // Only the classifier is registered here, and IFailsafeObjectFactory is resolved
            // without being registered in this class.
            Register<IClassifier>(Dlcs.FailsafeClassifierService);
        }

        #endregion

        #region Private_Properties

        /// <summary>
        /// Both properties resolve from the container on every access.
        /// </summary>
        private IClassifier Classifier => Resolve<IClassifier>();

        private IFailsafeObjectFactory FailsafeObjectFactory => Resolve<IFailsafeObjectFactory>();

        #endregion Private_Properties

        #region IMakeServiceItemFactory Members

        /// <inheritdoc />
        public IMakeItemWrapper CreateMakeItem(IMakeConsistencyInfoItem makeItem)
        {
            if (makeItem == null)
            {
                throw new ArgumentNullException(nameof(makeItem));
            }

            IFObject item = null;
            // Only a block the classifier puts in the domain leads to IFBlock; every other result
            // (not failsafe, or not determinable as for a UDT) goes through the standard block and
            // UDT path.
            if (Classifier.IsInDomain(makeItem.BlockObject) == ClassifierResult.IsInDomain)
            {
                // Create is used here rather than TryCreate, since the classifier has already put
                // the object in the failsafe domain.
                item = FailsafeObjectFactory.Create<IFBlock>(makeItem.BlockObject);
            }
            else
            {
                // TryCreate returns false when the object cannot be created as a standard block,
                // and control then falls through to the UDT case.
                if (FailsafeObjectFactory.TryCreate<IStandardBlock>(
                    makeItem.BlockObject,
                    out IStandardBlock standardBlock))
                {
                    item = standardBlock;
                }
                else
                {
                    // Check required because CreateMakeConsistencyInfoItems
                    //  may return coreObjects that aren't supported by IFomTechnicalCoreObjectsBlFactory
                    item = FailsafeObjectFactory.Create<IUdt>(makeItem.BlockObject);
                }
            }

            // The item's action is copied unchanged, so MakeServiceResult later sorts by the same
            // action the consistency service reported.
            return new MakeItemWrapper(makeItem.Action, item);
        }

        /// <inheritdoc />
        public IList<IMakeItemWrapper> CreateMakeItemList(IList<IMakeConsistencyInfoItem> makeItems)
        {
            if (makeItems == null)
            {
                throw new ArgumentNullException(nameof(makeItems));
            }

            // One wrapper is made per input item, in the same order. A null element makes
            // CreateMakeItem throw, which aborts the whole list.
            IList<IMakeItemWrapper> list = new List<IMakeItemWrapper>();
            foreach (IMakeConsistencyInfoItem item in makeItems)
            {
                list.Add(CreateMakeItem(item));
            }

            return list;
        }

        /// <inheritdoc />
        public IMakeServiceResult CreateMakeServiceResult(IList<IMakeItemWrapper> makeItems)
        {
            // No null check is done here, because the MakeServiceResult constructor rejects a null
            // list.
            return new MakeServiceResult(makeItems);
        }

        #endregion
    }
}
