/*
 * Builds the leaf creator for a safety view. The Plus variant is used when the view's device
 * reports IsPlus in its type information, and the Classic variant otherwise. Both variants receive
 * the online group signature storage events and the group signature factory, resolved from the
 * service container. RegisterServices registers the events service by a type-name string and the
 * factory by its concrete type.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.MachineModel;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.UI.Controls;
using Siemens.Welrator.Safety.UI.Support;

namespace Siemens.Welrator.Safety.UI
{
	internal class SafetyViewFactory : AbstractFactory, ISafetyViewFactory
	{
		public SafetyViewFactory(IServiceContainer serviceContainer) : base(serviceContainer) { }

		#region ISafetyViewFactory Members

		public ILeafCreator CreateLeafCreator(ISafetyView safetyView)
		{
			// Both branches resolve the same two services. Only the creator class differs.
			return safetyView.ProgrammableDevice.TypeInformation.IsPlus
					   ? new LeafCreatorPlus(safetyView, Resolve<IOnlineGroupSignatureStorageEvents>(), Resolve<IGroupSignatureFactory>())
					   : new LeafCreatorClassic(safetyView, Resolve<IOnlineGroupSignatureStorageEvents>(), Resolve<IGroupSignatureFactory>());
		}
		#endregion

		#region AbstractFactory Members
		protected override void RegisterServices()
		{
			// Registered by a fully qualified type-name string instead of a type reference.
			Register<IOnlineGroupSignatureStorageEvents>("Siemens.Simatic.Safety.Core.SignatureService.FunctionalSignature.Storage.OnlineGroupSignatureCache");
			Register<IGroupSignatureFactory, GroupSignatureFactory>();
		}
		#endregion
	}
}
