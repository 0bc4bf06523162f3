/*
 * Supplies data-binding property adapters for a code block's attributes and routes attribute
 * change notifications to them. GetOrCreatePropertyAdapter builds an adapter on the first request
 * for a key, stores it in the shared Dictionary and passes unknown keys to the base class.
 * FirePropertyChangedEvent turns a changed attribute (set name plus attribute name) into a
 * notification on the matching adapter, or on adapters derived from it. The add, remove and
 * read-only methods delegate to the base internals.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	internal sealed class PropertyAdapterDictionaryCodeBlock : PropertyAdapterDictionaryBase, IPropertyAdapterDictionary, IIecplPropertyContainer, IPropertyContainer
	{
		public PropertyAdapterDictionaryCodeBlock(IBlock block, IIecplFacade iecplFacade = null)
			: base(block, iecplFacade)
		{
		}

		/// <summary>
		/// Passes null to every extended adapter in PropertyAdapterExtends, one after another.
		/// </summary>
		public void FireAllPropertyChangedEvent()
		{
			foreach (IPropertyAdapterExtend propertyAdapterExtend in PropertyAdapterExtends)
			{
				propertyAdapterExtend.FirePropertyChangedEvent(null);
			}
		}

		public void FirePropertyChangedEvent(string attributeSetName, string attributeName)
		{
			// Example: set "X" and attribute "Y" give key "X.Y". A null or empty set name gives
			// just "Y".
			string adapterKey = ((!string.IsNullOrEmpty(attributeSetName)) ? (attributeSetName + "." + attributeName) : attributeName);
			IPropertyAdapter propertyAdapter = GetPropertyAdapter(adapterKey);
			// When an extended adapter matches the key, only it is notified and the mappings below
			// are skipped.
			if (propertyAdapter is IPropertyAdapterExtend)
			{
				(propertyAdapter as IPropertyAdapterExtend).FirePropertyChangedEvent(null);
				return;
			}
			// A BlockLanguage change in IGeneralBlockSourceData is forwarded to the LanguageType
			// and LanguageString adapters. Those keys are not built in this class.
			if (attributeName == "BlockLanguage" && attributeSetName == typeof(IGeneralBlockSourceData).FullName)
			{
				propertyAdapter = GetPropertyAdapter("LanguageType");
				if (propertyAdapter is IPropertyAdapterExtend)
				{
					(propertyAdapter as IPropertyAdapterExtend).FirePropertyChangedEvent(null);
				}
				propertyAdapter = GetPropertyAdapter("LanguageString");
				if (propertyAdapter is IPropertyAdapterExtend)
				{
					(propertyAdapter as IPropertyAdapterExtend).FirePropertyChangedEvent(null);
				}
			}
			else if (attributeName == "ConfiguredFlags" && attributeSetName == typeof(ICodeBlockData).FullName)
			{
				// A ConfiguredFlags change in ICodeBlockData is shown through the IecCheck
				// adapter, which is created below.
				propertyAdapter = GetPropertyAdapter("IecCheck");
				if (propertyAdapter is IPropertyAdapterExtend)
				{
					(propertyAdapter as IPropertyAdapterExtend).FirePropertyChangedEvent(null);
				}
			}
			else
			{
				// Any other attribute falls back to the base handling.
				InternalFirePropertyChangedEvent(attributeSetName, attributeName);
			}
		}

		public void AddAdapter(string attributeName, IPropertyAdapter adapter)
		{
			InternalAddAdapter(attributeName, adapter);
		}

		public void RemoveAdapter(string attributeName)
		{
			InternalRemoveAdapter(attributeName);
		}

		public void UpdateReadOnlyStates()
		{
			InternalUpdateReadOnlyStates();
		}

		/// <summary>
		/// Returns the cached adapter when there is one. Otherwise the switch picks an adapter type
		/// for the key. A null result is not cached, so a later call tries again. Example:
		/// "Priority" on a block that is not an OB returns null every time.
		/// </summary>
		internal override IPropertyAdapter GetOrCreatePropertyAdapter(string attribute)
		{
			if (Dictionary.TryGetValue(attribute, out var value))
			{
				return value;
			}
			bool isReadOnly;
			switch (attribute)
			{
			case "Priority":
				// Editable offline. Read-only when the dictionary is online.
				isReadOnly = IsOnlineDictionary;
				// Only PROGRAM_OB blocks get a Priority adapter, and it reads the
				// "ClassicPriority" attribute.
				if (BlockClass.PROGRAM_OB == base.BlockBL.Blocktype)
				{
					value = new PropertyAdapterOBAttributes(base.BlockBL.CoreObject, "ClassicPriority", typeof(int), isReadOnly);
				}
				break;
			case "LocalDataLength":
				// Always read-only, whatever the dictionary mode.
				value = new PropertyAdapterCodeBlock(base.BlockBL.CoreObject, null, "LocalDataLength", typeof(string), isReadOnly: true);
				break;
			case "Standard":
				isReadOnly = IsOnlineDictionary;
				value = new PropertyAdapterCodeBlock(base.BlockBL.CoreObject, typeof(IExpandoInformationData), Siemens.Welrator.PlcLanguages.PLInterface.BlockAttribute.STANDARD.ToString(), typeof(bool), isReadOnly);
				break;
			case "IecCheck":
				isReadOnly = IsOnlineDictionary;
				value = new PropertyAdapterCodeBlock(base.BlockBL.CoreObject, null, Siemens.Welrator.PlcLanguages.PLInterface.BlockAttribute.IECCHECK.ToString(), typeof(bool), isReadOnly);
				break;
			case "MultiinstanceCapability":
				// Unsupported attributes leave value null, so nothing is cached.
				if (AttributeIsSupported(attribute))
				{
					value = new PropertyAdapterCodeBlock(base.BlockBL.CoreObject, typeof(IExpandoInformationData), "MultiinstanceCapability", typeof(bool), isReadOnly: true);
				}
				break;
			case "Licensed":
				isReadOnly = IsOnlineDictionary;
				value = new PropertyAdapterCodeBlock(base.BlockBL.CoreObject, null, "Licensed", typeof(bool), isReadOnly);
				break;
			case "Loadable":
				isReadOnly = IsOnlineDictionary;
				value = new PropertyAdapterCodeBlock(base.BlockBL.CoreObject, null, "Loadable", typeof(bool), isReadOnly);
				break;
			case "OBInterfaceType":
			// Both keys share this branch. Each key is cached on its own, so the two keys can hold
			// separate adapter instances.
			case "PlcLanguages.BlockLogic.CodeBlock.OBInterfaceType":
				isReadOnly = IsOnlineDictionary;
				if (base.BlockBL.Blocktype == BlockClass.PROGRAM_OB)
				{
					value = new PropertyAdapterOBAttributes(base.BlockBL.CoreObject, "OBInterfaceType", typeof(OBInterfaceTypeOpns), isReadOnly);
				}
				else
				{
					value = new PropertyAdapterCodeBlock(base.BlockBL.CoreObject, null, "OBInterfaceType", typeof(OBInterfaceTypeOpns), isReadOnly);
				}
				break;
			case "PlcLanguages.BlockLogic.Block.OrganizationBlockData":
				value = new PropertyAdapterOBData(base.BlockBL.CoreObject);
				break;
			case "PlcLanguages.BlockLogic.Block.LoadableBinaries":
				value = new PropertyAdapterLoadableBinary(base.BlockBL.CoreObject);
				break;
			case "PlcLanguages.BlockLogic.Block.CodeBlockUserLibraryElementData":
				value = new PropertyAdapterUserLibraryElementData(base.BlockBL.CoreObject, "PlcLanguages.BlockLogic.Block.CodeBlockUserLibraryElementData");
				break;
			case "PlcLanguages.BlockLogic.CodeBlock.LibraryConformance":
				if (AttributeIsSupported(attribute))
				{
					value = new PropertyAdapterLibraryConformance(base.BlockBL.CoreObject, "PlcLanguages.BlockLogic.CodeBlock");
				}
				break;
			default:
				// The base result bypasses the caching and read-only update below.
				return base.GetOrCreatePropertyAdapter(attribute);
			}
			if (value != null)
			{
				// The key is known to be absent here, since TryGetValue missed above.
				Dictionary.Add(attribute, value);
				// Applies the current read-only state on top of the flag given to the constructor.
				UpdateReadOnlyState(value);
			}
			return value;
		}
	}
}
