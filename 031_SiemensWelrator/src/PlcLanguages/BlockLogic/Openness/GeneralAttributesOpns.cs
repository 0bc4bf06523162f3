using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Base class for all attribute opennes classes
    /// </summary>
    public abstract class GeneralAttributesOpns : IOpnsAttribute, ICloneable
    {
        #region fields

        /// <summary>
        /// Both fields are static, so the UId check state is shared across every import in the
        /// process.
        /// </summary>
        private static List<int> uidsFromOpennessXml;
        private static bool isUidCheckEnabled;

        #endregion fields

        #region properties

        /// <summary>
        /// This property returns a list of the UId attribute values read from the Openness xml.
        /// If the Uid checking is not enabled, this property will be null.
        /// </summary>
        public static List<int> UidsFromOpennessXml
        {
            get { return uidsFromOpennessXml; }
        }
        /// <summary>
        /// This property is responsible for checking the UId uniqueness.
        /// </summary>
        public static bool IsUidCheckEnabled
        {
            get { return isUidCheckEnabled; }
            set
            {
                isUidCheckEnabled = value;
                // Enabling starts a fresh empty list, so UIds from an earlier import never count
                // as duplicates; disabling drops the list so UidsFromOpennessXml is null.
                uidsFromOpennessXml = value ? new List<int>() : null;
                // Turning the check on or off also lifts any suspension, so a suspend left over
                // from an earlier run cannot hide duplicates.
                IsUIdCheckSuspended = false; //yes, we are sure. no import in progress if someone sets this to true
            }
        }
        /// <summary>
        /// This is to suspend the UId uniqueness check. (e.g. RT may set this when processing generic attributes.)
        /// </summary>
        public static bool IsUIdCheckSuspended { get; set; }

        /// <summary>
        /// indicates if the optional attribute uid is defined. For RT uid check it is important to know the value was loaded from file or not
        /// </summary>
        public bool IsUIdDefined { get; set; }
        /// <summary>
        /// Gets or sets the attribute uid.
        /// </summary>
        public int UId { get; set; }

        #endregion
        #region constructors

        /// <summary>
        /// Standard constructor
        /// </summary>
        protected GeneralAttributesOpns()
        {
            this.IsUIdDefined = false;
        }
        /// <summary>
        /// Constructor with uid
        /// </summary>
        /// <param name="uId">The unique ID.</param>
        protected GeneralAttributesOpns(int uId)
        {
            this.IsUIdDefined = true;
            this.UId = uId;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralAttributesOpns" /> class.
        /// Constructor which copies the data of the passed object
        /// </summary>
        /// <param name="attr">The Attributes object.</param>
        /// <exception cref="ArgumentNullException"><paramref name="attr"/>cannot be null</exception>
        protected GeneralAttributesOpns(GeneralAttributesOpns attr)
        {
            if (attr == null)
            {
                throw new ArgumentNullException(nameof(attr));
            }

            this.IsUIdDefined = attr.IsUIdDefined;
            this.UId = attr.UId;
        }
      
        /// <summary>
        /// Constructor to import attribute parameters.
        /// </summary>
        /// <param name="xmlReader">The XmlReader reference that points towards the node to import.</param>
        /// <param name="parentUId">The UId of the parent elemet - for log purpose only</param>
        protected GeneralAttributesOpns(XmlReader xmlReader, string parentUId)
        {
            // Calls a virtual method from a constructor, so a derived override runs before the
            // derived constructor body has set its fields.
            Import(xmlReader, parentUId);
        }

        #endregion constructors

        /// <summary>
        /// Imports the argument "UId" of Uid type.  Needed for the UIdMappings
        /// </summary>
        /// <param name="xmlReader">The XmlReader of raw data</param>
        /// <param name="parentUId">The UId of the parent elemet, means the owner (for debug purpose only, informative) </param>
        /// <exception cref="ArgumentNullException"><paramref name="xmlReader"/>cannot be null</exception>
        internal void ImportUId(XmlReader xmlReader, string parentUId)
        {
            bool uidIsDefined = false;
            int uId = 0;
            // Goes through the static overload, so the UId is also added to the duplicate check
            // when checking is enabled.
            Import(xmlReader, parentUId, ref uidIsDefined, ref uId);
            this.IsUIdDefined = uidIsDefined;
            this.UId = uId;
        }

        /// <summary>
        /// Exports the UId read from the parameter opnsInstance
        /// </summary>
        /// <param name="opnsInstance">An instance of an IOpnsAttribute where from the UId of type Uid will be read.</param>
        /// <param name="xmlWriter">The XmlWriter where the Uid Aattribute shall be exported.</param>
        /// <exception cref="ArgumentNullException"><paramref name="opnsInstance"/>' and<paramref name="xmlWriter"/>cannot be null</exception>
        public static void ExportUId(IOpnsAttribute opnsInstance, XmlWriter xmlWriter)
        {
            if (opnsInstance == null)
            {
                throw new ArgumentNullException(nameof(opnsInstance));
            }
            if (xmlWriter == null)
            {
                throw new ArgumentNullException(nameof(xmlWriter));
            }
            // Uid is only optional if BRIVOBEX blocks are created
            if (opnsInstance.IsUIdDefined)
            {
                xmlWriter.WriteAttributeString("UId", opnsInstance.UId.ToString());
            }
        }


        /// <summary>
        /// Imports this instance.
        /// </summary>
        /// <param name="xmlReader">The XmlReader reference that points towards the node to import.</param>
        /// <param name="parentUId">The UId of the parent elemet - for log purpose only</param>
        /// <exception cref="ArgumentNullException"><paramref name="xmlReader"/>cannot be null</exception>
        /// <exception cref="UserException" UIDEntry="FeedbackOpenness" ID="Openness_FeedBack_WrongType">attribute Informative can't be converted into bool</exception>
        /// <exception cref="UserException" UIDEntry="FeedbackOpenness" ID="Openness_FeedBack_WrongType">attribute UId can't be converted into int</exception>
        /// <exception cref="UserException" UIDEntry="FeedbackOpenness" ID="Openness_FeedBack_DuplicateUId">Duplicate UId is  detected</exception>
        public virtual void Import(XmlReader xmlReader, string parentUId)
        {
            // The parent UId is used in error messages until this element's own UId is known,
            // after which errors name this element instead.
            var parentUIdText = parentUId;

            bool IsUidDefinedInOpennessXml = false;
            int uId = 0;
            // Setting IsUIdDefined and UId comes first so a later Informative parse error already
            // reports this element's UId.
            Import(xmlReader, parentUId, ref IsUidDefinedInOpennessXml, ref uId);
			this.IsUIdDefined = IsUidDefinedInOpennessXml;
			this.UId = uId;

            // UId was changed
            if (IsUidDefinedInOpennessXml)
            {
                parentUIdText = uId.ToString();
            }

            if (this is IOpnsInformativeAttribute)
            {
                bool isInformative = false;
                bool isInformativeDefined = false;
                // Only attribute classes that implement the informative interface read
                // Informative; others never record it.
                Import(xmlReader, parentUIdText, ref isInformativeDefined, ref isInformative);
                ((IOpnsInformativeAttribute)this).IsInformativeDefined = isInformativeDefined;
                ((IOpnsInformativeAttribute)this).IsInformative = isInformative;
            }
        }

        /// <summary>
        /// Exports this instance to xml according to Version 2 schema
        /// </summary>
        /// <param name="xmlWriter">The XmlWriter where the OpnsInstance shall be exported.</param>
        /// <param name="flags">The Compilation Flags</param> /// <exception cref="ArgumentNullException"><paramref name="xmlWriter"/>cannot be null</exception>
        public virtual void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            ExportUId(this, xmlWriter);
        }

        #region static methods

        /// <summary>
        /// Checks if NetworkSource Namespace is V1 or V2.
        /// </summary>
        /// <param name="xmlReader">The XmlReader of raw data</param>
        /// <returns> true if NetworkSource Namespace is V1; otherwise false.</returns>
        internal static bool IsSchemaVersionV1(XmlReader xmlReader)
        {
            // Only these four exact namespace strings count as V1; any other namespace, including
            // none, counts as not V1.
            if (xmlReader.NamespaceURI == "http://www.plc-vendor.example/automation/Openness/SW/NetworkSource/FlgNet/v1"
                || xmlReader.NamespaceURI == "http://www.plc-vendor.example/automation/Openness/SW/NetworkSource/StatementList/v1"
                || xmlReader.NamespaceURI == "http://www.plc-vendor.example/automation/Openness/SW/NetworkSource/Graph/v1"
                || xmlReader.NamespaceURI == "http://www.plc-vendor.example/automation/Openness/SW/NetworkSource/StructuredText/v1")
                {
                   return true;
                }
            return false;
        }

        /// <summary>
        /// Imports the value of the argument "Informative" and set the value returned of the outIsInformativeDefined and in outInformative
        /// </summary>
        /// <param name="xmlReader">The XmlReader of raw data</param>
        /// <param name="parentUId">The UId of the parent elemet</param>
        /// <param name="outIsInformativeDefined">A reference where the attribute IsInformativeDefined shall be stored to</param>
        /// <param name="outInformative">A reference where the attribute outInformative shall be stored to</param>
        /// <exception cref="ArgumentNullException"><paramref name="xmlReader"/>cannot be null</exception>
        /// <exception cref="UserException" UIDEntry="FeedbackOpenness" ID="Openness_FeedBack_WrongType">Argumnet "Informative" can't be converted into bool</exception>
        public static void Import(XmlReader xmlReader, string parentUId, ref bool outIsInformativeDefined, ref bool outInformative)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException(nameof(xmlReader));
            }
            string informativeAsString = xmlReader.GetAttribute("Informative");
            // Both outputs are reset first, so a missing or empty attribute yields not-defined and
            // false rather than the caller's old values.
            outInformative = false;
            outIsInformativeDefined = false;
            if (!string.IsNullOrEmpty(informativeAsString))
            {
                // Boolean.TryParse accepts "true"/"false" case-insensitively with surrounding
                // whitespace; "1" or "yes" fails and throws.
                if (Boolean.TryParse(informativeAsString, out outInformative))
                {
                    outIsInformativeDefined = true;
                    return;
                }
                OpnsStaticHelper2.ThrowWrongTypeException("Informative", typeof(bool).ToString(), informativeAsString, parentUId);
            }
        }

        /// <summary>
        /// Imports the argument "UId" of Uid type. Needed for the UIdMappings
        /// </summary>
        /// <param name="xmlReader">The XmlReader of raw data</param>
        /// <param name="parentUId">The UId of the parent element, means the owner (for debug purpose only, informative) </param>
        /// <param name="outIsUidDefined">A reference where the attribute IsUIdDefined shall be stored to</param>
        /// <param name="outUId">A reference where the attribute UId shall be stored to</param>
        /// <exception cref="ArgumentNullException"><paramref name="xmlReader"/>cannot be null</exception>
        /// <exception cref="UserException" UIDEntry="FeedbackOpenness" ID="Openness_FeedBack_WrongType">Argumnet "UId" can't be converted into Uid</exception>
        /// <exception cref="UserException" UIDEntry="FeedbackOpenness" ID="Openness_FeedBack_DuplicateUId">Duplicate UId is  detected</exception>
        public static void Import(XmlReader xmlReader, string parentUId, ref bool outIsUidDefined, ref int outUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException(nameof(xmlReader));
            }

            outIsUidDefined = false;
            // Outputs are reset so a missing or empty UId leaves not-defined and 0, whatever the
            // caller passed in.
            outUId = 0;

            #region UId Mapping
            string uidAsString = xmlReader.GetAttribute("UId");
            if (!string.IsNullOrEmpty(uidAsString))
            {
                // int.TryParse rejects values outside Int32 and non-numeric text, for example
                // "1.5" or "99999999999", and those throw WrongType.
                if (int.TryParse(uidAsString, out outUId))
                {
                    outIsUidDefined = true;
                    // UId Check
                    if (IsUidCheckEnabled && !IsUIdCheckSuspended)
                    {
                        // List.Contains is a linear search, so checking n UIds in one import costs
                        // O(n²) comparisons.
                        if (!UidsFromOpennessXml.Contains(outUId))
                        {
                            UidsFromOpennessXml.Add(outUId);
                        }
                        else
                        {
                            throw new UserException("FeedbackOpenness", "Openness_FeedBack_DuplicateUId", outUId.ToString());
                        }
                    }
                }
                else
                {
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_WrongType", "UId", typeof(int).ToString(), uidAsString, parentUId);
                }
            }
            #endregion
        }


        #endregion

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public abstract object Clone();


        public override bool Equals(object obj)
        {
            var other = obj as GeneralAttributesOpns;
            if (other == null)
            {
                return false;
            }
            // Two attribute sets with no UId compare equal only if both UIds are also the same,
            // which holds at the default 0.
            return IsUIdDefined == other.IsUIdDefined && UId == other.UId;
        }

        public override int GetHashCode()
        {
            // The hash uses the same values that Equals compares, so equal attribute sets hash alike.
            return unchecked((UId * 397) ^ IsUIdDefined.GetHashCode());
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <param name="isImport">import or export Opns class</param>
        /// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
        public abstract bool Equals(object obj, bool isImport);
    }
}
