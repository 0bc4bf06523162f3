using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

using Siemens.Automation.Basics.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Spl;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport;
using Siemens.Welrator.HwConfiguration.Connections.Model;


namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags
{
    /// <summary>
    /// Collects type entries per category, area limits and configured type buffers for one PLC,
    /// then writes them as sections of a blob. All exploration happens in the constructor.
    /// </summary>
    internal class PlcTypeExplorer
    {
        // This class explores the complete PLC and adds the data about
        // all types to dictionaries that an be queried at the end.

        // This list contains all folders that we need to explore.
        private static readonly List<string> s_FolderList = new List<string>
                {
                    "Siemens.Automation.DomainModel.FolderData.TechnologicalParamFolder",
                    "Siemens.Automation.DomainModel.FolderData.ProgramBlocksFolder",
                    "Siemens.Automation.DomainModel.FolderData.ControllerDataTypeFolder"
                };


        internal static readonly String[] relationNames = { "Children" };

        // Block and area types derived from the type RIDs
        internal enum PlcBlockType
        {
            None = 0,
            SDT,
            SDT_Arr,
            SFC,
            SFB,
            LibFBT,
            LibFB,
            LibFC,
            LibFCT,
            LibUDT,
            LibProblems,
            UDT,
            FB,
            DB,
            FC,
            OB,
            FBT,
            FCT,
            Dict,
            DictV11,
            IArea,
            QArea,
            MArea,
            Const,
            TArea,
            CArea,
        }

        #region private
        private Dictionary<TypeCategory, List<SdbTypeEntry>> m_Items;

        /// <summary>
        /// One serialized type entry, where ClassicSize holds the bit length of the data type.
        /// </summary>
        private struct SdbTypeEntry
        {
            internal String Name;
            internal uint ObjectRid;
            internal uint TypeRid;
            internal ushort ClassicSize;
        }

        /// <summary>
        /// The order of these values does not decide the output order, which follows the PBL ids
        /// from GetPblIdForTypeCategory.
        /// </summary>
        internal enum TypeCategory
        {
            // TAG_TYPES categories
            SDT,
            SFB,
            LibFBT,
            LibFB,
            LibUDT,
            UDT,
            FB,
            DB,
        }

        // This dictionary contains the maximum number of items (Bits) for input, output Memory etc.
        // The values are read from the CPU.
        private readonly Dictionary<PlcBlockType, long> m_MaxItemsPerBlockType;

        private const string c_Block_OB = "Block_OB";
        private const string c_Block_FB = "Block_FB";
        private const string c_Block_SFB = "Block_SFB";
        private const string c_Block_UDT = "Block_UDT";
        private const string c_Block_DB = "Block_DB";
        private const string c_Block_SDT = "Block_SDT";

        #endregion


        #region Construct
        /// <summary>
        /// constructor parses a station (Cpu) <br/>
        /// Reads all types from the station
        /// </summary>
        /// <param name="plc">plc to work on</param>
        public PlcTypeExplorer(ICoreObject plc)
        {
            this.m_Plc = plc;
            m_Browsable = ((System.IServiceProvider)plc).GetService(typeof(IBrowsable)) as IBrowsable;
            // m_Items must be filled before exploring, because AddStructureInfoBlock indexes into
            // it without creating lists.
            InitItems();
            // The limits dictionary must exist before InitLimits writes into it.
            m_MaxItemsPerBlockType = new Dictionary<PlcBlockType, long>();
            InitLimits();
            ExploreFolderRecursively(m_Browsable);
        }

        #endregion

        #region ExploreMethods
        /// <summary>
        /// Recursively browses the given folder, also handling subfolders
        /// </summary>
        /// <param name="root">Folder to iterate recursively</param>
        private void ExploreFolderRecursively(IBrowsable root)
        {
            IBrowsableCollection children = GetChildren(root);
            foreach (IBrowsable child in children)
            {
                // Only the three listed folder types are scanned for types. Software units folders
                // are only descended into so that their own program folders are found, and all
                // other folders are skipped.
                string type = child.GetBrowsableType().TypeName;

                // parse supported folder only's
                if (s_FolderList.Contains(type))
                {
                    ExploreTypesRecursively(child);
                }
                else if (type == s_SoftwareUnitsFolder)
                {
                    ExploreFolderRecursively(child);
                }
            }
        }

        /// <summary>
        /// Initialization of the dictionary of attributes.
        /// </summary>
        private void InitItems()
        {
            m_Items = new Dictionary<TypeCategory, List<SdbTypeEntry>>()
                           {
                           {TypeCategory.FB, new List<SdbTypeEntry>()},
                           {TypeCategory.LibFB, new List<SdbTypeEntry>()},
                           {TypeCategory.LibFBT, new List<SdbTypeEntry>()},
                           {TypeCategory.LibUDT, new List<SdbTypeEntry>()},
                           {TypeCategory.UDT, new List<SdbTypeEntry>()},
                           {TypeCategory.SDT, new List<SdbTypeEntry>()},
                           {TypeCategory.SFB, new List<SdbTypeEntry>()},
                           {TypeCategory.DB, new List<SdbTypeEntry>()},
            };

            // Arrange the type categories sorted by PBL ID for easy lookups
            m_TypeCategoriesOrderedByPblId = new SortedDictionary<byte, TypeCategory>();
            // Every TypeCategory value must have a PBL id, or GetPblIdForTypeCategory throws. The
            // ids must also be unique, or Add throws on the duplicate key.
            foreach (TypeCategory enumValue in Enum.GetValues(typeof(TypeCategory)))
            {
                m_TypeCategoriesOrderedByPblId.Add(GetPblIdForTypeCategory(enumValue), enumValue);
            }
        }

        /// <summary>
        /// Initialization of maximum area sizes of Input, Output,... Memory and so on.
        ///
        /// @desc We read them from the CPU
        /// </summary>
        private void InitLimits()
        {
            IHwcnBasicsFacade hwcnBasicsFacade = GeneralUtilities.GetWorkingContext(m_Plc)?.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as IHwcnBasicsFacade;

            // Without the facade or the config object, no limits are stored at all, so every area
            // size later serializes as 0 and the dump lists no areas.
            if (hwcnBasicsFacade == null)
                return;

            IConfigBase cpuConfigObject = hwcnBasicsFacade.GetConfigObject(m_Plc);
            void GetAndStoreCpuLimit(PlcBlockType areaType, string attributeName)
            {
                AttributeAccessCode accessCode = new AttributeAccessCode();
                long maxLogicalAddress = ((IConfigObject)cpuConfigObject).AttributeAccess.GetAnyAttribute<long>(attributeName,
                                                                                          accessCode, 0L);

                if (accessCode.IsOkay && maxLogicalAddress > 0)
                {
                    // +1: use not max, but the size itself
                    m_MaxItemsPerBlockType[areaType] = maxLogicalAddress + 1;
                }
                else
                {
                    // A failed read or a non-positive value stores 0, so every requested area
                    // still has an entry.
                    m_MaxItemsPerBlockType[areaType] = 0;
                }
            };


            if (cpuConfigObject == null) return;

            GetAndStoreCpuLimit(PlcBlockType.IArea, "MaxInputLogicalAddress");
            GetAndStoreCpuLimit(PlcBlockType.QArea, "MaxOutputLogicalAddress");
            GetAndStoreCpuLimit(PlcBlockType.MArea, "IecplMaxMemory");
            GetAndStoreCpuLimit(PlcBlockType.CArea, "IecplMaxCounter");
            GetAndStoreCpuLimit(PlcBlockType.TArea, "IecplMaxTimer");

            // Const has no CPU limit and is always recorded as 0 once the config object exists.
            m_MaxItemsPerBlockType[PlcBlockType.Const] = 0;
        }

        /// <summary>
        /// Get all children of the browsable
        /// </summary>
        /// <param name="browsable">Browsable that shall be iterated</param>
        /// <returns>All children of the given browsable</returns>
        private IBrowsableCollection GetChildren(IBrowsable browsable)
        {
            var children = browsable.GetRelatedObjects(relationNames);
            return children;
        }


        /// <summary>
        /// Recursively explores all types stored in the given collection (and its children) and saves all important information in dictionaries
        /// </summary>
        /// <param name="browsable">the browsable whose children are explored recursively</param>
        private void ExploreTypesRecursively(IBrowsable browsable)
        {
            if (browsable == null)
            {
                return;
            }

            IBrowsableCollection children = GetChildren(browsable);
            // A missing or empty child collection ends this branch of the recursion.
            if (children == null || children.Count == 0)
            {
                return;
            }

            foreach (IBrowsable child in children)
            {
                // handle current instance if it supports IStructureItem
                var serviceProvider = child as System.IServiceProvider;
                if (serviceProvider != null)
                {
                    var structureItem = serviceProvider.GetService(typeof(IStructureItem)) as IStructureItem;
                    if (structureItem != null)
                    {
                        // Every item is handled first and then its children are explored, so
                        // nested blocks inside a folder are reached too.
                        HandleItem(structureItem);
                    }
                }

                // continue recursing
                ExploreTypesRecursively(child);
            }
        }

        /// <summary>
        /// Adds the type of a block structure to the type dictionary
        /// </summary>
        /// <param name="structureItem"></param>
        public void HandleItem(IStructureItem structureItem)
        {
            StructureItemWrapper sItem = new StructureItemWrapper(structureItem);

            // Non-struct items are ignored. OB structures are matched but deliberately record
            // nothing, and unlisted block kinds fall through without effect.
            if (!sItem.IsStruct)
            {
                return; // only structures are handled
            }

            string objRealname = structureItem.DataType.CtsDataType.RealName();

            structureItem.DataType.Struct.RealName();

            switch (objRealname)
            {
                case c_Block_OB:
                    {
                        break;
                    }
                case c_Block_FB:
                case c_Block_SFB:
                case c_Block_UDT:
                case c_Block_DB:
                case c_Block_SDT:
                    {
                        this.AddTypeToDictionary(structureItem);
                        break;
                    }
            }
        }

        /// <summary>
        /// Stores the given structure's type in a local dictionary
        /// </summary>
        /// <param name="structureItem"></param>
        internal void AddTypeToDictionary(IStructureItem structureItem)
        {

            var typeInfo = structureItem.GetService(typeof(IStructureRootTypeInfo)) as IStructureRootTypeInfo;
            if (typeInfo != null)
            {
                uint tRid = typeInfo.TypeRID;
                // When two items share a type RID, the first one found is kept.
                if (!m_AllTypesDictionary.ContainsKey(tRid))
                {
                    this.m_AllTypesDictionary.Add(tRid, structureItem);
                }
            }
        }


        /// <summary>
        /// Adds the configured types of the given root type info, once per type RID.
        /// </summary>
        /// <param name="rootTypeInfo">type info of the root object</param>
        /// <param name="sItem">structure item the type belongs to</param>
        internal void AddConfiguredTypes(IStructureRootTypeInfo rootTypeInfo, IStructureItem sItem)
        {
            // Each type RID contributes its configured types only once.
            if (this.m_UsedTypesDictionary.ContainsKey(rootTypeInfo.TypeRID))
            {
                return;
            }

            var configuredTypes = rootTypeInfo.ConfiguredTypes;
            // A null ConfiguredTypes records the RID without a structure item, so the type is
            // handled only once and is left out of the dump.
            if (configuredTypes == null)
            {
                new StructureItemWrapper(sItem);
                m_UsedTypesDictionary.Add(rootTypeInfo.TypeRID, null);
                return;
            }

            foreach (byte[] bytes in configuredTypes)
            {
                m_ConfiguredTypes.Add(bytes);
            }

            m_UsedTypesDictionary.Add(rootTypeInfo.TypeRID, sItem);
        }

        /// <summary>
        /// This method explores the typeinfo managing root types of a given object
        /// adding its information to internal structures
        /// </summary>
        ///
        internal void HandleRootObject(StructureItemWrapper wrapper)
        {
            uint definingTypeRID = 0;


            //find out the type defining root (referenced types/imported types)
            StructureItemWrapper typeDefiningItemWrapper = GetTypeDefiningObject(wrapper);

            //If data block, handle the defining block first, so that the referenced type information can be added
            if (typeDefiningItemWrapper != null)
            {
                // The defining type is handled first, so its configured types and entry are added
                // before the entry of the object that uses it. Its RID stays 0 when it has no root
                // type info.
                definingTypeRID = this.HandleTypeObject(typeDefiningItemWrapper);
            }

            var rootTypeInfo = wrapper.StructureItem.GetService(typeof(IStructureRootTypeInfo)) as IStructureRootTypeInfo;

            if (rootTypeInfo == null)
            {
                if (typeDefiningItemWrapper == null)
                {
                    // Objects without own or defining type information are skipped.
                    return;
                }

                // A tag of this kind gets no entry of its own.
                if (!wrapper.IsEamtzTag) //an eamtz tag is not a root
                {
                    AddStructureInfoBlock(wrapper.FullName, PatchTypeRid(wrapper, definingTypeRID), wrapper);
                }
            }
            else //if there is a rootTypeInfo handle the root object itself (defined types/own types)
            {
                // Objects with a defining type take their configured types from it, so they are
                // added here only for objects that define their own type.
                if (typeDefiningItemWrapper == null)
                {
                    this.AddConfiguredTypes(rootTypeInfo, wrapper.StructureItem);
                }

                //Add the type of the root object
                AddStructureInfoBlock(wrapper.FullName, PatchTypeRid(wrapper, rootTypeInfo.TypeRID), wrapper);
            }
        }

        private uint PatchTypeRid(StructureItemWrapper wrapper, uint typeRID)
        {
            if (wrapper.IsRoot)
            {
                if ((typeRID & 0xFFDF0000) == 0x02010000)
                {
                    // The type RID is replaced by 0x92000000 plus the block number, so block 5
                    // gives 0x92000005 whatever the original lower bits were.
                    return 0x92000000 + (uint)wrapper.GetBlockNumber();
                }
                else if ((typeRID & 0xDFFF0000) == 0x99000000)
                {
                    return 0x92000000 + (uint)wrapper.GetBlockNumber();
                }
                else if ((typeRID & 0xffff0000) == 0x91000000)
                {
                    if (!wrapper.IsOptimized())
                    {
                        // The mask clears the second byte and the add puts the marker in its
                        // place. For example, 0x91000123 becomes 0x91FF0123 when not optimized,
                        // 0x91FD0123 when optimized and non-retain, and 0x91FE0123 otherwise.
                        return 0x00ff0000 + (typeRID & 0xFF00FFFF);
                    }
                    if(GeneralUtilities.IsDataBlockNonRetain(wrapper.RootCoreObject))
                    {
                        return 0x00FD0000 + (typeRID & 0xFF00FFFF);
                    }
                    return 0x00FE0000 + (typeRID & 0xFF00FFFF);
                }
            }

            return typeRID;
        }

        /// <summary>
        /// Handles the type of a member structure.
        /// </summary>
        /// <param name="sItem"></param>
        internal void HandleMemberStructure(StructureItemWrapper sItem)
        {
            //Lookup in typemap to resolve datatype
            var si = sItem.StructureItem.GetService(typeof(IStructureMemberTypeInfo)) as IStructureMemberTypeInfo;
            // Anonymous structures are described by their parent and need no type entry.
            if (si?.IsAnonymousStructure == true)
            {
                return; //For detail structures no further type handling.
            }

            var typeObjWrapper = GetTypeDefiningObject(sItem);

            // If no defining object is found, the type is looked up by member type RID among the
            // types collected during exploration.
            if (typeObjWrapper == null && si != null && m_AllTypesDictionary.TryGetValue(si.TypeRID, out var value))
            {
                typeObjWrapper = new StructureItemWrapper(value as IStructureItem);
            }

            if (typeObjWrapper == null)
            {
                return;
            }

            this.HandleTypeObject(typeObjWrapper);
        }

        private uint HandleTypeObject(StructureItemWrapper typeObjectWrapper)
        {

            if (typeObjectWrapper == null)
            {
                return 0;
            }

            var rootTypeInfo = typeObjectWrapper.StructureItem.GetService(typeof(IStructureRootTypeInfo)) as IStructureRootTypeInfo;
            if (rootTypeInfo == null)
            {
                return 0;
            }

            //Type already handled?
            if (m_UsedTypesDictionary.ContainsKey(rootTypeInfo.TypeRID))
            {
                return rootTypeInfo.TypeRID;
            }

            this.AddConfiguredTypes(rootTypeInfo, typeObjectWrapper.StructureItem);
            this.AddStructureInfoBlock(typeObjectWrapper.FullName, rootTypeInfo.TypeRID, typeObjectWrapper);
            return rootTypeInfo.TypeRID;

        }

        internal static bool CheckBlockIsUpToDate(IStructureItem structureItem)
        {
            var wrapper = new StructureItemWrapper(structureItem);

            // Non-struct items count as up to date because they carry no compiled type.
            if (!wrapper.IsStruct)
            {
                return true;
            }

            var si = structureItem.GetService(typeof(IStructureRootTypeInfo)) as IStructureRootTypeInfo;
            if (si != null)
            {
                return si.IsConsistentAndCompiled;
            }

            // Without its own root type info, the item is up to date only if its defining type
            // exists and is consistent and compiled.
            var typeDefiningItemWrapper = GetTypeDefiningObject(wrapper);

            var root = typeDefiningItemWrapper?.StructureItem.GetService(typeof(IStructureRootTypeInfo)) as IStructureRootTypeInfo;
            return root != null && root.IsConsistentAndCompiled;
        }



        /// <summary>
        /// This method gets the wrapper containing the datatype information depending on whether its imported or its own type.
        /// </summary>
        /// <param name="sItem">structureitem</param>
        /// <returns>StructureItemWrapper  returns null if there is no object of that type containing valid information</returns>
        private static StructureItemWrapper GetTypeDefiningObject(StructureItemWrapper sItem)
        {

            /*
             * Imported Object,User defined types (also: non consistent parent or referent type )
             *
             */
            var selfCoreObjService = sItem.DataType as System.IServiceProvider;
            if (selfCoreObjService != null)
            {
                var sRoot = selfCoreObjService.GetService(typeof(IStructureRoot)) as IStructureRoot;
                if (sRoot != null)
                {
                    var coreObj = sRoot.GetService<IStructureItem>();
                    //Only create new citem if citem is valid type object
                    if (coreObj != null && coreObj != sItem.StructureItem)
                    {
                        return new StructureItemWrapper(coreObj);
                    }
                }
            }

            /*
             * User defined types (also: non consistent parent or referent type )
             *
             */
            if (sItem.IsUserDefinedType())
            {
                var udt = sItem.DataType as IUserDefinedDataType;
                if (udt == null || !udt.IsUserDefinedType || udt.UserDefinedType == null)
                {
                    return null; //invalid datatype
                }

                IStructureRoot sr = udt.UserDefinedType;
                if (sr == null)
                {
                    return null;
                }

                return new StructureItemWrapper((IStructureItem)sr);
            }

            /*
             * linked datablocks (also: non consistent parent or referent type )
             */
            if (sItem.IsRoot)
            {
                // The master link is preferred, and the plain generated-from link is used only
                // when no master is found.
                ICoreObject linkedObj = CpuNode.GetIsGeneratedFromMaster(sItem);
                if (linkedObj == null)
                {
                    linkedObj = CpuNode.GetIsGeneratedFrom(sItem);
                }

                if (linkedObj != null)
                {
                    return new StructureItemWrapper(linkedObj);
                }
            }

            return null;
        }

        #endregion

        #region output

        /// <summary>
        /// Adds a type to the list of its type category
        /// </summary>
        /// <param name="name"></param>
        /// <param name="typeRID"></param>
        /// <param name="wrapper"></param>
        private void AddStructureInfoBlock(string name, uint typeRID, StructureItemWrapper wrapper)
        {
            SdbTypeEntry entry = new SdbTypeEntry();
            entry.Name = wrapper.FullName;
            entry.ObjectRid = wrapper.GetObjectRid();
            entry.TypeRid = typeRID;
            // BitLength is cast to ushort, so only its low 16 bits are stored.
            entry.ClassicSize = (ushort)wrapper.DataType.BitLength;
            m_Items[GetCategoryFromPlcBlockType(entry)].Add(entry);
        }

        /// <summary>
        /// This method does some lookups to find out the plc block type based on the RID of the type
        /// </summary>
        /// <param name="typeRid">Type identifier.</param>
        /// <returns>PlcBlockType enum or PlcBlockType.None</returns>
        private PlcBlockType GetBlockTypeFromTypeRid(uint typeRid)
        {
            // Only the upper 16 bits pick the block type. For example, 0x02050000 gives 0x0205,
            // whose high byte selects the library branch and whose low nibble 5 selects LibFB.
            uint blockType = typeRid >> 16;
            switch (blockType & 0xFF00)
            {
                // standard library types
                case 0x0200:
                    switch (blockType & 0x0F)
                    {
                        case 0x00: return PlcBlockType.SDT;
                        case 0x01: return PlcBlockType.SDT_Arr;
                        case 0x02: return PlcBlockType.SFC;
                        case 0x03: return PlcBlockType.SFB;
                        case 0x04: return PlcBlockType.LibFBT;
                        case 0x05: return PlcBlockType.LibFB;
                        case 0x06: return PlcBlockType.LibFC;
                        case 0x07: return PlcBlockType.LibFCT;
                        case 0x08: return PlcBlockType.LibUDT;
                        case 0x09: return PlcBlockType.LibProblems;
                    }
                    break;

                // area types
                case 0x9000:
                    // A high byte of exactly 0x90 always lands here, so the Dict case below is
                    // reached only through other bytes that reduce to 0x90.
                    switch (blockType & 0x0F)
                    {
                        case 0x00: return PlcBlockType.DictV11;
                        case 0x01: return PlcBlockType.IArea;
                        case 0x02: return PlcBlockType.QArea;
                        case 0x03: return PlcBlockType.MArea;
                        case 0x04: return PlcBlockType.Const;
                        case 0x05: return PlcBlockType.TArea;
                        case 0x06: return PlcBlockType.CArea;
                    }
                    break;

                default:
                    // Masking with 0xD7 clears bits 0x20 and 0x08 of the high byte, so for example
                    // 0xB2 and 0x9A both map to DB like 0x92.
                    switch ((blockType >> 8) & 0xD7u)
                    {
                        case 0x0091: return PlcBlockType.UDT;
                        case 0x0092: return PlcBlockType.DB;
                        case 0x0093: return PlcBlockType.FB;
                        case 0x0094: return PlcBlockType.FC;
                        case 0x0095: return PlcBlockType.OB;
                        case 0x0096: return PlcBlockType.FBT;
                        case 0x0097: return PlcBlockType.FCT;
                        case 0x0090: return PlcBlockType.Dict;
                    }
                    break;
            }

            return PlcBlockType.None;
        }

        /// <summary>
        /// Gets the TypeCategory for a given type entry.
        /// </summary>
        /// <param name="entry">the type entry</param>
        /// <returns>Returns a TypeCategory</returns>
        private TypeCategory GetCategoryFromPlcBlockType(SdbTypeEntry entry)
        {

            // An object RID whose upper 16 bits are 0x8A0E forces the DB category before the type
            // RID is even looked at.
            if (entry.ObjectRid != 0 && (entry.ObjectRid >> 16) == 0x8A0E)
            {
                return TypeCategory.DB;
            }
            PlcBlockType blockType = GetBlockTypeFromTypeRid(entry.TypeRid);
            switch (blockType)
            {
                case PlcBlockType.SDT:
                    return TypeCategory.SDT;
                case PlcBlockType.SFB:
                    return TypeCategory.SFB;
                case PlcBlockType.LibFBT:
                    return TypeCategory.LibFBT;
                case PlcBlockType.LibFB:
                    return TypeCategory.LibFB;
                case PlcBlockType.LibUDT:
                    return TypeCategory.LibUDT;
                case PlcBlockType.UDT:
                    return TypeCategory.UDT;
                case PlcBlockType.DB:
                    return TypeCategory.DB;
                case PlcBlockType.FB:
                    return TypeCategory.FB;
                default:
                    // Unknown block types are filed under DB, so every entry always lands in one
                    // of the lists created in InitItems.
                    return TypeCategory.DB; // dont know what it is... better to tag it as DB..
            }
        }


        /// <summary>
        /// This function dumps all information that has been read into file.
        /// The logging is for debugging only.
        /// </summary>
        /// <param name="fileName"></param>
        internal void DumpDetails(string fileName)
        {
            // The file is overwritten, not appended to.
            var dbgFileStreamWriter = new StreamWriter(fileName, false);
            foreach (KeyValuePair<TypeCategory, List<SdbTypeEntry>> entry in m_Items)
            {
                dbgFileStreamWriter.WriteLine();
                dbgFileStreamWriter.WriteLine(@"=======================================================================================");
                dbgFileStreamWriter.WriteLine(entry.Key.ToString());
                dbgFileStreamWriter.WriteLine(@"=======================================================================================");
                dbgFileStreamWriter.WriteLine("{0,-55}   {1,8}   {2,8}  {3,8}",
                                              "Name",
                                              "ObjRid",
                                              "TypeRid",
                                              "BitSize");
                foreach (SdbTypeEntry element in entry.Value)
                {
                    dbgFileStreamWriter.WriteLine("{0,-55}   {1,8:X8}   {2,8:X8}  {3,8}", element.Name,
                                                  element.ObjectRid, element.TypeRid, element.ClassicSize);
                }
            }

            dbgFileStreamWriter.WriteLine();
            dbgFileStreamWriter.WriteLine("=======================================================================================");
            dbgFileStreamWriter.WriteLine("TAG_TABLES"); // TAG_TABLES and all subtables...
            dbgFileStreamWriter.WriteLine("=======================================================================================");
            dbgFileStreamWriter.WriteLine(string.Format("{0,-39}   {1,8}   {2,8}  {3,8}  {4,8}", "AreaType",
                                                       "ObjRid", "TypeRid", "MaximumSize", "Length name"));
            foreach (KeyValuePair<PlcBlockType, long> item in m_MaxItemsPerBlockType)
            {
                PlcBlockType areaType = item.Key;
                uint ObjRid = GetRidForBlockType(areaType);
                uint TypeRid = GetTypeInfoRidForBlockType(areaType);
                long MaximumSize = item.Value;
                int cbNameSize = 0;

                // The name length column is always 0 here, matching the zero written after each
                // area entry in SerializeAreaInfo.
                dbgFileStreamWriter.WriteLine(string.Format("{0,-39}   {1,8:X8}   {2,8:X8}   {3,8:X8}   {4,8}", areaType, ObjRid, TypeRid, MaximumSize, cbNameSize));
            }

            // write the configured types (complete contents of CONFIGURED_TYPES directory)
            dbgFileStreamWriter.WriteLine();
            dbgFileStreamWriter.WriteLine("=======================================================================================");
            dbgFileStreamWriter.WriteLine("CONFIGURED_TYPES read from");
            dbgFileStreamWriter.WriteLine("=======================================================================================");
            dbgFileStreamWriter.WriteLine(string.Format("{0,8}   {1,-55}   {2,-55}", "TypeRID", "Name", "DataType"));
            foreach (var kvpair in this.m_UsedTypesDictionary)
            {
                var structureItem = kvpair.Value;
                // Entries without a structure item are left out of the dump.
                if (structureItem == null)
                {
                    continue;
                }
                StructureItemWrapper wrapper = new StructureItemWrapper(structureItem);
                dbgFileStreamWriter.WriteLine(string.Format("{0,8:X8}   {1,-55}   {2,-55}", kvpair.Key, wrapper.FullName, wrapper.TagDataType));
            }

            dbgFileStreamWriter.Close();
            dbgFileStreamWriter.Dispose();
        }
        #endregion

        /// <summary>
        /// Serialize all CPU data into a blob
        /// </summary>
        /// <param name="creator"></param>
        /// <param name="version"></param>
        /// <param name="skipEmpty"></param>
        /// <returns></returns>
        internal int SerializeTypeInfo(BlobCreator creator, UInt32 version, bool skipEmpty = false)
        {
            int nEntries = 0;
            BlobCreator subCreator;
            byte[] blobDataBuffer;

            // SDB        = 0x02 (Dataset Block) v.1
            if (!skipEmpty || m_ConfiguredTypes.Count > 0)
            {
                creator.SerializeByte(2);
                creator.SerializeByte((byte)(version & 0xFF));

                subCreator = new BlobCreator();
                foreach (byte[] dataBuffer in m_ConfiguredTypes)
                {
                    // Each configured type is written with a 4-byte length prefix so a reader can
                    // split the payload. The count written after the length counts these buffers.
                    subCreator.SerializeUInt((uint)dataBuffer.Length);
                    subCreator.SerializeByteArray(dataBuffer);
                }

                blobDataBuffer = subCreator.ToByteArray();
                // The length written here counts the whole section: a 1-byte id, a 1-byte version,
                // a 4-byte length and a 4-byte count make 10 header bytes in front of the payload.
                creator.SerializeUInt((uint)blobDataBuffer.Length + 10);
                creator.SerializeUInt((uint)m_ConfiguredTypes.Count);
                creator.SerializeByteArray(blobDataBuffer);
                nEntries++;
            }

            // TAG_TYPES categories
            foreach (KeyValuePair<byte, TypeCategory> keyValuePair in m_TypeCategoriesOrderedByPblId)
            {
                bool found = m_Items.TryGetValue(keyValuePair.Value, out var items);
                // Without skipEmpty, every category is written, including empty ones, in ascending
                // PBL id order from the sorted dictionary.
                if (!skipEmpty || (found && items.Count != 0))
                {
                    creator.SerializeByte(keyValuePair.Key);
                    creator.SerializeByte((byte)(version & 0xFF));

                    subCreator = SerializeNamedEntry(items);
                    blobDataBuffer = subCreator.ToByteArray();
                    creator.SerializeUInt((uint)blobDataBuffer.Length + 10);
                    creator.SerializeUInt((uint)(items?.Count ?? 0));
                    creator.SerializeByteArray(blobDataBuffer);
                    nEntries++;
                }
            }

            // With skipEmpty, the area section is never written and the return value counts only
            // the sections that were written.
            if (skipEmpty) return nEntries;

            // Subarea VD        = 0x0B (Dictionary)
            creator.SerializeByte(0x0B);
            creator.SerializeByte((byte)(version & 0xFF));

            subCreator = new BlobCreator();
            SerializeAreaInfo(PlcBlockType.IArea, subCreator);
            SerializeAreaInfo(PlcBlockType.QArea, subCreator);
            SerializeAreaInfo(PlcBlockType.MArea, subCreator);
            SerializeAreaInfo(PlcBlockType.CArea, subCreator);
            SerializeAreaInfo(PlcBlockType.TArea, subCreator);
            // The count of 6 written below is fixed and must match the number of SerializeAreaInfo
            // calls here, which are written in the order I, Q, M, C, T, Const.
            SerializeAreaInfo(PlcBlockType.Const, subCreator);

            blobDataBuffer = subCreator.ToByteArray();
            creator.SerializeUInt((uint)blobDataBuffer.Length + 10);
            creator.SerializeUInt(6);
            creator.SerializeByteArray(blobDataBuffer);
            return ++nEntries;
        }

        /// <summary>
        /// Serializes the area info of the given area type.
        /// </summary>
        /// <param name="areaType">Area type e. g. MArea</param>
        /// <param name="subCreator"></param>
        private void SerializeAreaInfo(PlcBlockType areaType, BlobCreator subCreator)
        {
            uint ObjRid = GetRidForBlockType(areaType);
            if (ObjRid == 0)
            {
                // Only the six area types have RIDs. Any other block type, including None, throws
                // here instead of writing a zero RID.
                throw new InvalidOperationException("Cannot serialize area info for block type: " + areaType);
            }

            uint TypeRid = GetTypeInfoRidForBlockType(areaType);
            if (TypeRid == 0)
            {
                throw new InvalidOperationException("Cannot serialize area info for block type: " + areaType);
            }

            subCreator.SerializeUInt(ObjRid);
            subCreator.SerializeUInt(TypeRid);

            // The size is stored as a 16-bit value but written as a 4-byte uint followed by a
            // 2-byte zero.
            ushort MaximumSize = GetMaxNumElementsOfBlockType(areaType);
            subCreator.SerializeUInt(MaximumSize);
            subCreator.SerializeUShort(0);
        }

        private ushort GetMaxNumElementsOfBlockType(PlcBlockType areaType)
        {

            if (!m_MaxItemsPerBlockType.TryGetValue(areaType, out long MaximumSize))
                return 0;

            // The cast keeps only the low 16 bits, so a stored size of 65536 is written as 0. A
            // missing limit, such as when InitLimits returned early, is also written as 0.
            return (ushort)MaximumSize;
        }


        private static uint GetRidForBlockType(PlcBlockType areaType)
        {
            switch (areaType)
            {
                case PlcBlockType.None:
                case PlcBlockType.SDT:
                case PlcBlockType.SDT_Arr:
                case PlcBlockType.SFC:
                case PlcBlockType.SFB:
                case PlcBlockType.LibFBT:
                case PlcBlockType.LibFB:
                case PlcBlockType.LibFC:
                case PlcBlockType.LibFCT:
                case PlcBlockType.LibUDT:
                case PlcBlockType.LibProblems:
                case PlcBlockType.UDT:
                case PlcBlockType.FB:
                case PlcBlockType.DB:
                case PlcBlockType.FC:
                case PlcBlockType.OB:
                case PlcBlockType.FBT:
                case PlcBlockType.FCT:
                case PlcBlockType.Dict:
                case PlcBlockType.DictV11:
                    return 0;

                case PlcBlockType.IArea:
                    return 0x0080;

                case PlcBlockType.QArea:
                    return 0x0081;

                case PlcBlockType.MArea:
                    return 0x0082;

                case PlcBlockType.Const:
                    return 0x0085;

                case PlcBlockType.TArea:
                    return 0x0084;

                case PlcBlockType.CArea:
                    return 0x0083;

                default:
                    throw new ArgumentOutOfRangeException(nameof(areaType), areaType, null);
            }
        }


        /// <summary>
        /// Only the six area types have type RIDs. All other known block types return 0 and any
        /// unknown value throws.
        /// </summary>
        private static uint GetTypeInfoRidForBlockType(PlcBlockType areaType)
        {
            switch (areaType)
            {
                case PlcBlockType.None:
                case PlcBlockType.SDT:
                case PlcBlockType.SDT_Arr:
                case PlcBlockType.SFC:
                case PlcBlockType.SFB:
                case PlcBlockType.LibFBT:
                case PlcBlockType.LibFB:
                case PlcBlockType.LibFC:
                case PlcBlockType.LibFCT:
                case PlcBlockType.LibUDT:
                case PlcBlockType.LibProblems:
                case PlcBlockType.UDT:
                case PlcBlockType.FB:
                case PlcBlockType.DB:
                case PlcBlockType.FC:
                case PlcBlockType.OB:
                case PlcBlockType.FBT:
                case PlcBlockType.FCT:
                case PlcBlockType.Dict:
                case PlcBlockType.DictV11:
                    return 0;

                case PlcBlockType.IArea:
                    return 0x0900_1000;

                case PlcBlockType.QArea:
                    return 0x0900_2000;

                case PlcBlockType.MArea:
                    return 0x0900_3000;

                case PlcBlockType.Const:
                    return 0x0900_4000;

                case PlcBlockType.TArea:
                    return 0x0900_6000;

                case PlcBlockType.CArea:
                    return 0x0900_5000;

                default:
                    throw new ArgumentOutOfRangeException(nameof(areaType), areaType, null);
            }
        }

        /// <summary>
        /// Get the type ID from the enum element.
        /// </summary>
        /// <param name="enumValue">Enum: TypeCategory</param>
        /// <returns>Returns the ID from the PBL</returns>
        private static byte GetPblIdForTypeCategory(TypeCategory enumValue)
        {
            // These ids are the section ids written into the blob and decide the section order.
            switch (enumValue)
            {
                case TypeCategory.SDT:
                    return 0x03;
                case TypeCategory.SFB:
                    return 0x04;
                case TypeCategory.LibFBT:
                    return 0x05;
                case TypeCategory.LibFB:
                    return 0x06;
                case TypeCategory.LibUDT:
                    return 0x07;
                case TypeCategory.UDT:
                    return 0x08;
                case TypeCategory.FB:
                    return 0x09;
                case TypeCategory.DB:
                    return 0x0A;
                default:
                    throw new ArgumentOutOfRangeException(nameof(enumValue), enumValue, null);
            }
        }

        /// <summary>
        /// Reading out the entries (ObjId -> TypeId -> entryTypeId)
        /// </summary>
        /// <param name="entries"></param>
        private static BlobCreator SerializeNamedEntry(List<SdbTypeEntry> entries)
        {
            BlobCreator subCreator = new BlobCreator();
            // A null list produces an empty payload instead of an exception.
            if (entries != null)
            {
                foreach (SdbTypeEntry entry in entries)
                {
                    // Each entry holds the object RID, the type RID, the size as a 4-byte value
                    // and then the UTF-8 name.
                    subCreator.SerializeUInt(entry.ObjectRid);
                    subCreator.SerializeUInt(entry.TypeRid);
                    subCreator.SerializeUInt(entry.ClassicSize);
                    subCreator.SerializeByteArrayExt(2, Encoding.UTF8.GetBytes(entry.Name));
                }
            }
            return subCreator;
        }

        // this member dictionary contains all types found. Key is the TypeRID, Value is
        // the structure item of the type
        private Dictionary<uint, Object> m_AllTypesDictionary = new Dictionary<uint, Object>();

        // this member dictionary contains all types that are actually used in this project
        // key is the TypeRID, value the structure item
        private Dictionary<uint, IStructureItem> m_UsedTypesDictionary = new Dictionary<uint, IStructureItem>();

        private ICoreObject m_Plc;
        private IBrowsable m_Browsable;
        private SortedDictionary<byte, TypeCategory> m_TypeCategoriesOrderedByPblId;
        /// <summary>
        /// The configured types.
        /// </summary>
        private List<byte[]> m_ConfiguredTypes = new List<byte[]>();

        /// <summary>
        /// The software units folders.
        /// </summary>
        private readonly string s_SoftwareUnitsFolder = "Siemens.Automation.DomainModel.FolderData.ProgramUnitsFolder";
    }
}
