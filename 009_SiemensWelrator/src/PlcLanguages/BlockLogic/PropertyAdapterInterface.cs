/*
 * Exposes the interface of a block or PLC data type as an XML string property, serializing through
 * the block interface's IXmlExportImport service on read and importing through it on write. Only
 * the attribute name EomXmlInterface has behaviour; any other name reads as null and ignores
 * writes. The constructor picks the access prefix from whether the wrapped object is a user data
 * type, and AccessPrefix can overwrite it later. Both directions consult the working context,
 * which supplies export options and tells whether the process is the system export/import
 * executable; on that path writes import only the Sections element, in Full mode.
 */
using System;
using System.ComponentModel;
using System.Xml;


using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	// Summary:
	//     This property adapter wraps ecplObject.EomXmlInterface.Set(...).XML
	internal class PropertyAdapterInterface : PropertyAdapterCommon, IPropertyAdapterExtend, IPropertyAdapter
	{
		/// <summary>
		/// The base class keeps the core object, attribute name and read-only flag; the type
		/// argument only drives PropertyType, TypeConverter and TypeEditor.
		/// </summary>
		public PropertyAdapterInterface(ICoreObject coreObject, string attributeName, Type type, bool readOnly)
			: base(coreObject, attributeName, readOnly)
		{
			this.m_Type = type;

            // The prefix is decided once here; anything that is not a user data type, including a
            // null object, gets the block prefix.
            if (IECPLObject is IUserDataType)
            {
                m_AccessPrefix = "PlcLanguages.BlockLogic.PLCDatatype";
            }
            else
            {
                m_AccessPrefix = "PlcLanguages.BlockLogic.Block";
            }
		}

        /// <summary>
        /// Bypasses the XML handling entirely: the raw value goes straight to the wrapped object's
        /// direct-access setter under AttributeName, and a wrapped object without
        /// IPropertyDirectAccess makes the cast throw InvalidCastException.
        /// </summary>
        public void SetValueWithoutCommand(object value)
        {
            ((IPropertyDirectAccess)IECPLObject).SetValueWithoutCommand(AttributeName, value);
        }

        public bool ReadOnly
        {
            get
            {
                return base.AttributeReadOnly;
            }
        }

        public bool Enable
        {
            get
            {
                return true;
            }
        }

		/// <summary>
		/// Implemented explicitly, so the XML export and import run only when the adapter is used
		/// through IPropertyAdapter.
		/// </summary>
		object IPropertyAdapter.PropertyValue
		{
			get
			{
                object result = null;
                if (AttributeName == "EomXmlInterface")
                {
                    result = GetInterface();
                }

                return result;
			}
			set
			{
                if (AttributeName == "EomXmlInterface")
                {
                    SetInterface(value);
                }
			}
		}

        
        public TypeConverter TypeConverter
        {
            get
            {
                // Looked up through TypeDescriptor on each call for the type given to the
                // constructor; the same holds for TypeEditor below.
                return TypeDescriptor.GetConverter(this.m_Type);
            }
        }

        
        public object TypeEditor
        {
            get
            {
                return TypeDescriptor.GetEditor(this.m_Type, typeof(System.Drawing.Design.UITypeEditor));
            }
        }

		/// <summary>
		/// Only the two checked service types return this adapter; every other request returns
		/// null.
		/// </summary>
		public object GetService(Type serviceType)
		{
            if (serviceType == typeof(IPropertyAdapter))
            {
                return this;
            }

            if (serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }           			
            
			return null;
		}

        public object PropertyOwner
        {
            get
            {
                return CoreObject;
            }
        }

        public Type PropertyType
        {
            get
            {
                return this.m_Type;
            }
        }

        public bool Browsable
        {
            get
            {
                return true;
            }
        }

        public string PropertyName
        {
            get
            {
                return AttributeName;
            }
        }

        public MultiLanguageString Caption
        {
            get
            {
                return new MultiLanguageString(string.Empty);
            }
        }

        /// <summary>
        /// Calling this raises nothing, so this adapter sends no change notification when the
        /// interface is reimported.
        /// </summary>
        public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
        {
            // do nothing
        }

        public bool IsAccessValid(string accessPrefix)
        {
            return true;
        }

        /// <summary>
        /// Compile-time validation always passes and never produces a message.
        /// </summary>
        public bool ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell message)
        {
            message = null;

            return true;
        }

        public string AccessPrefix
        {
            get { return m_AccessPrefix; }
            set { m_AccessPrefix = value; }
        }

        // Summary:
		//     Gets the block interface.
		// Returns:
		//     The block interface.
		string GetInterface()
        {            
            // Starts empty so that a failed export returns an empty string rather than null.
            string interfaceString = String.Empty;

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            settings.CloseOutput = false;
            settings.Encoding = System.Text.Encoding.UTF8;
            settings.Indent = true;
            // Fragment conformance and no XML declaration let the exporter write a bare sequence
            // of elements; CloseOutput false keeps the memory stream open after the writer closes
            // so it can be read back.
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            XmlWriter writer = XmlWriter.Create(ms, settings);

            Automation.Openness.ObjectModel.DataExchange.IExportState exportState = Automation.Openness.ObjectModel.DataExchange.DataExchangeFactory.CreateExportStateInstance(WorkingContext, true);

            // Each flag is true only when every bit of its BlockExportOptions value is set in the
            // export state's options.
            bool includeStartActualValues = (exportState.Options & Automation.Openness.ObjectModel.DataExchange.BlockExportOptions.WithInstanceActualValues) == Automation.Openness.ObjectModel.DataExchange.BlockExportOptions.WithInstanceActualValues;
            bool includeStartInitials = (exportState.Options & Automation.Openness.ObjectModel.DataExchange.BlockExportOptions.WithInstanceStartValues) == Automation.Openness.ObjectModel.DataExchange.BlockExportOptions.WithInstanceStartValues;

            XmlExportImportMode exportImportMode = XmlExportImportMode.All4Compile;

            bool isSystemExportImportExe = OpnsSystemExportImportHelper.IsSystemExportImportExe(WorkingContext);

            XmlExportInfo exportInfo = new XmlExportInfo(writer, exportImportMode, includeStartActualValues, includeStartInitials);
            bool result = IECPLObject.BlockInterface.GetService<IXmlExportImport>().Export(exportInfo);            

            // Closing the writer flushes buffered output into the memory stream; reading before
            // this could miss data.
            writer.Close();

            if (result)
            {
                // Rewinds, because writing left the position at the end of the stream.
                ms.Position = 0;
                System.IO.StreamReader reader = new System.IO.StreamReader(ms);
                interfaceString = reader.ReadToEnd();
                reader.Close();
            }


            // Removes leading and trailing whitespace, including any left by indentation.
            interfaceString = interfaceString.Trim();
            return interfaceString;
        }

        // Summary:
		//     Sets the block interface.
		// Parameters:
		//   importObject:
		//     The import object.
		void SetInterface(object importObject)
        {
            // The new value is taken as its ToString text; a null value throws
            // NullReferenceException here before anything is imported.
            String interfaceString = importObject.ToString();

            // Starts from the shared secure reader settings and then relaxes whitespace and
            // conformance, so a fragment with several top-level elements can be read.
            XmlReaderSettings readerSettings = Automation.Basics.Xml.SecureXmlReaderSettings.CreateXmlReaderSettings();
            readerSettings.IgnoreWhitespace = true;
            readerSettings.ConformanceLevel = ConformanceLevel.Fragment;
            readerSettings.CloseInput = false;
            XmlReader reader = XmlReader.Create(new System.IO.StringReader(interfaceString), readerSettings);

            XmlExportImportMode exportImportMode = XmlExportImportMode.All4Compile;
            bool isSystemExportImportExe = OpnsSystemExportImportHelper.IsSystemExportImportExe(WorkingContext);

            // The memory-layout signature mode for this core object is switched to fingerprint on
            // every write, before either import path runs.
            MemoryLayoutSignatureServiceUtil.Instance.SetSignatureModeToFingerprint(CoreObject);
                      
            if (isSystemExportImportExe)
            {
                exportImportMode = XmlExportImportMode.Full;

                // On the system export/import path the reader moves to the first Sections element
                // and is replaced by a reader over only that element's outer XML; without a
                // Sections element the original reader, now at its end, is passed on unchanged.
                if (reader.ReadToFollowing("Sections"))
                {
                    String sectionsXml = reader.ReadOuterXml();
                    reader.Close();
                    reader = XmlReader.Create(new System.IO.StringReader(sectionsXml), readerSettings);
                }
            }


            // Import options Enum parsing
            BlockInterfaceImportOptions importOptions = default(BlockInterfaceImportOptions);
            BlockInterfaceImportOptions convertedEnumValue;
            // Converts the configured option to BlockInterfaceImportOptions through its string
            // form; if parsing fails, the options keep their default value.
            if (Enum.TryParse<BlockInterfaceImportOptions>(OpnsStaticHelper2.SWImportOptions.ToString(), out convertedEnumValue))
            {
                importOptions = convertedEnumValue;
            }

            // This is a temporary fix for the OpenessBrivobex import of versioned blocks if the block number has been changed .
            if (BlockFactory.ShouldAppendStructuralChangesInTref)
            {
                // Variant of original handling with block numbers:
                // If the TREF names already exist for a different block,
                // the fingerprint of TREFs should not be reset.
                importOptions = importOptions | BlockInterfaceImportOptions.AppendStructuralChangesInTref;
            }

            // Reset flag.
            BlockFactory.ShouldAppendStructuralChangesInTref = false;

            // The mode is All4Compile unless the system export/import path switched it to Full.
            XmlImportInfo importinfo = new XmlImportInfo(reader, exportImportMode, importOptions);
            IECPLObject.BlockInterface.GetService<IXmlExportImport>().Import(importinfo);

            // Closes whichever reader is current, which is the Sections-only reader when it was
            // swapped in.
            reader.Close();
        }

        private readonly Type m_Type;
        private string m_AccessPrefix;
    }
}
