/*
 * Chooses, per offline block, which helper reports extension changes: fail-safe blocks get a Plus
 * or Classic variant built over the block's encapsulated core object and the common interface
 * factory, and any other block gets one that cannot change. The factory registers no services of
 * its own.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional
{
	using System;
	using Additionals;
	using Siemens.Welrator.Safety.Interface;
	using Siemens.Welrator.Safety.Interface.Common;
	using Siemens.Welrator.Safety.Interface.FOM;
	using Siemens.Welrator.Safety.Interface.ServiceContainer;

	internal class AdditionalsFactory : AbstractFactory, IAdditionalsFactory
	{
		public AdditionalsFactory(IServiceContainer serviceContainer)
			: base(serviceContainer)
		{
		}

		protected override void RegisterServices()
		{
		}

		public IExtensionChanged CreateBlockExtensionsChanged(IOfflineBlockBase block)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}

			if (block is IFBlock)
			{
				if (block.IsPlusBlock)
				{
					return new ExtensionChangedPlus(block.ExtractEncapsulatedCoreObject(), Resolve<IInterfaceCommonFactory>());
				}

				return new ExtensionChangedClassic(block.ExtractEncapsulatedCoreObject(), Resolve<IInterfaceCommonFactory>());
			}

			return new ExtensionCannotChange();
		}
	}
}
