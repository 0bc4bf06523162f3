/*
 * Wraps one OMS client session holding a single type-info container object, into which type-info
 * objects are created from TypeInfoParams, loaded from serialized binaries, listed and saved back
 * to binaries. Create starts the client on a Root, then the constructor builds a ProxyRoot and the
 * container as its child; Dispose releases the container, the proxy root and the client root in
 * the reverse of that order. Init and Rewrite both begin with Clear, so each use starts from an
 * empty container. Saving goes through one TypeInfoWriteStream per call, emptied after each
 * object.
 */
using Siemens.Automation.OMSPlus.Managed;
using System;
using System.Collections.Generic;
using System.IO;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.Lang.Platform.DOLExternal.Extensions;
using Siemens.Welrator.PlcLanguages.PLInterface;


namespace Siemens.Welrator.Lang.BlockInterface.Compile.OMSp
{
    internal sealed class TypeInfoContainer : IDisposable
    {
        /// <summary>
        /// Client root started in Create; owned by this instance and disposed last.
        /// </summary>
        private readonly Root m_OmsRoot;
        private readonly ProxyRoot m_OmsProxyRoot;
        /// <summary>
        /// Container object all type infos are created in, loaded into, listed from and deleted
        /// from.
        /// </summary>
        private readonly Automation.OMSPlus.Managed.Object m_TypeInfoContainer;

        public Automation.OMSPlus.Managed.Object OMSPContainerObject
        {
            get { return m_TypeInfoContainer; }
        }

        /// <summary>
        /// Returns null with errorCode set to "OMS - " plus the error's complete code when the
        /// client cannot start, disposing the root first; on success errorCode is empty. The
        /// constructor can still throw OMSPException after the client is running.
        /// </summary>
        public static TypeInfoContainer Create(out string errorCode)
        {
            Root root = new Root();
            Error error = root.StartClient();
            if (error.Failed)
            {
                errorCode = "OMS - " + error.CompleteCode;
                root.Dispose();
                return null;
            }
            errorCode = String.Empty;
            return new TypeInfoContainer(root);
        }

        private TypeInfoContainer(Root OmsRoot)
        {
            m_OmsRoot = OmsRoot;
            m_OmsProxyRoot = new ProxyRoot();
            m_OmsProxyRoot.SetRIDRange(0x80000000u, 0x90000000u);
            ObjectPlacement objectPlacement = new ObjectPlacement()
            {
                NewPosition = PlacementHint.APPEND_TO_END
            };
            // The container is appended as a child of the proxy root with the fixed ids given
            // here. On failure both roots are disposed before throwing, because no instance is
            // returned that a caller could dispose.
            Error error = m_OmsProxyRoot.CreateChildObject(new Rid(534u), ref m_TypeInfoContainer, (Composition)null, objectPlacement, new Rid(537u));
            if (error.Failed)
            {
                m_OmsProxyRoot.Dispose();
                m_OmsRoot.Dispose();
                throw new OMSPException("Failed to create typeinfo container");
            }
        }

        /// <summary>
        /// Disposes the container before the proxy root it was created under, and the client root
        /// last.
        /// </summary>
        public void Dispose()
        {
            m_TypeInfoContainer.Dispose();
            m_OmsProxyRoot.Dispose();
            m_OmsRoot.Dispose();
        }

        /// <summary>
        /// Returns null if the client cannot start; a load failure disposes the half-built
        /// container and throws.
        /// </summary>
        public static TypeInfoContainer Create(List<byte[]> binaries)
        {
            string errorCode;
            // The error code from the other overload is dropped; callers only see null.
            TypeInfoContainer typeInfoContainer = Create(out errorCode);
            if (typeInfoContainer == null)
            {
                return null;
            }
            // From here the instance owns the OMS session, so a failed load disposes it before the
            // exception is rethrown.
            try
            {
                typeInfoContainer.LoadBinaries(binaries);
            }
            catch
            {
                typeInfoContainer.Dispose();
                throw;
            }
            return typeInfoContainer;

        }

