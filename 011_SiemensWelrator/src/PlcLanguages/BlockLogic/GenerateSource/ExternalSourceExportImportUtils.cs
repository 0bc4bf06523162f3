/*
 * Checks PLC objects before they are written out as text sources and works out which source file
 * type a set of blocks needs. ValidObjectsForExport walks a selection and stops at the first
 * object that the private IsValidObjectForExport rejects, returning that object's state; the
 * public overload runs the same check and drops the state. CheckBlocksAndResolveExportFileType
 * walks the blocks from last to first and throws GenerateSourceException when a block cannot be
 * exported or its language clashes. ThrowException picks the error ID from whether the offending
 * block was itself selected and from the generate option. The class holds no state, so calls can
 * come in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Siemens.Welrator.Hwcn.Itf.TypeSystem;
using Siemens.Welrator.Lang.IoSymbols.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.OOP;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Execution;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal.BlockSource;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Toolbox.Tia.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.ExternalSource;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    internal static class ExternalSourceExportImportUtils
    {
        /// <summary>
        /// Validates if the selected blocks are valid for export.
        /// </summary>
        /// <param name="objs">Collection of ICoreObjects which should be checked for completeness</param>
        /// <param name="generateSourceFromBlockProviders"></param>
        /// <returns>state of validation</returns>
        internal static GenerateSourceFromBlockState ValidObjectsForExport(IEnumerable<ICoreObject> objs, List<IGenerateSourceFromBlockProvider> generateSourceFromBlockProviders = null)
        {
            // A null collection counts as an invalid object, while an empty one passes the loop
            // untouched and is reported as NoObject below.
            if (objs == null)
            {
                return GenerateSourceFromBlockState.InvalidObject;
            }

            // The counter only tells an empty sequence apart from a valid one, so objs is
            // enumerated a single time.
            int selectedObjectsCount = 0;
            foreach (ICoreObject objectToCheck in objs)
            {
                selectedObjectsCount++;

                GenerateSourceFromBlockState checkState;
                // The first failing object ends the walk and later objects are never checked; for
                // [UDT, online block, FB] the result is InvalidObject, taken from the second item.
                if (!IsValidObjectForExport(objectToCheck, out checkState, generateSourceFromBlockProviders))
                {
                    return checkState;
                }
            }
            if (selectedObjectsCount == 0)
            {
                return GenerateSourceFromBlockState.NoObject;
            }
            return GenerateSourceFromBlockState.Okay;
        }

        internal static bool IsValidObjectForExport(ICoreObject typeObject, List<IGenerateSourceFromBlockProvider> generateSourceFromBlockProviders = null)
        {
            // The out state is discarded; the provider list is forwarded so provider checks
            // also run through this overload.
            GenerateSourceFromBlockState checkState; // not used.
            return IsValidObjectForExport(typeObject, out checkState, generateSourceFromBlockProviders);
        }

        /// <summary>
        /// True only for a user type whose IsDerivedFrom link points at an object of library type
        /// data; a UDT without that link, and any object that is not a UDT, gives false.
        /// </summary>
        internal static bool IsLibraryUdt(ICoreObject type)
        {
            if (type.GetObjectType().IsTypeOf(UserTypeData.FullName))
            {
                ICoreObject interaceType = type.GetLinkedObject(UserTypeData.IsDerivedFrom);
                if (interaceType != null && interaceType.IsTypeOf(IECPLLibraryTypeData.FullName))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Both argument checks run before any iteration, and an empty sequence or one holding no
        /// UDT, DB, code block or class returns Undefined.
        /// </summary>
        internal static SourceFileType CheckBlocksAndResolveExportFileType(IEnumerable<ICoreObject> blocksToAnalyse, IList<ICoreObject> selectedBlocks, GenerateOption generateOptions)
        {
            if (blocksToAnalyse == null)
            {
                throw new ArgumentNullException("blocksToAnalyse");
            }
            if (selectedBlocks == null)
            {
                throw new ArgumentNullException("selectedBlocks");
            }

            // UDT is set only while the type is still Undefined, DB replaces only UDT or
            // Undefined, the first code block sets STL or BRIVOBEX whatever came before, and a
            // class sets BRIVOBEX_CLASS; for [FB in STL, DB, UDT] the reversed walk gives UDT,
            // then DB, then STL.
            SourceFileType exportFileType = SourceFileType.Undefined;
            // Stays None until the first code block; after that it is the language every further
            // code block must match.
            ProgrammingLanguage language = ProgrammingLanguage.None;

            // we have to export vars first, so we have to iterate in reverse.
            foreach (var typeObject in blocksToAnalyse.Reverse())
            {
                IObjectTypeInfo objectTypeInfo = typeObject.GetObjectType();
                if (objectTypeInfo.IsTypeOf(UserTypeData.FullName))
                {
                    // A library UDT throws before the file type is touched, whatever the generate
                    // option.
                    if (IsLibraryUdt(typeObject))
                    {
                        throw new GenerateSourceException(ErrorID.LibraryUDT_Not_Allowed);
                    }
                    if (exportFileType == SourceFileType.Undefined)
                    {
                        exportFileType = SourceFileType.UDT;
                    }
                }
                else if (objectTypeInfo.IsTypeOf(DataBlockData.FullName))
                {
                    if (exportFileType == SourceFileType.UDT || exportFileType == SourceFileType.Undefined)
                    {
                        exportFileType = SourceFileType.DB;
                    }
                }
                else if (objectTypeInfo.IsTypeOf(CodeBlockData.FullName))
                {
                    IIecplBusinessLogicFacade utilities = IecplUtilitiesFacade.Instance;
                    var businessLogic = utilities.GetBusinessLogicBlock(typeObject) as ICodeBlock;
                    // A code block without an ICodeBlock business-logic object is treated as an
                    // internal error rather than as a validation result.
                    if (businessLogic == null)
                    {
                        throw new InvalidOperationException();
                    }

                    // AWL_DB and BRIVOBEX_DB block types, blocks without compile units and
                    // know-how-protected blocks all reach ThrowException, which always throws, so
                    // the steps below only see exportable blocks.
                    if (BlockClass.AWL_DB == businessLogic.Blocktype ||
                        BlockClass.BRIVOBEX_DB == businessLogic.Blocktype ||
                        !businessLogic.HasCompileUnits ||
                        businessLogic.IsKnowHowProtected)
                    {
                        ThrowException(businessLogic, selectedBlocks, generateOptions);
                    }
                    // Only STL and BRIVOBEX code blocks have a text source form.
                    if (businessLogic.Language != ProgrammingLanguage.STL && businessLogic.Language != ProgrammingLanguage.BRIVOBEX)
                    {
                        ThrowException(businessLogic, selectedBlocks, generateOptions);
                    }

                    // code block does not determine plctype, all code blocks will fit in OB,FB,FC,BRIVOBEX(FC)
                    // DB is determined based on any multiinstance DB or any UDT.
                    if (language == ProgrammingLanguage.None)
                    {
                        language = businessLogic.Language;
                        if (language == ProgrammingLanguage.BRIVOBEX)
                        {
                            exportFileType = SourceFileType.BRIVOBEX;
                        }
                        else if (language == ProgrammingLanguage.STL)
                        {
                            exportFileType = SourceFileType.STL;
                        }
                    }
                    // The first code block fixes the language; any later block in another language
                    // fails, e.g. an BRIVOBEX FC followed by an STL FB throws.
                    if (language != businessLogic.Language)
                    {
                        ThrowException(businessLogic, selectedBlocks, generateOptions);
                    }
                }
                else if (objectTypeInfo.IsTypeOf(ClassData.FullName))
                {
                    // A class always sets BRIVOBEX_CLASS, overriding any type chosen earlier in the
                    // walk.
                    exportFileType = SourceFileType.BRIVOBEX_CLASS;
                }
            }
            return exportFileType;
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure decides the state: null and online
        /// objects give InvalidObject, anything that is not a code block, UDT, DB or class gives
        /// UnsupportedObject, and then the IECPL support check, the providers and the language or
        /// type rules follow. checkState is assigned on every return path, as an out parameter
        /// requires.
        /// </summary>
        private static bool IsValidObjectForExport(ICoreObject typeObject, out GenerateSourceFromBlockState checkState, List<IGenerateSourceFromBlockProvider> generateSourceFromBlockProviders = null)
        {
            if (typeObject == null)
            {
                checkState = GenerateSourceFromBlockState.InvalidObject;
                return false;
            }

            // Check if object is an online block
            if (typeObject.IsTypeOf(OnlineObjectData.FullName))
            {
                checkState = GenerateSourceFromBlockState.InvalidObject;
                return false;
            }

            IObjectTypeInfo typeInfo = typeObject.GetObjectType();
            if (typeInfo.IsTypeOf(CodeBlockData.FullName) ||
                typeInfo.IsTypeOf(UserTypeData.FullName) ||
                typeInfo.IsTypeOf(DataBlockData.FullName) ||
                typeInfo.IsTypeOf(ClassData.FullName))
            {
                IIECPLObject iecplObject = IecplUtilities.GetIECPLObject(typeObject);
                // A failure of this support check yields UnsupportedObject, not InvalidObject.
                if (!iecplObject.IsSupported(false))
                {
                    checkState = GenerateSourceFromBlockState.UnsupportedObject;
                    return false;
                }

                // A null list skips this step; otherwise every provider that declares itself
                // responsible must also support the object, so several providers may be asked
                // about the same object.
                if (generateSourceFromBlockProviders != null)
                {
                    // Check if object is supported
                    foreach (var provider in generateSourceFromBlockProviders)
                    {
                        if (provider.IsResponsible(iecplObject))
                        {
                            // Check if the provider supports this object
                            if (!provider.IsSupported(iecplObject))
                            {
                                checkState = GenerateSourceFromBlockState.UnsupportedObject;
                                return false;
                            }
                        }
                    }
                }

                ICodeBlock codeBlock = iecplObject as ICodeBlock;
                if (codeBlock != null)
                {
                    // A code block passes only when it is not know-how protected and is written in
                    // STL or BRIVOBEX; an unprotected STL FC passes, while a protected one gives
                    // InvalidObject.
                    if (codeBlock.IsKnowHowProtected || ((codeBlock.Language != ProgrammingLanguage.STL) && (codeBlock.Language != ProgrammingLanguage.BRIVOBEX)))
                    {
                        checkState = GenerateSourceFromBlockState.InvalidObject;
                        return false;
                    }
                }
                else
                {
                    IDataBlock dataBlock = iecplObject as IDataBlock;
                    // Among objects that are not ICodeBlock, only a data block whose software type
                    // name equals TO_IDENT, compared case-insensitively, is rejected; every other
                    // such object passes once the checks above succeed.
                    if (dataBlock != null && String.Compare(iecplObject.SwType.Name, "TO_IDENT", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        checkState = GenerateSourceFromBlockState.InvalidObject;
                        return false;
                    }
                }
            }
            else
            {
                checkState = GenerateSourceFromBlockState.UnsupportedObject;
                return false;
            }

            checkState = GenerateSourceFromBlockState.Okay;
            return true;
        }

        /// <summary>
        /// Always throws. With WithoutDependence the error tells whether the rejected block was
        /// among the selected blocks or was pulled in as a dependency; with any other option the
        /// provided-blocks error is used.
        /// </summary>
        private static void ThrowException(ICodeBlock codeblock, IEnumerable<ICoreObject> selectedBlocks, GenerateOption generateOptions)
        {
            if (generateOptions == GenerateOption.WithoutDependence)
            {
                // check if unsupported block is selected anyway
                if (selectedBlocks.Contains(codeblock.CoreObject))
                {
                    throw new GenerateSourceException(ErrorID.ProvidedBlocksWithDifferentLanguages);
                }

                throw new GenerateSourceException(ErrorID.DependentBlocksWithDifferentLanguages);
            }

            throw new GenerateSourceException(ErrorID.ProvidedBlocksWithDifferentLanguages);
        }
    }
}
