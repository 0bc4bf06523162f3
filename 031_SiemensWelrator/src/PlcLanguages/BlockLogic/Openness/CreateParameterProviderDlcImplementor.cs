/*
 * Exposes a fixed set of block settings as create parameters, such as header data, memory
 * reserves, memory layout and the instance type. Each of the three interface entry points runs a
 * name through GetTypesFromApiName; a name without a type gives no parameter. A known name is
 * wrapped in a BlockCreateParameter together with its value types, a publication provider and a
 * type converter. The converter is looked up by the first type's full name, with InstanceOfType
 * remapped by OverrideTypeConverterName. The publication provider comes from the property's
 * writability when an instance is given, and otherwise from the name and the mapping's full name.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Automation.Openness.ObjectModel.DataExchange;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
   /// <summary>Provides blocks elements as create parameters.</summary>
   internal sealed class CreateParameterProviderDlcImplementor : DlcBase, ICreateParameterProviderDlc
   {

      /// <summary>
      /// Holds values that are fixed once it is constructed. It answers the data exchange service
      /// request with itself, so callers reach its TypeConverter through that same object.
      /// </summary>
      private sealed class BlockCreateParameter : ICreateParameterSimple, ICreateParameterPropertyAdapter, ICreateParameter, ICreateParameterAccess, ISimpleTypes, ICreateParameterServiceProvider, ICreateParameterDataExchangeService, ICreateParameterService, IDataExchangeTypeConverter
      {
         private readonly string m_Name;
         private readonly string m_PropertyAdapterName;
         private readonly IEnumerable<Type> m_SimpleTypes;
         private readonly IPublicationProvider m_PublicationProvider;
         private readonly TypeConverter m_TypeConverter;

         internal BlockCreateParameter(string name, IEnumerable<Type> simpleTypes, IPublicationProvider publicationProvider, TypeConverter typeConverter)
         {
            m_Name = name;
            // The property adapter name is derived from the API name at construction; for a name
            // that GetBusinessLogicNameFromApiName does not know, it is the empty string.
            m_PropertyAdapterName = CreateParameterProviderDlcImplementor.GetBusinessLogicNameFromApiName(name);
            m_SimpleTypes = simpleTypes;
            m_PublicationProvider = publicationProvider;
            m_TypeConverter = typeConverter;
         }

         string ICreateParameter.Name
         {
            get
            {
               return m_Name;
            }
         }

         IPublicationProvider ICreateParameterAccess.CreatePublicationProvider
         {
            get
            {
               return m_PublicationProvider;
            }
         }

         IEnumerable<string> ICreateParameterAccess.MandatoryFeatureTokens
         {
            get
            {
               // No mandatory feature tokens apply; null is returned rather than an empty
               // sequence.
               return null;
            }
         }

         string ICreateParameterPropertyAdapter.PropertyAdapterName
         {
            get
            {
               return m_PropertyAdapterName;
            }
         }

         IEnumerable<Type> ISimpleTypes.SimpleTypes
         {
            get
            {
               return m_SimpleTypes;
            }
         }

         T ICreateParameterServiceProvider.GetService<T>()
         {
            // Only a request for ICreateParameterDataExchangeService is served, by this object
            // itself; any other T yields default(T), which is null for interface types.
            if (typeof(T) == typeof(ICreateParameterDataExchangeService))
            {
               return (T)(object)this;
            }
            return default(T);
         }

         TypeConverter IDataExchangeTypeConverter.TypeConverter
         {
            get
            {
               return m_TypeConverter;
            }
         }
      }

      /// <summary>
      /// Builds one parameter for an existing browsable instance; a name that has no value types
      /// gives null rather than an exception.
      /// </summary>
      ICreateParameter ICreateParameterProviderDlc.GetCreateParameterFromInstance(IBrowsable instance, string name, ICreateParameterProviderSupport support)
      {
         if (support == null)
         {
            throw new ArgumentNullException("support");
         }
         Type[] typesFromApiName = GetTypesFromApiName(name);
         if (typesFromApiName != null)
         {
            // Every array from GetTypesFromApiName has exactly one element, so index 0 is always
            // present. For example, "MemoryReserve" asks for the converter under System.UInt32's
            // full name.
            return new BlockCreateParameter(name, typesFromApiName, GetPublicationProviderFromInstance(instance, name), support.GetTypeConverter(OverrideTypeConverterName(typesFromApiName[0].FullName, name)));
         }
         return null;
      }

      /// <summary>
      /// Same construction as the instance variant, but the publication provider is chosen from the
      /// name and the mapping instead of from a live property.
      /// </summary>
      ICreateParameter ICreateParameterProviderDlc.GetCreateParameter(IBrowsable parent, string relationName, IBrowsingFilter browsingFilter, IClass mapping, string name, ICreateParameterProviderSupport support)
      {
         if (support == null)
         {
            throw new ArgumentNullException("support");
         }
         Type[] typesFromApiName = GetTypesFromApiName(name);
         if (typesFromApiName != null)
         {
            return new BlockCreateParameter(name, typesFromApiName, GetPublicationProvider(parent, relationName, browsingFilter, mapping, name), support.GetTypeConverter(OverrideTypeConverterName(typesFromApiName[0].FullName, name)));
         }
         return null;
      }

      public CreateParameterProviderDlcImplementor()
      {
      }

      /// <summary>
      /// An iterator, so nothing runs until enumeration and support is first used then. Every name
      /// in GetApiNames has a type, so fifteen parameters are yielded in list order.
      /// </summary>
      IEnumerable<ICreateParameter> ICreateParameterProviderDlc.GetCreateParameters(IBrowsable parent, string relationName, IBrowsingFilter browsingFilter, IClass mapping, ICreateParameterProviderSupport support)
      {
         foreach (string apiName in GetApiNames())
         {
            Type[] typesFromApiName = GetTypesFromApiName(apiName);
            if (typesFromApiName != null)
            {
               yield return new BlockCreateParameter(apiName, typesFromApiName, GetPublicationProvider(parent, relationName, browsingFilter, mapping, apiName), support.GetTypeConverter(OverrideTypeConverterName(typesFromApiName[0].FullName, apiName)));
            }
         }
      }

      /// <summary>
      /// Returns publication providers for Create-Parameters with a mapping, if they are created using ICreateParameterProviderDlc.GetCreateParameters or ICreateParameterProviderDlc.GetCreateParameter.
      /// </summary>
      private static IPublicationProvider GetPublicationProvider(IBrowsable parent, string relationName, IBrowsingFilter browsingFilter, IClass mapping, string name)
      {
         // Names not handled below, such as the header names or the memory reserves, keep None.
         IPublicationProvider result = PublicationProvider.None;
         switch (name)
         {
            // These five names publish through system data exchange regardless of the mapping.
            case "AutoNumber":
            case "MemoryLayout":
            case "GraphVersion":
            case "OfSystemLibElement":
            case "OfSystemLibVersion":
               result = PublicationProvider.SystemDataExchange;
               break;
            case "IsRetainMemResEnabled":
               // The mapping's FullName is read for this name and for InstanceOfType, so both need
               // a non-null mapping. An InstanceDB mapping breaks out with None, and any other
               // mapping gets SystemDataExchange.
               if (!(mapping.FullName != "Siemens.Engineering.SW.Blocks.InstanceDB"))
               {
                  break;
               }
               result = PublicationProvider.SystemDataExchange;
               break;
            case "InstanceOfType":
               // This is the opposite of the retain case: only instance DB and technological
               // instance DB mappings publish the instance type.
               if (mapping.FullName == "Siemens.Engineering.SW.Blocks.InstanceDB" || mapping.FullName == "Siemens.Engineering.SW.TechnologicalObjects.TechnologicalInstanceDB")
               {
                  result = PublicationProvider.SystemDataExchange;
                  break;
               }
               break;
         }
         return result;
      }

      /// <summary>
      /// Returns publication providers for Create-Parameters of a browsable instance, if they are created using ICreateParameterProviderDlc.GetCreateParameterFromInstance.
      /// </summary>
      private static IPublicationProvider GetPublicationProviderFromInstance(IBrowsable instance, string name)
      {
         // The instance is cast to IServiceProvider. Without a property container the result falls
         // through to None.
         IPropertyContainer propertyContainer = (IPropertyContainer)((IServiceProvider)instance).GetService(typeof(IPropertyContainer));
         if (propertyContainer != null)
         {
            string businessLogicNameFromApiName = GetBusinessLogicNameFromApiName(name);
            // An API name unknown to the business logic maps to the empty string and therefore to
            // None.
            if (!string.IsNullOrEmpty(businessLogicNameFromApiName))
            {
               IPropertyAdapter propertyAdapter = propertyContainer[businessLogicNameFromApiName];
               // A writable property publishes through system data exchange; a read-only one gives
               // None.
               if (!propertyAdapter.ReadOnly)
               {
                  return PublicationProvider.SystemDataExchange;
               }
            }
         }
         return PublicationProvider.None;
      }

      /// <summary>
      /// Translates the API name into the business logic property path used by the property
      /// container. Several names differ from their targets, for example MemoryLayout to
      /// Optimization, MemoryReserve to VolatileSize and DownloadWithoutReinit to IsActivated.
      /// Unknown names give the empty string.
      /// </summary>
      private static string GetBusinessLogicNameFromApiName(string apiName)
      {
         switch (apiName)
         {
            case "AutoNumber":
               return "PlcLanguages.BlockLogic.Block.AutoNumber";
            case "HeaderAuthor":
               return "PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderAuthor";
            case "HeaderFamily":
               return "PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderFamily";
            case "HeaderName":
               return "PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderName";
            case "HeaderVersion":
               return "PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderVersionAsVersion";
            case "MemoryLayout":
               return "PlcLanguages.BlockLogic.Block.Optimization";
            case "RetainMemoryReserve":
               return "PlcLanguages.BlockLogic.Block.RetainSize";
            case "Supervisions":
               return "PlcLanguages.BlockLogic.Block.Supervisions";
            case "MemoryReserve":
               return "PlcLanguages.BlockLogic.Block.VolatileSize";
            case "DownloadWithoutReinit":
               return "PlcLanguages.BlockLogic.Block.IsActivated";
            case "ParameterPassing":
               return "PlcLanguages.BlockLogic.PlusCodeBlock.ImplicitRegisterPassing";
            case "IsRetainMemResEnabled":
               return "PlcLanguages.BlockLogic.Block.RetainEnabled";
            case "OfSystemLibElement":
               return "PlcLanguages.BlockLogic.Block.OfSystemLibElement";
            case "OfSystemLibVersion":
               return "PlcLanguages.BlockLogic.Block.OfSystemLibVersion";
            case "InstanceOfType":
               return "PlcLanguages.BlockLogic.DataBlock.IGeneralDataBlockSourceData.OfType";
            default:
               return string.Empty;
         }
      }

      /// <summary>
      /// Returns a one-element array with the value type per name. Null marks an unsupported name,
      /// which makes the single-parameter entry points return null and the enumeration skip the
      /// name.
      /// </summary>
      private static Type[] GetTypesFromApiName(string apiName)
      {
         switch (apiName)
         {
            case "AutoNumber":
            case "DownloadWithoutReinit":
            case "IsRetainMemResEnabled":
            case "ParameterPassing":
               return new Type[]
               {
                  typeof(bool)
               };
            case "MemoryReserve":
            case "RetainMemoryReserve":
               return new Type[]
               {
                  typeof(uint)
               };
            case "HeaderName":
            case "HeaderAuthor":
            case "HeaderFamily":
            case "Supervisions":
            case "OfSystemLibElement":
               return new Type[]
               {
                  typeof(string)
               };
            case "HeaderVersion":
            case "OfSystemLibVersion":
               return new Type[]
               {
                  typeof(Version)
               };
            case "MemoryLayout":
               return new Type[]
               {
                  typeof(Optimization)
               };
            case "InstanceOfType":
               return new Type[]
               {
                  typeof(BlockClass)
               };
            default:
               return null;
         }
      }

      /// <summary>
      /// The order here is the order of GetCreateParameters. A name added here without a case in
      /// GetTypesFromApiName would be skipped without notice.
      /// </summary>
      private static IEnumerable<string> GetApiNames()
      {
         yield return "AutoNumber";
         yield return "HeaderAuthor";
         yield return "HeaderFamily";
         yield return "HeaderName";
         yield return "HeaderVersion";
         yield return "MemoryLayout";
         yield return "RetainMemoryReserve";
         yield return "Supervisions";
         yield return "MemoryReserve";
         yield return "DownloadWithoutReinit";
         yield return "ParameterPassing";
         yield return "IsRetainMemResEnabled";
         yield return "OfSystemLibElement";
         yield return "OfSystemLibVersion";
         yield return "InstanceOfType";
      }

      /// <summary>
      /// Only InstanceOfType is remapped: its value type is BlockClass, but its converter is
      /// requested under the BlockType name. Every other name keeps the type's own full name.
      /// </summary>
      private static string OverrideTypeConverterName(string typeName, string attributeName)
      {
         if (attributeName == "InstanceOfType")
         {
            typeName = "Siemens.Engineering.SW.Blocks.BlockType";
         }
         return typeName;
      }
   }
}
