namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Safety.Interface;

    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.KnowHow;
    using Siemens.Welrator.Safety.Interface.KnowHow.DataSets;
    using Siemens.Welrator.Safety.Tia.KnowHow.DataSets;
    using Siemens.Welrator.Safety.Interfaces;

    /// <summary>FailsafeKnowHow for Libraries.</summary>
    internal class LibraryKnowHow : FailsafeKnowHow, ILibraryKnowHow
    {
        private readonly Lazy<ILibraryDataSet> m_LibraryDataSet;

        /// <summary>Initializes a new instance of the <see cref="LibraryKnowHow"/> class.</summary>
        /// <param name="fOnlineDlc">The online dlc.</param>
        /// <param name="classifier">The classifier.</param>
        ///  <param name="failsafeObjectFactory">the failsafe object factory.</param>
        internal LibraryKnowHow(IFOnlineDlc fOnlineDlc, IClassifier classifier, IFailsafeObjectFactory failsafeObjectFactory)
            : base(fOnlineDlc, classifier, failsafeObjectFactory)
        {
            // NOTE: Intentionally lazy loading to avoid "OfflineException" inside "FailsafeKnowHowManager" ctor (--> "DataPortKnowHow" ctor --> "ComputeTimestamp").
            m_LibraryDataSet = new Lazy<ILibraryDataSet>(() => LibraryDataSet.GetInstance());
        }

        /// <summary>
        /// The first access loads the data set, so any failure while loading surfaces at the first
        /// caller that uses library knowledge, not during construction.
        /// </summary>
        private ILibraryDataSet LibraryDataSetInstance
        {
            get
            {
                return m_LibraryDataSet.Value;
            }
        }

        /// <summary>
        /// Returns <code>true</code>, if given block's library fun/fb is RCVDP.
        /// </summary>
        /// <param name="block">
        /// Block block.
        /// </param>
        /// <returns>
        /// True, if <code>block</code> is not <code>null</code> 
        /// and its library fun/fb is RCVDP.
        /// </returns>
        public bool IsRcvBlk(IOfflineBlockBase block)
        {
            // A null block, an unknown author or an unknown block name all give false rather than
            // an exception; the name lookup ignores version.
            if (block != null)
            {
                string author = block.HeaderAuthor;
                string name = block.HeaderName;

                IFailsafeLibDescr badl = GetFLibDescrByAuthor(author);
                IFailsafeLibBlkDescr bkd = null;
                if (badl != null)
                {
                    bkd = badl.GetFLibBlkDescrByName(name);
                }

                if ((bkd != null) && (bkd.GetLibBlkType() == FailsafeBlockType.RcvDP))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// This checks, if the given param of the given (library) block is
        /// relevant for that block's functionality.
        /// </summary>
        /// <param name="versionGuid">Version GUID of the block.</param>
        /// <param name="author">Author of the block.</param>
        /// <param name="blkName">The name of the block which we want to check.</param>
        /// <param name="paramName">The name of the param of the block which
        ///   we want to check for relevance.</param>
        /// <returns>Is the given param relevant? If not, it's just an optional
        ///   parameter which can be used (but not has to be used) to store a
        ///   custom value.
        /// </returns>
        public bool IsRelevantFLibBlkParam(string versionGuid, string author, string blkName, string paramName)
        {
            if (paramName == null)
            {
                throw new ArgumentNullException("paramName");
            }

            // The group prefix is stripped before comparing, because descriptor parameter names
            // are compared without it.
            string parameter = GetParameter(paramName);

            IFailsafeLibDescr badl = GetFLibDescrByAuthor(author);
            IFailsafeLibBlkDescr bkd = null;
            if (badl != null)
            {
                bkd = badl.GetFLibBlkDescrByName(blkName, versionGuid);
            }

            if (bkd != null)
            {
                foreach (IFailsafeLibBlkParamDescr bkdb in bkd.GetAllParamDescrs())
                {
                    // A parameter is irrelevant only when the block descriptor lists it with the
                    // VALCURFIX type; unknown authors, unknown blocks or unlisted parameters all
                    // count as relevant.
                    if ((bkdb.ParamName == parameter) && (bkdb.ParamType == FailsafeLibBlkParamType.VALCURFIX))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary> Gets the first ILibBlkDescrGeneral-Element matching the given ident. </summary>
        /// <param name="ident">Ident to check.</param>
        /// <returns> ILibBlkDescrGeneral-Element matching the ident or null. </returns>
        public IFailsafeLibBlkDescr GetFLibBlkDecrByIdent(IIdent ident)
        {
            IInstruction instr = ident as IInstruction;
            if (instr != null)
            {
                // The lookup is by the instruction's version id; idents that are not instructions
                // return null at once.
                LibElementType let = GetLibraryTypeByVersionGuid(instr.VersionId.ToString());
                if (let != null)
                {
                    foreach (TargetType target in let.Target)
                    {
                        foreach (S7CODEBLOCKType s7cdb in target.S7CODEBLOCK)
                        {
                            // Returns the first code block of the element flagged as an F user
                            // block, across all targets in order; elements without such a block
                            // give null.
                            if (s7cdb.BlockInfo.FBlockType == BlockInfoTypeFBlockType.FUserBlock)
                            {
                                return s7cdb;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>Gets the actual name of the param.</summary>
        /// <param name="name">The name of the param.</param>
        /// <returns>The param name without prefixing param group name.</returns>
        private string GetParameter(string name)
        {
            // Keeps only the text after the last dot, so a grouped name like "Grp.Sub.PAR" becomes
            // "PAR"; a name with no dot comes back unchanged, and a trailing dot yields an empty
            // string.
            int position = name.IndexOf('.');
            string subname = name;
            while (position != -1)
            {
                subname = subname.Remove(0, position + 1);
                position = subname.IndexOf('.');
            }

            return subname;
        }

        /// <summary>
        /// Determines whether the specified block type is an applications block.
        /// </summary>
        /// <param name="type">The type of the block to be checked.</param>
        /// <returns>
        /// <c>true</c> if a block of the specified type is an application block; otherwise, <c>false</c>.
        /// </returns>
        public bool IsFApplicationBlk(FailsafeBlockType type)
        {
            return GetFLibBlkType(type) == FlibBlkType.FApplicationBlk;
        }

        /// <summary> Gets library of failsafe blocks defined by this Knowhow. </summary>
        /// <returns> Libraries of failsafe blocks. </returns>
        public IEnumerable<IFailsafeLibDescr> GetFLibDescrs()
        {
            return LibKnowledge.Libraries;
        }

        /// <summary>Gets library knowledge instance.</summary>
        public IFailsafeLibKnowledge LibKnowledge
        {
            get
            {
                return LibraryDataSetInstance.LibKnowledge;
            }
        }

        /// <summary>
        /// Gets library descriptor by authorname.
        /// </summary>
        ///
        /// <param name="authorname">The authorname which defines the library.</param>
        ///
        /// <returns>Failsafe library description with authorname matching or <code>null</code></returns>
        public IFailsafeLibDescr GetFLibDescrByAuthor(string authorname)
        {
            // A null author throws here, so callers that read the author from a block header pass
            // that exception on when the header has no author.
            if (authorname == null)
            {
                throw new ArgumentNullException("authorname");
            }

            // The knowledge may be absent; in that case both lookups are skipped and the method
            // returns null instead of throwing.
            if (LibraryDataSetInstance.LibKnowledge != null)
            {
                foreach (IFailsafeLibDescr badl in LibraryDataSetInstance.LibKnowledge.Libraries)
                {
                    if (badl.GetAuthorName() == authorname)
                    {
                        return badl;
                    }
                }
            }

            // This workaround provides compatibility for old Control projects.
            // Old control projects can only contain older library functions, which also contain
            // DSAFETY1 too.
            if (authorname.StartsWith("DSAFETY", StringComparison.Ordinal) && LibraryDataSetInstance.LibKnowledge != null)
            {
                foreach (IFailsafeLibDescr badl in LibraryDataSetInstance.LibKnowledge.Libraries)
                {
                    if (badl.GetAuthorName() == "DSAFETY1")
                    {
                        return badl;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Determines whether the specified block type is a system block.
        /// </summary>
        /// <param name="type">The type of the block to be checked.</param>
        /// <returns>
        /// <c>true</c> if a block of the specified type is a system block; otherwise, <c>false</c>.
        /// </returns>
        public bool IsFSystemBlk(FailsafeBlockType type)
        {
            return GetFLibBlkType(type) == FlibBlkType.FSystemBlk;
        }

        /// <summary>
        /// Computes the block type of the specified core block and checks if the specified core block is a system block.
        /// </summary>
        /// <param name="coreblock">
        /// The core block.
        /// </param>
        /// <returns>
        /// <c>true</c> if the specified core block is a system block; otherwise, <c>false</c>.
        /// </returns>
        public bool IsFSystemBlk(ICoreObject coreblock)
        {
            // The block type is computed through the base know-how interface and then grouped by
            // the same mapping as the type-based overload.
            return IsFSystemBlk(((IFailsafeKnowHow)this).GetS7FBlkType(coreblock));
        }

        /// <inheritdoc />
        public IFailsafeLibDescr GetDSafetyLibDescr()
        {
            // The "DSAFETY1" library is preferred, with "SafeSys" tried only when it is absent;
            // null when neither exists.
            var library = GetFLibDescrByAuthor("DSAFETY1");
            if (library == null)
            {
                library = GetFLibDescrByAuthor("SafeSys");
            }

            return library;
        }

        /// <summary>
        /// Determines whether the specified block is a send block.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <returns>
        /// True, if <code>block</code> is not <code>null</code>
        /// and its library fun/fb is SENDDP.
        /// </returns>
        public bool IsSendBlk(IOfflineBlockBase block)
        {
            // Same lookup as for receive blocks, differing only in the expected SendDP type.
            if (block != null)
            {
                string author = block.HeaderAuthor;
                string name = block.HeaderName;

                IFailsafeLibDescr badl = GetFLibDescrByAuthor(author);
                IFailsafeLibBlkDescr bkd = null;
                if (badl != null)
                {
                    bkd = badl.GetFLibBlkDescrByName(name);
                }

                if ((bkd != null) && (bkd.GetLibBlkType() == FailsafeBlockType.SendDP))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the FBId of the specified block.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <returns>The FBId in the block knowledge which corresponds to the specified block.
        ///   If the block is not listed in the block knowledge the return value is zero.</returns>
        public int GetFbid(IOfflineBlockBase block)
        {
            int fbid = 0;

            if (block != null)
            {
                string author = block.HeaderAuthor;
                string name = block.HeaderName;

                IFailsafeLibDescr badl = GetFLibDescrByAuthor(author);
                IFailsafeLibBlkDescr bkd = null;
                if (badl != null)
                {
                    bkd = badl.GetFLibBlkDescrByName(name);
                    if (bkd != null)
                    {
                        // Only the low 16 bits of the stored ID are reported, so a descriptor
                        // value of 0x12345 gives 0x2345; a block with no matching library or
                        // descriptor keeps the initial zero.
                        fbid = bkd.FbId & 0xFFFF;
                    }
                }
            }

            return fbid;
        }

        /// <inheritdoc />
        public string GetVersionGuid(IFCpu fCpu, string blockName)
        {
            // Returns null rather than throwing when no library knowledge is loaded.
            if ((LibraryDataSetInstance != null) && (LibraryDataSetInstance.LibKnowledge != null))
            {
                return LibraryDataSetInstance.LibKnowledge.GetVersionGuid(fCpu, blockName);
            }

            return null;
        }

        /// <summary>Gets the intrinsic info of the instruction with the given gateName.</summary>
        /// <param name="target">The target, the gate is for.</param>
        /// <param name="gateName">Name of the gate.</param>
        /// <returns>Intrinsic info or null.</returns>
        public IIntrinsicInfo GetIntrinsicInfo(IFCpu target, string gateName)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            if (gateName == null)
            {
                throw new ArgumentNullException("gateName");
            }

            foreach (IFailsafeLibDescr badl in GetFLibDescrs())
            {
                foreach (IFailsafeLibInstruction din in badl.Instructions)
                {
                    // Gate names match ignoring case, and the first implementation that yields
                    // info for this target wins; later libraries are not searched once one
                    // matches.
                    if (gateName.Equals(din.GateName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        foreach (IFailsafeLibImplementation dib in din.GetInstructionImplementations())
                        {
                            IIntrinsicInfo info = dib.GetIntrinsicInfo(target, gateName);
                            if (info != null)
                            {
                                return info;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>Gets all intrinsic infos.</summary>
        /// <param name="target">The target FCpu.</param>
        /// <returns>A list with all infos.</returns>
        public List<IIntrinsicInfo> GetAllIntrinsicInfos(IFCpu target)
        {
            var infos = new List<IIntrinsicInfo>();
            foreach (IFailsafeLibDescr desc in GetFLibDescrs())
            {
                foreach (IFailsafeLibInstruction ins in desc.Instructions)
                {
                    // The upper-cased gate is passed back into the lookup, which compares
                    // case-insensitively, so it resolves to the first matching instruction across
                    // all libraries. Two instructions with the same gate name can therefore add
                    // the same info twice.
                    string implGate = ins.GateName.ToUpper(CultureInfo.InvariantCulture);
                    IIntrinsicInfo info = GetIntrinsicInfo(target, implGate);
                    if (info != null)
                    {
                        infos.Add(info);
                    }
                }
            }

            return infos;
        } 

        /// <summary>Gets the element (it could be either LibElement or ImplementationElement) description with the given version GUID.</summary>
        /// <param name="versionGuid">The version GUID.</param>
        /// <returns>Returns ILibElementDescrGeneral based on version GUID, null if not found.</returns>
        public IFailsafeLibElementDescr GetFLibElementDecrByVersionGuid(string versionGuid)
        {
            // System library elements are searched before instruction implementations, so a
            // version GUID present in both returns the library element.
            LibElementType let = GetLibraryTypeByVersionGuid(versionGuid);
            if (let != null)
            {
                return let;
            }

            return GetLibraryImplementationByVersionGuid(versionGuid);
        }

        /// <summary>
        /// This checks if the given typeguid belongs to known Failsafe Library element.
        /// </summary>
        /// <param name="typeGuid">typeGuid to be checked.</param>
        /// <returns>
        /// True if the given typeguid is element of Failsafe library, False otherwise.
        /// </returns>
        public bool IsTypeGuidSpecifyingFailsafeLibraryElement(string typeGuid)
        {
            return GetLibraryElementTypeByTypeGuid(typeGuid) != null;
        }

        /// <summary>
        /// Returns the Flib block type of the given FS7Blktype.
        /// </summary>
        /// <param name="s7FBlkType">FS7Blktype</param>
        /// <returns>The Flib block type.</returns>
        private FlibBlkType GetFLibBlkType(FailsafeBlockType s7FBlkType)
        {
            FlibBlkType retVal = FlibBlkType.FUnknown;
            // Block types not listed in either group, such as CommFD, Undefined or any later
            // value, map to FUnknown and so are neither application nor system blocks.
            switch (s7FBlkType)
            {
                case FailsafeBlockType.User:
                case FailsafeBlockType.SendDP:
                case FailsafeBlockType.RcvDP:
                    retVal = FlibBlkType.FApplicationBlk;
                    break;
                case FailsafeBlockType.Driver:
                case FailsafeBlockType.Image:
                case FailsafeBlockType.Ctrl:
                case FailsafeBlockType.CtrlTMR:
                case FailsafeBlockType.RtgDET:
                case FailsafeBlockType.Diag:
                case FailsafeBlockType.WarmRS:
                    retVal = FlibBlkType.FSystemBlk;
                    break;
            }

            return retVal;
        }

        private LibElementType GetLibraryTypeByVersionGuid(string guid)
        {
            // Only libraries of the concrete LibraryType are searched; other descriptor
            // implementations are skipped. Unlike the author lookup, a null knowledge object is
            // not guarded here.
            foreach (LibraryType datatype1 in LibraryDataSetInstance.LibKnowledge.Libraries.OfType<LibraryType>())
            {
                // Library Types
                foreach (LibElementType element in datatype1.SystemLibrary)
                {
                    // Version GUIDs are compared case-insensitively, so differences in hex letter
                    // case do not prevent a match.
                    if (element.VersionGUID.Equals(guid, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return element;
                    }
                }
            }
            return null;
        }

        private ImplementationType GetLibraryImplementationByVersionGuid(string guid)
        {
            foreach (LibraryType datatype1 in LibraryDataSetInstance.LibKnowledge.Libraries.OfType<LibraryType>())
            {
                // Library Types
                foreach (InstructionType element in datatype1.ElementLibrary)
                {
                    foreach (ImplementationType element2 in element.Implementations)
                    {
                        if (element2.VersionGUID.Equals(guid, StringComparison.InvariantCultureIgnoreCase))
                        {
                            return element2;
                        }
                    }
                }
            }
            return null;
        }

        /// <inheritdoc />
        protected override FailsafeBlockType GetS7FBlkTypeSTL(string headerName, string family, string author)
        {
            FailsafeBlockType retVal;

            IFailsafeLibBlkDescr bkd = null;
            // Library lookup is repeated here; each call walks all libraries again.
            if (GetFLibDescrByAuthor(author) != null)
            {
                bkd = GetFLibDescrByAuthor(author).GetFLibBlkDescrByName(headerName);
            }

            // A library descriptor with a defined type takes precedence over every family-based
            // rule below; an Undefined type from the descriptor falls through to the family
            // checks.
            if (bkd != null && bkd.GetLibBlkType() != FailsafeBlockType.Undefined)
            {
                retVal = bkd.GetLibBlkType();
            }
            else if (author.Contains("DSAFETY") || author.Contains("Safe") || GetFLibDescrByAuthor(author) != null)
            {
                if (family == "F_DRIVER" || family == "F_IMAGE" || family == "F_CTRL")
                {
                    if (family == "F_DRIVER")
                    {
                        retVal = FailsafeBlockType.Driver;
                    }
                    else if (family == "F_CTRL")
                    {
                        retVal = FailsafeBlockType.Ctrl;
                    }
                    else
                    {
                        retVal = FailsafeBlockType.Image;
                    }
                }
                else if (family == "F_SENDDP")
                {
                    retVal = FailsafeBlockType.SendDP;
                }
                else if (family == "F_RCVDP")
                {
                    retVal = FailsafeBlockType.RcvDP;
                }
                else if (family == "F_RTGCO2")
                {
                    retVal = FailsafeBlockType.RtgDET;
                }
                else if (family == "F_WARMRS")
                {
                    retVal = FailsafeBlockType.WarmRS;
                }
                else
                {
                    retVal = FailsafeBlockType.User;
                }
            }
            else if ((headerName.Length >= 3 && headerName.Substring(0, 3) == "FCO") || (author.StartsWith("FALG") && family.Length >= 3 && family.Substring(0, 3) == "FCO"))
            {
                retVal = FailsafeBlockType.CommFD;
            }
            else
            {
                retVal = FailsafeBlockType.User;
            }

            return retVal;
        }

        private LibElementType GetLibraryElementTypeByTypeGuid(string typeGuid)
        {
            foreach (LibraryType datatype1 in LibraryDataSetInstance.LibKnowledge.Libraries.OfType<LibraryType>())
            {
                // Library Types
                foreach (LibElementType libElement in datatype1.SystemLibrary)
                {
                    if (libElement.TypeGUID.Equals(typeGuid, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return libElement;
                    }
                }
            }

            return null;
        }
    }
}
