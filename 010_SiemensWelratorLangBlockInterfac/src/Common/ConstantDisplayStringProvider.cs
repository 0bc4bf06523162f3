/*
 * Produces the display text for constants that appear in block interface types and values. For a
 * structural constant, a local constant shows either its value or its display. An inherited
 * constant loses a leading "_." and is then rendered in one of two ways. If the context has no
 * namespace it gets a legacy quoted form; otherwise it is rendered relative to the context's
 * namespace through the injected external-type provider. Any other constant shows its ident's
 * display. Value objects are matched by kind, and inherited constants among them follow the same
 * inherited path.
 */
namespace Siemens.Welrator.Lang.BlockInterface.Common
{
	using System;
	using BlockInterface.Core.Storage;
	using BlockInterface.Core.Storage.StructuralConstants;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
	using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
	using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
	using Siemens.Welrator.Lang.BlockInterface.Core;
	using ConstantValue = Siemens.Welrator.Lang.BlockInterface.Core.Storage.ConstantValue;
	using LiteralValue = Siemens.Welrator.Lang.BlockInterface.Core.Storage.LiteralValue;

	internal class ConstantDisplayStringProvider : IConstantDisplayStringProvider
	{
		/// <summary>
		/// Shared by the named-value and global-constant paths whenever a name must be shown
		/// relative to the context namespace.
		/// </summary>
		private readonly IExternalTypeDisplayStringProvider m_ExternalTypeDisplayStringProvider;

		public ConstantDisplayStringProvider(IExternalTypeDisplayStringProvider externalTypeDisplayStringProvider)
		{
			m_ExternalTypeDisplayStringProvider = externalTypeDisplayStringProvider ?? throw new ArgumentNullException("externalTypeDisplayStringProvider");
		}

		public string GetDisplay(INamespaceInfo contextInfo, IStructuralConstant structuralConstant, bool showLocalConstantValues)
		{
			// Local constants are handled before the inherited check, so an inherited local
			// constant takes the local path and never reaches CalculateInheritedDisplay from here.
			if (structuralConstant.ConstantKind == ConstantKind.LocalConstant)
			{
				return CalculateLocalConstantDisplay(structuralConstant, showLocalConstantValues);
			}

			if (structuralConstant.IsInherited)
			{
				return CalculateInheritedDisplay(contextInfo, structuralConstant.Display, structuralConstant.ConstantKind);
			}

			var ident = structuralConstant.GetIdent(false);
			// When no ident is resolved, the stored display text is used as it stands.
			if (ident == null)
			{
				return structuralConstant.Display;
			}

			return ident.Display();
		}

		public string GetDisplay(IDeclaration declaration, Value value)
		{
			string display = null;
			// A value kind that matches no case leaves display null, and null is what the caller
			// receives.
			switch (value)
			{
				case Core.Storage.BulkValue _:
				case LiteralValue _:
					display = value.DisplayText;
					break;
				case ConstantValue constantValue:
					{
						var constIdent = constantValue.GetConstantIdent(declaration);
						display = constIdent != null ? constIdent.GetDisplay() : constantValue.DisplayText;
						break;
					}
				case Core.Storage.InheritedConstant inheritedConstant:
					// The cast requires the declaration to implement INamespaceInfo; if it does
					// not, an InvalidCastException is thrown.
					display = CalculateInheritedDisplay((INamespaceInfo)declaration, inheritedConstant.DisplayText, inheritedConstant.ConstantKind);
					break;
			}

			return display;
		}

		private static string CalculateLocalConstantDisplay(IStructuralConstant structuralConstant, bool showLocalConstantValues)
		{
			// The value is shown when it is requested or when the constant is inherited; only a
			// non-inherited constant shown without values uses its display name.
			if (showLocalConstantValues)
			{
				return structuralConstant.Value;
			}
			if (structuralConstant.IsInherited)
			{
				return structuralConstant.Value;
			}

			return structuralConstant.Display;
		}

