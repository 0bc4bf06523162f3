/*
 * Wraps one member structure entry as copy data for block-interface copy and paste, forwarding
 * nearly every property to the wrapped entry or its TypeData. The constructor makes sure the
 * wrapped entry is in the Editor view, cloning it if needed, so every value read through the
 * wrapper comes from that view. Children and Parent wrap neighbouring entries in new
 * MemberCopyData objects on each access, and each new wrapper runs the same Editor-view check.
 * GetService builds a browsable member for IBrowsable requests and passes every other request on
 * to the wrapped entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;

namespace Siemens.Welrator.Lang.Common.BlockInterface.CopyPaste
{
    /// <summary>
    /// Represents the member details for block interface data copy and paste.
    /// </summary>
    public class MemberCopyData : IMemberCopyData, IServiceProvider
    {
        /// <summary>
        /// Editor-view member data that all properties read; it is fixed once the constructor
        /// finishes.
        /// </summary>
        private readonly IMemberStructureData m_MemberStructureData;

        public MemberCopyData(IMemberStructureData structureData)
        {
            if (structureData == null)
            {
                throw new ArgumentNullException("structureData");
            }

            // Data from any other view is replaced here by its Editor-view clone, so the caller's
            // object is left as it was and this wrapper keeps only the clone.
            if (structureData.MsdViewElements != MsdViewElements.Editor)
            {
                structureData = (IMemberStructureData)structureData.Clone(MsdViewElements.Editor);
            }

            m_MemberStructureData = structureData;
        }

        public object MemberId => m_MemberStructureData.MemberId;

        public BlockContextInfo Context => m_MemberStructureData.Context;

        public string Name => m_MemberStructureData.Name;

        public string TypeName => m_MemberStructureData.TypeName;

        public string TypeDefaultValue => m_MemberStructureData.TypeData.TypeDefaultValue;

        public string DisplayValue => m_MemberStructureData.DisplayValue;

        public bool IsSection => m_MemberStructureData.IsSection;

        public bool IsBase => m_MemberStructureData.IsBase;

        public bool IsSetPoint => m_MemberStructureData.IsSetPoint;

        public bool IsArray => m_MemberStructureData.TypeData.IsArray;

        public bool IsStruct => m_MemberStructureData.TypeData.IsAnyStruct;

        public bool IsExternal => m_MemberStructureData.TypeData.IsExternalType;

        public string Section => m_MemberStructureData.Section;

        public string Accessiblity => m_MemberStructureData.Accessiblity;

        public string Remanence => m_MemberStructureData.Remanence;

        public IDictionary<string, string> Comments => m_MemberStructureData.SetCommentsOnlyDictionary;

        public IDictionary<string, string> UDAs => m_MemberStructureData.UdaDictionary;

        public bool IsHmiReadOnly => m_MemberStructureData.IsHmiReadonly;

        public bool IsHmiAccessible => m_MemberStructureData.IsHmiAccessible;

        public bool IsHmiVisible => m_MemberStructureData.IsHmiVisible;

        public bool IsOverlayMember => m_MemberStructureData.IsOverlayMember;

        public object OverlayOfMember => m_MemberStructureData.OverlayOfMember;

        public IEnumerable<IMemberCopyData> Children
        {
            get
            {
                // An empty child list returns a shared empty sequence; otherwise the Select is
                // lazy, so new wrappers are built each time the result is enumerated.
                if (m_MemberStructureData.Children.Count == 0)
                {
                    return Enumerable.Empty<IMemberCopyData>();
                }
                return m_MemberStructureData.Children.Select((IMemberStructureData child) =>
                {
                    return new MemberCopyData(child);
                });
            }
        }

        public IMemberCopyData Parent
        {
            get
            {
                // Only a parent that is itself member structure data is wrapped; a parent of any
                // other type, or no parent, gives null.
                return m_MemberStructureData.UnifiedParent is IMemberStructureData memberStructureData ? new MemberCopyData(memberStructureData) : null;
            }
        }

        public IList<int> LastIndex
        {
            get
            {
                // The last of the jagged Indices arrays is returned, e.g. with [[2],[0,3]] the
                // result is [0,3]; null Indices give null.
                int[][] indices = m_MemberStructureData.MemberId.Indices;
                if (indices is null) { return null; }
                return indices[indices.Length - 1];
            }
        }
        public bool IsFirstLevelMember => m_MemberStructureData.IsFirstLevelMember;

        public string AdditionalTypeInfo => m_MemberStructureData.AdditionalTypeInfo;

        public uint LocalId => m_MemberStructureData.LocalId;

        public IDictionary<string, string> Constants => m_MemberStructureData.Constants;

        public bool IsUserReadOnly => m_MemberStructureData.IsUserReadOnly;

        /// <summary>
        /// Only IBrowsable is answered here; every other service type goes to the wrapped member
        /// data.
        /// </summary>
        public object GetService(Type serviceType)
        {
            return serviceType == typeof(IBrowsable)
                ? Siemens.Welrator.PlcLanguages.BlockInterface.Browsable.UnifiedBrowsable.CreateBrowsableMember(m_MemberStructureData)
                : m_MemberStructureData.GetService(serviceType);
        }
    }
}
