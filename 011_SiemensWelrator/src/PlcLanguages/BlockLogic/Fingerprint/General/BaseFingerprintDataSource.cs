/*
 * Builds fingerprint input for one block object from a list of named properties chosen by a
 * subclass. Each value is read through the object's property container, turned into an
 * invariant-culture string and written to the data sink as UTF-8 with a trailing tab. Subclasses
 * choose the properties through GetPropertyAdapterNames and can rewrite or drop values through
 * TransformPropertyAdapterInputData and IsDefaultValue. A second object passed as the dynamic
 * parameter is handed to those hooks for comparison. After the properties, streams from
 * additional-properties providers are appended for non-UDT blocks and for supported instance data
 * blocks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.DomainObject.DataBlocks;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Fingerprint;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare.DetailedView;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Fingerprints.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using DatablockType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;
using ProgrammingLanguage = Siemens.Welrator.Lang.Model.Blocks.ProgrammingLanguage;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.General
{
    internal abstract class BaseFingerprintDataSource : IFingerprintDataSourceDynamic
    {
        /// <summary>
        /// Properties left out of the data when their adapter reports that the value is still the
        /// default. An unset value therefore adds nothing to the fingerprint, while any explicitly
        /// set value does.
        /// </summary>
        private static readonly List<string> m_PropertiesForCheckIfIsDefaultValue = new List<string>()
        {
            "PlcLanguages.BlockLogic.PlusDataBlock.IExpandoInformationData.DBAccessibleFromOPCUA",
            "PlcLanguages.BlockLogic.ProDiagProperties.ProDiagVersion",
            "PlcLanguages.BlockLogic.ProDiagProperties.UseCentralTimeStamp",
            "PlcLanguages.BlockLogic.ProDiagProperties.InitialValueAcquisition",
        };

        protected readonly ICoreObject m_CoreObject;
        private readonly IFingerprintComputationContext m_ComputationContext;

        /// <summary>
        /// Both arguments are required, and a null argument throws ArgumentNullException. The core
        /// object is the block that supplies all property values.
        /// </summary>
        public BaseFingerprintDataSource(ICoreObject rawCoreObject, IFingerprintComputationContext computationContext)
        {
            if (rawCoreObject == null)
                throw new ArgumentNullException("rawCoreObject");
            if (computationContext == null)
                throw new ArgumentNullException("computationContext");

            m_CoreObject = rawCoreObject;
            m_ComputationContext = computationContext;
        }

        protected ICoreObject CoreObject => m_CoreObject;
        protected IFingerprintComputationContext ComputationContext => m_ComputationContext;

        /// <summary>
        /// The provider is loaded by name on every access and may be null when it cannot be loaded,
        /// so every use checks for null first.
        /// </summary>
        protected IProDiagIdbAdditionalPropertiesFingerprintDataProvider ProDiagIdbAdditionalPropertiesFingerprintDataProvider => CoreObject.TryLoadDlc<IProDiagIdbAdditionalPropertiesFingerprintDataProvider>("Siemens.Simatic.Lang.ProDiagSv.DOL.Fingerprint.ProDiagIdbAdditionalPropertiesFingerprintDataProvider");

        protected IProDiagFbAdditionalPropertiesFingerprintDataProvider ProDiagFbAdditionalPropertiesFingerprintDataProvider => CoreObject.TryLoadDlc<IProDiagFbAdditionalPropertiesFingerprintDataProvider>("Siemens.Simatic.Lang.ProDiagSv.DOL.Fingerprint.ProDiagFbAdditionalPropertiesFingerprintDataProvider");

        /// <summary>
        /// Resolved on every access from the core object, so each caller gets the current IECPL
        /// view.
        /// </summary>
        protected IIECPLObject IECPLObject => IecplUtilities.GetIECPLObject(CoreObject);

        /// <summary>
        /// Returns the adapter names to read, in output order. The argument is the IECPL view of
        /// the compared object, or null when there is none or it is closed or deleted.
        /// </summary>
        protected abstract List<string> GetPropertyAdapterNames(IIECPLObject comparedTo);

        /// <summary>
        /// Returning true drops the value from the data. The base version keeps every value. The
        /// comparedTo argument is null when no valid comparison object was given.
        /// </summary>
        protected virtual bool IsDefaultValue(string artifact, string value, ICoreObject comparedTo)
        {
            return false;
        }

        /// <summary>
        /// Passes no comparison object, so subclasses receive null in GetPropertyAdapterNames and
        /// IsDefaultValue.
        /// </summary>
        public FingerprintDataProviderResult ProvideData(IFingerprintDataSink dataSink)
        {
            return ProvideData(dataSink, null);
        }

        /// <summary>
        /// Called after the invariant string conversion and before programming-language
        /// normalization and the IsDefaultValue check. Returning null drops the property entirely,
        /// because only non-null strings are written.
        /// </summary>
        protected virtual string TransformPropertyAdapterInputData(string propertyName, object adapterValue, string originalInputData)
        {
            return originalInputData;
        }

        /// <summary>
        /// Writes property data in adapter-name order, then optional stream data, each piece
        /// followed by a tab. It returns RetryLater when the object is deleted or an adapter fails
        /// to initialize, and DataUnchanged otherwise.
        /// </summary>
        public FingerprintDataProviderResult ProvideData(IFingerprintDataSink dataSink, object dynamicComputationParameter)
        {
            // ensure proper method usage
            if (dataSink == null)
                throw new ArgumentNullException("dataSink");

            // A deleted object writes nothing and asks the caller to compute again later.
            if (m_CoreObject.IsDeleted)
                return new FingerprintDataProviderResult(DataProviderReturnCode.RetryLater);

            // validate the dynamic computation parameter
            ICoreObject comparedTo = null;
            // Any non-ICoreObject parameter throws ArgumentException. A closed or deleted
            // comparison object is silently treated as absent.
            if (dynamicComputationParameter != null)
            {
                comparedTo = dynamicComputationParameter as ICoreObject;
                if (comparedTo == null)
                    throw new ArgumentException("Wrong 'dynamicComputationParameter' argument type");

                if (!comparedTo.Persistence.IsOpen || comparedTo.IsDeleted)
                    comparedTo = null;
            }

            // Ask subclasses to determine the properties of interest. Pass the dynamic computation parameter.
            List<string> propertyAdapterNames = GetPropertyAdapterNames((comparedTo != null) ? IecplUtilities.GetIECPLObject(comparedTo) : null);

            // Properties whose values are replaced by fixed default values.
            PEDictionary<string, object> defaultValues = new PEDictionary<string, object>();
            // Adapters are looked up by name in this container.
            IPropertyContainer propertyContainer = m_CoreObject.GetCoreService(typeof(IPropertyContainer)) as IPropertyContainer;
            // Ordinary data blocks get two properties pinned to fixed values. The three excluded
            // data block types keep their real values.
            IDataBlock dataBlock = IecplUtilities.GetIECPLObject(m_CoreObject) as IDataBlock;

            // For regular data blocks, variable readback and block appearance need special treatment
            if (dataBlock != null && dataBlock.DatablockType.Type != DatablockType.StructuredMemDb && 
                dataBlock.DatablockType.Type != DatablockType.OpcUaDb && 
                dataBlock.DatablockType.Type != DatablockType.MultiFieldVariable)
            {
                // Ensure the default values do not change for DB in future
                defaultValues.Add("PlcLanguages.BlockLogic.Block.EnableVariableReadback", default(bool));
                // The pinned values, false and an empty string, replace whatever the block stores.
                // The written text is therefore the same for every such block.
                defaultValues.Add("PlcLanguages.BlockLogic.Block.BlockAppearance", String.Empty);
            }

            // Go through the list of property adapter names.
            foreach (string propertyAdapterName in propertyAdapterNames)
            {
                // The property adapter might throw when it tries to initialize.
                IPropertyAdapter propertyAdapter = null;
                // Stays null when no adapter exists for the name, so the property is skipped
                // unless it is pinned.
                object propertyValue = null;

                try
                {
                    // TryGetAdapter returns null for an unknown name rather than throwing.
                    propertyAdapter = propertyContainer.TryGetAdapter(propertyAdapterName);

                    if (propertyAdapter != null)
                        propertyValue = propertyAdapter.PropertyValue;
                }
                // If something goes wrong within the PropertyAdapter, try this calculation later again.
                catch (DlcManagerInitException)
                {
                    // Abandons the whole computation even though earlier properties may already
                    // have been written to the sink.
                    return new FingerprintDataProviderResult(DataProviderReturnCode.RetryLater);
                }

                // A pinned value wins even when the adapter is missing or its value is null.
                // Unpinned properties with a null value are skipped.
                if (defaultValues.ContainsKey(propertyAdapterName))
                {
                    propertyValue = defaultValues[propertyAdapterName];
                }
                else if (propertyValue == null)
                    continue;

                // For the listed properties, the adapter's default-value service decides whether
                // the property is omitted.
                if (m_PropertiesForCheckIfIsDefaultValue.Contains(propertyAdapterName))
                {
                    var propertyAdapterDefaultValue = (IPropertyDefaultValue)propertyAdapter.GetService(typeof(IPropertyDefaultValue));
                    if (propertyAdapterDefaultValue.IsDefaultValue)
                        continue;
                }

                // Convert the value within the property adapter to a string.
                TypeConverter typeConverter = propertyAdapter != null ? propertyAdapter.TypeConverter : TypeDescriptor.GetConverter(propertyValue);
                // Values whose converter cannot produce a string are skipped without error.
                if (typeConverter != null && typeConverter.CanConvertTo(typeof(string)))
                {
                    string propertyValueAsString = null;
                    // The invariant culture keeps number and boolean text independent of the
                    // user's locale, so the same value always hashes the same.
                    propertyValueAsString = (string)typeConverter.ConvertTo(null, CultureInfo.InvariantCulture, propertyValue, typeof(string));
                    propertyValueAsString = TransformPropertyAdapterInputData(propertyAdapterName, propertyValue, propertyValueAsString);
                    // Language variants are reduced to a common name, so variants that differ only
                    // in a prefix or suffix write identical text.
                    if (propertyValue is ProgrammingLanguage)
                    {
                        propertyValueAsString = TransformProgrammingLanguage(propertyValueAsString);
                    }
                    // The tab separates values. For example, a pinned EnableVariableReadback is
                    // written as the bytes of "False\t".
                    if (propertyValueAsString != null && !IsDefaultValue(propertyAdapterName, propertyValueAsString, comparedTo))
                        dataSink.AddData(Encoding.UTF8.GetBytes(propertyValueAsString + "\t"));
                }
            }

            // The Subtype attribute is used to skip UDTs, which never get FB additional-properties
            // data.
            ICoreAttributes coreAttributes = (ICoreAttributes)m_CoreObject.GetAttributeSet(typeof(ICoreAttributes));

            // Get data of additionalproperties for FB (but never for UDT).
            if (coreAttributes.Subtype != "UDT")
            {
                IGeneralBlockSourceData blockSourceData = m_CoreObject.GetAttributeSet<IGeneralBlockSourceData>();
                // Only blocks in UnifiedProgrammingLanguage contribute the FB
                // additional-properties stream, and only when its provider could be loaded.
                if (blockSourceData != null && blockSourceData.BlockLanguage == ProgrammingLanguage.UnifiedProgrammingLanguage && ProDiagFbAdditionalPropertiesFingerprintDataProvider != null)
                {
                    PEMemoryStream memoryStreamFb = ProDiagFbAdditionalPropertiesFingerprintDataProvider.ComputeAdditionalPropertiesFingerprintData(m_CoreObject);

                    // The stream is followed by a tab, matching the separator used for property
                    // values.
                    dataSink.AddData(new Stream[] { memoryStreamFb });
                    dataSink.AddString("\t");
                }
            }
            

            // Get data of additionalproperties for the instance DB.
            if (IECPLObject.Blocktype == BlockClass.DB && ProDiagIdbAdditionalPropertiesFingerprintDataProvider != null && DetailedViewHelper.IsProDiagAssignedFbSupported(IecplUtilities.GetIECPLObject(CoreObject) as IDataBlock, true))
            {
                // When a comparison object is present, it must also support the assigned-FB check.
                // Otherwise the instance-DB stream is left out, so neither side carries data the
                // other cannot have.
                if (comparedTo == null || DetailedViewHelper.IsProDiagAssignedFbSupported(IecplUtilities.GetIECPLObject(comparedTo) as IDataBlock, true))
                {
                    PEMemoryStream memoryStreamIdb = ProDiagIdbAdditionalPropertiesFingerprintDataProvider.ComputeAdditionalPropertiesFingerprintData(m_CoreObject);

                    dataSink.AddData(new Stream[] { memoryStreamIdb });
                    dataSink.AddString("\t");
                }
            }

            // DataUnchanged is the only success result, reached after all properties and streams
            // are written.
            return new FingerprintDataProviderResult(DataProviderReturnCode.DataUnchanged);
        }

        /// <summary>
        /// Null or empty input is returned unchanged. Otherwise the text is trimmed and uppercased,
        /// then an "F_" prefix is removed, then "_CLASSIC" and "_IEC" suffixes are removed in that
        /// order. For example, " f_lad_classic" becomes "F_LAD_CLASSIC", then "LAD_CLASSIC", then
        /// "LAD". Likewise "X_IEC_CLASSIC" becomes "X".
        /// </summary>
        protected static string TransformProgrammingLanguage(string language)
        {
            if (!string.IsNullOrEmpty(language))
            {
                language = language.Trim().ToUpperInvariant();
                if (language.StartsWith("F_"))
                {
                    language = language.Remove(0, "F_".Length);
                }
                if (language.EndsWith("_CLASSIC"))
                {
                    language = language.Remove(language.Length - "_CLASSIC".Length, "_CLASSIC".Length);
                }
                if (language.EndsWith("_IEC"))
                {
                    language = language.Remove(language.Length - "_IEC".Length, "_IEC".Length);
                }
            }
            return language;
        }

        /// <summary>
        /// True only when a unit code element and its unit both exist and the unit is not the
        /// default unit. Any null in the chain yields false, because null == false is false.
        /// </summary>
        protected bool IsUnitEnvironment()
        {
            return IECPLObject.UnitCodeElement?.Unit?.IsDefaultUnit == false;
        }
    }
}
