using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.I18n;
using Siemens.Automation.Basics.Resource;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;

using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FwData;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using AccessPath = Siemens.Welrator.PlcLanguages.Public.BlockInterface.AccessPath;

namespace Siemens.Welrator.Lang.PLInternal.BlockInterface
{
    public static class Utilities
    {
        public const bool GridEditor = false;
        public const bool TextualEditor = true;
        public const int TextualInterface = 2;

        public static readonly SpecialIdentCharacter SpecialCharacterDetector;

        private static readonly PEDictionary<BlockClass, Section[]> s_ValidSections;

        /// <summary>
        /// Checks for invalid characters (e.g. double quotes) and string length (SIMATIC EDITOR limit: 128) in a name string.
        /// If the name is <see langword="null"/>, it is set to an empty string.
        /// Name is truncated to the maximum length of 128 if string longer than 128 is provided.
        /// </summary>
        /// <param name="name">Name to be checked.</param>
        /// <returns><see langword="true"/> if valid name, otherwise <see langword="false"/>.</returns>
        public static bool ValidateName(ref string name)
        {
            // EMPTY
            if (string.IsNullOrEmpty(name))
            {
                name = string.Empty;
                return false;
            }

            // SIZE
            Utilities.ResizeName(ref name);

            // CHARACTERS
            if (name.Contains('"'))
                return false;

            return true;
        }

        /// <summary>
        /// Determines if the context of a given <see cref="ICoreObject"/> is in textual mode
        /// </summary>
        public static bool IsTextualView(this ICoreObject coreObject)
        {
            return coreObject != null &&
                   coreObject.GetIECPLExpandoData("IsCurrentInterfaceViewTextual", false);
        }

        /// <summary>
        /// See <see cref="IsTextualView(ICoreObject)"/>
        /// </summary>
        public static bool IsTextualView(this IIECPLObject block)
        {
            return IsTextualView(block?.CoreObject);
        }

        /// <summary>
        /// Determines if textual interface view ist supported for a programming language.
        /// </summary>
        /// <param name="language">The <see cref="ProgrammingLanguage"/></param>
        /// <returns>True if textual interface is supported otherwise False</returns>
        public static bool IsTextualInterfaceEditorSupported(ProgrammingLanguage language)
        {
            return (language == ProgrammingLanguage.BRIVOBEX);       
        }

        /// <summary>
        /// Determines if textual interface view is supported for a block.
        /// </summary>
        /// <param name="block">The block for which this info shall be queried.</param>
        /// <returns>True if textual interface is supported otherwise False</returns>
        public static bool IsTextualInterfaceSupported(this IIECPLObject block)
        {
            if (block == null)
                throw new ArgumentNullException("block");

            ICodeBlock codeBlock = block as ICodeBlock;
            BlockClass type = block.Blocktype;

            return codeBlock != null && (BlockClass.FC == type || BlockClass.FB == type || BlockClass.DB == type)
                       ? IsTextualInterfaceEditorSupported(codeBlock.Language)
                       : false;
        }


        /// <summary>
        /// Checks if the new name to be set exceeds its maximum length (SIMATIC EDITOR limit: 128), and truncates it if necessary.
        /// </summary>
        /// <param name="name">Name to be checked.</param>
        public static void ResizeName(ref string name)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            if (name.Length > 128)
                name = name.Substring(0, 128);
        }

