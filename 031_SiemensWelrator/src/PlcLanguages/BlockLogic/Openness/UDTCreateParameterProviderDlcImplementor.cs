/*
 * Supplies Openness create parameters for PLC data types, covering the single API name
 * IsFailsafeCompliant. That name is given the type bool and the business logic property
 * PlcLanguages.BlockLogic.PLCDatatype.IsFailsafeCompliant. Each entry point looks up the types for
 * a name and, when there are any, builds a UDTCreateParameter. It carries the name, the types, a
 * publication provider, and the type converter that support returns for the first type's full
 * name. Other names yield null or no parameter. The publication provider is chosen from the name
 * alone when a parent is given, and from whether the instance's property can be written when an
 * instance is given.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.DataExchange.Export;
using Siemens.Automation.DomainModel;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Automation.Openness.ObjectModel.DataExchange;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Implementor class for the interface ICreateParameterProviderDlc.
    /// </summary>
    internal sealed class UDTCreateParameterProviderDlcImplementor : DlcBase, ICreateParameterProviderDlc
    {
        #region ICreateParameterProviderDlc implementation

        /// <summary>
        /// Gets the create parameter for the given type name.
        /// </summary>
        /// <param name="parent">Parent browsable</param>
        /// <param name="relationName">Relation context</param>
        /// <param name="browsingFilter">Browsing filter of the browsable tree based</param>
        /// <param name="mapping">Mapping</param>
        /// <param name="name">Type name</param>
        /// <param name="support">Create parameter provider support interface</param>
        /// <returns>
        /// ICreateParameter instance for the given type name, otherwise null.
        /// </returns>
        ICreateParameter ICreateParameterProviderDlc.GetCreateParameter(IBrowsable parent, string relationName, IBrowsingFilter browsingFilter, IClass mapping, string name, ICreateParameterProviderSupport support) {
            // support supplies the type converter and is checked before any lookup. An unknown
            // name then returns null without using it.
            if (support == null) {
                throw new ArgumentNullException("support");
            }

            Type[] types = GetTypesFromApiName(name);
            if (types != null) {
                // For IsFailsafeCompliant, types is { typeof(bool) }, so the converter is
                // requested for "System.Boolean".
                return new UDTCreateParameter(name, types, GetPublicationProvider(parent, relationName, browsingFilter, mapping, name), support.GetTypeConverter(types[0].FullName));
            }
            return null;
        }

        /// <summary>
        /// Gets the create parameter for the given instance and type name.
        /// </summary>
        /// <param name="instance">Instance browsable</param>
        /// <param name="name">Type name</param>
        /// <param name="support">Create parameter provider support interface</param>
        /// <returns>
        /// ICreateParameter instance for the given type name, otherwise null.
        /// </returns>
        ICreateParameter ICreateParameterProviderDlc.GetCreateParameterFromInstance(IBrowsable instance, string name, ICreateParameterProviderSupport support) {
            if (support == null) {
                throw new ArgumentNullException("support");
            }

            Type[] types = GetTypesFromApiName(name);
            if (types != null) {
                // Unlike GetCreateParameter, the publication provider here depends on whether the
                // instance's property adapter is read-only.
                return new UDTCreateParameter(name, types, GetPublicationProviderFromInstance(instance, name), support.GetTypeConverter(types[0].FullName));
            }
            return null;
        }

        /// <summary>
        /// Gets the create parameters for all type names.
        /// </summary>
        /// <param name="support">Create parameter provider support interface</param>
        IEnumerable<ICreateParameter> ICreateParameterProviderDlc.GetCreateParameters(IBrowsable parent, string relationName, IBrowsingFilter browsingFilter, IClass mapping, ICreateParameterProviderSupport support) {
            // As an iterator, this body runs only when the result is enumerated. It yields one
            // parameter for each API name that has types.
            foreach (string name in GetApiNames()) {
                Type[] types = GetTypesFromApiName(name);
                if (types != null) {
                    yield return new UDTCreateParameter(name, types, GetPublicationProvider(parent, relationName, browsingFilter, mapping, name), support.GetTypeConverter(types[0].FullName));
                }
            }
        }
        #endregion ICreateParameterProviderDlc implementation

        #region private class UDTCreateParameter

        /// <summary>
        /// Holds what the create-parameter framework reads for one name. Its interfaces are
        /// implemented explicitly, and each returns a value fixed in the constructor, except
        /// GetService.
        /// </summary>
        private sealed class UDTCreateParameter : ICreateParameterSimple, ICreateParameterPropertyAdapter, ICreateParameterAccess, ISimpleTypes, ICreateParameterServiceProvider, ICreateParameterDataExchangeService, IDataExchangeTypeConverter {

            #region Fields

            private readonly string m_Name;

            private readonly string m_PropertyAdapterName;

            private readonly IEnumerable<Type> m_SimpleTypes;

            private readonly IPublicationProvider m_PublicationProvider;

            private readonly TypeConverter m_TypeConverter;

            #endregion Fields

            #region Constructors

            public UDTCreateParameter(string name, IEnumerable<Type> simpleTypes, IPublicationProvider publicationProvider, TypeConverter typeConverter) {

                m_Name = name;
                // Derived from the API name. It is empty for names that
                // GetBusinessLogicNameFromApiName does not map, but the callers build parameters
                // only for mapped names.
                m_PropertyAdapterName = GetBusinessLogicNameFromApiName(name);
                m_SimpleTypes = simpleTypes;
                m_PublicationProvider = publicationProvider;
                m_TypeConverter = typeConverter;
            }

            #endregion Constructors

            #region ICreateParameterSimple members

            string ICreateParameter.Name {
                get { return m_Name; }
            }

            #endregion ICreateParameterSimple members

            #region ICreateParameterAccess members

            IPublicationProvider ICreateParameterAccess.CreatePublicationProvider {
                get { return m_PublicationProvider; }
            }

            IEnumerable<string> ICreateParameterAccess.MandatoryFeatureTokens {
                // No feature tokens are required for this parameter.
                get { return null; }
            }

            #endregion ICreateParameterAccess members

            #region ISimpleTypes members

            IEnumerable<Type> ISimpleTypes.SimpleTypes {
                get { return m_SimpleTypes; }
            }

            #endregion ISimpleTypes members

            #region ICreateParameterPropertyAdapter members

            string ICreateParameterPropertyAdapter.PropertyAdapterName {
                get { return m_PropertyAdapterName; }
            }

            #endregion ICreateParameterPropertyAdapter members

            #region ICreateParameterServiceProvider members

            T ICreateParameterServiceProvider.GetService<T>() {
                // Only the data exchange service is offered, and it is this object itself. Any
                // other service type yields default(T), which is null for interfaces.
                if (typeof(T) == typeof(ICreateParameterDataExchangeService)) {
                    return (T)(object)this;
                }
                return default(T);
            }
            #endregion ICreateParameterServiceProvider members

            #region IDataExchangeTypeConverter members

            TypeConverter IDataExchangeTypeConverter.TypeConverter {
                get { return m_TypeConverter; }
            }

            #endregion IDataExchangeTypeConverter members
        }

        #endregion private class UDTCreateParameter

        /// <summary>
        /// Decides from the name alone and ignores the other arguments: IsFailsafeCompliant is
        /// published to system data exchange, and any other name is not.
        /// </summary>
        private static IPublicationProvider GetPublicationProvider(IBrowsable parent, string relationName, IBrowsingFilter browsingFilter, IClass mapping, string name) {

            if (name == "IsFailsafeCompliant") {
                return PublicationProvider.SystemDataExchange;
            } else {
                return PublicationProvider.None;
            }
        }

        private static Type[] GetTypesFromApiName(string apiName) {
            if (apiName == "IsFailsafeCompliant") {
                return new Type[] { typeof(bool) };
            }
            return null;
        }

        private static IPublicationProvider GetPublicationProviderFromInstance(IBrowsable instance, String name) {
            // A writable property adapter publishes the value to system data exchange. A read-only
            // adapter, a missing property container, or a name with no business logic property
            // gives None.
            IPropertyContainer propertyContainer = (instance as IServiceProvider).GetService<IPropertyContainer>();
            if (propertyContainer != null) {
                string blPropertyName = GetBusinessLogicNameFromApiName(name);
                if (!String.IsNullOrEmpty(blPropertyName)) {
                    IPropertyAdapter propertyAdapter = propertyContainer[blPropertyName];
                    if (!propertyAdapter.ReadOnly) {
                        return PublicationProvider.SystemDataExchange;
                    }
                }
            }
            return PublicationProvider.None;
        }

        /// <summary>
        /// Must agree with GetTypesFromApiName and GetApiNames, which name the same single API
        /// property. A name added to one of them but not the others is left without types or
        /// without a property adapter.
        /// </summary>
        private static string GetBusinessLogicNameFromApiName(string apiName) {

            if (apiName == "IsFailsafeCompliant") {
                return @"PlcLanguages.BlockLogic.PLCDatatype.IsFailsafeCompliant";
            }

            return String.Empty;
        }

        /// <summary>
        /// The names GetCreateParameters walks through. Each must also be known to
        /// GetTypesFromApiName, or it is skipped there.
        /// </summary>
        private static IEnumerable<string> GetApiNames() {
            yield return "IsFailsafeCompliant";
        }

        private static bool IsNonUnitProgramsBlocksFolder(IBrowsable browsable) {

            ICoreObject coreObject;
            return browsable.TryGetService<ICoreObject>(out coreObject)
                        && (coreObject.GetObjectType().IsTypeOf(FolderData.FullName))
                        && (InternalUtilities.IsControllerTarget(coreObject.GetParent()));
        }


    }
}
