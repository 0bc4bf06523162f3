using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Filtering;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Scope;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Filtering
{
	/// <summary>
	/// Creates the predicates of the document scopes. The documents of a project lie below the name of
	/// their target (software device) and of their unit, then in the folder of their
	/// <see cref="SplDocumentType" />: <c>Target/Unit/Type/…</c>. Names are compared ignoring case.
	/// </summary>
	internal sealed class PredicateFactory : IPredicateFactory
	{
		private static readonly StringComparer s_Names = StringComparer.OrdinalIgnoreCase;

		public ISplDocumentPredicate CreateDocumentTypePredicate(SplDocumentType type)
		{
			return new ScopePredicate(document => IsOfType(document, type));
		}

		public ISplDocumentPredicate CreateTargetPredicate(ICoreObject coreTarget, SplDocumentType documentType)
		{
			string target = coreTarget.GetName();
			return new ScopePredicate(document => IsBelow(document, target) && IsOfType(document, documentType));
		}

		public ISplDocumentPredicate CreateUnitsInTargetPredicate(ICoreObject target, ICoreObject unitsFolder, bool mapToRelativePath)
		{
			string targetName = target.GetName();
			var units = new HashSet<string>(s_Names);
			if (unitsFolder != null)
			{
				using (ICoreObjectCollection children = unitsFolder.GetLinkedObjects(FolderParentData.Folders, GetLinkedObjectsFlags.GetDestObjects))
				{
					units.UnionWith(children.Select(unit => unit.GetName()));
				}
			}

			return new ScopePredicate(document => IsBelow(document, targetName) && document.Path.Count > 1 && units.Contains(document.Path[1]),
				mapToRelativePath ? new RelativePathPredicate(new[] { targetName }) : null);
		}

		public ISplDocumentPredicate CreateSoftwareUnitPredicate(ICoreObject coreUnit, SplDocumentType documentType, bool isSnapshot = false)
		{
			// The unit lies in the program units folder of its target.
			string target = coreUnit.GetParent()?.GetParent()?.GetName();
			string unit = coreUnit.GetName();
			return new ScopePredicate(document => IsBelow(document, target, unit) && IsOfType(document, documentType));
		}

		public ISplDocumentPredicate CreateDocumentsInProjectPredicate()
		{
			return new ScopePredicate(document => true);
		}

		public ISplDocumentPredicate GetScopePredicate(ISplDocumentScope scope)
		{
			switch (scope)
			{
				case TargetScope target:
					return CreateTargetPredicate(target.CoreObject, target.DocumentType);
				case AllUnitsInTargetScope units:
					return CreateUnitsInTargetPredicate(units.Target, units.UnitsFolder, units.MapToRelativePath);
				case UnitScope unit:
					return CreateSoftwareUnitPredicate(unit.CoreObject, unit.DocumentType, unit.IsSnapshot);
				default:
					return CreateDocumentsInProjectPredicate();
			}
		}

		private static bool IsBelow(SplDocument document, params string[] path)
		{
			return document.Path.Count >= path.Length && document.Path.Take(path.Length).SequenceEqual(path, s_Names);
		}

		/// <summary>
		/// The folder of a type is named as the type; <see cref="SplDocumentType.Any" /> has no folder and
		/// takes every document.
		/// </summary>
		private static bool IsOfType(SplDocument document, SplDocumentType type)
		{
			return type == SplDocumentType.Any || document.Path.Count > 2 && s_Names.Equals(document.Path[2], type.ToString());
		}
	}
}
