/*
 * Builds the display text of a member's or line's type. Both public entry points check their
 * arguments and then call BuildDisplay. BuildDisplay returns the plain name unless the line is
 * real and the type involves a non-library external type, a named value type or global constants.
 * In that case it assembles the text from an optional "REF_TO " prefix, an optional array prefix
 * and the element's name. Array bounds and string lengths backed by structural constants are
 * rendered through the constant provider. Namespaced type names are rendered through the
 * external-type provider.
 */
namespace Siemens.Welrator.Lang.BlockInterface.Common
{
	using System;
	using System.Linq;
	using System.Text;
	using BlockInterface.DOLExternal;
	using BlockInterface.Core.Storage;
	using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

	internal class TypeDataDisplayStringProvider : ITypeDataDisplayStringProvider
	{
		private readonly IExternalTypeDisplayStringProvider m_ExternalTypeDisplayStringProvider;
		private readonly IConstantDisplayStringProvider m_ConstantDisplayStringProvider;

		internal TypeDataDisplayStringProvider(IExternalTypeDisplayStringProvider externalTypeDisplayStringProvider, IConstantDisplayStringProvider constantDisplayStringProvider)
		{
			m_ExternalTypeDisplayStringProvider = externalTypeDisplayStringProvider ?? throw new ArgumentNullException("externalTypeDisplayStringProvider");
			m_ConstantDisplayStringProvider = constantDisplayStringProvider ?? throw new ArgumentNullException("constantDisplayStringProvider");
		}

		public string GetDisplay(INamespaceInfo contextObject, IMemberPrivate member, bool insideInstanceDb, bool showLocalConstantValues)
		{
			if (contextObject == null)
			{
				throw new ArgumentNullException("contextObject");
			}

			if (member == null)
			{
				throw new ArgumentNullException("member");
			}

			// A type counts as nested when it lies inside an instance DB or inside an external
			// type; nested named value types skip the ident lookup.
			bool isNestedType = insideInstanceDb || member.InsideExternal != TypeDataKind.NotExternal;
			var display = BuildDisplay(contextObject, member.GetLine(), member.TypeDataPrivate, isNestedType, showLocalConstantValues);
			return display;
		}

		public string GetDisplay(INamespaceInfo contextObject, ILine line, bool insideInstanceDb)
		{
			if (contextObject == null)
			{
				throw new ArgumentNullException("contextObject");
			}

			if (line == null)
			{
				throw new ArgumentNullException("line");
			}

			// This overload never shows local constant values.
			var display = BuildDisplay(contextObject, line, line.TypeData, insideInstanceDb, false);
			return display;
		}

		private string BuildDisplay(INamespaceInfo contextObject, ILine line, ITypeDataPrivate typeData, bool isNestedType, bool showLocalConstantValues)
		{
			// For the invalid line placeholder, no lookup through the line is attempted.
			if (line == XmlPartLine.Invalid)
			{
				return GetEnvironmentConformDisplay(typeData, showLocalConstantValues);
			}

			if (!RequiresDisplayAdaption(typeData))
			{
				return GetEnvironmentConformDisplay(typeData, showLocalConstantValues);
			}

			string display = string.Empty;
			// One reference level and then one array level are peeled off. For example, a
			// reference to an array of a named value type becomes "REF_TO " + "Array[0..9] of " +
			// name.
			if (typeData.IsReference)
			{
				display += "REF_TO ";
				typeData = typeData.ElementTypePrivate;
			}

			if (typeData.IsArray)
			{
				display += GetArrayDisplay(contextObject, typeData, showLocalConstantValues);
				typeData = typeData.ElementTypePrivate;
			}

			if (typeData.ReferencesNamedValueType)
			{
				// If the specialised lookup returns null, the element's DisplayName is used
				// instead.
				display += GetNamedValueTypeDisplay(contextObject, line, isNestedType) ?? typeData.DisplayName;
			}
			else if (typeData.IsExternalType && !typeData.IsLibraryType)
			{
				display += GetExternalTypeDisplay(contextObject, line) ?? typeData.DisplayName;
			}
			else if (typeData.IsAnyString)
			{
				display += GetStringDisplay(contextObject, typeData, showLocalConstantValues);
			}
			else
			{
				display += typeData.DisplayName;
			}

			return display;
		}

		private string GetNamedValueTypeDisplay(INamespaceInfo contextObject, ILine line, bool isNestedType)
		{
			var editPart = line.ContainingPart;
			var namedValueTypeInstance = editPart.NamedValueTypeManager.GetNamedValueTypeInstance(line.MemberID);
			if (namedValueTypeInstance == null)
			{
				return null;
			}

			// Non-nested types use the ident's display, read through a read-only registration.
			// Otherwise the plain name is used when the context has no namespace, and the name
			// relative to the context when it has one.
			if (!isNestedType)
			{
				var storageManager = editPart.StorageManager;
				var identManager = storageManager.GetIdentManager();

				using (identManager.Register(Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.ReadOnly))
				{
					var ident = identManager.Get(namedValueTypeInstance.IdentRefId);

					if (ident is Lang.IdentManager.DOLInternal.Ident.IIdentDisplay identMetaInformation)
					{
						return identMetaInformation.GetDisplay();
					}
				}
			}

			if (!contextObject.HasNamespace)
			{
				return namedValueTypeInstance.Name;
			}

			// The cast requires the named value type instance to implement INamespaceInfo.
			return m_ExternalTypeDisplayStringProvider.GetDisplay(contextObject, (INamespaceInfo)namedValueTypeInstance);
		}

