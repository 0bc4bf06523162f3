using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Utilities;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Documents;
using Siemens.Welrator.Lang.Model.Libraries;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.SharedServices;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Automation.CommonServices.Library.Model;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using FeatureToggles = Siemens.Welrator.Lang.SharedServices.FeatureToggles;

namespace Siemens.Welrator.PlcLanguages.PLInternal
{
    /// <summary>
    /// Provides helper functions for library operations
    /// </summary>
    public static class PLCLibraryUtilities
    {
        /// <summary>
        /// LibraryPartDisplayName as string constant
        /// </summary>
        public const string LibraryPartDisplayName = "LibraryPartDisplayName";

        /// <summary>
        /// LibraryPartName as string constant
        /// </summary>
        public const string LibraryPartName = "LibraryPartName";

        /// <summary>
        /// DearchivedS7CodeBlockName as string constant
        /// </summary>
        public const string DearchivedS7CodeBlockName = "IECPLDearchivedS7CodeBlock";

        /// <summary>
        /// String constant for key value pair in expando
        /// </summary>
        public const string LibrarySystemBlockFolder = "LibrarySystemBlockFolder";

        /// <summary>
        /// String constant for key value pair in expando
        /// </summary>
        public const string LibraryDBSubtype = "LibraryDBSubtype";

        /// <summary>
        /// String constant for key value pair in expando
        /// </summary>
        public const string LibraryDBCreationLanguage = "LibraryDBCreationLanguage";

        /// <summary>
        /// String constant for key value pair in expando
        /// </summary>
        public const string LibraryDBSystemBlockFolder = "LibraryDBSystemBlockFolder";

        /// <summary>
        /// String constant for key value pair in expando
        /// </summary>
        public const string IecplLibraryElementType = "IecplLibraryElementType";

        /// <summary>
        /// String constant for key value pair in expando
        /// </summary>
        public const string IecplLibraryElementDlcServiceID = "IecplLibraryElementDlcServiceID";

        /// <summary>
        /// String constant for key value pair in expando
        /// </summary>
        public const string IecplLibraryUIFillWord = "IecplLibraryUIFillWord";

        /// <summary>
        /// String constant for key value pair in expando
        /// </summary>
        public const string IecplLibraryBuildVersion = "IecplLibraryBuildVersion";

        /// <summary>
        /// String constant for key value pair in expando
        /// </summary>
        public const string IecplIsLibraryElement = "IecplIsLibraryElement";

        /// <summary>
        /// String constant for key value pair in expando
        /// </summary>
        public const string LibraryCodeblockSignature = "LibraryCodeblockSignature";

        /// <summary>
        /// String constant for key value pair in expando
        /// </summary>
        public const string LibraryCodeblockEncryptionKey = "LibraryCodeblockEncryptionKey";

        /// <summary>
        /// String constant for key value pair in expando
        /// </summary>
        public const string LibraryCodeblockCertificate = "LibraryCodeblockCertificate";

        /// <summary>
        /// String constant for key value pair in expando
        /// </summary>
        public const string LibraryCodeBlockTargetID = "LibraryCodeBlockTargetID";

        /// <summary>
        /// String constant for key value pair in expando
        /// </summary>
        public const string LibraryCodeblockCodeBackup = "LibraryCodeblockCodeBackup";

        /// <summary>
        /// String constant for key value pair in expando
        /// </summary>
        public const string LibraryCodeblockOptiInfoBackup = "LibraryCodeblockOptiInfoBackup";

        /// <summary>
        /// Specifies whether library type can be used for tags or not
        /// </summary>
        public const string LibraryElementUsableForTags = "LibraryElementUsableForTags";

        /// <summary>
        /// Specifies alarm relevance
        /// </summary>
        public const string AlarmingRelevant = "AlarmingRelevant";

        /// <summary>
        /// Specifies number of referenced callees
        /// </summary>
        public const string NumberOfReferencedCallees = "NumberOfReferencedCallees";

        /// <summary>
        /// Specifies callee with index i
        /// </summary>
        public const string CalleeRef = "CalleeRef";

        /// <summary>
        /// Specifies callee name with index i
        /// </summary>
        public const string CalleeName = "CalleeName";

        /// <summary>
        /// Find a <see cref="LibraryData"/>, <see cref="CodeBlockData"/>, <see cref="UserTypeData"/> or <see cref="FunctionBlockTemplateData"/> 
        /// in the PLC program by the "library" name stored at <see cref="IGeneralBlockSourceData.OriginalPartName"/> of <paramref name="originalPartName"/>.
        /// </summary>
        /// <param name="originalPartName">Original Part Name of the library type or the original instruction</param>
        /// <param name="controllerTarget">Controller target</param>
        /// <returns>Matching library type instance</returns>
        public static ICoreObject[] FindLibraryTypeInPlcProgramm(string originalPartName, ICoreObject controllerTarget)
        {
            if (null == originalPartName)
            {
                throw new ArgumentNullException("originalPartName");
            }

            if (null == controllerTarget)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            // include system blocks
            return FindLibraryTypeInPlcProgramm(originalPartName, controllerTarget, BlockClass.NoType, "CodeBlockData, UserTypeData, FunctionBlockTemplateData, SystemDatatypeData");
        }

