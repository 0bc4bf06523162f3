/*
 * Exposes the tag ident factory as a logical module that builds its implementation from the
 * tag-creation services.
 */
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Target.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Tools;
using Siemens.Welrator.PlcLanguages.IdentManager;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory
{
	/// <summary>
	/// Factory for creating global tag idents
    /// </summary>
    [LogicalModule("TagIdentFactoryImpl", SubsystemKind.Internal, typeof(IRequiredServicesForTagCreation))]
	static class TagIdentFactory
	{
		/// <summary>
		/// Each call constructs a new implementation; nothing is cached.
		/// </summary>
		internal static ITagIdentFactory Create(IRequiredServicesForTagCreation requiredServices)
		{
			return new TagIdentFactoryImpl(requiredServices);
		}
	}
}