        /// <summary>
        /// Presence is decided by whether the lookup filled in the object, not by the returned
        /// Error.
        /// </summary>
        private bool Contains(Rid rid)
        {
            Automation.OMSPlus.Managed.Object type = null;
            m_TypeInfoContainer.GetObjectFromID(rid.RID, ref type);
            return type != null;
        }

        /// <summary>
        /// Returns null when an object with the params' Rid already exists, so duplicate Rids are
        /// skipped rather than reported. Otherwise creates a child with that Rid, wraps it in T and
        /// writes modification time, reserve time (OMS 320 and up), TComSize, blob sizes and the
        /// compare flag, throwing on the first failed step.
        /// </summary>
        public T CreateTypeInfoObject<T>(TypeInfoParams typeInfoParams, TargetInfo targetInfo) where T : Automation.OMSPlus.Managed.TypeInfo, new()
        {
            // This can happen for PartBackups with identical members. In that case the identical members of a partbackup are
            // converted to DataBits and therefore the typeinfo-container is not able to load the typeinfo-binaries properly
            if (Contains(typeInfoParams.Rid))
            {
                return null;
            }

            ObjectPlacement placement = new ObjectPlacement { NewPosition = PlacementHint.APPEND_TO_END };
            Automation.OMSPlus.Managed.Object typeinfo = new Automation.OMSPlus.Managed.Object();
            // The new child's id is typeInfoParams.Rid, the same id Contains checked above.
            Error error = m_TypeInfoContainer.CreateChildObject(new Rid(511u), ref typeinfo, new Composition(), placement, typeInfoParams.Rid);
            if (error.Failed)
            {
                throw new OMSPException("Unable to create TypeInfo object");
            }

            T omsTypeInfo = new T();
            error = omsTypeInfo.SetObject(typeinfo);
            if (error.Failed)
            {
                throw new OMSPException("Unable to set TypeInfo object");
            }

            // The 64-bit StructureSignature is what is passed as the modification time.
            error = omsTypeInfo.SetModificationTime(typeInfoParams.StructureSignature);
            if (error.Failed)
            {
                throw new BlockInterfaceException("Failed to set modification time at typeinfo " + omsTypeInfo.Name);
            }

            // Same threshold as the BlobSizes properties of StructuredArrayRoot and
            // TypeInfoMember, which return null below 320 so SetBlobSizes leaves the sizes unset
            // there.
            if (targetInfo.OmsVersion.ProjectOMS >= 320)
            {
                // warning don't forget to change version in condition if you create FB with only old (nena) blob sizes
                omsTypeInfo.ReserveDataModified = typeInfoParams.IdentificationTime.ConvertESToPLCTime();
            }
            omsTypeInfo.TComSize = typeInfoParams.TComSize;
            SetBlobSizes(omsTypeInfo, typeInfoParams.BlobSizes);
            // Only bit 0 carries IsCompareRelevant; all other bits of the 16-bit set stay clear.
            Bitset16 isCompareRelevant = new Bitset16();
            isCompareRelevant.SetFlagAt(0, typeInfoParams.IsCompareRelevant);
            omsTypeInfo.SetAdditionalInfo(isCompareRelevant);

            return omsTypeInfo;
        }

        /// <summary>
        /// Null blob sizes return without touching the type info; otherwise Classic, Retain and
        /// Volatile go into the matching padding fields in one call.
        /// </summary>
        private static void SetBlobSizes(Automation.OMSPlus.Managed.TypeInfo typeInfo, BlobSizes blobSizes)
        {
            // LibBlock often did not have block-info is CachedCompileResult to provide blobSize information.
            if (blobSizes == null)
            {
                return;
            }
            FunctionBlockPadding fbPadding = new FunctionBlockPadding
            {
                SizeClassic = blobSizes.Classic,
                SizeRetain = blobSizes.Retain,
                SizeVolatile = blobSizes.Volatile
            };
            Error error = typeInfo.SetSizeWithReserve(ref fbPadding);

            if (error.Failed)
            {
                throw new OMSPException("Failed to set blob sizes at typeinfo " + typeInfo.Name);
            }
        }