        /// <summary>
        /// Find a <see cref="LibraryData"/>, <see cref="CodeBlockData"/>, <see cref="UserTypeData"/> or <see cref="FunctionBlockTemplateData"/> 
        /// in the PLC program by the "module type name" stored at <see cref="IGeneralBlockSourceData.OriginalPartName"/> of <paramref name="originalPartName"/>.
        /// </summary>
        /// <param name="originalPartName">Original Part Name of the library type or the original instruction</param>
        /// <param name="controllerTarget">Controller target</param>
        /// <param name="blockTypeFilter">The block type for filtering result</param>
        /// <param name="blockObjectFilter">The block object for filtering result</param>
        /// <returns>Matching library type instance</returns>
        public static ICoreObject[] FindLibraryTypeInPlcProgramm(string originalPartName, ICoreObject controllerTarget, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass blockTypeFilter, string blockObjectFilter)
        {
            if (null == originalPartName)
            {
                throw new ArgumentNullException("originalPartName");
            }

            if (null == controllerTarget)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            if (null == blockObjectFilter)
            {
                throw new ArgumentNullException("blockObjectFilter");
            }

            // We do not use 'equal', because for libraries with system code blocks the value can contain a major system version.
            string escapedOriginalPartName = originalPartName.EscapeForLikeQuery();

            //Resolve all code blocks irrespective of belongingToUnit by default SWObjectsBelongingToMe
            //else Filter the code blocks based on the SWObjectData_IUnitElementAttributes_BaseUnitData_Inverse
            //for e.g default Belonging unit is Not Defauult
            ISplSwUnit belongingToUnit = ((ICoreExtensionServiceFacade)CoreExtensionFacade.Instance).GetUnitService<ISplSwUnit>(controllerTarget);
            // By default every software object belonging to the controller target is searched;
            // this is replaced only when the target belongs to a unit that is not the default
            // unit.
            string belongingToUnitRelation = "SWObjectsBelongingToMe";
            if (belongingToUnit != null && !belongingToUnit.IsDefaultUnit)
            {
                belongingToUnitRelation = "SWObjectData_IUnitElementAttributes_BaseUnitData_Inverse";
            }

            // The match uses LIKE rather than equality; the part name is escaped first so wildcard
            // characters in it match literally. The relation picked above decides whether all
            // blocks of the controller are searched or only those of its non-default unit.
            string query = "USING Siemens.Automation.ObjectFrame USING Siemens.Automation.DomainModel USING Siemens.Welrator.Lang.Model.Blocks USING Siemens.Welrator.Lang.Model.Idents "
                + "SELECT block.OBJECTS FROM OBJECTS(" + controllerTarget.GetObjectType().FullName + ") ta, ta->" + belongingToUnitRelation + "<" + blockObjectFilter + "> block "
                + "WHERE " + string.Format("LIKE(block.IGeneralBlockSourceData.OriginalPartName, '{0}', false)", escapedOriginalPartName);
            // A block type filter is only valid together with the "CodeBlockData" object filter;
            // any other combination throws NotSupportedException before the query is built.
            if (BlockClass.NoType != blockTypeFilter)
            {
                if ("CodeBlockData" != blockObjectFilter)
                {
                    throw new NotSupportedException("Filtering by block type is only supported for CodeBlockData");
                }

                query += " AND block.IGeneralBlockSourceData.BlockType = Enum(BlockType." + blockTypeFilter.ToString() + ")";
            }

            IQueryExpression queryExpression = controllerTarget.Context.Persistence.CreateQuery(query);
            // The collection is disposed on leaving the block, so its content is copied to an
            // array first; an empty result yields an empty array, not null.
            using (ICoreObjectCollection objects = controllerTarget.Context.GetCoreObjectCollection(queryExpression, new ICoreObject[] { controllerTarget }, CollectionFlag.None))
            {
                return objects.ToArray();
            }
        }

