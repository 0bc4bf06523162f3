using System.Collections.Generic;

using Siemens.Automation.Basics.xml.FormatWriter;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame.BaseTypes;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Data;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.EndUserTypes;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Core.Visit;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.StructuralConstants;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// Common functionality for IXmlRootPart and IXmlStructurePart.
    /// </summary>
    internal interface IXmlStructuralPartBase : IXmlPartBase
    {
        /// <summary>
        /// Line that represents the part itself, as distinct from the lines of its members.
        /// </summary>
        IXmlPartLine BaseMember { get; }

        /// <summary>
        /// The member lines of this part. The setter can replace the whole collection, and
        /// ClearLineCollection empties it.
        /// </summary>
        LineCollection LineCollection { get; set; }

        /// <summary>
        /// The reader must not be null.
        /// </summary>
        void Read(IStorageReader/*!*/ reader);

        void ClearLineCollection();

        /// <summary>
        /// LoadCachedData, StoreCachedData and RefreshCachedData move data between the cache and
        /// storage. Store the cache before relying on storage to reflect changes made in the cache.
        /// </summary>
        void LoadCachedData();

        void StoreCachedData();

        void RefreshCachedData();

        IExternalTypeInstanceManager ExternalTypeInstanceManager { get; }

        IExternalTypeReferenceManager ExternalTypeReferenceManager { get; }

        INamedValueTypeManager NamedValueTypeManager { get; }

        /// <summary>
        /// Member context of the part. VerifyMemberContext checks the interface against the context
        /// of the containing block.
        /// </summary>
        MemberContext MemberContext { get; set; }

        /// <summary>
        /// Checks if the current interface can fit into the member context of the containing block.
        /// Reasons for non-fit may be:
        /// - non-V71 lib instance within blocks that require V71 graph
        /// - references and indirect access within SymOrd domain
        /// - implicit or explicit references within SIMANTIC MC7 context
        /// </summary>
        /// <param name="throwOnError">Throws an exception in case of incompatibility.</param>
        /// <returns>The first incompatible member context, if there is any, otherwise MemberContext.None.</returns>
        MemberContext VerifyMemberContext(bool throwOnError = true);

        #region Count

        /// <summary>
        /// Stored member counts. They are settable, so they must be kept equal to the actual lines;
        /// the consistency logger reports counts that differ.
        /// </summary>
        int TotalMemberCount { get; set; }

        int UserHiddenCount { get; set; }

        int AtMemberCount { get; set; }

        #endregion

        #region Access info and offsets

        /// <summary>
        /// Offset storage of the part. RefreshOffsetStorage rebuilds it and ResetOffsets clears the
        /// computed offsets.
        /// </summary>
        OffsetStorage OffsetStorage { get; }

        /// <summary>
        /// Checks whether the current offsets have been computed by type flags.
        /// This is used for checking whether a modified type flags has invalidated offsets.
        /// </summary>
        bool HasOffsetsByTypeFlags { get; }

        OffsetInfo OffsetInfo { get; set; }

        TypeFlags TypeFlags { get; set; }

        /// <summary>
        /// CRC over the offset data, used to tell whether computed offsets still match.
        /// </summary>
        uint OffsetCRC { get; set; }

        /// <summary>
        /// StructDepth and PathLength are ushort, so their values are limited to 0..65535.
        /// </summary>
        ushort StructDepth { get; set; }

        ushort PathLength { get; set; }

        /// <summary>
        /// Sizes are counted in bits. For example, 2 bytes give a StandardBitSize of 16.
        /// </summary>
        int StandardBitSize { get; set; }

        int OptimizedBitSize { get; set; }

        int OverallVolatileBitSize { get; set; }

        /// <summary>
        /// Number of slot pointers, limited to 0..65535 by the ushort type.
        /// </summary>
        ushort SlotPointerCount { get; set; }

        #endregion

        void RefreshOffsetStorage();

        /// <summary>
        /// With recursive left true the offsets of nested parts are reset as well. With resetModeOnly
        /// only the root's offsets mode (PlusOffsets) is cleared and the stored offsets stay.
        /// </summary>
        void ResetOffsets(bool recursive = true, bool resetModeOnly = false);

        /// <summary>
        /// Base offset of the static section for the given parameter area.
        /// </summary>
        int GetStaticSectionBaseOffset(ParameterArea parameterArea);

        #region member Accessors

        /// <summary>
        /// Looks up a member by its numeric internal id. The result is ILine, whereas
        /// FindMemberByName returns IXmlPartLine.
        /// </summary>
        ILine FindMemberById(uint id);

        IXmlPartLine FindMemberByName(string name);

        /// <summary>
        /// Inserts a new member at pos using cps. cps must not be null.
        /// </summary>
        IXmlPartLine AddNewMember(
                int pos,
                CreationParameters/*!*/ cps);

        /// <summary>
        /// The line must not be null. Returns whether the member was removed.
        /// </summary>
        bool RemoveMember(IXmlPartLine/*!*/ line);

        void SwapMembers(ILine firstMember, ILine secondMember);

        /// <summary>
        /// Sets the type of a line. oldTypeData, which must not be null, is the type before the
        /// change and feeds CleanupOldType.
        /// </summary>
        bool SetType(IXmlPartLine/*!*/ line,
            ITypeDataPrivate/*!*/ oldTypeData,
            bool isReference = false);

        #endregion

        #region symbol names

        /// <summary>
        /// Returns a member name that is not yet used in this part, derived from hint.
        /// </summary>
        string GetUniqueName(string hint);

        /// <summary>
        /// Builds a unique name from hint and namePrefix; XmlPartConstants.UniqueNamePrefix is
        /// "Element". memberCreationNumber and id are optional inputs to the generation.
        /// </summary>
        string GenerateUniqueName(string hint, string namePrefix, int memberCreationNumber = 0, MemberID id = default);

        /// <summary>
        /// Helper function for Basic Business Logic (BBL) - ISymbolService.CreateSymbol
        /// Each structure part (or it's lines) contains a symbol information with its name (Symbol).
        /// With this information the XmlStructurePart creates a map like: 
        /// key = structure part symbol name, value = the line which has this name.
        /// 
        /// After we have this map a name search through empty structures is done in this way:        
        /// 1) Check in this list all structure parts.
        /// 2) Check in the map (see above), if there is a key with the prefix and a structure part.
        /// 3) Call the ISymbolService to reserve an symbol key, because currently after this function
        ///    we are not able to determine if the name was valid or not.    
        /// </summary>
        /// <param name="fillMap">Determines how the map is filled in.</param>
        /// <returns>The name map from children or null if we are in a leaf part.</returns>
        PEDictionary<string, IXmlPartLine> GetNameMap(bool fillMap = true);

        /// <summary>
        /// Changes the name. 
        /// </summary>
        /// <param name="line">The line.</param>
        /// <param name="newName">The new name.</param>
        /// <param name="newNameIsDefault">if set to <c>true</c> [new name is default].</param>
        /// <param name="memberCreationNumber">The member creation number.</param>
        string ChangeName(
                IXmlPartLine/*!*/ line,
                string newName,
                bool newNameIsDefault,
                int memberCreationNumber);

        #endregion

        #region LocalInternalId

        /// <summary>
        /// Internal ids mapped to their lines; an id maps to at most one line.
        /// </summary>
        IDictionary<uint, ILine> GetIdDictionary();

        /// <summary>
        /// Gives the line a new internal id. forceId sets a specific value. With updateExternals
        /// true, references held by external types are updated too.
        /// </summary>
        void ChangeInternalID(
                IXmlPartLine/*!*/ line,
                bool updateExternals = true,
                uint? forceId = null);

        /// <summary>
        /// Returns the next local id. A proposedLId of 0 means no proposal, since
        /// XmlPartConstants.InvalidLID is 0.
        /// </summary>
        uint GetNextLocalId(uint proposedLId = 0);

        /// <summary>
        /// Raises the highest known local id to localId if that is higher, so later ids do not
        /// collide with it.
        /// </summary>
        void TrySetHighestLocalId(uint localId);

        /// <summary>
        /// Hands out the next free internal id. With updateTrackingGuid true the tracking guid is
        /// updated as well.
        /// </summary>
        uint GetNextFreeInternalId(bool updateTrackingGuid);

        /// <summary>
        /// Returns the id that GetNextFreeInternalId would hand out, without handing it out.
        /// </summary>
        uint LookAheadNextInternalId();

        void TrySetHighestInternalId(uint id);

        #endregion

        #region RIds
        
        /// <summary>
        /// With create false the result can be null when no slots exist yet.
        /// </summary>
        RIdSlots GetRIdSlots(bool create = true);

        /// <summary>
        /// Moves a structure from one RId to another. Neither argument may be null.
        /// </summary>
        bool ChangeStructRid(RId2/*!*/ originalRId, RId2/*!*/ newRId);

        /// <summary>
        /// Frees the RId slot; arrayOfDtStructIndex selects the entry within the slot.
        /// </summary>
        void ReleaseRIdSlot(RId2 rid, byte arrayOfDtStructIndex);
        #endregion

        /// <summary>
        /// Cleanups the idents of the old type data, removes the intern type info
        /// and destroys the status flags.
        ///
        /// This function is called when a type has been changed or a part was unlinked.
        /// </summary>
        /// <param name="line">the line</param>
        /// <param name="oldTypeData">type data prior to type change</param>
        /// <param name="setStructureChangeVersion">increment change count of structure type version</param>
        void CleanupOldType(IXmlPartLine/*!*/ line, 
            ITypeDataPrivate/*!*/ oldTypeData,
            bool setStructureChangeVersion = true,
            bool isReference=false);
    }
}