		private string CalculateInheritedDisplay(INamespaceInfo contextInfo, string constantDisplay, ConstantKind constantKind)
		{
			// Local constants keep their text unchanged, including any "_." prefix.
			if (constantKind == ConstantKind.LocalConstant)
			{
				return constantDisplay;
			}

			// The prefix is stripped before any rendering, so "_.MaxLen" continues as "MaxLen".
			bool isRun = constantDisplay.StartsWith("_.");
			if (isRun)
			{
				constantDisplay = constantDisplay.Substring("_.".Length);
			}

			if (!contextInfo.HasNamespace)
			{
				return CalculateLegacyDisplay(constantDisplay, constantKind);
			}
			
			return CalculateRelativeDisplay(contextInfo, constantDisplay, constantKind);
		}

		private string CalculateRelativeDisplay(INamespaceInfo contextInfo, string constantDisplay, ConstantKind constantKind)
		{
			if (constantKind == ConstantKind.NamedValue)
			{
				return CalculateRelativeNamedValueDisplay(contextInfo, constantDisplay);
			}

			return CalculateRelativeGlobalConstantDisplay(contextInfo, constantDisplay);
		}

		private string CalculateRelativeNamedValueDisplay(INamespaceInfo contextInfo, string constantDisplay)
		{
			// Splitting on '#' works like this: "Colors#Red" gives a type part and a member part,
			// "Colors" gives only a type part, and two or more '#' characters throw.
			string[] constantDisplaySplit = constantDisplay.Split(new[] {'#'});

			if (constantDisplaySplit.Length > 2)
			{
				throw new InvalidOperationException("invalid NamedValue name");
			}

			// The type part is split into namespace and entity name, and it is marked as having a
			// namespace only when the namespace part is non-empty.
			Platform.DOLInternal.Namespaces.NamespaceUtilities.GetEntityNameAndNamespaceFromFullyQualifiedName(constantDisplaySplit[0], out string entityName, out string namespaceName);
			var namedValueConstantNamespaceInfo = new ConstantNamespaceInfo(constantDisplaySplit[0], entityName, !string.IsNullOrEmpty(namespaceName));

			var namedValueConstantDisplay = m_ExternalTypeDisplayStringProvider.GetDisplay(contextInfo, namedValueConstantNamespaceInfo);

			if (constantDisplaySplit.Length == 2) //memberName
			{
				// The member name is appended unchanged after the relative type display, for
				// example "Colors" becoming "X.Colors#Red".
				namedValueConstantDisplay = namedValueConstantDisplay + "#" + constantDisplaySplit[1];
			}

			return namedValueConstantDisplay;
		}

		private string CalculateRelativeGlobalConstantDisplay(INamespaceInfo contextInfo, string constantDisplay)
		{
			// Quotes are removed so the provider sees a bare name. Because hasNamespace is false,
			// the provider receives an empty namespace and the whole name as the entity.
			if (constantDisplay.IsDoubleQuoted())
			{
				constantDisplay = constantDisplay.RemoveDoubleQuotes();
			}

			var constantNamespaceInfo = new ConstantNamespaceInfo(constantDisplay, constantDisplay, false);

			return m_ExternalTypeDisplayStringProvider.GetDisplay(contextInfo, constantNamespaceInfo);
		}

		private string CalculateLegacyDisplay(string constantDisplay, ConstantKind constantKind)
		{
			// In the legacy form, named values stay as they are, and global constants are quoted
			// only if they are not already double-quoted.
			if (constantKind == ConstantKind.NamedValue)
			{
				return constantDisplay;
			}

			if (!constantDisplay.IsDoubleQuoted())
			{
				return TypeDataUtilities.QuoteBlockName(constantDisplay);
			}
			
			return constantDisplay;
		}

		/// <summary>
		/// A minimal INamespaceInfo built from plain name parts, so constant names can be passed to
		/// the external-type provider.
		/// </summary>
		private class ConstantNamespaceInfo : INamespaceInfo
		{
			public bool HasNamespace { get; }
			public string FullyQualifiedName { get; }
			public string EntityName { get; }

			public ConstantNamespaceInfo(string fullyQualifiedName, string entityName, bool hasNamespace)
			{
				FullyQualifiedName = fullyQualifiedName;
				EntityName = entityName;
				HasNamespace = hasNamespace;
			}
		}
	}
}