        /// <summary>
        /// Reads the three sizes back from SizeWithReserve and passes them in the BlobSizes
        /// constructor order volatile, retain, classic, so GetBlobSizes after SetBlobSizes gives an
        /// equal BlobSizes.
        /// </summary>
        public static BlobSizes GetBlobSizes(Automation.OMSPlus.Managed.TypeInfo typeInfo)
        {
            FunctionBlockPadding fbPadding = (FunctionBlockPadding)typeInfo.SizeWithReserve;
            return new BlobSizes(fbPadding.SizeVolatile, fbPadding.SizeRetain, fbPadding.SizeClassic);
        }

        /// <summary>
        /// Initializes the TypeInfo container.
        /// </summary>
        /// <param name="sortByLID">true, if the members should be sorted by LID and not by Name.</param>
        /// <param name="plcLanguageLevel">the PLC language level of the block - determines available builtin member sorting modes</param>
        public void Init(bool sortByLID, PlcLanguageLevel plcLanguageLevel)
        {
            // Any type infos from an earlier use are deleted before the sort mode is set.
            Clear();

            // The raw container object is wrapped in the typed container API only to set the
            // member sort mode.
            Automation.OMSPlus.Managed.TypeInfoContainer typeInfoContainer = new Automation.OMSPlus.Managed.TypeInfoContainer();
            Error error = typeInfoContainer.SetObject(m_TypeInfoContainer);
            if (error.Failed)
            {
                throw new OMSPException(string.Format("Failed to assign TypeInfoContainer: code={0}  genericCode={1}  number={2}",
                    error.Code, error.GenericCode, error.CodeNumber));
            }
            // Alphabetical order needs both sortByLID false and a language level of at least
            // InlineST; every other combination uses LID, e.g. sortByLID false at a lower level
            // still sorts by LID.
            if (sortByLID == false && plcLanguageLevel >= PlcLanguageLevel.InlineST)
            {
                error = typeInfoContainer.SetMemberSortMode(TypeInfoMemberSortMode.ALPHABETICAL);
                if (error.Failed)
                {
                    throw new OMSPException(string.Format("Failed to set MemberSortMode: code={0}  genericCode={1}  number={2}",
                        error.Code, error.GenericCode, error.CodeNumber));
                }
            }
            else
            {
                error = typeInfoContainer.SetMemberSortMode(TypeInfoMemberSortMode.LID);
                if (error.Failed)
                {
                    throw new OMSPException(string.Format("Failed to set MemberSortMode: code={0}  genericCode={1}  number={2}",
                        error.Code, error.GenericCode, error.CodeNumber));
                }
            }
        }

        /// <summary>
        /// Collects all direct children first and deletes them afterwards, so deleting does not
        /// happen while the iterator is still walking the children.
        /// </summary>
        public void Clear()
        {
            // Four is only the initial capacity; the list grows with the number of children.
            List<Automation.OMSPlus.Managed.Object> containments = new List<Automation.OMSPlus.Managed.Object>(4);
            Iterator iterator = new Iterator();
            iterator.InitForEachChildIterator(m_TypeInfoContainer);
            while (iterator.CurrentObject != null)
            {
                containments.Add(iterator.CurrentObject);
                iterator.Next();
            }
            foreach (Automation.OMSPlus.Managed.Object containment in containments)
            {
                m_TypeInfoContainer.DeleteChildObject(containment);
            }
        }

        /// <summary>
        /// A null list gives an empty result. One stream is reused for all objects; ReleaseBuffer
        /// empties it after each save, so each entry holds exactly one object's bytes, in list
        /// order. Any failed save throws and discards the binaries made so far.
        /// </summary>
        public static List<byte[]> CreateBinariesFromTypeInfoList(List<Automation.OMSPlus.Managed.TypeInfo> typeInfoList, TargetInfo targetInfo)
        {
            List<byte[]> binaries = new List<byte[]>();
            if (typeInfoList != null)
            {
                OMSVersion omsVersion = targetInfo.OmsVersion;
                TypeInfoWriteStream stream = new TypeInfoWriteStream();
                foreach (Automation.OMSPlus.Managed.TypeInfo typeInfoObject in typeInfoList)
                {
                    // Saved in OMS format for the target's OMS version, so the same type info can
                    // produce different bytes for different targets.
                    Error error = typeInfoObject.SaveToStream(stream, StorageFormat.OMS, StorageWriteFlags.NONE, omsVersion);
                    if (error.Failed)
                    {
                        throw new OMSPException("Failed to create binaries.");
                    }
                    binaries.Add(stream.ReleaseBuffer());
                }
            }
            return binaries;
        }

