/*
 * Chooses and creates the handler for a given core object: one for user data types, one for blocks
 * with coded support and one for blocks without it. Each call builds a new handler. The classifier
 * and the common interface factory come from the services registered in RegisterServices. The
 * failsafe object factory is resolved afresh on every access.
 */
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Implementation;
using Siemens.Welrator.Safety.Interface.Dlc;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interfaces;
using IFBlock = Siemens.Welrator.Safety.Interface.FOM.IFBlock;
using IFCodeBlock = Siemens.Welrator.Safety.Interface.FOM.IFCodeBlock;
using PlainCodedLinkLogic = Siemens.Welrator.Safety.Interface.FOM.PlainCodedLinkLogic;


namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
    internal class HandleClientSpecificObjectsFactory : AbstractFactory, IHandleClientSpecificObjectsFactory
    {
        public HandleClientSpecificObjectsFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
            Register<IClassifier>(Dlcs.FailsafeClassifierService);
            Register<IInterfaceCommonFactory, InterfaceCommonFactory>();
        }

        public IHandleClientSpecificObjectsBase GetImplementation(Automation.ObjectFrame.ICoreObject coreObject, bool ignoreEditMode)
        {
            // User data types are checked first, so they never reach the coded-support test.
            if (coreObject.IsUserTypeData())
            {
                return new HandleClientSpecificObjectsForUdt(FailsafeObjectFactory, Resolve<IInterfaceCommonFactory>().CreateCommunicationModel());
            }

            IPlainCodedLinkLogic plainCodedLinkLogic = new PlainCodedLinkLogic(FailsafeObjectFactory);

            if (IsCodedSupportByBlock(coreObject, ignoreEditMode))
            {
                return new HandleClientSpecificObjectsForBlocksWithCoded(FailsafeObjectFactory, Resolve<IClassifier>(), plainCodedLinkLogic);
            }

            return new HandleClientSpecificObjectsForWithoutCoded(FailsafeObjectFactory, Resolve<IClassifier>(), plainCodedLinkLogic);
        }

        private bool IsCodedSupportByBlock(Automation.ObjectFrame.ICoreObject blockCoreObject, bool ignoreEditMode)
        {
            IFCodeBlock fomObject;
            // Objects that are not failsafe code blocks get the handler without coded support.
            if (!FailsafeObjectFactory.TryCreate(blockCoreObject, out fomObject)) return false;

            // Coded support holds when the block is not connected to a type library, when
            // IsTypeLibElementWithCoded is set, or when the block is in edit mode and edit mode is
            // not ignored; for example, a connected block in edit mode without that flag counts
            // only when ignoreEditMode is false, and the PLC-update call passes true.
            return fomObject.TypeLibraryConnection.IsConnected == false ||
                fomObject.TypeLibraryConnection.IsTypeLibElementWithCoded ||
                (ignoreEditMode == false && fomObject.TypeLibraryConnection.IsInEditMode);
        }

        private IFailsafeObjectFactory FailsafeObjectFactory
        {
            get { return Resolve<IFailsafeObjectFactory>(); }
        }
    }
}
