/*
 * Bundles the lookup tables kept for one PLC: three name-keyed maps to a type GUID or
 * TypeInfoContainer, seven number-keyed maps to a type GUID, and maps for ObInfoContainer by
 * number, VersionInfoContainer by GUID, GUID lists by BlockClass and
 * ForbidFurthermoreUseConditions by PlcLibElementVersionId. One constructor creates every table
 * empty; the other builds a new instance from an existing one, rebuilding each table through Clone
 * so each source comparer carries over. The fields are readonly, so an instance keeps the same
 * table objects for its whole lifetime, and the properties hand those objects out directly.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
    internal sealed class PlcInfoContainer
    {
        /// <summary>
        /// Identifier of the PLC the tables belong to; the copy constructor takes it unchanged, and
        /// it is the only value ToString shows.
        /// </summary>
        readonly string m_PLC;
        /// <summary>
        /// This map and the two TypeInfoContainer maps below compare keys with
        /// StringComparer.OrdinalIgnoreCase, so names differing only in letter case, such as "Abc"
        /// and "ABC", address one entry.
        /// </summary>
        readonly PEDictionary<string, Guid> m_TypeBlockNameTypeGuidHt;
        readonly PEDictionary<string, LcsResourceManager.TypeInfoContainer> m_TypeNameTypeInfoHt;
        readonly PEDictionary<string, LcsResourceManager.TypeInfoContainer> m_FTypeNameTypeInfoHt;
        /// <summary>
        /// Seven maps from a number to a type GUID, one per table; the int keys use default
        /// equality, and because each map is separate the same number can appear in several of them
        /// without conflict.
        /// </summary>
        readonly PEDictionary<int, Guid> m_SfbNumHtTypeGuidHt;
        readonly PEDictionary<int, Guid> m_SfcNumHtTypeGuidHt;
        readonly PEDictionary<int, Guid> m_FBNumHtTypeGuidHt;
        readonly PEDictionary<int, Guid> m_FCNumHtTypeGuidHt;
        readonly PEDictionary<int, Guid> m_SDTNumHtTypeGuidHt;
        readonly PEDictionary<int, Guid> m_UDTNumHtTypeGuidHt;
        readonly PEDictionary<int, Guid> m_FBTNumHtTypeGuidHt;
        readonly PEDictionary<int, LcsResourceManager.ObInfoContainer> m_ObNumHtObInfoHt;
        readonly PEDictionary<Guid, LcsResourceManager.VersionInfoContainer> m_VersionGuidVersionInfoHt;
        readonly PEDictionary<BlockClass, List<Guid>> m_BlockTypeHtVersionGuidListHt;
        /// <summary>
        /// Keys are PlcLibElementVersionId values under the default comparer, so lookups depend on
        /// that type's own equality.
        /// </summary>
        readonly PEDictionary<PlcLibElementVersionId, ForbidFurthermoreUseConditions> m_FamilyVersionGuidHtForbidFurthermoreUseConditionsHt;

        public string PLC { get { return m_PLC; } }
        public PEDictionary<string, Guid> TypeBlockNameTypeGuidHt { get { return m_TypeBlockNameTypeGuidHt; } }
        /// <summary>
        /// The maps whose values are LcsResourceManager container types are internal, while the
        /// GUID maps are public.
        /// </summary>
        internal PEDictionary<string, LcsResourceManager.TypeInfoContainer> TypeNameTypeInfoHt { get { return m_TypeNameTypeInfoHt; } }
        internal PEDictionary<string, LcsResourceManager.TypeInfoContainer> FTypeNameTypeInfoHt { get { return m_FTypeNameTypeInfoHt; } }
        public PEDictionary<int, Guid> SfbNumHtTypeGuidHt { get { return m_SfbNumHtTypeGuidHt; } }
        public PEDictionary<int, Guid> SfcNumHtTypeGuidHt { get { return m_SfcNumHtTypeGuidHt; } }
        public PEDictionary<int, Guid> FBNumHtTypeGuidHt { get { return m_FBNumHtTypeGuidHt; } }
        public PEDictionary<int, Guid> FCNumHtTypeGuidHt { get { return m_FCNumHtTypeGuidHt; } }
        public PEDictionary<int, Guid> SDTNumHtTypeGuidHt { get { return m_SDTNumHtTypeGuidHt; } }
        public PEDictionary<int, Guid> UDTNumHtTypeGuidHt { get { return m_UDTNumHtTypeGuidHt; } }
        public PEDictionary<int, Guid> FBTNumHtTypeGuidHt { get { return m_FBTNumHtTypeGuidHt; } }
        internal PEDictionary<int, LcsResourceManager.ObInfoContainer> ObNumHtObInfoHt { get { return m_ObNumHtObInfoHt; } }
        internal PEDictionary<Guid, LcsResourceManager.VersionInfoContainer> VersionGuidVersionInfoHt { get { return m_VersionGuidVersionInfoHt; } }
        public PEDictionary<BlockClass, List<Guid>> BlockTypeHtVersionGuidListHt { get { return m_BlockTypeHtVersionGuidListHt; } }
        public PEDictionary<PlcLibElementVersionId, ForbidFurthermoreUseConditions> FamilyVersionGuidHtForbidFurthermoreUseConditionsHt { get { return m_FamilyVersionGuidHtForbidFurthermoreUseConditionsHt; } }

        /// <summary>
        /// Starts with all tables empty; only the three string-keyed maps get an explicit comparer.
        /// </summary>
        internal PlcInfoContainer(string plc)
        {
            m_PLC = plc;
            m_TypeBlockNameTypeGuidHt = new PEDictionary<string, Guid>(StringComparer.OrdinalIgnoreCase);
            m_TypeNameTypeInfoHt = new PEDictionary<string, LcsResourceManager.TypeInfoContainer>(StringComparer.OrdinalIgnoreCase);
            m_FTypeNameTypeInfoHt = new PEDictionary<string, LcsResourceManager.TypeInfoContainer>(StringComparer.OrdinalIgnoreCase);
            m_SfbNumHtTypeGuidHt = new PEDictionary<int, Guid>();
            m_SfcNumHtTypeGuidHt = new PEDictionary<int, Guid>();
            m_FBNumHtTypeGuidHt = new PEDictionary<int, Guid>();
            m_FCNumHtTypeGuidHt = new PEDictionary<int, Guid>();
            m_SDTNumHtTypeGuidHt = new PEDictionary<int, Guid>();
            m_UDTNumHtTypeGuidHt = new PEDictionary<int, Guid>();
            m_FBTNumHtTypeGuidHt = new PEDictionary<int, Guid>();
            m_ObNumHtObInfoHt = new PEDictionary<int, LcsResourceManager.ObInfoContainer>();
            m_VersionGuidVersionInfoHt = new PEDictionary<Guid, LcsResourceManager.VersionInfoContainer>();
            m_BlockTypeHtVersionGuidListHt = new PEDictionary<BlockClass, List<Guid>>();
            m_FamilyVersionGuidHtForbidFurthermoreUseConditionsHt = new PEDictionary<PlcLibElementVersionId, ForbidFurthermoreUseConditions>();
        }

        /// <summary>
        /// Copies the PLC string and gives each table a new PEDictionary built from the source
        /// table; a null toClone throws NullReferenceException at the first property read.
        /// </summary>
        internal PlcInfoContainer(PlcInfoContainer toClone)
        {
            m_PLC = toClone.PLC;
            m_TypeBlockNameTypeGuidHt = Clone(toClone.TypeBlockNameTypeGuidHt);
            m_TypeNameTypeInfoHt = Clone(toClone.TypeNameTypeInfoHt);
            m_FTypeNameTypeInfoHt = Clone(toClone.FTypeNameTypeInfoHt);
            m_SfbNumHtTypeGuidHt = Clone(toClone.SfbNumHtTypeGuidHt);
            m_SfcNumHtTypeGuidHt = Clone(toClone.SfcNumHtTypeGuidHt);
            m_FBNumHtTypeGuidHt = Clone(toClone.FBNumHtTypeGuidHt);
            m_FCNumHtTypeGuidHt = Clone(toClone.FCNumHtTypeGuidHt);
            m_SDTNumHtTypeGuidHt = Clone(toClone.SDTNumHtTypeGuidHt);
            m_UDTNumHtTypeGuidHt = Clone(toClone.UDTNumHtTypeGuidHt);
            m_FBTNumHtTypeGuidHt = Clone(toClone.FBTNumHtTypeGuidHt);
            m_ObNumHtObInfoHt = Clone(toClone.ObNumHtObInfoHt);
            m_VersionGuidVersionInfoHt = Clone(toClone.VersionGuidVersionInfoHt);
            m_BlockTypeHtVersionGuidListHt = Clone(toClone.BlockTypeHtVersionGuidListHt);
            m_FamilyVersionGuidHtForbidFurthermoreUseConditionsHt = Clone(toClone.FamilyVersionGuidHtForbidFurthermoreUseConditionsHt);
        }

        /// <summary>
        /// Passing dictionary.Comparer keeps the source's key comparison, so the string-keyed
        /// copies stay case-insensitive like the maps made by the first constructor.
        /// </summary>
        private static PEDictionary<K, V> Clone<K, V>(PEDictionary<K, V> dictionary)
        {
            return new PEDictionary<K, V>((IDictionary<K, V>)dictionary, dictionary.Comparer);
        }

        /// <summary>
        /// For example, a PLC of "X" gives "PlcInfoContainer: X"; a null PLC gives
        /// "PlcInfoContainer: " because string concatenation treats null as empty.
        /// </summary>
        public override string ToString()
        {
            return "PlcInfoContainer: " + m_PLC;
        }
    }
}