        /// <summary>
        /// A null list does nothing. Each binary is loaded from its own MemoryStream; the first
        /// failure throws and leaves the binaries before it loaded.
        /// </summary>
        public void LoadBinaries(List<byte[]> binaries)
        {
            if (binaries != null)
            {
                foreach (byte[] binary in binaries)
                {
                    Automation.OMSPlus.Managed.Object obj;
                    // The loaded object handed back in obj is not used further.
                    Error error = m_TypeInfoContainer.LoadFromStream(new MemoryStream(binary), out obj);
                    if (error.Failed)
                    {
                        throw new OMSPException(string.Format("Failed to load typeinfo binaries: code={0}  genericCode={1}  number={2}",
                            error.Code, error.GenericCode, error.CodeNumber));
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when no object has this id, but throws when an object exists and cannot be
        /// wrapped as a TypeInfo.
        /// </summary>
        public Automation.OMSPlus.Managed.TypeInfo GetTypeInfo(uint rid)
        {
            Automation.OMSPlus.Managed.Object obj = new Automation.OMSPlus.Managed.Object();
            if (m_TypeInfoContainer.GetObjectFromID(rid, ref obj).Failed)
            {
                return null;
            }

            Automation.OMSPlus.Managed.TypeInfo typeInfo = new Automation.OMSPlus.Managed.TypeInfo();
            if (typeInfo.SetObject(obj).Failed)
            {
                throw new OMSPException("Failed to retrieve typeinfo from container.");
            }

            return typeInfo;
        }

        /// <summary>
        /// Wraps each direct child of the container as a TypeInfo in iteration order; any wrap
        /// failure throws and no partial list is returned.
        /// </summary>
        public List<Automation.OMSPlus.Managed.TypeInfo> GetTypeInfoList()
        {
            List<Automation.OMSPlus.Managed.TypeInfo> typeInfoList = new List<Automation.OMSPlus.Managed.TypeInfo>();
            Iterator iterator = new Iterator();

            Error error = iterator.InitForEachChildIterator(m_TypeInfoContainer);
            if (error.Failed) { throw new OMSPException("Failed to initialize iterator."); }

            while (iterator.CurrentObject != null)
            {
                Automation.OMSPlus.Managed.TypeInfo typeInfo = new Automation.OMSPlus.Managed.TypeInfo();
                error = typeInfo.SetObject(iterator.CurrentObject);
                if (error.Failed) { throw new OMSPException("Failed to create extract typeinfo from container."); }
                typeInfoList.Add(typeInfo);

                iterator.Next();
            }
            return typeInfoList;
        }

        /// <summary>
        /// Round-trips the given binaries: loads them into an emptied container, reads every type
        /// info back and saves each for the OMS version of a TargetInfo built from decl. The
        /// finally block clears the container again, so it is left empty whether or not an
        /// exception escapes.
        /// </summary>
        public List<byte[]> Rewrite(IDeclaration decl, List<byte[]> typeInfos)
        {
            try
            {
                Clear();
                LoadBinaries(typeInfos);
                List<Automation.OMSPlus.Managed.TypeInfo> typeInfoList = GetTypeInfoList();
                // The parameter is reassigned, so on success the freshly saved binaries are
                // returned instead of the input list.
                typeInfos = CreateBinariesFromTypeInfoList(typeInfoList, new TargetInfo(decl));
            }
            finally
            {
                Clear();
            }
            return typeInfos;
        }
    }
}
