/*
 * Narrows the base interface provider for user library blocks. It skips lines that are not user
 * visible, overlay lines in instance DBs, and Return or Retain section headers. A line's type is
 * passed to the base only when it is not external (DTL counts as non-external) or is a system data
 * type, system block, PLC library element or library type.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Services.Fingerprints;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.Model.Structures;

namespace Siemens.Welrator.Lang.BlockInterface.Services.Fingerprints
{
	internal class UserLibraryInterfaceDataProvider : InterfaceDataProvider
	{
		internal UserLibraryInterfaceDataProvider(IDeclaration declaration)
			: base(declaration)
		{
		}

		/// <summary>
		/// Returns true to skip the line. A visible line is kept unless it is a Return or Retain
		/// section header; non-visible lines, and overlays in an instance DB, are always skipped.
		/// </summary>
		protected override bool IsLineIrrelevantForFingerprintProcessing(ILine line)
		{
			if (line.IsUserVisible && !(line.IsOverlay() && Declaration.IsInstanceDB))
			{
				// FB/FC read-only sections are listed as user visible lines.
				return line.IsSection && (line.Section == Section.Return || line.Section == Section.Retain);
			}

			return true;
		}

		/// <summary>
		/// For other external types the base never processes the type.
		/// </summary>
		protected override void ProcessLineType(ILine line)
		{
			if (IsPrimitiveTypeOrSystemBlock(line))
			{
				base.ProcessLineType(line);
			}
		}

		private bool IsPrimitiveTypeOrSystemBlock(ILine line)
		{
			ITypeDataPrivate td = line.TypeData;

			// Library membership comes from the external declaration when there is one. Otherwise,
			// if the line's child part is an InterfaceVersionRootData object, the model helper
			// checks it for linked PLC library blocks. With neither, membership is false.
			IBLBlockInterfaceInternal lineDeclaration = td.GetExternalDeclaration() as IBLBlockInterfaceInternal;
			Boolean lineDeclarationIsPlcLibraryElement = false;
			ICoreObject lineCoreBlockInterface = line.ChildrenPart?.PartCoreObject;
			if (lineDeclaration == null && lineCoreBlockInterface != null && lineCoreBlockInterface.IsTypeOf(typeof(InterfaceVersionRootData)))
			{
				lineDeclarationIsPlcLibraryElement = ModelHelper.IsAnyLinkedBlockFromPlcLibrary(lineCoreBlockInterface);
			}
			else
			{
				lineDeclarationIsPlcLibraryElement = lineDeclaration != null && lineDeclaration.IsPlcLibraryElement();
			}

			return
				(TypeDataUtilities.IsExternalTypeExceptOfDtl(td) == false ||
				TypeDataUtilities.IsSystemDataType(td) ||
				TypeDataUtilities.IsSystemBlock(td) ||
				lineDeclarationIsPlcLibraryElement ||
				td.IsLibraryType);
		}
	}
}
