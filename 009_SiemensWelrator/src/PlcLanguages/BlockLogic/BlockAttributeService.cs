/*
 * Exposes a fixed set of two user-defined attributes for blocks and stores their values in the
 * block's expando data, keyed by attribute name. Values are available only for block kinds in the
 * supported list, and every public call checks the name against the attribute table and the block
 * kind before it reads or writes. For an instance data block, reads go to a lazily created service
 * for its source block, and such derived attributes are read-only here. Writes are normalized,
 * validated against the attribute type and skipped when unchanged. A real write marks the block's
 * properties as modified through a timestamp.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic {
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.Toolbox.SPL;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal sealed partial class BlockAttributeService : IUserAttributeService {
        /// <summary>
        /// Block whose IECPL object and expando data hold the attribute values; never null after
        /// construction.
        /// </summary>
        private readonly ICoreObject m_CoreObject;
        /// <summary>
        /// Cached service of the source block, filled and refreshed only by SourceUDAService; stays
        /// null for blocks that are not instance data blocks.
        /// </summary>
        private BlockAttributeService m_SourceBlockAttributeService;
        /// <summary>
        /// Block kinds the attributes apply to, matched by IsSupported against the name of the
        /// block's type; a data block that is not a global DB is matched under "IDB".
        /// </summary>
        private readonly string[] m_SupportedBlocks = {
            InternalUtilities.AsString(BlockClass.FunctionBlock), 
            InternalUtilities.AsString(BlockClass.Function), 
            /* Instance Block (DataBlock with SSB) */
            "IDB", 
        };

        /// <summary>
        /// The only attributes this service knows; their names are the keys in the expando data,
        /// and the defaults are returned while nothing is stored.
        /// </summary>
        private readonly UDA[] m_AvailableAttributes = {
            new UDA( ) {
                Name = "PlcLanguages.BlockInterfaceService.ClientAttributes.S7_EnableVariableReadback",
                Type = UdaType.Boolean,
                DefaultValue = "false"
            },
            new UDA( ){
                Name = "PlcLanguages.BlockInterfaceService.ClientAttributes.S7_BlockAppearance",
                Type = UdaType.String,
                DefaultValue = string.Empty
            }
        };

        /// <summary>
        /// The source-block service is not created here but on first use of SourceUDAService.
        /// </summary>
        internal BlockAttributeService(ICoreObject coreObject) {
            if (coreObject == null) {
                throw new ArgumentNullException("coreObject");
            }
            m_CoreObject = coreObject;
        }

        public System.Collections.Generic.IList<UDA> SupportedAttributes {
            get {
                // Returns the internal array itself, listed for any block kind, even ones that
                // IsSupported rejects.
                return m_AvailableAttributes;
            }
        }

        /// <summary>
        /// Unsupported names or block kinds give null; a derived attribute is read from the source
        /// block, otherwise the stored expando value or the default is returned.
        /// </summary>
        public string GetAttributeValue(string userAttributeName) {
            if (userAttributeName == null) {
                throw new ArgumentNullException("userAttributeName");
            }
            if (IsAttributeSupported(userAttributeName)) {
                if (IsAttributeDerived(userAttributeName)) {
                    // we are instance block, take this value from the source block
                    return SourceUDAService.GetAttributeValue(userAttributeName);
                }
                // Example: with nothing stored for the boolean attribute, its default "false" is
                // returned.
                return GetExpandoValue(userAttributeName);
            }
            return null;
        }

        public bool IsAttributeDerived(string userAttributeName) {
            if (userAttributeName == null) {
                throw new ArgumentNullException("userAttributeName");
            }
            // True only for an instance data block with a source block whose kind is supported and
            // that lists the name; since both services share the same table, this holds for every
            // listed name once such a source exists.
            return null != SourceUDAService && SourceUDAService.IsAttributeSupported(userAttributeName);
        }

        public bool IsAttributeSupported(string userAttributeName) {
            if (userAttributeName == null) {
                throw new ArgumentNullException("userAttributeName");
            }
            // Linear scan by exact, case-sensitive name; the block-kind check runs only for a
            // matching name.
            foreach (UDA uda in m_AvailableAttributes) {
                if (uda.Name == userAttributeName) {
                    if (IsSupported( ))
                        return true;
                }
            }
            return false;
        }

        public bool SetAttributeValue(string userAttributeName, string attributeValue) {
            if (userAttributeName == null) {
                throw new ArgumentNullException("userAttributeName");
            }
            if (attributeValue == null) {
                throw new ArgumentNullException("attributeValue");
            }

            // Normalized before anything else so that validation and the change check both see the
            // cleaned, trimmed value.
            attributeValue = attributeValue.RemoveInvalidCharacters(true).Trim();

            // We have few cases here:
            // 1. If attribute is set to the derived block, nothing should be done.
            // 2. If derived block does not support it, it should be set.
            // 3. If derived block already has value for this attribute, we should write it to the same place.
            // 4. If the value is same, nothing should be done.
            UdaType udaType = GetAttrType(userAttributeName);
            // Lower-casing lets "TRUE" or "True" pass IsValidValue, which accepts only "true" and
            // "false".
            if( udaType == UdaType.Boolean )
                attributeValue= attributeValue.ToLowerInvariant( );

            // The conditions run in order and stop at the first false one; unknown names also fail
            // through IsValidValue, because GetAttrType gives UdaType.Null. Example: with "false"
            // stored, a new "TRUE" becomes "true", differs and is written, while a new "False"
            // equals the stored value and returns false. The comparison ignores case, so a string
            // attribute changed only in case is not written.
            if (IsAttributeSupported(userAttributeName) && IsValidValue(udaType, attributeValue) &&
                /* case #1 */!IsAttributeDerived(userAttributeName) &&
                /* case #2 */ /* case #3 */!GetExpandoValue(userAttributeName).Equals(attributeValue, StringComparison.InvariantCultureIgnoreCase)) {
                SetExpandoValue(userAttributeName, attributeValue);
                // And update timestamp
                m_CoreObject.GetIECPLObject(). TimeStamps.Set(Timestamps.PropertiesLastModified);
                // Done.
                return true;
            }
            return false;
        }

        public UdaType GetAttributeType(string userAttributeName) {
            if (userAttributeName == null) {
                throw new ArgumentNullException("userAttributeName");
            }
            // Gives UdaType.Null for names not in the table; the block kind is not checked here.
            return GetAttrType(userAttributeName);
        }

        /// <summary>
        /// A derived attribute belongs to the source block and is never set here (see SetAttributeValue), so it is read-only.
        /// </summary>
        public bool IsAttributeReadOnly(string userAttributeName) {
            return IsAttributeDerived(userAttributeName);
        }

        /// <summary>
        /// The block's own value, also for a derived attribute (whose value GetAttributeValue reads from the source block);
        /// null for names or blocks that are not supported.
        /// </summary>
        public string GetLocalAttrValue(string userAttributeName) {
            if (userAttributeName == null) {
                throw new ArgumentNullException("userAttributeName");
            }
            return IsAttributeSupported(userAttributeName) ? GetExpandoValue(userAttributeName) : null;
        }

        /// <summary>
        /// The display name of the first attribute with the name (its name when it has none); empty for an unknown name.
        /// </summary>
        public string GetAttributeDisplayName(string userAttributeName) {
            if (userAttributeName == null) {
                throw new ArgumentNullException("userAttributeName");
            }
            foreach (UDA uda in m_AvailableAttributes) {
                if (uda.Name == userAttributeName) {
                    // Display names are resolved in the current thread's UI culture.
                    return uda.DisplayName != null ? uda.DisplayName.ToString(System.Threading.Thread.CurrentThread.CurrentUICulture) : uda.Name;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// True when the block's IECPL object exists and its type name, or "IDB" for a data block
        /// that is not a global DB, is in m_SupportedBlocks; a global DB is matched by its plain
        /// block type name.
        /// </summary>
        private bool IsSupported()
        {
            IIECPLObject iecplObject = m_CoreObject.GetIECPLObject( );
            if( iecplObject == null )
                return false;

            string supportedBlocksName = InternalUtilities.AsString( iecplObject.Blocktype );
            if(iecplObject.Blocktype == BlockClass.DataBlock) {
                if (((IDataBlock)iecplObject).DatablockType.Type != DatablockType.GlobalDB)
                    supportedBlocksName = "IDB";
            }

            return m_SupportedBlocks.Contains(supportedBlocksName);
        }

        private string GetExpandoValue(string userAttributeName) {
            // A stored value wins; without one the table default applies, and a name not in the
            // table gives an empty string.
            return ((string)m_CoreObject.GetIECPLExpandoData().GetAttribute(userAttributeName)) ?? GetAttrDefaultValue(userAttributeName);
        }

        private void SetExpandoValue(string userAttributeName, string attrValue) {
            m_CoreObject.GetIECPLExpandoData().SetAttribute(userAttributeName, attrValue);
        }

        /// <summary>
        /// Lazily resolves the source block of an instance data block: the service is created on
        /// first access, rebuilt when the cached source block is deleted, and set to null when no
        /// source block remains. A live cached service is reused without asking for the source
        /// again.
        /// </summary>
        private BlockAttributeService SourceUDAService {
            get {
                if (m_CoreObject.IsInstanceDB()) {
                    if (null == m_SourceBlockAttributeService) {
                        if (null != m_CoreObject.GetSourceBlockOfIDB(true)) {
                            m_SourceBlockAttributeService = new BlockAttributeService(m_CoreObject.GetSourceBlockOfIDB(true));
                        }
                    } else if (null != m_SourceBlockAttributeService && null != m_SourceBlockAttributeService.m_CoreObject
                                    && m_SourceBlockAttributeService.m_CoreObject.IsDeleted) {
                        if (null != m_CoreObject.GetSourceBlockOfIDB(true)) {
                            m_SourceBlockAttributeService = new BlockAttributeService(m_CoreObject.GetSourceBlockOfIDB(true));
                        }
                        else {
                            m_SourceBlockAttributeService = null;
                        }
                    }
                }
                return m_SourceBlockAttributeService;
            }
        }

        private string GetAttrDefaultValue(string attributeName) {
            if (attributeName != null) {
                foreach (UDA uda in m_AvailableAttributes) {
                    if (uda.Name.Equals(attributeName)) {
                        return uda.DefaultValue;
                    }
                }
            }
            return string.Empty;
        }

        private UdaType GetAttrType(string attributeName) {
            if (attributeName != null) {
                foreach (UDA uda in m_AvailableAttributes) {
                    if (uda.Name.Equals(attributeName)) {
                        return uda.Type;
                    }
                }
            }
            return UdaType.Null;
        }

        /// <summary>
        /// Boolean values must already be lower case; every type other than String and Boolean,
        /// including UdaType.Null, is never valid.
        /// </summary>
        static private bool IsValidValue(UdaType udaType, string udaValue) {
            switch (udaType) {
                case UdaType.String: { return null != udaValue; }
                case UdaType.Boolean: { return "false" == udaValue || "true" == udaValue; }
                default: { return false; }
            }
        }
    }
}
