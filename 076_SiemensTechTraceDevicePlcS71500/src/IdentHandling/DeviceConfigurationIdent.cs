using System;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame.DataModel.DataObject;
using Siemens.Automation.ObjectFrame.DataModel.NetObject;
using Siemens.Automation.ObjectFrame.DataModel.ProjectObjectModel;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.NamedValueTypes.Internal.UdtService;
using Siemens.Welrator.Lang.PLInterface.Modules;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.TechTrace.Editor.Common;

namespace Siemens.TechTrace.Device.Plc.S71500.IdentHandling
{
    /// <summary>
    /// Implements an ident and refences to GridLogic.
    /// </summary>
    internal abstract class DeviceConfigurationIdent : IXmlSerializable
    {
        #region Fields

        private readonly IServiceProvider m_Services;
        private readonly MultiLanguageString m_ErrorDescription;
        private readonly bool m_Persistent;
        private string m_Name;
        private string m_Address;
        private CrossRefLocation m_XRefLocation;
        private Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent m_Ident;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceConfigurationIdent" /> class.
        /// </summary>
        /// <param name="services">The services.</param>
        /// <param name="persistent">Set to true to create a persistent ident.</param>
        /// <param name="netId">The net id.</param>
        /// <param name="errorDescription">The error description.</param>
        protected DeviceConfigurationIdent(IServiceProvider services, bool persistent, int netId, MultiLanguageString errorDescription)
        {
            ExceptionHelper.ThrowIfNull(services, "services");
            ExceptionHelper.ThrowIfNull(errorDescription, "errorDescription");
            m_Services = services;
            m_ErrorDescription = errorDescription;
            m_Persistent = persistent;

            // The cross-reference location starts with UId 0 and user access; only NetId comes
            // from the caller, and UId is set later through UID or LoadIdent.
            m_XRefLocation.UId = 0;
            m_XRefLocation.NetId = netId;
            m_XRefLocation.OperationId = 0;
            m_XRefLocation.AccessKind = CrossRefAccessKind.User;
            m_XRefLocation.Name = null;

            m_Name = string.Empty;
            m_Address = string.Empty;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the UID.
        /// </summary>
        /// <value>The UID.</value>
        internal int UID
        {
            get
            {
                return m_XRefLocation.UId; 
            }
            
            // Changing the UID first releases the ident registered under the old location, because
            // ClearIdent deletes by the current NetId and UId.
            set
            {
                if (m_XRefLocation.UId != value)
                {
                    // old ident is no longer used
                    ClearIdent();

                    // set uid
                    m_XRefLocation.UId = value;
                }
            }
        }

        /// <summary>
        /// Gets the reference id of this filter
        /// </summary>
        /// <value>The id or 0, if no id is yet assigned.</value>
        internal int IdentRefId
        {
            get
            {
                return m_Ident != null ? m_Ident.RefId : 0;
            }
        }

        /// <summary>
        /// Gets or sets the name of the ident.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                UpdateIdent(value);
            }
        }

        /// <summary>
        /// Gets or sets the address.
        /// </summary>
        /// <value>The address.</value>
        public string Address
        {
            get
            {
                return m_Address;
            }
            set
            {
                UpdateIdent(value);
            }
        }

