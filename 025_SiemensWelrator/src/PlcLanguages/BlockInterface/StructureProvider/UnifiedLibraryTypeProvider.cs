/*
 * Holds a library type's identity: a description plus the type and version GUIDs copied from type
 * data at construction. The two factory methods differ only in where the description comes from.
 * FromView uses the view's Name, while FromMember uses the member's TypeName. Both throw
 * ArgumentNullException on null input.
 */
using System;


using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;

namespace Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider
{
	internal sealed class UnifiedLibraryTypeProvider : ILibraryType
	{

		public String Description { get; }
		public Guid Type { get; }
		public Guid Version { get; }

		private UnifiedLibraryTypeProvider(String description, IUnifiedTypeData typeData) 
		{
			Description = description;
			// The GUIDs are read once here, so later changes to the type data are not reflected.
			Type = typeData.TypeGuid;
			Version = typeData.VersionGuid;
		}

		public static ILibraryType FromView(IMemberStructureDataView view) 
		{
			if(view == null) 
			{
				throw new ArgumentNullException(nameof(view));
			}

			return new UnifiedLibraryTypeProvider(view.Name, view.TypeData);
		}

		public static ILibraryType FromMember(IMemberStructureData member) 
		{
			if(member == null) 
			{
				throw new ArgumentNullException(nameof(member));
			}

			return new UnifiedLibraryTypeProvider(member.TypeName, member.TypeData);
		}
	}
}