        /// <summary>
        /// Determines whether the instruction is customer forbidden or is a Built-In instruction
        /// </summary>
        /// <param name="instruction">the instruction</param>
        /// <returns>True if instruction is customer forbidden or a built-in instruction otherwise false</returns>
        public static bool IsCustomerForbiddenInstruction(this ICoreObject instruction)
        {
            // Only a real IECPLInstructionData object is accepted; null, a TRef or any other type
            // throws ArgumentException.
            if (null == instruction || instruction.IsTRef || !instruction.IsTypeOf(IECPLInstructionData.FullName))
            {
                throw new ArgumentException("Unexpected value", "instruction");
            }

            // OriginalLibrary is expected in the form "guid:rest"; fewer than two colon-separated
            // parts means no library guid can be read and is reported as an internal error.
            string[] originalLibrary = instruction.GetAttributeSet<ICoreLibObjectAttributes>().OriginalLibrary.Split(':');
            if (originalLibrary.Length < 2)
            {
                throw new PLInternalException("Error getting the libguid!");
            }

            // is a built-in instruction or restricted instruction
            return string.Equals("300E7825-FE7B-4C97-89F3-4F5A06BD5CFA", originalLibrary[0].Trim(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Retrieve the type and version guid information stored on the _UDT_ and _FB_ for the given library block or _FC_ and instruction
        /// </summary>
        /// <param name="iecplObject">library type or library instruction</param>
        /// <param name="typeGuid">the type guid</param>
        /// <param name="versionGuid">the version guid</param>
        /// <param name="projLibLibraryType">the project library type or null if not found or an error occured</param>
        /// <returns>Return true if the information are avaliable, otherwise false</returns>
        public static bool GetLibraryTypeGuidInformations(ICoreObject iecplObject, out string typeGuid, out string versionGuid, out ICoreObject projLibLibraryType)
        {
            if (null == iecplObject)
            {
                throw new ArgumentNullException("iecplObject");
            }

            // The out values are set to empty first so every return path, including the false
            // ones, leaves defined strings.
            typeGuid = string.Empty;
            versionGuid = string.Empty;

            projLibLibraryType = iecplObject.GetLinkedObject(SWObjectData.IsDerivedFrom);

            // When no derivation link exists, an object inside a unit environment uses its parent
            // as the library type instead.
            if (null == projLibLibraryType && iecplObject.Context.EnvironmentType == EnvironmentType.UnitEnvironment)
            {
                projLibLibraryType = iecplObject.GetParent();
            }

            if (null == projLibLibraryType)
            {
                return false;
            }

            // A proxy is followed to the object it derives from, so the type check below sees the
            // instruction behind it.
            if (projLibLibraryType.IsTypeOf(IECPLInstructionProxyData.FullName))
            {
                projLibLibraryType = projLibLibraryType.GetLinkedObject(IECPLInstructionProxyData.IsDerivedFrom);
            }

            // The guids are read only from an IECPLLibraryTypeData; for any other type the method
            // returns false with empty guids, while projLibLibraryType still holds the object that
            // was found.
            if (projLibLibraryType.IsTypeOf(IECPLLibraryTypeData.FullName))
            {
                var typeAttributes = projLibLibraryType.GetAttributeSet<ICoreTypeObjectAttributes>();
                typeGuid = typeAttributes.TypeObjectId.ToString();
                versionGuid = typeAttributes.VersionId.ToString();

                return true;
            }

            return false;
        }
        /// <summary>
        /// Get the ICoreObject Intruction from a Proxy or an Instruction
        /// </summary>
        /// <param name="instructionOrProxy">instruction or proxy as ICoreObject</param>
        /// <returns>instruction as ICoreObject</returns>
        public static ICoreObject GetInstructionFromProxy(this ICoreObject instructionOrProxy)
        {
            if (null == instructionOrProxy)
            {
                throw new ArgumentNullException("instructionOrProxy");
            }

            // Exact type checks are used, so subtypes of either class fall through to the
            // ArgumentException.
            if (instructionOrProxy.IsExactTypeOf(IECPLInstructionProxyData.TypeId))
            {
                return instructionOrProxy.GetLinkedObject(IECPLInstructionProxyData.IsDerivedFrom);
            }
            else if (instructionOrProxy.IsExactTypeOf(IECPLInstructionData.TypeId))
            {
                return instructionOrProxy;
            }
            else
            {
                throw new ArgumentException("Not a proxy nor instruction", "instructionOrProxy");
            }
        }

        /// <summary>
        /// Determines the library xml file paths from a given library project
        /// </summary>
        /// <param name="filePath">path to a library project libproj</param>
        /// <returns>Libraryfiles</returns>
        public static string[] GetLibraryXMLFilesFromLibProj(string filePath)
        {
            if (null == filePath)
            {
                throw new ArgumentNullException("filePath");
            }

            List<string> libFiles = new List<string>();

            // Load all library file entries out of the library project file
            FileInfo fi = new FileInfo(filePath);

            // The stream is opened before the length check so an empty file still yields an empty
            // array; it is closed by a using block, so it is also closed when reading throws.
            using (Stream s = fi.OpenRead())
            {
            if (s.Length != 0)
            {
                XmlReaderSettings settings = SecureXmlReaderSettings.CreateXmlReaderSettings();
                settings.IgnoreComments = true;
                settings.IgnoreWhitespace = true;

                XmlReader myReader = XmlReader.Create(new StreamReader(s), settings);
                // From here on filePath holds the directory of the project file, used as the base
                // for relative Include paths.
                filePath = Path.GetDirectoryName(filePath);

                // Skips the XML declaration and any leading non-element nodes until the first
                // element is reached.
                while (XmlNodeType.Element != myReader.NodeType)
                {
                    myReader.Read();
                }

                do
                {
                    if (myReader.IsStartElement())
                    {
                        if (myReader.Name == "ItemGroup")
                        {
                            // Once an ItemGroup is found, this inner loop reads to the end of the
                            // document, so LibraryFile elements after that ItemGroup are also
                            // collected and the outer loop ends with it.
                            do
                            {
                                if (myReader.IsStartElement())
                                {
                                    if (myReader.Name == "LibraryFile")
                                    {
                                        string attributeValue = myReader.GetAttribute("Include");
                                        // Rooted Include paths are kept as they are; relative ones
                                        // are resolved against the directory of the library
                                        // project, e.g. "sub\a.xml" next to "C:\p\x.libproj"
                                        // becomes "C:\p\sub\a.xml".
                                        if (Path.IsPathRooted(attributeValue))
                                        {
                                            libFiles.Add(attributeValue);
                                        }
                                        else
                                        {
                                            libFiles.Add(Path.Combine(filePath, attributeValue));
                                        }
                                    }
                                }
                            } while (myReader.Read());
                        }
                    }
                }
                while (myReader.Read());
            }

            s.Close(); //save to close the stream to get the stream free
            }
            return libFiles.ToArray();
        }

        /// <summary>
        /// Maps the runtimeId depending on the language to the libraryXml number
        /// </summary>
        /// <param name="operandType">operand type</param>
        /// <param name="number">the number as runtimeid</param>
        /// <returns>Rid</returns>
        public static RId2 TypeToRid(TypeClass operandType, uint number)
        {
            BlockClass classId;
            switch (operandType)
            {
                // data type
                case TypeClass.UDT:
                    classId = BlockClass.UDT;
                    break;

                // codeblock
                case TypeClass.Block:
                    classId = BlockClass.Block;
                    break;

                case TypeClass.GraphicArea:
                    classId = BlockClass.GraphicArea;
                    break;

                case TypeClass.FB:
                    classId = BlockClass.FB;
                    break;

                case TypeClass.FC:
                    classId = BlockClass.FC;
                    break;

                default:
                    throw new InvalidOperationException(string.Format("OperandType: '{0}' not supported", operandType));
            }

            // Only the low 16 bits of the number are kept by the cast; for example 70000 becomes
            // 4464.
            return new RId2(classId, (ushort)(number), true);
        }

        /// <summary>
        /// Converts the rid to block number
        /// </summary>
        /// <param name="typeRid">the type rid</param>
        /// <returns>Number</returns>
        public static int RidToBlockNumber(uint typeRid)
        {
            // only convert the rid to number
            // remove typebyte from rid value
            return (int)typeRid & 0xFFFF;
        }

        /// <summary>
        /// get the LibraryData object from the list of project and library objects 
        /// </summary>
        /// <param name="rootObjects">the root objects</param>
        /// <returns>the LibraryData or null</returns>
        public static ICoreObject GetLibraryDataObject(IRootObjectCollection rootObjects)
        {
            // Returns the first root object that is a LibraryData, or null when there is none or
            // the collection is null.
            ICoreObject libraryDataObject = null;
            if (rootObjects != null)
            {
                foreach (ICoreObject curObject in rootObjects)
                {
                    if (curObject.IsTypeOf(LibraryData.FullName))
                    {
                        libraryDataObject = curObject;
                        break;
                    }
                }
            }

            return libraryDataObject;
        }

        /// <summary>
        /// Retrieves the Project libary type for the given intrinsic or system library type
        /// </summary>
        /// <param name="context">the context</param>
        /// <param name="libraryType">the library type</param>
        /// <returns>the project library type</returns>
        /// <exception cref="ArgumentNullException">null param</exception>
        /// <exception cref="PLInternalException">not allowed for intrinsics/system types</exception>
        public static ICoreObject GetProjectLibraryType(ICoreContext context, ICoreObject libraryType)
        {
            if (null == context)
            {
                throw new ArgumentNullException("context");
            }

            if (null == libraryType)
            {
                throw new ArgumentNullException("libraryType");
            }

            // Built-in library instructions have no project library counterpart, so they are
            // rejected before the library browser is asked.
            if (PLCLibraryUtilities.IsBuiltIn(libraryType))
            {
                throw new PLInternalException("GetProjectLibraryType is not allowed for intrinsics in system library!");
            }

            // The library browser service is loaded through the working context of the library
            // environment root, then finds or copies the matching legacy type.
            return ServiceProviderHelper.AccessService<ILibraryBrowser>(WorkingContext.FindWorkingContextForGivenObjects(new ICoreObject[] { context.Persistence.LibraryContext.EnvironmentRootObject }).DlcManager.Load("Siemens.Automation.CommonServices.Library.LibraryBrowserDlc", true))
                                        .FindOrCopyMatchingLegacyType(libraryType);
        }

        /// <summary>
        /// Determines whether the given library type is a builtin element
        /// </summary>
        /// <param name="libraryType">the library type</param>
        /// <returns>True if the type is builtin otherwise false</returns>
        /// <exception cref="ArgumentNullException">null param</exception>
        public static bool IsBuiltIn(this ICoreObject libraryType)
        {
            if (null == libraryType)
            {
                throw new ArgumentNullException("libraryType");
            }

            // An element counts as built-in only when its IecplIsLibraryElement expando equals
            // "LibInstruction".
            return libraryType.GetExpandoAttribute<string>(IecplIsLibraryElement) == "LibInstruction";
        }

        /// <summary>
        /// Determines whether the blockType is a referenced callee (Data type or technological object)
        /// </summary>
        /// <param name="blockType">the block name</param>
        /// <param name="blockNumber">the block number</param>
        /// <returns>True if the block is a referenced callee, otherwise false</returns>
        public static bool IsReferencedCallee(Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass blockType, int blockNumber)
        {
            bool isReferencedCallee = false;
            // Every block class except NoType and Jump counts as a referenced callee; the block
            // number has no effect on the result.
            if (blockType != Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.NoType)
            {
                isReferencedCallee = blockType != Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.Jump;
            }

            return isReferencedCallee;
        }

        /// <summary>
        /// Retrieves the DLC service id attribute
        /// </summary>
        /// <param name="libraryType">the library type</param>
        /// <returns>the dlc service id</returns>
        /// <exception cref="ArgumentNullException">null param</exception>
        public static string GetDlcServiceID(this ICoreObject libraryType)
        {
            if (null == libraryType)
            {
                throw new ArgumentNullException("libraryType");
            }

            return libraryType.GetExpandoAttribute<string>(IecplLibraryElementDlcServiceID);
        }

        /// <summary>
        /// Determines whether the type attribute is TO or TA
        /// </summary>
        /// <param name="libraryType">the library type</param>
        /// <returns>True if the librarytype the attribute TO or TA otherwise false</returns>
        /// <exception cref="ArgumentNullException">null param</exception>
        public static bool IsTechnologicalObject(ICoreObject libraryType)
        {
            if (null == libraryType)
            {
                throw new ArgumentNullException("libraryType");
            }

            string type = GetType(libraryType);
            // Both "TO" and "TA" element types are treated as technological objects.
            return type == "TO" || type == "TA";
        }

        /// <summary>
        /// Retrieves the IECPLLibraryElementType
        /// </summary>
        /// <param name="libraryType">the library type</param>
        /// <returns>IecplLibraryElementType</returns>
        /// <exception cref="ArgumentNullException">null param</exception>
        public static string GetType(ICoreObject libraryType)
        {
            if (null == libraryType)
            {
                throw new ArgumentNullException("libraryType");
            }

            return libraryType.GetExpandoAttribute<string>(IecplLibraryElementType);
        }

        /// <summary>
        /// Retrieves the fillword attribute
        /// </summary>
        /// <param name="libraryType">the library type</param>
        /// <returns>the fillword attribute</returns>
        /// <exception cref="ArgumentNullException">null param</exception>
        public static string GetFillWord(this ICoreObject libraryType)
        {
            if (null == libraryType)
            {
                throw new ArgumentNullException("libraryType");
            }

            return libraryType.GetExpandoAttribute<string>(IecplLibraryUIFillWord);
        }

        /// <summary>
        /// Get the system block folder name from the expando
        /// </summary>
        /// <param name="libraryPart">the library part</param>
        /// <returns>the system block folder  name or null if missing</returns>
        /// <exception cref="ArgumentNullException">null param</exception>
        public static string GetSystemBlockFolderName(ICoreObject libraryPart)
        {
            if (null == libraryPart)
            {
                throw new ArgumentNullException("libraryPart");
            }

            return libraryPart.GetIECPLExpandoData<string>(LibrarySystemBlockFolder, null);
        }

        /// <summary>
        /// Get the db subtype from the expando
        /// </summary>
        /// <param name="libraryPart">the library part</param>
        /// <returns>the db subtype or null if missing</returns>
        /// <exception cref="ArgumentNullException">null param</exception>
        public static string GetDBSubtype(ICoreObject libraryPart)
        {
            if (null == libraryPart)
            {
                throw new ArgumentNullException("libraryPart");
            }

            return libraryPart.GetIECPLExpandoData<string>(LibraryDBSubtype, null);
        }

        /// <summary>
        /// Get the db creation language from the expando
        /// </summary>
        /// <param name="libraryPart">the library part</param>
        /// <returns>the db creation language or the default value if missing</returns>
        /// <exception cref="ArgumentNullException">null param</exception>
        public static ProgrammingLanguage GetDBCreationLanguage(ICoreObject libraryPart)
        {
            if (null == libraryPart)
            {
                throw new ArgumentNullException("libraryPart");
            }

            string fullName = libraryPart.GetIECPLExpandoData<string>(LibraryDBCreationLanguage, null);
            ProgrammingLanguage result;
            // The parse result is ignored; a missing or unknown value leaves the default of
            // ProgrammingLanguage.
            Enum.TryParse(fullName, out result);

            return result;
        }

        /// <summary>
        /// Get the db system block folder name from the expando
        /// </summary>
        /// <param name="libraryPart">the library part</param>
        /// <returns>the db system block folder name or null if missing</returns>
        /// <exception cref="ArgumentNullException">null param</exception>
        public static string GetDBSystemBlockFolderName(ICoreObject libraryPart)
        {
            if (null == libraryPart)
            {
                throw new ArgumentNullException("libraryPart");
            }

            return libraryPart.GetIECPLExpandoData<string>(LibraryDBSystemBlockFolder, null);
        }

        /// <summary>
        /// Retrieves the library part display name
        /// </summary>
        /// <param name="libraryPart">the lib part</param>
        /// <returns>the display name</returns>
        /// <exception cref="ArgumentNullException">null param</exception>
        public static string GetLibraryPartDisplayName(ICoreObject libraryPart)
        {
            if (null == libraryPart)
            {
                throw new ArgumentNullException("libraryPart");
            }

            string partDisplayName = null;

            // Code blocks have a library part display name (which is not the library element name) 
            // that might be different for language specific Code Blocks.
            if (libraryPart.IsTypeOf(Welrator.Lang.Model.Blocks.CodeBlockData.FullName))
            {
                partDisplayName = libraryPart.GetIECPLExpandoData<string>(LibraryPartDisplayName, null);
            }

            // For all other library types and missing/empty display names we use the namespace entity or path
            if (string.IsNullOrEmpty(partDisplayName))
            {
                // The namespace entity name is preferred; the plain object name is the last
                // fallback.
                INamespaceEntity namespaceEntity = libraryPart.GetIECPLObject().GetService<INamespaceEntity>();
                if (null != namespaceEntity)
                {
                    partDisplayName = namespaceEntity.EntityName;
                }
                else
                {
                    partDisplayName = libraryPart.GetName();
                }
            }

            return partDisplayName;
        }

        /// <summary>
        /// Retrieves the library part display name or even the entity name, if no display name could be found
        /// </summary>
        /// <param name="libraryPart">the lib part</param>
        /// <returns>the name</returns>
        /// <exception cref="ArgumentNullException">null param</exception>
        public static string GetLibraryPartDisplayNameOrEntityName(ICoreObject libraryPart)
        {
            if (null == libraryPart)
            {
                throw new ArgumentNullException("libraryPart");
            }

            string partDisplayName = null;

            // Code blocks have a library part display name (which is not the library element name) 
            // that might be different for language specific Code Blocks.
            if (libraryPart.IsTypeOf(Welrator.Lang.Model.Blocks.CodeBlockData.FullName))
            {
                partDisplayName = libraryPart.GetIECPLExpandoData<string>(LibraryPartDisplayName, null);
            }

            // For all other library types and missing/empty display names we use the namespace entity or path
            if (string.IsNullOrEmpty(partDisplayName))
            {
                INamespaceEntity namespaceEntity = libraryPart.GetIECPLObject().GetService<INamespaceEntity>();
                if (null != namespaceEntity)
                {
                    partDisplayName = namespaceEntity.EntityName;
                }
                else
                {
                    partDisplayName = libraryPart.GetName();
                }
            }

            return partDisplayName;
        }

        /// <summary>
        /// Retrieves the library part name
        /// </summary>
        /// <param name="libraryPart">the lib part</param>
        /// <returns>the name</returns>
        /// <exception cref="ArgumentNullException">null param</exception>
        public static string GetLibraryPartName(this ICoreObject libraryPart)
        {
            if (null == libraryPart)
            {
                throw new ArgumentNullException("libraryPart");
            }

            // For compatibility and backward compatibility of UDTs no LibraryPartName is read
            if (libraryPart.IsTypeOf(UserTypeData.FullName))
            {
                return libraryPart.GetName();
            }

            string originalPartName = libraryPart.GetAttributeSet<IGeneralBlockSourceData>().OriginalPartName;

            // It is possible that there is no original part name for old libraries so fall back to the name
            if (string.IsNullOrEmpty(originalPartName))
            {
                originalPartName = libraryPart.GetName();
            }
            
            return originalPartName;
        }

        /// <summary>
        /// Retrieves the version guid as string
        /// </summary>
        /// <param name="libBlock">the lib type</param>
        /// <param name="insideCreateSysLib">checks if CreateSystemLibrary is currently running</param>
        /// <param name="withSubMinor">the version with or without the submajor version</param>
        /// <returns>MajorVersion.MinorVersion.SubminorVersion or empty if error or null param</returns>
        /// <exception cref="ArgumentNullException">null param</exception>
        public static string GetVersionNo(ICoreObject libBlock, bool insideCreateSysLib = false, bool withSubMinor = true)
        {
            if (null == libBlock)
            {
                throw new ArgumentNullException("libBlock");
            }

            // get the LibTypeAttributes of the LibBlock type object
            ICoreObject codeblockData = insideCreateSysLib || libBlock.IsExactTypeOf(IECPLInstructionData.TypeId) || libBlock.IsExactTypeOf(IECPLLibraryTypeData.TypeId)
                ? libBlock
                : libBlock.GetLinkedObject(CodeBlockData.IsDerivedFrom);

            // A proxy is followed one more step to reach the object holding the version
            // attributes.
            if (null != codeblockData && codeblockData.IsExactTypeOf(IECPLInstructionProxyData.TypeId))
            {
                codeblockData = codeblockData.GetLinkedObject(CodeBlockData.IsDerivedFrom);
            }

            ICoreLibTypeAttributes libType = null == codeblockData ? null : codeblockData.GetAttributeSet<ICoreLibTypeAttributes>(false);
            if (null != libType)
            {
                // For example major 2, minor 1, subminor 3 gives "2.1.3", or "2.1" without the
                // subminor part.
                return withSubMinor ?
                libType.MajorVersion.ToString() + "." + libType.MinorVersion.ToString() + "." + libType.SubminorVersion.ToString() :
                libType.MajorVersion.ToString() + "." + libType.MinorVersion.ToString();
            }

            // An empty string means no version attributes were found; null input throws instead.
            return string.Empty;
        }

        /// <summary>
        /// Get the last array indices of the given name
        /// </summary>
        /// <param name="name">the name</param>
        /// <param name="realName">the real name without the start index</param>
        /// <param name="startIndex">the start index</param>
        /// <exception cref="ArgumentNullException">null param</exception>
        public static void GetStartIndex(string name, out string realName, out int startIndex)
        {
            if (null == name)
            {
                throw new ArgumentNullException("name", "The name of the parameter must not be null!");
            }

            // Defaults when the name has no trailing digits: the whole name and a start index of
            // 1.
            startIndex = 1;
            realName = name;

            int index = name.Length;
            // Scans from the end; index becomes the count of trailing digits once the first
            // non-digit is met, e.g. "Motor12" gives 2.
            for (int count = name.Length; count > 0; --count)
            {
                switch (name[count - 1])
                {
                    case '0':
                    case '1':
                    case '2':
                    case '3':
                    case '4':
                    case '5':
                    case '6':
                    case '7':
                    case '8':
                    case '9':
                        break;
                    default:
                        index = name.Length - count;
                        break;
                }

                // Stops at the first non-digit from the end; a name made only of digits keeps
                // index equal to its length.
                if (name.Length != index)
                {
                    break;
                }
            }

            if (index == 0)
            {
                return;//No end number with digit
            }

            // The trailing digits become the start index and are cut from the name, e.g. "Motor12"
            // gives "Motor" and 12; an all-digit name gives an empty real name, and too many
            // digits make int.Parse overflow.
            startIndex = int.Parse(name.Remove(0, name.Length - index));
            realName = name.Remove(name.Length - index, index);
        }

        /// <summary>
        /// Renumbers and renames a library block depending on the given values.
        /// </summary>
        /// <param name="block">the library block</param>
        /// <param name="number">the block number</param>
        /// <param name="name">the new name</param>
        public static void RenumberAndRenameLibBlockDuringImport(ICoreObject block, int? number, string name)
        {
            // nothing can be renumbered
            if (null == block)
            {
                return;
            }

            // A missing number, null block or empty name leaves the block unchanged, including its
            // name.
            if (null == number)
            {
                return;
            }

            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            IIECPLObject iecplObject = block.GetIECPLObject();

            // set the number if not the default (-1) is set
            if (number != -1)
            {
                BlockClass blockType = iecplObject.Blocktype;
                if (blockType != BlockClass.FC && blockType != BlockClass.Jump && blockType != BlockClass.UDT && blockType != BlockClass.GraphicArea)
                {
                    ((IPropertyDirectAccess)iecplObject).SetValueWithoutCommand("Number", number.Value);
                }
            }

            // set the symbolic name
            if (iecplObject.Name != name && iecplObject.PLC.Lookup.FindBlockByName(null, name, BlockClass.NoType) == null)
            {
                // Timestamp lockout is suspended during the rename and the import rename handling.
                using (iecplObject.TimeStamps.SuspendLockout())
                {
                    // only rename the container to avoid twice renaming (if there is inner iecpl object)
                    block.SetName(name);
                    ((IIECPLObjectInternal)iecplObject).HandleRenameLibBlockDuringImport();
                }
            }
        }

        /// <summary>
        /// Checks if the lib element is libTypeObject is used by block.
        /// </summary>
        /// <param name="blockCoreObject"></param>
        /// <param name="libCoreObject"></param>
        /// <returns>True if any assigned lib element attribute is found in block.</returns>
        public static bool IsLibElementUsedByBlock(ICoreObject blockCoreObject, ICoreObject libCoreObject)
        {
            // Null inputs are treated as "not used" rather than as an error.
            if (null == blockCoreObject || null == libCoreObject)
            {
                return false;
            }

            Guid libElementTypeGuid = libCoreObject.GetAttributeSet<ICoreTypeObjectAttributes>().TypeObjectId;
            string libElementOriginalPartName = libCoreObject.GetAttributeSet<IGeneralBlockSourceData>().OriginalPartName;

            var identManager = IdentManagerUtilities.GetIdentManager(blockCoreObject);
            using (identManager.Register(Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.Immediate))
            {
                //do not include external instructions
                foreach (var idents in identManager.GetIdentsByType(typeof(IInstruction), true, Welrator.Lang.IdentManager.DOLExternal.Ident.IdentSearchMode.All).Where(inst => ((IInstruction)inst).LibraryObjectId == libElementTypeGuid))
                {
                    var instruction = idents as IInstruction;
                    foreach (var location in instruction.Locations)
                    {
                        var implementationDetails = instruction.GetInstructionUsageForLocation(location.NetId, location.UId).InstructionImplementation.GetImplementationDetails();
                        // A usage without implementation details or without an original part name
                        // counts as a match, as does a case-insensitive equal part name.
                        if (implementationDetails == null || implementationDetails.OriginalPartName == null || implementationDetails.OriginalPartName.Equals(libElementOriginalPartName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Resolve culture manager from the core object. If the core object is library type
        /// return culture manager of library data object.
        /// </summary>
        /// <param name="coreObject">An core object.</param>
        /// <returns>Culture manager from library data object.</returns>
        public static ICultureManager GetCultureManager(this ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new InvalidOperationException("High level culture operations require a correct environment");
            }

            var containedObject = coreObject;

            // library types can have zero culture so get process culture from from library data object
            if (coreObject.IsTypeOf(CodeBlockDataByCopyTypeObject.FullName) || coreObject.IsTypeOf(UserTypeDataByCopyTypeObject.FullName) || coreObject.IsTypeOf(DocumentHandleDataByCopyTypeObject.FullName))
            {
                containedObject = GetLibraryDataObject(coreObject.Context.RootObjects);
            }

            return (ICultureManager)((IServiceProvider)containedObject).GetService(typeof(ICultureManager));
        }

        /// <summary>
        /// Find all system libraries inside %SHELL_START_PATH%\Lib.
        /// Only system libraries with a version higher than 1 will be searched for.
        /// </summary>
        /// <returns>All the found system librarie paths or an empty array if Lib folder is not found</returns>
        public static string[] GetSystemLibraryProjectsPath()
        {
            // With the feature off, only the fixed "Lib\Combining" folder is returned, even if it
            // does not exist.
            if (!FeatureToggles.FeatureSyslibEUCRA.IsFeatureEnabled())
                return new string[] { Path.Combine(PlatformEnvironment.RootDirectory, @"Lib\Combining") };
            var libsDirectory = Path.Combine(PlatformEnvironment.RootDirectory, @"Lib");
            if (!Directory.Exists(libsDirectory))
            {
                return Array.Empty<string>();
            }
            // Every folder under Lib holding a "content.xml" file, at any depth, is returned as a
            // library path.
            string[] paths = Directory
                .GetFiles(libsDirectory, "content.xml", SearchOption.AllDirectories)
                .Select(xml => Directory.GetParent(xml)?.FullName).ToArray();
            return paths;
        }
    }
}