        /// <summary>
        /// Gets the represented ident.
        /// </summary>
        /// <value>The ident.</value>
        public Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent Ident
        {
            get
            {
                return m_Ident;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Determines the error description.
        /// </summary>
        /// <param name="errorDescription">Receives the error description.</param>
        /// <returns>The error state.</returns>
        internal ErrorState DetermineErrorDescription(out MultiLanguageString errorDescription)
        {
            var result = ErrorState.NoError;
            errorDescription = new MultiLanguageString(string.Empty);

            var refTo = m_Ident;

            // check ident
            var syntaxCheck = BusinessLogicHelper.GetService<IVatSyntaxCheck>(m_Services);
            // The ident may be null here; each subclass rejects null, so an unresolved tag is
            // reported with the error text given at construction.
            if (!IsIdentSupported(refTo, syntaxCheck))
            {
                result = ErrorState.Error;
                errorDescription = m_ErrorDescription;
                return result;
            }

            return result;
        }

        /// <summary>
        /// Both sides are normalized first, so "%E0.0" and "%I0.0" compare equal.
        /// </summary>
        internal bool CompareAddress(string address)
            => InternationalizeAddress(m_Address) == InternationalizeAddress(address);

        /// <summary>
        /// Checks if this instance is up to date and valid.
        /// </summary>
        /// <returns></returns>
        internal Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent GetIdent(string name, string address)
        {
            // A resolved ident is returned as it is; name and address are only parsed when nothing
            // is resolved yet, and the name takes priority over the address.
            if (m_Ident != null) // are we up to date?
            {
                return m_Ident;
            }

            // -> use name if specified
            string update = name;
            if (string.IsNullOrEmpty(update)) // no name -> use address
            {
                update = address;
            }

            if (string.IsNullOrEmpty(update))
            {
                return null;
            }

            UpdateIdent(update);

            return m_Ident;
        }

        /// <summary>
        /// Reloads the ident.
        /// </summary>
        /// <param name="identResolver">The ident resolver.</param>
        internal void ReloadIdent(IIdentResolver identResolver)
        {
            if (identResolver != null)
            {
                var currentRefID = IdentRefId;
                // A ref id of 0 means no external ident, and then nothing is reloaded when a
                // resolver is given.
                if (currentRefID != 0) // external ident -> use ident handler
                {
                    SetIdent(identResolver.Get(currentRefID));
                    return;
                }
            }
            else
            {
                SetIdent(m_Ident);
            }
        }

        /// <summary>
        /// Adapts the ident to a new ident.
        /// </summary>
        /// <param name="newRefId">The new ident ref id.</param>
        internal void AdaptIdent(int newRefId)
        {
            var identResolver = BusinessLogicHelper.GetService<IIdentResolver>(m_Services);
            if (identResolver == null)
            {
                return;
            }           

            // Minus one means the new ref id is unknown, so the current ident is re-applied to
            // refresh its name and address.
            if (newRefId != -1) // -1 indicates that we don't know the new refig, e.g. due to a this being a global ident
            {
                var ident = identResolver.Get(newRefId);
                SetIdent(ident);
                return;
            }

            // old ident, sa some refId was changed: re-find ident
            SetIdent(m_Ident);
        }

        /// <summary>
        /// Adapts the ident if required.
        /// </summary>
        /// <param name="ident">The ident.</param>
        /// <param name="changedIdentXRefLocationUid">The new ident UID.</param>
        internal void AdaptIdentIfRequired(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, int changedIdentXRefLocationUid)
        {
            // Only the entry whose UID matches the changed location reacts; all others ignore the
            // notification.
            if (UID == changedIdentXRefLocationUid)
            {
                // This conditional block handles correct clean up of orphaned IIdent references in cases where the
                // TechTrace would apparently hold on to different IIdent instances over time (e.g. for a
                // "Session: -> input signal" while until that moment holding on to e.g. "Session: -> Timeout signal",
                // yet without ever cleaning up the latter.
                if ((m_Ident != null) && (ident.RefId != m_Ident.RefId))
                {
                    m_Ident.DeleteReference();
                    m_Ident = null;
                }

                SetIdent(ident);
            }
        }

        /// <summary>
        /// Loads an ident.
        /// </summary>
        /// <param name="uid">The uid.</param>
        /// <param name="refId">The ref id.</param>
        internal void LoadIdent(int uid, int refId)
        {
            m_XRefLocation.UId = uid;

            var identResolver = BusinessLogicHelper.GetService<IIdentResolver>(m_Services);
            if (identResolver != null)
            {
                // A ref id of 0 stored in XML means no ident, so none is resolved.
                SetIdent(refId != 0 ? identResolver.Get(refId) : null);
            }
        }

        /// <summary>
        /// Updates the ident.
        /// </summary>
        /// <param name="value">The value.</param>
        protected void UpdateIdent(string value)
        {
            // The old ident is released before the syntax check is looked up, so without the
            // service the entry ends up with no ident while name and address keep their old
            // values.
            ClearIdent();

            var syntaxCheck = BusinessLogicHelper.GetService<IVatSyntaxCheck>(m_Services);
            if (syntaxCheck == null) // e.g. during automatic project import without login in multiuser environment
            {
                return;
            }

            m_Name = value;
            m_Address = string.Empty;

            // new ident -> use ident handling
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident;
            // Persistent entries register their cross-reference location while parsing; transient
            // ones parse without a location and are later released with DeleteReference instead.
            if (m_Persistent ? syntaxCheck.ParseAddress(value, out ident, m_XRefLocation) :
                syntaxCheck.ParseAddress(value, out ident, null))
            {
                SetIdent(ident);
            }
            else
            {
                SetIdent(null);
            }
        }

        /// <summary>
        /// Clears the ident.
        /// </summary>
        protected internal void ClearIdent()
        {
            if (m_Ident != null)
            {
                // How an ident is released must match how it was parsed: persistent ones by
                // location, transient ones by reference.
                if (m_Persistent)
                {
                    m_Ident.DeleteLocation(m_XRefLocation.NetId, m_XRefLocation.UId);
                }
                else
                {
                    m_Ident.DeleteReference();
                }

                m_Ident = null;
            }
        }

        /// <summary>
        /// Sets the ident.
        /// </summary>
        /// <param name="ident">The ident.</param>
        private void SetIdent(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident)
        {
            var syntaxCheck = BusinessLogicHelper.GetService<IVatSyntaxCheck>(m_Services);

            // get name and address
            TryGetValuesFromIdent(ident, syntaxCheck);

            // update ident field
            if (m_Ident != ident)
            {
                m_Ident = ident;
            }
        }

        /// <summary>
        /// Sets the tag information.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="address">The address.</param>
        protected void SetTagInformation(string name, string address)
        {
            m_Name = name;
            m_Address = address;
        }

        /// <summary>
        /// Checks whether the given ident is a local or global direct address operand.
        /// </summary>
        /// <param name="ident">The ident.</param>
        /// <param name="syntaxCheck">The syntax-check.</param>
        /// <returns>The operand or null.</returns>
        protected static ISimaticStorage ValidateSimaticStorage(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, IVatSyntaxCheck syntaxCheck)
        {
            var operand = ident as ISimaticStorage;
            if ((operand == null) || !operand.IsValid())
            {
                return null;
            }

            if (syntaxCheck != null)
            {
                // The observability check is skipped when no syntax-check service is available, so
                // validation is looser then.
                if (!syntaxCheck.IsObservableOperand(operand))
                {
                    return null;
                }
            }

            // The type class must appear among the supported signal validation types; otherwise
            // the storage is rejected even though it is valid.
            if (!Siemens.TechTrace.Device.Plc.S71500.Configuration.BaseConfigurationContainer.SupportedSignalValidationTypes.Any((ISplSwType supportedOperandSoftwareType) => operand.Type.TypeClass == supportedOperandSoftwareType.TypeClass))
            {
                return null;
            }
            return operand;
        }

        /// <summary>
        /// Gets the international address.
        /// </summary>
        /// <param name="ident">The ident.</param>
        /// <returns></returns>
        protected string GetInternationalAddress(IOperand ident)
        {
            return ident.GetAbsDispString(Mnemonic.iec);
        }

        /// <summary>
        /// Internationalizes the address part.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <returns></returns>
        protected static string InternationalizeAddress(string address)
        {
            // Only strings starting with "%" and longer than two characters are converted, and
            // only the operand letter changes case-preserving: E to I, A to Q, Z to C, and after P
            // the second letter, so "%PEW0" becomes "%PIW0".
            if ((address != null) && (address.Length > 2) && (address[0] == '%'))
            {
                char mapping = '\0';
                var index = 1;
                switch (address[index])
                {
                    case 'E':
                        mapping = 'I';
                        break;
                    case 'e':
                        mapping = 'i';
                        break;
                    case 'A':
                        mapping = 'Q';
                        break;
                    case 'a':
                        mapping = 'q';
                        break;
                    case 'Z':
                        mapping = 'C';
                        break;
                    case 'z':
                        mapping = 'c';
                        break;
                    case 'P':
                    case 'p':
                        // A P prefix needs at least four characters before its second letter is
                        // read; "%PE" stays unchanged.
                        if (address.Length > 3)
                        {
                            ++index;
                            switch (address[index])
                            {
                                case 'E':
                                    mapping = 'I';
                                    break;
                                case 'e':
                                    mapping = 'i';
                                    break;
                                case 'A':
                                    mapping = 'Q';
                                    break;
                                case 'a':
                                    mapping = 'q';
                                    break;
                            }
                        }

                        break;
                }

                if (mapping != '\0')
                {
                    var chars = address.ToCharArray();
                    chars[index] = mapping;
                    return new string(chars);
                }
            }

            return address;
        }

        #endregion

        #region Abstract Methods

        /// <summary>
        /// Determines whether the passed ident is supported.
        /// </summary>
        /// <param name="ident">The ident.</param>
        /// <param name="syntaxCheck">The syntax-check.</param>
        /// <returns>True if the passed ident is supported.</returns>
        protected internal abstract bool IsIdentSupported(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, IVatSyntaxCheck syntaxCheck);

        /// <summary>
        /// Gets the values for an ident.
        /// </summary>
        /// <param name="ident">The ident.</param>
        /// <param name="syntaxCheck">The syntax-check.</param>
        /// <returns>Return true if the passed ident is supported.</returns>
        protected internal abstract bool TryGetValuesFromIdent(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, IVatSyntaxCheck syntaxCheck);

        #endregion

        #region IXmlSerialiable Members

        /// <summary>
        /// This method is reserved and should not be used. When implementing the IXmlSerializable interface, you should 
        /// return null (Nothing in Visual Basic) from this method, and instead, if specifying a custom schema is 
        /// required, apply the XmlSchemaProviderAttribute to the class.
        /// </summary>
        /// <returns>An XmlSchema that describes the XML representation of the object that is produced by the WriteXml 
        /// method and consumed by the ReadXml method.</returns>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Generates an object from its XML representation.
        /// </summary>
        /// <param name="reader">The <see cref="T:System.Xml.XmlReader"/> stream from which the object is deserialized.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="reader"/> is null.</exception>
        public void ReadXml(XmlReader reader)
        {
            // check parameter
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            Siemens.TechTrace.Editor.Common.MetaDataHelper.VerifyPosition(reader, "IdentRef");
            while (Siemens.TechTrace.Editor.Common.MetaDataHelper.ReadToElement(reader))
            {
                switch (reader.LocalName)
                {
                    case "IdentRef":
                        // Missing attributes read as 0, which LoadIdent treats as no ident.
                        var uidValue = Siemens.TechTrace.Editor.Common.MetaDataHelper.GetAttributeValue<int>(reader, "uid", 0);
                        var refIdRef = Siemens.TechTrace.Editor.Common.MetaDataHelper.GetAttributeValue<int>(reader, "refIdRef", 0);
                        LoadIdent(uidValue, refIdRef);
                        // Skip moves past the whole element so the loop continues with the next
                        // sibling.
                        reader.Skip();
                        break;
                    default:
                        Siemens.TechTrace.Editor.Common.MetaDataHelper.SkipUnknownElement(reader);
                        break;
                }
            }
        }

        /// <summary>
        /// Converts an object into its XML representation.
        /// </summary>
        /// <param name="writer">The <see cref="T:System.Xml.XmlWriter"/> stream to which the object is serialized.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="writer"/> is null.</exception>
        public void WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            writer.WriteStartElement("IdentRef");
            Siemens.TechTrace.Editor.Common.MetaDataHelper.WriteAttributeString(writer, "uid", UID);
            // An unresolved ident is written as refIdRef 0, which ReadXml loads back as no ident.
            Siemens.TechTrace.Editor.Common.MetaDataHelper.WriteAttributeString(writer, "refIdRef", IdentRefId);
            writer.WriteEndElement();
        }

        #endregion
    }
}
