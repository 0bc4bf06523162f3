namespace Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider
{
	using System;
	using Siemens.Automation.DomainServices.StructureProvider;
	using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;

	/// <summary>
	/// Resolves the instance object of a structure root: the view of the block interface the root
	/// was made from.
	/// </summary>
	internal sealed class StructureRootInstanceObjectResolver : IStructureRootInstanceObjectResolver
	{
		public StructureRootInstanceObjectResolver(IMemberStructureDataView view)
		{
			View = view ?? throw new ArgumentNullException(nameof(view));
		}

		internal IMemberStructureDataView View { get; }
	}
}
