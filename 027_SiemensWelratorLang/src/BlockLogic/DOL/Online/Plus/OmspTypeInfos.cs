namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using Siemens.Automation.Basics;
    using Siemens.Automation.OMSPlus.Managed;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Automation.Basics.Collections.Generic;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.OMSPlus.Managed;
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.DomainServices.Integrity;
    using Siemens.Automation.DomainServices.Util;
    using Siemens.Automation.DomainModel;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Upload.Transform;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Upload;
    using Siemens.Welrator.Lang.IFR;
    using Siemens.Welrator.Lang.Interfaces;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
    using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Model.Structures;
    using Siemens.Welrator.Lang.OOC;
    using Siemens.Welrator.Lang.Platform.DOLExternal.Extensions;
    using Siemens.Welrator.Lang.SplTagService.DOLInternal;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
    using Siemens.Welrator.PlcLanguages.Extensions;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.PlcLanguages.SplTagService;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Value = Siemens.Automation.OMSPlus.Managed.Value;
    using Object = Siemens.Automation.OMSPlus.Managed.Object;

    /// <summary>
    /// Prepares OMSP type infos with tag informations
    /// </summary>
    internal class OmspTypeInfos
    {
        /// <summary>
        /// The string constant name of the I-area TypeInfo.
        /// </summary>
        private const string s_InputTypeInfo = "IArea";

        /// <summary>
        /// The string constant name of the Q-area TypeInfo.
        /// </summary>
        private const string s_OutputTypeInfo = "QArea";

        /// <summary>
        /// The string constant name of the M-area TypeInfo.
        /// </summary>
        private const string s_MemoryTypeInfo = "MArea";

        /// <summary>
        /// The string constant name of the S7 timers TypeInfo.
        /// </summary>
        private const string s_TimerTypeInfo = "S7Timers";

        /// <summary>
        /// The string constant name of the S7 counters TypeInfo.
        /// </summary>
        private const string s_CounterTypeInfo = "S7Counters";

        /// <summary>
        /// The Rid constant for the I area typeInfo container tagsint
        /// </summary>
        private const uint s_Rid_InputTags = 2415984640;

        /// <summary>
        /// The Rid constant for the Q area typeInfo container tags
        /// </summary>
        private const uint s_Rid_OutputTags = 2416050176;

        /// <summary>
        /// The Rid constant for the M area typeInfo container tags
        /// </summary>
        private const uint s_Rid_MemoryTags = 2416115712;

        /// <summary>
        /// The Rid constant for a timer area typeInfo container tags
        /// </summary>
        private const uint s_Rid_TimerTags = 2416246784;

        /// <summary>
        /// The Rid constant for a counter area typeInfo container tags
        /// </summary>
        private const uint s_Rid_CounterTags = 2416312320;

        /// <summary>
        /// The load context object
        /// </summary>
        private readonly IPlusLoadContext m_LoadContext;

        /// <summary>
        /// The working context
        /// </summary>
        private readonly IWorkingContext m_WorkingContext;

        private readonly ISplTagService m_TagService;

        private readonly IAddressService m_AddressService;

        private readonly IDataTypeService m_DataTypeService;

        /// <summary>
        /// The type infos for the controller tags
        /// </summary>
        /// <remarks>It contains the type info names as keys and contains the byte arrays assigned to them</remarks>
        private Dictionary<string, byte[]> m_ControllerTagTypeInfos;

        /// <summary>
        /// List of I-area tags.
        /// </summary>
        private IList m_InputList;

        /// <summary>
        /// List of Q-area tags.
        /// </summary>
        private IList m_OutputList;

        /// <summary>
        /// List of M-area tags.
        /// </summary>
        private IList m_MemoryList;

        /// <summary>
        /// List of S7 timer tags.
        /// </summary>
        private IList m_TimerList;

        /// <summary>
        /// List of S7 counter tags.
        /// </summary>
        private IList m_CounterList;

        /// <summary>
        /// The load relevant modified time stamp of the I area
        /// </summary>
        private DateTime m_TSIArea;

        /// <summary>
        /// The load relevant modified time stamp of the Q area
        /// </summary>
        private DateTime m_TSQArea;

        /// <summary>
        /// The load relevant modified time stamp of the M area
        /// </summary>
        private DateTime m_TSMArea;

        /// <summary>
        /// The load relevant modified time stamp of the S7 timers
        /// </summary>
        private DateTime m_TSS7Timers;

        /// <summary>
        /// The load relevant modified time stamp of the S7 counters
        /// </summary>
        private DateTime m_TSS7Counters;

        private readonly IFRManagerOnline m_IFRManager;

        /// <summary>
        /// Gets the type infos for the controller tags
        /// </summary>
        public Dictionary<string, byte[]> TypeInfosForControllerTags
        {
            get
            {
                // Created lazily, so callers always get the same dictionary that
                // CreateAreaTypeInfo fills.
                if (this.m_ControllerTagTypeInfos == null)
                {
                    this.m_ControllerTagTypeInfos = new Dictionary<string, byte[]>();
                }

                return this.m_ControllerTagTypeInfos;
            }
        }

        public OmspTypeInfos(IPlusLoadContext loadContext, IWorkingContext workingContext)
        {
            // workingContext is required. loadContext is not checked here, but the download path
            // dereferences it.
            this.m_WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
            this.m_LoadContext = loadContext;
            if (this.m_WorkingContext != null)
            {
                // A direct cast is used for the tag service and "as" for the other two. A missing
                // address or data type service surfaces only later, when a tag is read out.
                this.m_TagService = (ISplTagService)this.m_WorkingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.SplTagService");
                this.m_AddressService = this.m_WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.AddressService") as IAddressService;
                this.m_DataTypeService = this.m_WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.DataTypeService") as IDataTypeService;
                this.m_IFRManager = new IFRManagerOnline(this.m_WorkingContext);
            }
        }

        /// <summary>
        /// Returns the count of members of the typeInfo object
        /// </summary>
        /// <param name="typeInfoName">The name of the typeInfo object</param>
        /// <returns>The count of members</returns>
        /// <exception cref="ArgumentNullException">If the typeInfoName is null</exception>
        /// <pre>The input arguments are not null</pre>
        /// <post>The count of members is returned</post>
        public int GetMemberCountOfTypeInfoObject(string typeInfoName)
        {
            // A null name is rejected up front. An unknown name yields 0, but a known area throws
            // until CreateAreaTypeInfo has stored its list.
            if (typeInfoName == null)
            {
                throw new ArgumentNullException(nameof(typeInfoName));
            }

            var count = 0;
            switch (typeInfoName)
            {
                case s_InputTypeInfo:
                    count = this.m_InputList.Count;
                    break;
                case s_OutputTypeInfo:
                    count = this.m_OutputList.Count;
                    break;
                case s_MemoryTypeInfo:
                    count = this.m_MemoryList.Count;
                    break;
                case s_TimerTypeInfo:
                    count = this.m_TimerList.Count;
                    break;
                case s_CounterTypeInfo:
                    count = this.m_CounterList.Count;
                    break;
            }

            return count;
        }

        /// <summary>
        /// Gets the total tag count of all reachable AS objects
        /// (e.g. total tag count of DB1..DBn)
        /// </summary>
        /// <returns>theTotalCount - total number of controller tags</returns>
        /// <pre>none</pre>
        /// <post>an integer value with the total controller tag count of reachable AS objects is returned</post>
        public int GetTotalTagsAccount()
        {
            // Valid only after all five areas have been built, because each list is null before
            // that.
            return this.m_InputList.Count
                    + this.m_OutputList.Count
                    + this.m_MemoryList.Count
                    + this.m_TimerList.Count
                    + this.m_CounterList.Count;
        }

        /// <summary>
        /// Creates a complete OMSP Type Info with all controller tags of a DB, M, I or Q area.
        /// </summary>
        /// <param name="typeInfoContainer">The TypeInfoContainer the controller tags shall be placed into</param>
        /// <param name="controllerTarget">The core object for the controller target</param>
        /// <param name="typeInfoName">The name of the type info object</param>
        /// <param name="typeInfo">Gives the type info back if the method was successful, otherwise null</param>
        /// <returns>A OMSP Error object</returns>
        /// <exception cref="ArgumentNullException">
        ///    - if controllerTarget is null
        ///    - if typeInfoContainer is null
        /// </exception>
        /// <pre>The type info container OMSP object is not null</pre>
        /// <post>A fully filled type info OMSP object with all controller tags of the controller target or OMSP error, if not successful</post>
        public Error CreateAreaTypeInfo(ref GuardedObject typeInfoContainer, ICoreObject controllerTarget, string typeInfoName, out TypeInfo typeInfo)
        {
            Error error = default;
            typeInfo = null;
            if (this.m_TagService == null)
            {
                // No tag service means no tag list can be built. The failure is reported as an
                // OMSP error code rather than thrown.
                error.CompleteCode = -263L;
                return error;
            }

            if (typeInfoContainer == null)
            {
                throw new ArgumentNullException(nameof(typeInfoContainer));
            }

            if (controllerTarget == null)
            {
                throw new ArgumentNullException(nameof(controllerTarget));
            }

            SimaticAddressRange range;
            switch (typeInfoName)
            {
                case s_InputTypeInfo:
                    range = SimaticAddressRange.PCT;
                    // The area timestamp is reset first, so a failed build does not leave the
                    // timestamp of an earlier call behind.
                    this.m_TSIArea = default;
                    break;
                case s_OutputTypeInfo:
                    range = SimaticAddressRange.PCQ;
                    this.m_TSQArea = default;
                    break;
                case s_MemoryTypeInfo:
                    range = SimaticAddressRange.PZ;
                    this.m_TSMArea = default;
                    break;
                case s_TimerTypeInfo:
                    range = SimaticAddressRange.S7T;
                    this.m_TSS7Timers = default;
                    break;
                case s_CounterTypeInfo:
                    range = SimaticAddressRange.S7C;
                    this.m_TSS7Counters = default;
                    break;
                default:
                    error.CompleteCode = -88L;
                    return error;
            }

            // Invalid tags are removed before the list is stored. The member counts, IFR
            // descriptions and the type info therefore all see the same filtered list.
            var theTagTable = this.GetTagListForDownload(controllerTarget, range);
            RemoveInvalidTags(theTagTable);
            switch (typeInfoName)
            {
                case s_InputTypeInfo:
                    this.m_InputList = theTagTable;
                    break;
                case s_OutputTypeInfo:
                    this.m_OutputList = theTagTable;
                    break;
                case s_MemoryTypeInfo:
                    this.m_MemoryList = theTagTable;
                    break;
                case s_TimerTypeInfo:
                    this.m_TimerList = theTagTable;
                    break;
                case s_CounterTypeInfo:
                    this.m_CounterList = theTagTable;
                    break;
                default:
                    error.CompleteCode = -88L;
                    return error;
            }

            // On null, error already carries the code set by CreateTypeInfoForArea or by the OMSP
            // call that failed.
            typeInfo = this.CreateTypeInfoForArea(ref typeInfoContainer, theTagTable, typeInfoName, ref error, controllerTarget);
            if (typeInfo == null)
            {
                return error;
            }

            var typeInfoByteArray = OmspStructUtilities.GetByteArrayFromTypeInfo(typeInfo, this.m_LoadContext.LoadConnection.ClientSession.ClientVersion);
            // Only successfully built areas are serialized. Add throws if the same area is built
            // twice on one instance.
            this.TypeInfosForControllerTags.Add(typeInfoName, typeInfoByteArray);
            return error;
        }

        /// <summary>
        /// Gets type info for an area.
        /// </summary>
        /// <param name="area">The area of the TypeInfos to load.</param>
        /// <pre>area is not null</pre>
        /// <returns>A byte array containing the resp TypeInfo.</returns>
        public byte[] GetInterfaceDescriptionForArea(string area)
        {
            byte[] tags = null;
            // Unknown area names return null. A known area must have been built first, or a null
            // list is passed on.
            switch (area)
            {
                case s_InputTypeInfo:
                    tags = this.m_IFRManager.GetIfrInterfaceDescriptionForTags(this.m_InputList);
                    break;
                case s_OutputTypeInfo:
                    tags = this.m_IFRManager.GetIfrInterfaceDescriptionForTags(this.m_OutputList);
                    break;
                case s_MemoryTypeInfo:
                    tags = this.m_IFRManager.GetIfrInterfaceDescriptionForTags(this.m_MemoryList);
                    break;
                case s_TimerTypeInfo:
                    tags = this.m_IFRManager.GetIfrInterfaceDescriptionForTags(this.m_TimerList);
                    break;
                case s_CounterTypeInfo:
                    tags = this.m_IFRManager.GetIfrInterfaceDescriptionForTags(this.m_CounterList);
                    break;
            }

            return tags;
        }

        /// <summary>
        /// Gets line comments IFR for particular controller area.
        /// </summary>
        /// <param name="area">The area.</param>
        /// <returns>byte array with line comments or null in case of an error.</returns>
        public byte[] GetLineCommentIfrForArea(string area)
        {
            byte[] tags = null;
            // The same rules apply as for the interface description: null for unknown names, and
            // the list must have been built first.
            switch (area)
            {
                case s_InputTypeInfo:
                    tags = this.m_IFRManager.GetIfrLineCommentsForTags(this.m_InputList);
                    break;
                case s_OutputTypeInfo:
                    tags = this.m_IFRManager.GetIfrLineCommentsForTags(this.m_OutputList);
                    break;
                case s_MemoryTypeInfo:
                    tags = this.m_IFRManager.GetIfrLineCommentsForTags(this.m_MemoryList);
                    break;
                case s_TimerTypeInfo:
                    tags = this.m_IFRManager.GetIfrLineCommentsForTags(this.m_TimerList);
                    break;
                case s_CounterTypeInfo:
                    tags = this.m_IFRManager.GetIfrLineCommentsForTags(this.m_CounterList);
                    break;
            }

            return tags;
            }

        /// <summary>
        /// Gets timestamp for an area.
        /// </summary>
        /// <param name="area">Area.</param>
        /// <returns>Timestamp.</returns>
        public ulong GetTimestampForArea(string area)
        {
            DateTime ts = default;
            // Unknown names convert the default DateTime. A known area returns the time stored by
            // its last build, or the reset value if that build failed.
            switch (area)
            {
                case s_InputTypeInfo:
                    ts = this.m_TSIArea;
                    break;
                case s_OutputTypeInfo:
                    ts = this.m_TSQArea;
                    break;
                case s_MemoryTypeInfo:
                    ts = this.m_TSMArea;
                    break;
                case s_TimerTypeInfo:
                    ts = this.m_TSS7Timers;
                    break;
                case s_CounterTypeInfo:
                    ts = this.m_TSS7Counters;
                    break;
            }

            return ts.ConvertESToPLCTime();
        }

        /// <summary>
        /// Recreates the controller tags information in the given AS object (overwrites the current contents).
        /// As the tag comments are machine comments (IFR), the original non-compressed string of the
        /// comments is needed, otherwise the decompressing will fail.
        /// </summary>
        /// <param name="controllerTarget">Controller target.</param>
        /// <param name="interfaceDesc">The interface description of the IFR.</param>
        /// <param name="lineComments">The line comments.</param>
        /// <param name="tagModifiedTime">The modified time of the tags.</param>
        /// <pre>None</pre>
        /// <post>The controller tag information has been reset and recreated with the given interface description</post>
        public void RecreateControllerTagIFRs(ICoreObject controllerTarget, byte[] interfaceDesc, Value lineComments, DateTime tagModifiedTime)
        {
            // With all the trailing arguments null, every tag of every table is read and created,
            // and nothing is compared or deleted.
            var lineCommentsStr = this.m_IFRManager.RecreateSparseArrayIFR(lineComments, DictTypes.IFR_LINECOMMENT, 1u);
            this.RecreateControllerTagIFRs(controllerTarget, interfaceDesc, lineCommentsStr, tagModifiedTime, null, null, null, null, null);
        }

        /// <summary>
        /// Recreates the controller tags information in the given AS object (overwrites the current contents).
        /// As the tag comments are machine comments (IFR), the original non-compressed string of the
        /// comments is needed, otherwise the decompressing will fail.
        /// </summary>
        /// <param name="controllerTarget">Controller target.</param>
        /// <param name="interfaceDesc">The interface description of the IFR.</param>
        /// <param name="lineComments">The line comments.</param>
        /// <param name="tagModifiedTime">The modified time of the tags.</param>
        /// <param name="tagTablesToUpload">For uploading PlcContent tags of selected TagTables (aggregated by name), or null for uploading all tags</param>
        /// <param name="tagLidAmbiguityResolver">LID ambiguity resolver</param>
        /// <param name="allOnlineTagTables">Online tag tables used to find the tag table of each tag</param>
        /// <param name="allOfflineTags">Offline tags the uploaded tags are compared with</param>
        /// <param name="xrefInfo">Deserialized IFR TagArea extension data</param>
        /// <returns>List of online and offline tags, that can be used for UI display</returns>
        /// <pre>None</pre>
        /// <post>The controller tag information has been reset and recreated with the given interface description</post>
        public IReadOnlyList<IBLTag> RecreateControllerTagIFRs(ICoreObject controllerTarget, byte[] interfaceDesc, string lineComments, DateTime tagModifiedTime, Dictionary<string, ICoreObject> tagTablesToUpload,
                                                               TagLidAmbiguityResolver tagLidAmbiguityResolver, VelvoTroEntityAllTagTables allOnlineTagTables, ITagCache allOfflineTags, List<string> xrefInfo)
        {
            // Ambiguous LIDs are resolved on the read list before the comparison. A non-null
            // resolver must be a TagLidAmbiguityResolverOffline, or the cast below throws.
            var tagsFromAs = this.ReadoutControllerTagIFRs(controllerTarget, interfaceDesc, lineComments, tagTablesToUpload, allOnlineTagTables);
            ((TagLidAmbiguityResolverOffline)tagLidAmbiguityResolver)?.ResolvePossibleAmbiguities(tagsFromAs);
            var hwcn = HwcnMethodFacade.Create(this.m_WorkingContext);
            var targetCultureInfos = new List<CultureInfo>(hwcn.GetTargetCultureList(controllerTarget));
            List<ICoreObject> tagsToDelete = new List<ICoreObject>();
            List<SplTagInfo> tagsToCreate = new List<SplTagInfo>();

            // compare tags, calculate difference (reduce number of tags which need to be deleted and created by those equal)
            foreach (var tag in tagsFromAs)
            {
                // Tags are matched by name only. Without an offline cache every uploaded tag is
                // created and nothing is deleted.
                IBLTag tagFromTS = allOfflineTags?.FindTag(tag.Name);

                // An offline tag equal to the uploaded one, compared across the target cultures,
                // is kept as it is. It is neither deleted nor recreated, and it does not appear in
                // the returned list.
                var equals = tagFromTS != null && this.m_TagService.Equals(tagFromTS, tag, targetCultureInfos);
                if (tagFromTS != null && !equals)
                {
                    tagsToDelete.Add(((IBusinessLogicObject)tagFromTS).CoreObject);
                }

                if (!equals)
                {
                    tagsToCreate.Add(tag);
                }
            }

            // Deletion runs before creation so a changed tag is never present twice under the same
            // name.
            if (tagsToDelete.Count > 0)
            {
                controllerTarget.Context.DeleteObjects(tagsToDelete.ToArray());
            }

            var result = new List<IBLTag>();

            // recreate them
            foreach (var tag in tagsToCreate)
            {
                var blTag = this.CreateTag(controllerTarget, tag);
                // Keeps the creation time set by CreateTag when the readout found no area time.
                if (tag.LoadRelevantModifiedTime != DateTime.MinValue)
                {
                    blTag.LoadRelevantModifiedTime = tag.LoadRelevantModifiedTime;
                }

                if ((blTag as IBusinessLogicObject)?.CoreObject != null)
                {
                    var attributes = ((IBusinessLogicObject)blTag).CoreObject.GetCoreAttributes();
                    // The modified time of the upload, not the current time, is written to every
                    // recreated tag.
                    attributes.ModifiedTime = tagModifiedTime;
                }

                result.Add(blTag);
            }

            // Extension data is mapped only onto tag tables of tags that were actually recreated.
            // The first table seen for each name is used.
            if (xrefInfo != null && result.Count > 0)
            {
                var tagTableNameMappingDict = new Dictionary<string, ICoreObject>();
                result.ForEach(tag => {
                    var tagTableName = tag.TagTable.GetName();
                    if (!tagTableNameMappingDict.ContainsKey(tagTableName))
                    {
                        tagTableNameMappingDict.Add(tagTableName, tag.TagTable);
                    }
                });

                IfrTagAreaExtensionDataSupport.Deserialize(tagTableNameMappingDict, xrefInfo);
            }

            return result;
        }

        /// <summary>
        /// Removes the invalid tags.
        /// </summary>
        /// <param name="theControllerTags">The controller tags.</param>
        /// <pre>None</pre>
        /// <post>All Iqm tags with error flags (<see cref="RootTagErrorStates"/>) are removed from the array</post>
        internal static void RemoveInvalidTags(IList theControllerTags)
        {
            if (theControllerTags.Count <= 0)
            {
                return;
            }

            var lastIndex = theControllerTags.Count;
            var counter = lastIndex - 1;
            // Walks from the end so RemoveAt only shifts entries that were already checked. The
            // first branch decrements and continues itself, so each index is visited exactly once.
            while (counter >= 0)
            {
                var blTag = theControllerTags[counter] as IBLTag;
                // Entries that are not root tags, or that have no data type, are dropped before
                // the error state is read, because RetrieveErrorState exists only on IBLRootTag.
                if (blTag == null || !(blTag is IBLRootTag rootTag) || blTag.DataType == null)
                {
                    // remove this element, because it is no valid AS tag
                    theControllerTags.RemoveAt(counter);
                    counter--;
                    continue;
                }

                var error = rootTag.RetrieveErrorState();
                // Only the low eight bits of the error state are tolerated. Any higher bit removes
                // the tag: 0x00FF keeps it, 0x0100 or 0x01FF removes it.
                if (((long)error & ~0xFFL) != 0)
                {
                    // remove this element, because it is corrupted
                    theControllerTags.RemoveAt(counter);
                }

                counter--;
            }
        }

        /// <summary>
        /// Creates a complete OMSP Type Info with all controller tags of a DB.
        /// </summary>
        /// <param name="typeInfoContainer">The TypeInfoContainer the controller tags shall be placed into</param>
        /// <param name="tagList">All the controller tags of this AS object</param>
        /// <param name="typeInfoName">The name of the type info object</param>
        /// <param name="error">Gives the OMSP Error back if an error occurs while adding controller tags</param>
        /// <param name="controllerTarget">controller ICoreObject</param>
        /// <returns>type info</returns>
        private TypeInfo CreateTypeInfoForArea(
            ref GuardedObject typeInfoContainer,
            IList tagList,
            string typeInfoName,
            ref Error error,
            ICoreObject controllerTarget)
        {
            var theTypeInfo = this.CreateTypeInfo(
                typeInfoContainer.ObjectGuarded,
                typeInfoName,
                ref error);

            if (theTypeInfo == null)
            {
                return null;
            }

            // time stamp holds the newest modification of all controller tags as file time (used for online-offline comparison)
            var timestamp = this.GetLoadRelevantTimeStampForAreas(controllerTarget, typeInfoName);
            OmspStructUtilities.SetTimestampAttribute(theTypeInfo, timestamp);

            // An empty area still gets a type info carrying its timestamp. FillTypeInfos is
            // skipped here, because it returns false for an empty list, which would be reported as
            // -254.
            if (tagList.Count > 0)
            {
                var retVal = this.FillTypeInfos(
                    theTypeInfo,
                    tagList);

                if (retVal == false)
                {
                    error.CompleteCode = -254L;
                    return null;
                }
            }

            this.UpdateTimestamps(timestamp, typeInfoName);
            return theTypeInfo;
        }

        /// <summary>
        /// Creates a new child object in an existing parent object.
        /// </summary>
        /// <param name="ridOfClass">Rid of the child's associated class</param>
        /// <param name="ridOfChildObject">Rid of the child object</param>
        /// <param name="parentObject">Parent object</param>
        /// <param name="childObjectToCreate">Created child object</param>
        /// <param name="error">Possible error object</param>
        /// <returns>
        /// TRUE: A new child object has been created.
        /// FALSE: Occurs either in case of general error or in case parentObject is null.
        /// </returns>
        /// <pre>None</pre>
        /// <post>The child object has been created if its return value was TRUE</post>
        private bool CreateChildObject(
            Rid ridOfClass,
            Rid ridOfChildObject,
            Object parentObject,
            out Object childObjectToCreate,
            ref Error error)
        {
            // check
            if (parentObject == null)
            {
                // The out object is assigned a fresh Object on every failure path. On a null
                // parent, error is not touched and keeps the caller's value.
                childObjectToCreate = new Object();
                return false;
            }

            // create
            var composition = new Composition();
            var objectPlacement = new ObjectPlacement { NewPosition = PlacementHint.LAST };
            var childObject = new Object();
            error = parentObject.CreateChildObject(ridOfClass, ref childObject, composition, objectPlacement, ridOfChildObject);
            if (!error.Succeeded)
            {
                childObjectToCreate = new Object();
                return false;
            }

            // set
            childObjectToCreate = childObject;
            return true;
        }

        /// <summary>
        /// Creates a new child object with the given values as TypeInfo.
        /// </summary>
        /// <param name="typeInfoContainer">The rid of the object the new typeInfo will be placed in</param>
        /// <param name="typeInfoName">The name of the type info object</param>
        /// <param name="error">Gives the OMSP Error back if an error occurs while adding controller tags</param>
        /// <returns>type info</returns>
        private TypeInfo CreateTypeInfo(Object typeInfoContainer, string typeInfoName, ref Error error)
        {
            var theTypeInfo = new SharedDataBlock();
            var theTypeInfoContainer = new Object();

            var rid = new Rid(0);
            // Only the five area names map to a container rid. CreateAreaTypeInfo rejects every
            // other name before this point.
            if (typeInfoName.Equals(s_InputTypeInfo))
            {
                rid = new Rid(s_Rid_InputTags);
            }
            else if (typeInfoName.Equals(s_OutputTypeInfo))
            {
                rid = new Rid(s_Rid_OutputTags);
            }
            else if (typeInfoName.Equals(s_MemoryTypeInfo))
            {
                rid = new Rid(s_Rid_MemoryTags);
            }
            else if (typeInfoName.Equals(s_TimerTypeInfo))
            {
                rid = new Rid(s_Rid_TimerTags);
            }
            else if (typeInfoName.Equals(s_CounterTypeInfo))
            {
                rid = new Rid(s_Rid_CounterTags);
            }

            // An existing container with this rid is removed first, so the child object below can
            // be created under the same rid.
            if (typeInfoContainer.GetObjectFromID(rid.RID, ref theTypeInfoContainer).Succeeded)
            {
                error = typeInfoContainer.DeleteChildObject(theTypeInfoContainer);
                if (error.Failed)
                {
                    return null;
                }
            }

            /* Create TypeInfo Container */
            if (
                !this.CreateChildObject(
                    new Rid(511u),
                    rid,
                    typeInfoContainer,
                    out theTypeInfoContainer,
                    ref error))
            {
                return null;
            }

            theTypeInfoContainer.Name = typeInfoName;

            /* Set TypeInfo Container as object of TypeInfo */
            error = theTypeInfo.SetObject(theTypeInfoContainer);
            if (!error.Succeeded)
            {
                return null;
            }

            theTypeInfo.TComSize = 1;
            return theTypeInfo;
        }

        /// <summary>
        /// Fills the type infos.
        /// </summary>
        /// <param name="theTypeInfo">The type info.</param>
        /// <param name="theControllerTags">The controller tags.</param>
        /// <pre>None</pre>
        /// <post>The given TypeInfo has been filled with all controller tags described in controllerTags array</post>
        /// <returns>true, if it is successful, otherwise false</returns>
        private bool FillTypeInfos(TypeInfo theTypeInfo, IList theControllerTags)
        {
            if (theTypeInfo == null || theControllerTags.Count <= 0)
            {
                return false;
            }

            var retVal = true;

            // all members of the list are of type iqm tag, but sort just to be safe
            var controllerTagList = theControllerTags.Cast<object>().Where(member => member is IBLTag).OrderBy(member => ((IBLTag)member).LocalIdentifier).Select(member => member as IBLTag);
            foreach (var member in controllerTagList)
            {
                // In case a tag has type attribute 'Program Accessible' at least one
                // additional typeinfo for the associated data block is created. If
                // such a typeinfo already exists, it's just updated.
                retVal &= OmspStructUtilities.AddTypeInfoMemberForControllerTags(theTypeInfo, member);
            }

            return retVal;
        }

        /// <summary>
        /// Gets the newest modification of all controller tags as load relevant file time modified time stamp.
        /// </summary>
        /// <param name="controllerTarget">The AS object.</param>
        /// <param name="typeInfoName">Name of the typeInfo object</param>
        /// <returns>The newest modification of all controller tags (FileTime)</returns>
        /// <exception cref="ArgumentNullException">If the typeInfoName is null</exception>
        /// <pre>None</pre>
        /// <post>The newest modification of all controller tags is returned</post>
        private DateTime GetLoadRelevantTimeStampForAreas(ICoreObject controllerTarget, string typeInfoName)
        {
            if (typeInfoName == null)
            {
                throw new ArgumentNullException(nameof(typeInfoName));
            }

            var range = default(SimaticAddressRange);
            var timestamp = 0UL.ConvertPLCToESTime();
            switch (typeInfoName)
            {
                case s_InputTypeInfo:
                    range = SimaticAddressRange.PCT;
                    break;
                case s_OutputTypeInfo:
                    range = SimaticAddressRange.PCQ;
                    break;
                case s_MemoryTypeInfo:
                    range = SimaticAddressRange.PZ;
                    break;
                case s_TimerTypeInfo:
                    range = SimaticAddressRange.S7T;
                    break;
                case s_CounterTypeInfo:
                    range = SimaticAddressRange.S7C;
                    break;
            }

            if (range != SimaticAddressRange.None)
            {
                timestamp = this.m_TagService.GetLoadRelevantModifiedTime(controllerTarget, range);

                // we know that the tags are in loadable state
                // but in case of symbol archive we get invalid SQL timestamps from that method
                if (timestamp < 0UL.ConvertPLCToESTime())
                {
                    timestamp = 0UL.ConvertPLCToESTime();
                }
            }

            return timestamp;
        }

        /// <summary>
        /// Gets tag list for download.
        /// </summary>
        /// <param name="controllerTarget">Controller core object.</param>
        /// <param name="addrRange">Tag address range</param>
        /// <returns>The tag list.</returns>
        /// <pre>None.</pre>
        /// <post>Tag list for download is returned.</post>
        private IList GetTagListForDownload(ICoreObject controllerTarget, SimaticAddressRange addrRange)
        {
            var offlineTagList = this.m_TagService.FindEamtzTagsByAddressRange(controllerTarget, addrRange, false);

            // A whole-software download sends the offline tags unchanged and skips the online
            // upload and merge.
            if (this.m_LoadContext.LoadContextData.UnitLoadContext.IsDownloadWholeSW)
            {
                return offlineTagList;
            }

            var loadable = this.m_LoadContext.LoadConnection.ClientSession.IsLegitimated;
            // IQM arrays are uploaded only in a legitimated session. Without one, the merge works
            // with whatever the online side already holds.
            if (loadable)
            {
                new TagTableUploadHelper().UploadIqmArrays(this.m_LoadContext.LoadConnection.ClientSession, null, (int)addrRange);
            }

            var onlineTagList = this.GetOnlineTagList(addrRange);

            // onlineTagList may be null when the online area could not be transformed.
            return OnlinePlusTargetTagTableCache.MergeTagListForDownload(this.m_LoadContext, offlineTagList, onlineTagList, (int)addrRange);
        }

        /// <summary>
        /// Gets symbols list for a particular area.
        /// </summary>
        /// <param name="area">Controller area.</param>
        /// <returns>Symbols list.</returns>
        public IList GetTagListForDownload(string area)
        {
            switch (area)
            {
                case s_InputTypeInfo:
                    return this.m_InputList;
                case s_OutputTypeInfo:
                    return this.m_OutputList;
                case s_MemoryTypeInfo:
                    return this.m_MemoryList;
                case s_TimerTypeInfo:
                    return this.m_TimerList;
                case s_CounterTypeInfo:
                    return this.m_CounterList;
                default:
                    return Enumerable.Empty<IBLTag>().ToList();
            }
        }

        /// <summary>
        /// Readouts the controller tag ifrs.
        /// </summary>
        /// <param name="controllerTarget">Controller target.</param>
        /// <param name="interfaceDesc">The interface description.</param>
        /// <param name="lineComments">The line comments.</param>
        /// <param name="tagTablesToUpload">Tag tables whose tags are read, or null for all tags</param>
        /// <param name="allOnlineTagTables">Online tag tables used to find the tag table of each tag</param>
        /// <returns>List of SPL tag info, that can be used to change the symboltable</returns>
        private List<SplTagInfo> ReadoutControllerTagIFRs(ICoreObject controllerTarget, byte[] interfaceDesc, string lineComments, Dictionary<string, ICoreObject> tagTablesToUpload,
                                                          VelvoTroEntityAllTagTables allOnlineTagTables)
        {
            List<SplTagInfo> tagInformations = new List<SplTagInfo>();

            // Add the Tags for this area
            if (interfaceDesc == null)
            {
                return tagInformations;
            }

            // first uncompress the string
            string iecplTagDescPayload;
            // Empty or one-byte descriptions hold no tags, because the first byte only names the
            // compression algorithm.
            if (interfaceDesc.Length > 1)
            {
                /* The first byte is a placeholder for the compression algorithm */
                var uniCodeEncoding = System.Text.Encoding.UTF8;

                // uncompress ifr content of DB-ETI and check object version
                iecplTagDescPayload = uniCodeEncoding.GetString(this.m_IFRManager.UncompressByteArray(DictTypes.IFR_INTERFACEDESCRIPTION, interfaceDesc));

                // due to a bug in 'SetIfrInterfaceDescription' it is possible, that only one byte has been written to IFR container - happens when executing the comments number (version) command
                if (string.IsNullOrEmpty(iecplTagDescPayload))
                {
                    return tagInformations;
                }
            }
            else
            {
                // no tags available
                return tagInformations;
            }

            // Checked only after the payload proved non-empty, so a null target with no tags still
            // returns an empty list.
            if (controllerTarget == null)
            {
                throw new ArgumentNullException(nameof(controllerTarget));
            }

            var isOnlineController = controllerTarget.IsOnlineObject() || controllerTarget.IsTypeOf(CardReaderSlotData.FullName);

            // if no cultures were removed, we don't need to update comments
            var removedCultures = new PEDictionary<string, CultureInfo>();
            var commentsRegenerator = new MultilanguageCommentsRegenerator(controllerTarget.Context);
            var multilanguageCommentsMap = commentsRegenerator.RegenerateTagComments(lineComments, removedCultures);

            var tagTableNameMappingDict = new Dictionary<string, ICoreObject>();
            foreach (var tagTable in this.m_TagService.GetAllTagTables(controllerTarget))
            {
                // Keys are lower-cased with the invariant culture so the lookup further down
                // ignores case. Two tag tables whose names differ only in case make Add throw.
                tagTableNameMappingDict.Add(tagTable.GetName().ToLower(CultureInfo.InvariantCulture), tagTable);
            }

            // read first element
            var reader = XmlReader.Create(new StringReader(iecplTagDescPayload), IFRUtilities.CommonReaderSettings);
            // tagsFromPLC is null when no online tag tables are given. Every tag then has no tag
            // table, and with a non-null tagTablesToUpload every tag is skipped.
            var tagsFromPLC = allOnlineTagTables?.GetTagSnapshot();

            var moreToRead = true;
            while (moreToRead)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "Ident")
                {
                    string name = null;
                    string lid = null;
                    string hmiVisibleString = null;
                    string hmiAccessibleString = null;
                    string hmiReadOnly = null;
                    var operandType = TypeClass.UNDEFINED;
                    var operandWidth = OperandWidth.DEFAULT;
                    var operandRange = OperandRange.INVALID;
                    var byteNumber = 0;
                    var bitNumber = 0;
                    string userDataTypeName = null;
                    if (reader.MoveToAttribute("Name"))
                    {
                        name = reader.Value;
                    }

                    VelvoTroTag plcTag = tagsFromPLC?.FindTag(name);
                    var tagTableForTag = plcTag?.TagTable?.Name;

                    if (reader.MoveToAttribute("Scope"))
                    {
                        // not supported yet
                    }

                    if (reader.MoveToAttribute("LID"))
                    {
                        lid = reader.Value;
                    }

                    if (reader.MoveToAttribute("HmiVisible"))
                    {
                        hmiVisibleString = reader.Value;
                    }

                    if (reader.MoveToAttribute("HmiAccessible"))
                    {
                        hmiAccessibleString = reader.Value;
                    }

                    if (reader.MoveToAttribute("HmiReadOnly"))
                    {
                        hmiReadOnly = reader.Value;
                    }

                    // handle tagTablesToUpload (null means upload everything)
                    if (tagTablesToUpload == null || (tagTableForTag != null && tagTablesToUpload.ContainsKey(tagTableForTag)))
                    {
                        // there are subtags
                        var ok = true;
                        while (ok)
                        {
                            // The type search stops at the first SimpleType or UserDataType after
                            // the Ident. The access search below starts from there and stops at
                            // the first SimpleAccess. Each Ident must therefore list its type
                            // before its access. If either element is missing, the search runs on
                            // into the next Ident and takes that one's values.
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                if (reader.Name == "SimpleType")
                                {
                                    var operandTypeName = reader.ReadString();
                                    operandType = operandTypeName.AsOperandType();
                                    break;
                                }

                                if (reader.Name == "UserDataType")
                                {
                                    userDataTypeName = reader.ReadString();
                                    operandType = TypeClass.UDT;
                                    break;
                                }
                            }

                            ok = reader.Read();
                        }

                        // doesn't look nice but it doesn't generate another SubTags block in the IFR
                        ok = true;
                        while (ok)
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                if (reader.Name == "SimpleAccess")
                                {
                                    string attributeString;
                                    if (reader.MoveToAttribute("BitNumber"))
                                    {
                                        attributeString = reader.Value;
                                        // BitNumber and ByteNumber stay 0 when their attributes
                                        // are absent. Non-numeric text throws FormatException.
                                        bitNumber = Convert.ToInt32(attributeString);
                                    }

                                    if (reader.MoveToAttribute("ByteNumber"))
                                    {
                                        attributeString = reader.Value;
                                        byteNumber = Convert.ToInt32(attributeString);
                                    }

                                    if (reader.MoveToAttribute("Width"))
                                    {
                                        attributeString = reader.Value;
                                        // Enum.Parse is case-insensitive here but throws on a name
                                        // the enum does not define, which aborts the readout.
                                        operandWidth = (OperandWidth)Enum.Parse(
                                           typeof(OperandWidth),
                                           attributeString,
                                           true);
                                    }

                                    if (reader.MoveToAttribute("Range"))
                                    {
                                        attributeString = reader.Value;
                                        operandRange = (OperandRange)Enum.Parse(
                                            typeof(OperandRange),
                                            attributeString,
                                            true);
                                    }

                                    break;
                                }
                            }

                            ok = reader.Read();
                        }

                        // Convert.ToUInt32 returns 0 when the LID attribute is missing. A
                        // non-numeric LID throws FormatException, and the whole readout is
                        // aborted.
                        var localId = Convert.ToUInt32(lid);

                        bool parsed = bool.TryParse(hmiVisibleString, out var hmiVisibleResult);
                        // A missing or unparsable HmiVisible counts as true. "False" in any letter
                        // case gives false, while "no" or "0" still give true.
                        var hmiVisibleValue = parsed == false || hmiVisibleResult;

                        parsed = bool.TryParse(hmiAccessibleString, out var hmiStructureTypeRelevantResult);
                        // HmiAccessible follows the same rule: only a parsable "false" turns it
                        // off.
                        var hmiStructureTypeRelevantResultValue = parsed == false || hmiStructureTypeRelevantResult;

                        parsed = bool.TryParse(hmiReadOnly, out var hmiReadOnlyResult);
                        // HmiReadOnly works the other way round. It is true only for a parsable
                        // "true", so a missing value means writable.
                        var hmiReadOnlyResultValue = parsed && hmiReadOnlyResult;

                        var coreTextAttribute = new CoreTextAttribute();
                        if (multilanguageCommentsMap.TryGetValue(localId, out IDictionary<CultureInfo, string> multiLanguageComments))
                        {
                            foreach (var kvp in multiLanguageComments)
                            {
                                coreTextAttribute[kvp.Key] = kvp.Value;
                            }
                        }

                        var splTagInfo = new SplTagInfo() { Name = name, Target = "EAMTZTagData" };
                        // Used only when the target has no IControllerTarget attribute set.
                        // Otherwise the target's address scope decides the data type and address
                        // descriptor.
                        var plcType = "S71200";
                        var controllerTargetAttributes = controllerTarget.GetAttributeSet<IControllerTarget>(false);
                        if (controllerTargetAttributes != null)
                        {
                            plcType = controllerTargetAttributes.AddressScope;
                        }

                        splTagInfo.DataTypeName = (operandType == TypeClass.UDT) ? userDataTypeName : operandType.ToString();
                        splTagInfo.IsStructured = operandType == TypeClass.UDT;
                        if (!isOnlineController)
                        {
                            // only offline tags all data types have been created and blTagInfo.DataType can be set
                            if (operandType == TypeClass.UDT)
                            {
                                var blockService = controllerTarget.GetCommonService<IBlockService>();
                                var udtBlock = ((IBlockLookupLegacy)blockService).FindBlockByName(controllerTarget, BlockClass.UDT, userDataTypeName);
                                splTagInfo.DataType = udtBlock.AccessService<IBLDataType>();
                            }
                            else
                            {
                                splTagInfo.DataType = OmspStructUtilities.IECPLDataType2BLTagDataType(this.m_DataTypeService, operandType, plcType);
                            }
                        }

                        splTagInfo.CommentObject = coreTextAttribute;
                        var objectType = controllerTarget.Context.Meta.GetObjectType(EAMTZTagData.TypeId);
                        var addrDescriptor = this.m_AddressService.CreateAddressDescriptor(plcType, objectType.Name);
                        splTagInfo.LogicalAddressDescriptor = OmspStructUtilities.IECPLAddrToTagAddr(addrDescriptor, operandRange, operandWidth, byteNumber, bitNumber);
                        splTagInfo.LocalIdentifier = localId;
                        splTagInfo.LocalIdentifierIsValid = true;
                        splTagInfo.HmiVisible = hmiVisibleValue;
                        splTagInfo.HmiStructureTypeRelevant = hmiStructureTypeRelevantResultValue;
                        splTagInfo.HmiReadOnly = hmiReadOnlyResultValue;

                        splTagInfo.TagTableName = tagTableForTag;
                        ICoreObject relatedTagTable = null;
                        if (tagTableForTag != null)
                        {
                            // relatedTagTable stays null when no offline tag table has this name,
                            // and the tag is then created without a table.
                            tagTableNameMappingDict.TryGetValue(tagTableForTag.ToLower(CultureInfo.InvariantCulture), out relatedTagTable);
                        }

                        splTagInfo.TagTable = relatedTagTable;
                        splTagInfo.MultiLanguageComments = multiLanguageComments ?? new Dictionary<CultureInfo, string>();

                        // MinValue means "no area time found". RecreateControllerTagIFRs copies
                        // the value to the new tag only when it differs from MinValue.
                        var modifiedTime = DateTime.MinValue;

                        // plcTag could have LwcComponent.LoadRelevantModifiedTime automatically loaded from symboltable (if we asked PlcEntity service using proper PlcEntityLoadSourceFlag flags)
                        // in such case we can use tag symboltable last modified directly (no need iterate through and calculate LoadRelevantModifiedTime)
                        plcTag?.TagTable?.TagTablesContainer?.TryGetLastModifiedOfArea((int)splTagInfo.GetAddressRange(), ref modifiedTime);
                        splTagInfo.LoadRelevantModifiedTime = modifiedTime;
                        tagInformations.Add(splTagInfo);
                    }
                }
                else
                {
                    // The reader advances only here. After an Ident has been handled, it is left
                    // on a child node or an attribute, so the next pass lands here and reads on.
                    // Idents filtered out by tagTablesToUpload are skipped the same way.
                    moreToRead = reader.Read();
                }
            }

            return tagInformations;
        }

        /// <summary>
        /// Gets controller tag list from online controller.
        /// </summary>
        /// <param name="addrRange">Address range.</param>
        /// <returns>Controller tag list.</returns>
        /// <pre>None.</pre>
        /// <post>Returns controller tag list if online controller is valid, otherwise returns null.</post>
        internal List<SplTagInfo> GetOnlineTagList(SimaticAddressRange addrRange)
        {
            uint rid;
            // Maps each address range to the rid of its online area object. Other ranges return
            // null.
            switch (addrRange)
            {
                case SimaticAddressRange.PCT:
                    rid = 80u;
                    break;
                case SimaticAddressRange.PCQ:
                    rid = 81u;
                    break;
                case SimaticAddressRange.PZ:
                    rid = 82u;
                    break;
                case SimaticAddressRange.S7T:
                    rid = 84u;
                    break;
                case SimaticAddressRange.S7C:
                    rid = 83u;
                    break;
                default:
                    return null;
            }

            Object omspOnlineController = null;
            this.m_LoadContext.LoadConnection.ClientSession.ProxyObjectRoot.GetObjectFromID(rid, ref omspOnlineController);
            var loadUnit = new InitializationData();
            var plusTransformer = TransformatorFactory.GetTransformator(this.m_LoadContext);
            var objOMSPlus = SPLOMSPlus.SPLOMSPlusObject.Create(ref omspOnlineController, false);
            var error = plusTransformer.AStoES(objOMSPlus, loadUnit);
            // A failed transformation returns null instead of an empty list, so callers can tell
            // "not read" from "no tags".
            if (error.Failed)
            {
                return null;
            }

            loadUnit.GetAttributeValue(typeof(IExpandoInformationData), "InterfaceDescription", out byte[] ifrInterfaceDescription);
            loadUnit.GetAttributeValue(typeof(IExpandoInformationData), "LineComments", out string ifrLineComments);

            loadUnit.GetAttributeValue(typeof(ITimestampData), "structTimestamp", out DateTime structTS);

            // providing PlcTag last modified date time search
            VelvoTroEntityAllTagTables allOnlineTagTables = null;
            // Without an online model, allOnlineTagTables stays null. Every read tag then has no
            // tag table and no area time.
            var modelProvider = this.m_LoadContext.LoadContextData.OnlineModel;
            if (modelProvider != null)
            {
                var plcContentFactory = this.m_LoadContext.PlcContentFactory;
                var plcContent = plcContentFactory.CreatePlcContent(modelProvider);
                var providerWithTarget = plcContent?.GetEntity((EntityInstanceId)EntityInstanceRid.TargetId);
                if (providerWithTarget != null)
                {
                    allOnlineTagTables = PlcContentFactory.GetEntityProvider<VelvoTroEntityAllTagTables>(providerWithTarget);
                }
            }

            // The IFR is parsed against the offline target, so data types and tag tables are
            // resolved from the project. The online tables are used only to find each tag's table
            // and area time.
            return this.ReadoutControllerTagIFRs(this.m_LoadContext.LoadConnection.OfflineTarget, ifrInterfaceDescription, ifrLineComments, null, allOnlineTagTables);
        }

        /// <summary>
        /// Creates symbol table element.
        /// </summary>
        /// <param name="target">Dest.</param>
        /// <param name="splTagInfo">SPL tag info.</param>
        /// <returns>Symbol table element.</returns>
        private IBLTag CreateTag(ICoreObject target, SplTagInfo splTagInfo)
        {
            // The tag is created under the given target from the collected info. The checkin mark
            // below applies to its core object.
            var tag = this.m_TagService.CreateRootTag(target, splTagInfo, null);
            var coreObject = (ICoreObject)((IServiceProvider)tag).GetService(typeof(ICoreObject));

            // markings are necessary for check-out and copy-on-checkin mark action is obsolete for new created objects.
            coreObject.MarkForCheckin(true);

            return tag;
        }

        /// <summary>
        /// Updates timestamp for particular area.
        /// </summary>
        /// <param name="timestamp">Timestamp.</param>
        /// <param name="area">Controller area.</param>
        private void UpdateTimestamps(DateTime timestamp, string area)
        {
            // Names outside the five areas are ignored, and no field changes.
            switch (area)
            {
                case s_InputTypeInfo:
                    this.m_TSIArea = timestamp;
                    break;
                case s_OutputTypeInfo:
                    this.m_TSQArea = timestamp;
                    break;
                case s_MemoryTypeInfo:
                    this.m_TSMArea = timestamp;
                    break;
                case s_TimerTypeInfo:
                    this.m_TSS7Timers = timestamp;
                    break;
                case s_CounterTypeInfo:
                    this.m_TSS7Counters = timestamp;
                    break;
            }
        }
    }
}
