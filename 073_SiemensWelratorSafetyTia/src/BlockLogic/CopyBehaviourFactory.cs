/*
 * Builds the ordered set of copy behaviours for one copy operation. Services are registered in
 * RegisterServices and resolved from the container when they are needed. CreateMergeCopyBehaviours
 * is an iterator, so no behaviour is built and no exception is thrown until the caller enumerates
 * it. IsCopyBehaviourAvailable accepts exactly the two actions the iterator handles, so callers
 * can check it first to avoid the exception.
 */
namespace Siemens.Welrator.Safety.Tia.BlockLogic
{
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.Common;
    using Siemens.Welrator.Safety.Interface.Common.Implementation;
    using Siemens.Welrator.Safety.Interface.Common.SystemFolderRepair;
    using static Siemens.Welrator.Safety.Interface.Dlcs;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.ServiceContainer;
    using Siemens.Welrator.Safety.Tia.BlockLogic.FBlockIdentityStorage;
    using Action = Siemens.Automation.ObjectFrame.Meta.Action;

    internal class CopyBehaviourFactory : AbstractFactory, ICopyBehaviourFactory
    {
        private IFBlockCreationHandler m_FBlockCreationHandler;

        /// <summary>
        /// Resolved on first access and cached in the field, so every BlockCopyBehaviour created by
        /// this factory gets the same handler.
        /// </summary>
        private IFBlockCreationHandler FBlockCreationHandler => this.m_FBlockCreationHandler ?? (this.m_FBlockCreationHandler = base.Resolve<IFBlockCreationHandler>());

        public CopyBehaviourFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
            // The creation handler is registered under a key from Dlcs rather than under an
            // implementation type, unlike the interface factory on the next line.
            this.Register<IFBlockCreationHandler>(Dlcs.FailsafeBlockIdentityStorage);
            this.Register<IInterfaceCommonFactory, InterfaceCommonFactory>();
        }

        public bool IsCopyBehaviourAvailable(ICopyContext copyContext)
        {
            return copyContext.Action == Action.Copy || copyContext.Action == Action.Migrate;
        }

        public IEnumerable<ICopyBehaviour> CreateMergeCopyBehaviours(ICopyContext copyContext, IFailsafeObjectFactory failsafeObjectFactory)
        {
            // One plain-coded link logic and one correction link logic are created per enumeration
            // and shared by the collector factory and all the behaviours, so they all work on the
            // same instances.
            var plainCodedLink = base.Resolve<IInterfaceCommonFactory>().CreatePlainCodedLinkLogic();
            var codedCorrectionLink = base.Resolve<IInterfaceCommonFactory>().CreateCodedCorrectionLinkLogic();
            ICodedCopyCollectorFactory codedCopyCollectorFactory = new CodedCopyCollectorFactory(plainCodedLink, copyContext, failsafeObjectFactory, codedCorrectionLink);

            // Behaviours come back in yield order: for Copy the plain-coded behaviour first, then
            // blocks, then UDTs; for Migrate the plain-coded behaviour, then the merge behaviour.
            if (copyContext.Action == Action.Copy)
            {
                // Folder repair is created only for Copy, and its single instance is shared by the
                // block and UDT behaviours.
                IFolderRepair folderRepair = base.Resolve<IInterfaceCommonFactory>().CreateFolderRepair();
                yield return new PlainCodedCopyBlockBehaviour(failsafeObjectFactory, plainCodedLink, copyContext, codedCopyCollectorFactory, codedCorrectionLink);
                yield return new BlockCopyBehaviour(this.FBlockCreationHandler, failsafeObjectFactory, folderRepair);
                yield return new UdtCopyBehaviour(folderRepair, failsafeObjectFactory);
            }
            else if (copyContext.Action == Action.Migrate)
            {
                yield return new PlainCodedCopyBlockBehaviour(failsafeObjectFactory, plainCodedLink, copyContext, codedCopyCollectorFactory, codedCorrectionLink);
                yield return new MergeCopyBehaviour(failsafeObjectFactory, base.Resolve<IInterfaceCommonFactory>());
            }
            else
            {
                // Because the method is an iterator, this is thrown on the first MoveNext, not
                // when CreateMergeCopyBehaviours is called.
                throw new ArgumentException($"No failsafe copy hook behaviour defined for copy context {copyContext.Action}.");
            }
        }
    }
}
