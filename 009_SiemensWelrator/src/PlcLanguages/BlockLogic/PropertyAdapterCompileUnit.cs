namespace Siemens.Welrator.PlcLanguages.BlockLogic {
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Collections;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.Basics.IO;
    using Siemens.Automation.Basics.Xml;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.Openness.ObjectModel.DataExchange;
    using Siemens.Welrator.Lang;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.Blocks.DOL.Openness;
    using Siemens.Welrator.Lang.Model;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Openness;
    using Siemens.Welrator.PlcLanguages.LanguageModel;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.CommandInterface;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.IO;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// This class provides access to the properties of a compile unit. It can be used to set/get the
    /// values of Plc language text.
    /// </summary>
    internal class PropertyAdapterCompileUnit : PropertyAdapterCommonBase, IPropertyAdapterExtend, IPropertyAdapter,
                                                IServiceProvider, IPropertyValidateValue {
        #region Fields
        /// <summary>
        /// Is this property read-only?
        /// </summary>
        private readonly bool m_ReadOnly;

        /// <summary>
        /// The data type of the property.
        /// </summary>
        private readonly Type m_Type;

        /// <summary>
        /// Name of the resource string (is equal to the name of the property).
        /// </summary>
        private readonly string m_AttributeName;

        /// <summary>
        /// The compile unit in this property adapter works.
        /// </summary>
        private readonly ICompileUnit m_CompileUnit;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="compileUnit">The compile unit, which property is accessed via the property
        /// adapter.</param>
        /// <param name="attributeName">Name of the attribute for which the property adapter
        /// is made for.</param>
        /// <param name="type">Type of the compile unit's property.</param>
        /// <param name="readOnly">True, if property is read-only.</param>
        public PropertyAdapterCompileUnit(
                    ICompileUnit compileUnit, string attributeName, Type type, bool readOnly) {
            this.m_CompileUnit = compileUnit;
            this.m_AttributeName = attributeName;
            this.m_Type = type;
            this.m_ReadOnly = readOnly;
        }
        #endregion

        #region PropertyAdapterCommonBase Members
        /// <summary>
        /// Occurs when the property has changed.
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

        /// <summary>
        /// Sets the new property value.
        /// </summary>
        public void SetValueWithoutCommand(object value) {
            ((IPropertyDirectAccess)this.m_CompileUnit).SetValueWithoutCommand(
                                                                           this.m_AttributeName, value);
        }

        /// <summary>
        /// Gets the value indicating whether this IPropertyAdapter is read-only
        /// or not.
        /// </summary>
        public bool ReadOnly {
            get {
                // The adapter's own flag can only make the property stricter: a read-only working
                // context forces read-only, but a writable context never clears a read-only flag
                // set in the constructor.
                if (!this.m_ReadOnly && this.m_CompileUnit.CoreObject.Context.IsReadOnly) {
                    return true;
                }
                return this.m_ReadOnly;
            }
        }

        /// <summary>
        /// The type editor for this property.
        /// </summary>
        public object TypeEditor {
            get {
                return TypeDescriptor.GetEditor(this.m_Type, typeof(UITypeEditor));
            }
        }

        /// <summary>
        /// Gets the property value.
        /// </summary>
        public object PropertyValue {
            get {
                object returnValue = null;
                // Attribute names not listed here return null.
                switch (this.m_AttributeName) {
                    case "LanguageType":
                        returnValue = this.m_CompileUnit.ProgrammingLanguage;

                        // Special check for Openness-Mode.
                        if (OpnsStaticHelper.IsOpennessModeActive(this.WorkingContext) &&
                                (this.m_CompileUnit.ProgrammingLanguage ==
                                    ProgrammingLanguage.LAD_FBD_BRIVOBEX_BLOCKS)) {
                            // In Openness mode a unit stored as LAD_FBD_BRIVOBEX_BLOCKS is reported as
                            // GRAPH; the setter below performs the reverse mapping, so reads and
                            // writes of LanguageType stay symmetric for scripted clients.
                            returnValue = ProgrammingLanguage.GRAPH;
                        }

                        break;
                    case "XMLSource":
                        StringBuilder sb = new StringBuilder();
                        // Disposing the writer at the end of this block flushes it; the string is
                        // taken after the block, so all buffered text is included.
                        using(XmlWriter writer = XmlWriter.Create(sb)) {
                            this.m_CompileUnit.WriteExternalXml(writer);
                        }
                        returnValue = sb.ToString();

                        break;
                    case "EomXmlSource":
                        returnValue = this.GetEomXmlSource();
                        break;
                    case "Index":
                        // -1 is returned when the parent is neither a code block nor a data block,
                        // or when the unit is not found in its parent's list.
                        returnValue = -1;
                        ICodeBlock codeBlock = this.m_CompileUnit.Parent as ICodeBlock;
                        if (codeBlock != null) {
                            // The index is the position among the parent's compile units, starting
                            // at 0.
                            returnValue = codeBlock.CompileUnits.IndexOf(this.m_CompileUnit);
                        } else {
                            IDataBlock dataBlock = this.m_CompileUnit.Parent as IDataBlock;
                            if (dataBlock != null) {
                                returnValue = dataBlock.CompileUnits.IndexOf(this.m_CompileUnit);
                            }
                        }

                        break;
                    case "AdditionalInformation":
                        // The raw additional information is returned as stored, without
                        // conversion.
                        returnValue = ((ICompileUnitInternal)this.m_CompileUnit).RawAdditionalInformation;
                        break;
                }

                return returnValue;
            }

            set {
                ICommandProcessor processor =
                        ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance)
                            .GetCommonService<ICommandProcessor>(this.WorkingContext);

                // Special check for Openness-Mode.
                if (OpnsStaticHelper.IsOpennessModeActive(this.WorkingContext) &&
                                    (this.m_AttributeName == "LanguageType") &&
                                    object.Equals(value, ProgrammingLanguage.GRAPH)) {
                    // In Openness mode a GRAPH value written by a client is replaced with
                    // LAD_FBD_BRIVOBEX_BLOCKS, which the getter then reports as GRAPH.
                    value = ProgrammingLanguage.LAD_FBD_BRIVOBEX_BLOCKS;
                }
                // The change goes through the command processor so it is recorded as a command on
                // the compile unit's core object; use SetValueWithoutCommand to bypass this.
                processor.ExecuteSetPropertyCommand(
                            this, value, new ICoreObject[] { this.m_CompileUnit.CoreObject });
            }
        }

        /// <summary>
        /// Type converter class for this property type.
        /// </summary>
        public TypeConverter TypeConverter {
            get {
                return TypeDescriptor.GetConverter(this.m_Type);
            }
        }

        /// <summary>
        /// The Property-Adapter for this block.
        /// </summary>
        public object PropertyOwner {
            get { return this.m_CompileUnit; }
        }

        /// <summary>
        /// Gets the property type.
        /// </summary>
        public Type PropertyType {
            get { return this.m_Type; }
        }

        /// <summary>
        /// Gets a value indicating whether this property adaptor is
        /// browasable in a property grid.  True if the property should be displayed by a PropertyGrid component.
        /// </summary>
        public bool Browsable {
            get {
                return true;
            }
        }

        /// <summary>
        /// Name of the attribute of the associated unit object.
        /// </summary>
        public string PropertyName {
            get { return this.m_AttributeName; }
        }

        /// <summary>
        /// Gets a value indicating whether this property adaptor is
        /// Enable in a property grid.  True if the property should be browsable in the user interface.
        /// </summary>
        public bool Enable{
            get {
                return true;
            }
        }
        /// <summary>
        /// Return the instance of IPropertyAdapter related to this instance.
        /// </summary>
        /// <param name="serviceType">
        ///     The type of the requested interface.
        /// </param>
        /// <returns>
        ///     The "this" pointer, if the service type is handled, or null, if
        ///     the service type is not handled. Currently handled types are: <see cref="IPropertyAdapter"/>:
        ///     Return the IPropertyAdapter of the owner.
        ///     <see cref="IPropertyValidateValue"/>: Return itself.
        /// </returns>
        public object GetService(Type serviceType) {
            // Both supported service types are answered by this adapter itself; any other type
            // gives null.
            if (serviceType == typeof(IPropertyValidateValue)) {
                return this;
            }
            if (serviceType == typeof(IPropertyAdapter)) {
                return this;
            }
            return null;
        }

        /// <summary>
        /// PropertyChanged event fired.
        /// </summary>
        public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null) {
            if (this.PropertyChanged == null) {
                return;
            }

            // Without explicit arguments, listeners receive the shared visualization-changed
            // arguments.
            this.PropertyChanged(this, eventArgs ??
                                       PropertyAdapterCommon.VisualizationChangedUpdateArgs);
        }

        ///<summary>
        /// Caption of the compile unit property for user interface texts.
        /// </summary>
        public MultiLanguageString Caption {
            get {
                // The caption is always an empty multilanguage string.
                return new MultiLanguageString(string.Empty);
            }
        }
        #endregion

        #region private member
        /// <summary>
        /// Working context of the compile unit.
        /// </summary>
        private IWorkingContext WorkingContext {
            get { return this.m_CompileUnit.CoreObject.GetWorkingContext(); }
        }
        #endregion

        /// <summary>
        /// Access prefix.
        /// </summary>
        private string m_AccessPrefix = "PlcLanguages.BlockLogic.CompileUnit";

        /// <put-summary ref="ISubjectArea.IPropertyDescriptionInfo.IsAccessValid(System.String)" />
        public bool IsAccessValid(string accessPrefix) {
            // The comparison is ordinal-by-culture through CompareTo and exact in case; only the
            // exact current prefix is accepted.
            return this.m_AccessPrefix.CompareTo(accessPrefix) == 0;
        }

        #region IPropertyAdapter Members
        /// <put-summary ref="ISubjectArea.IPropertyAdapter.AccessPrefix">
        /// </put-summary>
        public string AccessPrefix {
            get {
                return this.m_AccessPrefix;
            }
            set {
                this.m_AccessPrefix = value;
            }
        }

        /// <summary>
        /// Property has to be checked, if they will be validated by COMPILE, and the property value is - to be validated - illegal.
        /// </summary>
        /// <param name="feedbackContext">The feedback context to store some properties like repair options of the error messages.</param>
        /// <param name="messageCell">The message which has to be displayed as result of the check (out).</param>
        /// <returns>True, if the property has to be validated - illegal - false if no failure was detected.</returns>
        public bool ValidateOnCompile(
                IFeedbackContext feedbackContext,
                out IMessageCell messageCell) {
            messageCell = null;
            // No check is performed, so the property is always reported as valid.
            return true;
        }
        #endregion

        #region Validation Methods
        /// <summary>
        /// Check if the given input value is valid or not.
        /// </summary>
        /// <param name="typeContext">The context in which the validation should be performed.</param>
        /// <param name="errorInfo">Stores all error message information. Must be filled during validation.</param>
        /// <returns>
        ///     True, if the value is ok.
        ///     False, if the value is invalid. The logged message can be retrieved via the given error info object.
        /// </returns>
        public bool IsValid(ITypeDescriptorContext typeContext, IErrorInfo errorInfo) {
            return true;
        }

        /// <summary>
        /// Return whether the specified value is valid for the associated DataBinding.
        /// </summary>
        /// <param name="inputValue">
        ///     The value to be validated.
        /// </param>
        /// <param name="typeContext">
        ///     The context describing the proposed PropertyAdapter (may be null).
        /// </param>
        /// <param name="cultureInfo">
        /// Object that provides data about a specific culture. An object of the invariant culture is supplied if this parameter is null. 
        /// </param>
        /// <param name="errorInfo">
        ///     An object implementing the associated Error information interface (may be null).
        /// </param>
        /// <returns>
        ///     True if the property is valid, otherwise false.
        /// </returns>
        public bool ValidateValue(
                            object inputValue,
                            ITypeDescriptorContext typeContext,
                            System.Globalization.CultureInfo cultureInfo,
                            IErrorInfo errorInfo) {
            // The error info is always reset to no error, and every value is accepted.
            this.SetErrorInfo(errorInfo, ErrorState.NoError, null);

            return true;
        }
        #endregion

        #region GetEomXmlSource
        /// <summary>
        /// Gets the text of the compile unit as EOMXml.
        /// </summary>
        /// <returns>String containing the text.</returns>
        private object GetEomXmlSource() {
            // Know-how-protected blocks never expose their EOM XML; callers receive null rather
            // than an empty string.
            if (this.m_CompileUnit.Parent.IsKnowHowProtected) {
                return null;
            }

            // Get context to check e.g. whether comments shall be exported as well.
            IExportState exportState = null;
            // Expand is always set; the intermediate-file and comment flags are added only when
            // the export state requests them.
            CompileUnitExportFlags exportFlags = CompileUnitExportFlags.Expand;
            if (this.WorkingContext != null) {
                // No export state is created without a working context, in which case only Expand
                // is used.
                exportState = DataExchangeFactory.CreateExportStateInstance(this.WorkingContext, true);
            }
            if (exportState != null) {
                if ((exportState.Options & DataExchangeOptions.ExportIntermediateFiles) ==
                     DataExchangeOptions.ExportIntermediateFiles) {
                    exportFlags |= CompileUnitExportFlags.ExportIntermediateFile;
                }
                if ((exportState.Options & DataExchangeOptions.ExportComments) ==
                     DataExchangeOptions.ExportComments) {
                    exportFlags |= CompileUnitExportFlags.ExportCommentsOfNetworkElements;
                }
            }

            // LAD, STL, GRAPH:
            if (OpnsUtilities.IsSupportedExportLanguage(this.m_CompileUnit.ProgrammingLanguage)) {
                // 0x320 is only the initial capacity (800 characters); the builder grows as
                // needed.
                PEStringBuilder sb = new PEStringBuilder(0x320);
                using(PEStringBuilderWriter sw = new PEStringBuilderWriter(sb)) {
                    using(XmlTextWriter xw = new XmlTextWriter(sw)) {
                        xw.Formatting = Formatting.Indented;

                        // Every branch performs the same export call, so for a supported language
                        // the result does not depend on which branch matches; a supported language
                        // matching no branch yields an empty string.
                        if (this.m_CompileUnit.ProgrammingLanguage ==
                                ProgrammingLanguage.STL) {
                            this.m_CompileUnit.ExportXml(xw, exportFlags);
                        } else if (OpnsStaticHelper2.IsKopFup(
                                    this.m_CompileUnit.ProgrammingLanguage)) {
                            this.m_CompileUnit.ExportXml(xw, exportFlags);
                        } else if (OpnsStaticHelper2.IsGraph(
                                    this.m_CompileUnit.ProgrammingLanguage)) {
                            this.m_CompileUnit.ExportXml(xw, exportFlags);
                        } else if (this.m_CompileUnit.ProgrammingLanguage ==
                                    ProgrammingLanguage.BRIVOBEX) {
                            this.m_CompileUnit.ExportXml(xw, exportFlags);
                        }
                        // Closing the XML writer flushes its output into the string builder before
                        // the builder is read below.
                        xw.Close();
                    }
                }
                return sb.ToString();
            }

            // An BRIVOBEX unit inside a LAD/FBD parent cannot be exported here and raises a user-facing
            // Openness error naming the language.
            if (OpnsStaticHelper2.IsKopFup(this.m_CompileUnit.Parent.Language) &&
                this.m_CompileUnit.ProgrammingLanguage == ProgrammingLanguage.BRIVOBEX) {
                throw new UserException(
                            "FeedbackOpenness",
                            "Openness_FeedBack_NotSupportedProgrammingLanguage",
                            (MultilingualText)OpnsStaticHelper.GetOpnsLanguageName(
                                                                    this.m_CompileUnit.ProgrammingLanguage));
            }

            // Languages not handled above fall back to the external XML, transformed by the
            // language-specific block transformer.
            using(MemoryStream stream = new MemoryStream()) {
                using(XmlWriter xw = XmlWriter.Create(stream)) {
                    this.m_CompileUnit.WriteExternalXml(xw);
                }
                stream.Position = 0;
                // The writer is disposed above so all buffered XML is flushed into the stream;
                // rewinding to 0 is needed or the transform would read nothing.
                string @return = this.TransformXMLSource(stream);
                stream.Close();
                return @return;
            }
        }

        /// <summary>
        /// Transforms the IL source.
        /// </summary>
        /// <param name="input">The IL source stream.</param>
        /// <returns>The transformed IL source.</returns>
        private string TransformXMLSource(MemoryStream input) {
            // A null or empty stream gives an empty string, not an exception.
            if (input == null || input.Length == 0) {
                return String.Empty;
            }
            XmlTextReader xtr = SecureXmlTextReader.Create(input);
            MemoryStream stream = new MemoryStream();
            XmlTextWriter xtw = new XmlTextWriter(stream, System.Text.Encoding.UTF8);
            xtw.Formatting = Formatting.Indented;
            xtw.Indentation = 4;
            xtw.IndentChar = ' ';

            // The programming language name selects the transformation; the output is UTF-8 XML
            // indented with four spaces.
            Transformer.Transform<BlockTransformer>(
                            xtr, xtw,
                            this.m_CompileUnit.ProgrammingLanguage.ToString());
            // Flushing is required before rewinding, otherwise buffered output would be missing
            // from the text read back.
            xtw.Flush();
            xtr.Close();
            // The stream is rewound so the reader starts at the beginning of the transformed
            // output.
            stream.Seek(0, System.IO.SeekOrigin.Begin);
            System.IO.StreamReader sr = new System.IO.StreamReader(stream);
            string returnValue = sr.ReadToEnd();
            sr.Close();
            return returnValue;
        }
        #endregion
    }
}