		private string GetArrayDisplay(INamespaceInfo contextObject, ITypeData typeData, bool showLocalConstantValues)
		{
			var dimensions = typeData.ArrayDimensions;
			// An existing Dimension array is used directly; any other sequence is cast element by
			// element into a new array.
			var dimensionsCast = dimensions as Common._TypeDataImpl.Dimension[] ?? dimensions.Cast<Common._TypeDataImpl.Dimension>().ToArray();
			var sb = new StringBuilder();
			// The first dimension writes "Array[" and later ones write ", ", so bounds 0..3 and
			// 1..N give "Array[0..3, 1..N] of ". A dynamic dimension writes only its lower
			// boundary.
			var arrayKeyword = "Array[";
			foreach (var array in dimensionsCast)
			{
				sb.Append(arrayKeyword);
				arrayKeyword = ", ";

				sb.Append(GetBoundaryDisplay(contextObject, array.Lower, showLocalConstantValues));
				if (!array.IsDynamic)
				{
					sb.Append("..");
					sb.Append(GetBoundaryDisplay(contextObject, array.Upper, showLocalConstantValues));
				}
			}

			sb.Append("] of ");
			return sb.ToString();
		}

		private string GetStringDisplay(INamespaceInfo contextObject, ITypeDataPrivate typeData, bool showLocalConstantValue)
		{
			string stringDisplay = typeData.DisplayName;
			var stringLength = typeData.StringLength;

			// A missing or numeric length keeps DisplayName unchanged.
			if (stringLength == null || stringLength.IsNumeric)
			{
				return stringDisplay;
			}

			string display = GetBoundaryDisplay(contextObject, typeData.StringLength, showLocalConstantValue);
			// If the constant renders exactly as the length's own display, DisplayName already
			// shows it correctly.
			if (display == typeData.StringLength.Display)
			{
				return stringDisplay;
			}

			// Everything up to and including the first '[' is kept and the new length is spliced
			// in. If there is no '[', IndexOf returns -1 and the prefix becomes empty.
			var subString = stringDisplay.IndexOf('[');
			var stringPart = stringDisplay.Substring(0, subString + 1);
			var result = stringPart + display + "]";
			return result;
		}

		private string GetBoundaryDisplay(INamespaceInfo contextObject, IBoundary boundary, bool showLocalConstantValues)
		{
			// A boundary that is not backed by a structural constant shows its own Display.
			var structuralConstant = (boundary as Common._TypeDataImpl.IStructuralConstantProvider)?.BaseConstant;
			if (structuralConstant == null)
			{
				return boundary.Display;
			}

			return m_ConstantDisplayStringProvider.GetDisplay(contextObject, structuralConstant, showLocalConstantValues);
		}

		private bool RequiresDisplayAdaption(ITypeDataPrivate typeData)
		{
			// Invalid type data is never adapted, whatever it references.
			if (!typeData.IsValid)
			{
				return false;
			}

			if (typeData.IsExternalType && !typeData.IsLibraryType)
			{
				return true;
			}

			if (typeData.ReferencesNamedValueType)
			{
				return true;
			}

			return typeData.UsesGlobalConstants;
		}

		private string GetExternalTypeDisplay(INamespaceInfo contextObject, ILine line)
		{
			var xmlStructuralPart = line.ContainingPart;

			// Reference types are resolved through the reference manager, and all other types
			// through the instance manager.
			IExternalTypeManager externalTypeManager = line.TypeData.IsReference ? xmlStructuralPart.ExternalTypeReferenceManager : (IExternalTypeManager)xmlStructuralPart.ExternalTypeInstanceManager;
			var externalTypeInstance = (INamespaceInfo)externalTypeManager.GetExternalTypeRef(line);
			if (externalTypeInstance != null)
			{
				return m_ExternalTypeDisplayStringProvider.GetDisplay(contextObject, externalTypeInstance);
			}

			return null;
		}

		private string GetEnvironmentConformDisplay(ITypeDataPrivate typeData, bool showLocalConstantValues)
		{
			// Constants are replaced only when values are requested and the type uses constants;
			// otherwise DisplayName is used.
			if (showLocalConstantValues && typeData.UsesConstants)
			{
				return typeData.GetTypeNameWithoutConstants(false);
			}
			return typeData.DisplayName;
		}
	}
}