        /// <summary>
        /// Predicate returning <see langword="true"/>, if name is a reserved name
        /// </summary>
        public static bool IsReservedName(string name)
        {
            return name.Equals("en", StringComparison.OrdinalIgnoreCase) ||
                   name.Equals("eno", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Validates every interface member in your collection if it is according to Siemens editor standards.
        /// You have to specify the BlockClass the parameters belong to.
        /// </summary>
        /// <param name="type">type of the block you try to create parameters for.</param>
        /// <param name="blockParameterInfoList">parameter list to validate</param>
        /// <returns><see langword="true"/> if all parameters are valid else <see langword="false"/>. </returns>
        public static bool ValidateBlockParemeterInfoList(BlockClass type,
                                                          IList<IBlockParameterInfo> blockParameterInfoList)
        {
            if (blockParameterInfoList == null)
                throw new ArgumentNullException("blockParameterInfoList");

            List<string> names = new List<string>(blockParameterInfoList.Count);
            foreach (IBlockParameterInfo param in blockParameterInfoList)
            {
                if (param == null)
                    throw new ArgumentException("blockParameterInfoList contains null entries");

                if (names.Contains(param.Name))
                    return false;

                names.Add(param.Name);

                if (!ValidateBlockParameterInfo(type, param))
                    return false;
            }
            if (blockParameterInfoList.Count(info => info.Section== Section.Return) > 1)
                return false;
            return true;
        }
        /// <summary>
        /// Validates the interface member according to Siemens editor standards.
        /// You have to specify the BlockClass the parameter belongs to. 
        /// </summary>
        /// <param name="type">type of the block you try to create the parameter for.</param>
        /// <param name="blockParameterInfo">parameter to validate</param>
        /// <returns><see langword="true"/> if parameter correct else <see langword="false"/></returns>
        public static bool ValidateBlockParameterInfo(BlockClass type, IBlockParameterInfo blockParameterInfo)
        {
            if (blockParameterInfo == null)
                return false;

            // SECTIONS
            Section[] sections;
            if (!s_ValidSections.TryGetValue(type, out sections))
                return false;

            if (!sections.Contains(blockParameterInfo.Section))
                return false;

            string name = blockParameterInfo.Name;

            // EMPTY
            if (string.IsNullOrEmpty(name))
                return false;

            // SIZE
            if (name.Length > 128)
                return false;

            // CHARACTERS
            if (name.Contains('"'))
                return false;

            // RESERVED NAMES AND RET_VALs IN NON RETURN SECTIONS
            if ((IsReservedName(name)) || IsRetValNotInReturnSectionOfFunction(type, name, blockParameterInfo.Section))
                return false;

            return true;
        }



        private static bool IsRetValNotInReturnSectionOfFunction(BlockClass type, string name, Section section)
        {
            if (type != BlockClass.FC && type != BlockClass.SFC)
                return false;

            if (section == Section.Return)
                return false;

            if (!string.Equals(name, "Ret_Val", StringComparison.OrdinalIgnoreCase))
                return false;

            return true;
        }

        /// <summary>
        /// Retrieves versioned type strings for version enhanced block interface
        /// </summary>
        /// <param name="type">type string</param>
        /// <param name="version">type version string</param>
        /// <param name="iecplObject">block that contains variable which type string is being returned</param>
        /// <returns>type string with version info</returns>
        public static string GetTypeStringForVersion(string type, string version, IIECPLObject iecplObject)
        {
            if (type == null)
                throw new ArgumentNullException("type");
            if (iecplObject == null)
                throw new ArgumentNullException("iecplObject");

            // Strip and save REF_TO
            string refToText;
            StripRefTo(ref type, out refToText);
            // Parse array part
            string arrayPart;
            TypeParser.ParseArray(ref type, out arrayPart);
            
            LookupByTypeName criteria =
                new LookupByTypeName(type).WithElementVersion(LibElementVersion.Parse(version));
            // Only search in uv first (EX: type case like "\"WFe\"" from IXRORIO7) and don't search in release library (EX: type case like IEC_Time)
            LookupContext context = new LookupContext(iecplObject, LookupOption.OnlyInUserLibrary);
            VelvoTroLibElement element = iecplObject.PLC.PlcLibrary.LookupInLibrary(criteria, context);

            if (element?.ConcretePart == null)
                return null;

            // Special case for system datatypes timer and counter. No versioning is supported yet for these system datatypes.
            if (element.ConcretePart is ISystemDataType && Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.TypeSystemUtilities.IsTimerOrCounter((
                        RIdCreationHelper.CreateRidFromBlock(element.ConcretePart, 0, false, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.RefToKind.NoRef)
                                .GetExtendedOperandType())))
                return refToText + arrayPart + type;

            return refToText + arrayPart + element.LibBlockRef.BlockLookup();
        }

        /// <summary>
        /// Strips REF_TO from type string if type is a REF_TO type.
        /// </summary>
        /// <param name="type">type string</param>
        /// <param name="prefix">prefix string. Will be "REF_TO " if the prefix has been stripped.</param>
        private static void StripRefTo(ref string type, out string prefix)
        {
            prefix = "REF_TO ";
            if (type.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase))
                type = type.Remove(0, prefix.Length);
            else
                prefix = string.Empty;
        }

        /// <summary>
        /// Calculates the <c>usage count</c> of a <c>MemberID</c>.
        /// </summary>
        /// <param name="selectedMemberID">The <c>MemberID</c> to consider.</param>
        /// <param name="identManager">The ident manager the <c>MemberID</c> is registered with.</param>
        public static int GetMemberUsageCount(MemberID selectedMemberID, IIdentManagerExternal identManager)
        {
            if (!identManager.IsInitialized)
            {
                return 0;
            }
            
            int usageCount = 0;
            foreach (IInterfaceAccess interfaceAccess in
                      identManager.GetIdentsByType(typeof(IInterfaceAccess), true, IdentSearchMode.BothWithEntireNesting)
                                  .Cast<IInterfaceAccess>())
            {
                if (IsIdentRelatedToMember(interfaceAccess, selectedMemberID))
                {
                    usageCount += interfaceAccess.NumLocations;
                }
            }
            if (usageCount > 0)
                return usageCount;

            foreach (ILocalConstant ident in identManager.GetIdentsByType(typeof(ILocalConstant), false, IdentSearchMode.BothWithEntireNesting).Cast<ILocalConstant>())
            {
                var member = ident.GetMember();
                if (member != null)
                {
                    if (member.MemberID.Equals(selectedMemberID))
                    {
                        return ident.NumLocations;
                    }
                }
            }
            
            return 0;
        }

        private static bool IsIdentRelatedToMember(IInterfaceAccess interfaceAccess, MemberID selectedMemberID)
        {
            for (IMember member = interfaceAccess.GetMember(); member != null; member = member.Parent as IMember)
            {
                if (selectedMemberID.Equals(member.MemberID))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Replace "normal" portions of the <paramref name="accessPath"/> name with their quoted representation just if the portion
        /// contains our defined special characters. Works current for standard, global and local. Only quote one time.
        /// </summary>
        /// <param name="accessPath">The access path to process</param>
        /// <returns>The new created access path</returns>
        public static AccessPath GetAccessPathWithQuotedNameForSpecialCharacter(AccessPath accessPath)
        {
            for (int index = 0; index < accessPath.AccessParts.Length; index++)
            {
                AccessPathPart part = accessPath.AccessParts[index];
                if(part.Name.IsDoubleQuoted() || !Utilities.SpecialCharacterDetector.IsMatch(part.Name))
                    continue;

                //BNF: #normal# -> "#normal#" 
                var newname = TypeDataUtilities.QuoteBlockName(part.Name);
                AccessPathPart newPart = new AccessPathPart(newname, part.ArrayIndices);
                accessPath = accessPath.ReplaceElement(index, newPart);
            }
            return accessPath;
        }
    }
}
