/*
 * Provides base helpers for the classic safety compiler's block parts. They compile blocks while
 * know-how protection is briefly lifted, classify F languages and proxies, and read and write the
 * interface members of data blocks. Reading goes through ReadItemL, which fetches a child by
 * position and turns its memory value into a number with the syntax checker; ReadItem then narrows
 * that number to int. Member views supply sections, looked up by name, and the memory layouts from
 * which CalculateOffsets and the local-stack size are derived. Most members are virtual, so
 * derived classes can override them.
 */
using System.Linq;
using Siemens.Automation.HCP;
using Siemens.Welrator.Diag.HWAPI;
using Siemens.Welrator.HCP.Common;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Common.StructCreation;
using Siemens.Welrator.Lang.Common.StructCreation.HaUtils;
using Siemens.Welrator.Lang.Common.StructCreation.MMUtils;
using Siemens.Welrator.Lang.Common.TextInsertion;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Media.FolderViewAccess;
using Siemens.Welrator.Lang.MediaProvider.FolderView;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Diag.BlockCompareInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using IMemoryLayout = Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.IMemoryLayout;
using PLInterface = Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.MatchingMetrics;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using F_CommandInterpreterPushPop = Siemens.Welrator.Safety.Interface.Mc72.Command.F_CommandInterpreterPushPop;
using Siemens.Welrator.Safety.Interface.Mc72.Command;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Classic;

internal class F_Block
{
    #region Methods

    /// <summary>
    /// Passes the requested protection setting straight through.
    /// </summary>
    internal virtual bool GetFaisafeProtectionBit(bool setProtection)
    {
        return setProtection;
    }


    /// <summary>
    /// The default language of the specific kind of F-FB/-FC
    /// </summary>
    internal virtual ProgrammingLanguage GetLanguageFCoded()
    {
        return ProgrammingLanguage.F_LAD;
    }

    internal virtual ProgrammingLanguage GetLanguageFCall()
    {
        return ProgrammingLanguage.F_Call;
    }

    /// <summary>
    /// Interface to all the compiler to get an access to the factory, which is used
    /// to create the architecture independent as well as the S7Direct/MC7+ parts of
    /// the Compiler.
    /// </summary>
    public virtual IClassicCompileFactory CompileFactory { get; }

    internal virtual IFailsafeDevSetting DevSettingService { get; }

    /// <summary>
    /// Used only by CompileSingleBlock to unlock and re-lock protected blocks.
    /// </summary>
    IFailsafeKnowHowProtection FailsafeKnowHowProtection { get; }

    public virtual Safety.Interface.FOM.IFailsafeObjectFactory ObjectFactory { get; }



    internal F_Block(IClassicCompileFactory compileFactory, IFailsafeDevSetting devSettingService,
        IFailsafeKnowHowProtection failsafeKnowHowProtection, Safety.Interface.FOM.IFailsafeObjectFactory objectFactory)
    {
        CompileFactory = compileFactory;
        DevSettingService = devSettingService;
        FailsafeKnowHowProtection = failsafeKnowHowProtection;
        ObjectFactory = objectFactory;
    }



    /// <summary>
    /// Wrapper to avoid accessing the devSetService directly, that way we can unit test more easily
    /// </summary>
    /// <param name="developmentSettings">the setting to check</param>
    /// <returns>true if the developer settings is active</returns>
    protected virtual bool IsDeveloperSettingActive(DevelopmentSettings developmentSettings)
    {
        return DevSettingService.IsDeveloperSettingActive(developmentSettings);
    }

    /// <summary>
    /// The block is handed to the artifacts resetter whether or not compilation succeeded; a null
    /// resetter is ignored.
    /// </summary>
    internal virtual bool CompileBlock(IFBlock block, IMakeArtifactsResetter makeArtifactsResetter)
    {
        bool success = CompileSingleBlock(block);

        if (makeArtifactsResetter is not null)
        {
            makeArtifactsResetter.AddBlock(block);
        }

        return success;
    }

    /// <summary>
    /// Protection is lifted only for the Compile call. The finally block re-locks the block even if
    /// Compile throws, but only when UnlockBlock reported that it actually removed protection, so
    /// blocks that were not protected stay unlocked.
    /// </summary>
    private bool CompileSingleBlock(IFBlock block)
    {
        bool success;
        var blockProtectionWasRemoved = false;
        try
        {
            blockProtectionWasRemoved = FailsafeKnowHowProtection.UnlockBlock(block);
            success = block.Compile();
        }
        finally
        {
            if (blockProtectionWasRemoved)
            {
                FailsafeKnowHowProtection.LockBlock(block);
            }
        }

        return success;
    }


    internal virtual bool IsFProxy(IOfflineBlockBase block)
    {
        return IsFProxy(block.Language);
    }

    /// <summary>
    /// F_ASub, F_Prg and their F_Call variants count as proxies; IsFLibProxy accepts only the two
    /// F_Call variants, so every lib proxy is also a proxy.
    /// </summary>
    internal virtual bool IsFProxy(ProgrammingLanguage lang)
    {
        return lang is ProgrammingLanguage.F_ASub
            or ProgrammingLanguage.F_Prg
            or ProgrammingLanguage.F_CallPrg
            or ProgrammingLanguage.F_CallASub;
    }

    internal virtual bool IsFLibProxy(IOfflineBlockBase block)
    {
        return IsFLibProxy(block.Language);
    }

    /// <summary>
    /// A block that is not an IFBlock never counts as coming from a library.
    /// </summary>
    internal virtual bool OriginatesFromLibrary(Interface.FOM.ICommonBlockBase block)
    {
        var fSource = block as IFBlock;
        return (fSource is not null) && (fSource.FBlockExtension.Origin == Interface.FOM.FBlockExtensions.BlockOrigin.Library);
    }

    /// <summary>
    /// Returns null for an instance DB without a function block instead of reading FunctionBlock.
    /// </summary>
    internal virtual IFFunctionBlock GetBasedBlock(IFInstanceDataBlock idb)
    {
        return idb.HasFunctionBlock ? idb.FunctionBlock : null;
    }

    internal virtual bool IsFLibProxy(ProgrammingLanguage lang)
    {
        return lang is ProgrammingLanguage.F_CallPrg or ProgrammingLanguage.F_CallASub;
    }

    /// <summary>
    /// The flag is only set on blocks that have a loadable binary; all other blocks are left
    /// unchanged.
    /// </summary>
    internal virtual void SetFailsafeInLoadableBinary(IOfflineBlockBase block, bool failsafe)
    {
        if (block.HasBlockLoadableBinary)
        {
            SetUsedInFProgram(block, failsafe);
        }
    }

    /// <summary>
    /// The 64-bit value from ReadItemL is narrowed by a cast to int; the comment is passed through
    /// as is.
    /// </summary>
    internal virtual IMember ReadItem(Siemens.Welrator.PlcLanguages.PLInterface.ISyntaxCheck checker, IMember parent, int index,
        out int value, out string comment)
    {
        IMember item = ReadItemL(checker, parent, index, out var value64, out comment);
        value = (int)value64;
        return item;
    }

    /// <summary>
    /// Read a IMember and get their String value
    /// IMemberBase.TypeData depending on the Type of the Member the correct attribute in MemberView will chosen
    ///
    /// </summary>
    /// <param name="checker"></param>
    /// <param name="parent"></param>
    /// <param name="index">the new Member-Index</param>
    /// <param name="value">the value</param>
    /// <param name="comment">the comment</param>
    /// <returns></returns>
    private protected IMember ReadItemL(Siemens.Welrator.PlcLanguages.PLInterface.ISyntaxCheck checker, IMember parent, int index,
        out long value, out string comment)
    {
        // These defaults make a missing parent, missing children or an out-of-range index return
        // null with value 0 and comment null; comment is never filled in by this method.
        value = 0;
        comment = null;
        IMember item = null;

        if (parent != null && parent.Children != null && parent.Children.Count > index)
        {
            // Find the child with the specified index
            item = parent.Children[index];

            if (item != null)
            {
                // A child whose memory value is null is still returned, with value 0.
                string valStr = item.GetValue(ValueSource.Memory);
                if (valStr != null)
                {
                    value = GetItemValue(checker, item.TypeData.OperandType, valStr);
                }
            }
        }

        return item;
    }

    /// <summary>
    /// The string is parsed against the expected type by the syntax checker, and the number is then
    /// taken from the field that matches the type the checker reports. Without a checker, without
    /// parse info, or for any type other than Bool, Byte, Char, Word, Int, DWord, DInt and Time,
    /// the result is 0. Example: a Bool parsed as true gives 1 and one parsed as false gives 0.
    /// </summary>
    internal virtual long GetItemValue(Siemens.Welrator.PlcLanguages.PLInterface.ISyntaxCheck checker, TypeClass expectedType, string valStr)
    {
        long value = 0;
        if (valStr != null)
        {
            PlcLanguages.PLInterface.IInitInfo info = null;
            if (checker != null)
            {
                checker.InitValue(valStr, expectedType, out info, false);
            }
            if (info != null)
            {
                switch (info.DataType)
                {
                    case TypeClass.Bool:
                        if (info.BoolValue)
                        {
                            value = 1;
                        }
                        break;

                    case TypeClass.Byte:
                    case TypeClass.Char:
                        value = info.ByteValue;
                        break;

                    case TypeClass.Word:
                    case TypeClass.Int:
                        value = info.S7IntVal;
                        break;

                    case TypeClass.DWord:
                    case TypeClass.DInt:
                    case TypeClass.Time:
                        value = info.DintVal;
                        break;
                }
            }
        }

        return value;
    }


    /// <summary>
    /// Creates a structural view with member references, absolute offsets and block and multi-FB
    /// memory layouts, which the offset helpers below read.
    /// </summary>
    internal virtual IMemberView GetMemberView(ICommonBlockBase block)
    {
        // get the Memberview of the global db
        IMemberView view = MemberViewUtils.CreateMemberStructuralView(block.ExtractEncapsulatedCoreObject(),
            ViewElements.All | ViewElements.MemberReference | ViewElements.AbsoluteOffsets |
            ViewElements.BlockMemoryLayout | ViewElements.MultiFBMemoryLayout);
        return view;
    }

    internal virtual IMemberDataView CreateDataView(ICommonBlockBase block)
    {
        // Creates a data view instead of a structural one: it carries compile-time values and
        // metrics info, and its flags do not request offsets.
        IMemberDataView view = MemberViewUtils.CreateMemberDataView(block.ExtractEncapsulatedCoreObject(),
            ViewElements.MetaDataBasics | ViewElements.DataViewBasics | ViewElements.View |
            ViewElements.ValueFromCompileTime | ViewElements.MetricsInfo
            );

        return view;
    }

    internal virtual IMember AddInterfaceItem(IMember parent, string name, TypeClass type, IFailsafeDevSetting devSetting, long actVal = 0, bool hmiVisible = false)
    {
        string actValue = null;
        // A value of 0 is passed on as a null actual value, so the item is added without an actual
        // value; only nonzero values are formatted for the given type.
        if (actVal != 0)
        {
            actValue = F_Param.GetValueString(actVal, type);
        }

        return F_Param.AddInterfaceItem(parent, name, type.ToString(), devSetting, actValue, hmiVisible);
    }

    private IMemberContainer GetSection(IMemberView memberView, string name)
    {
        // Section names are matched exactly. SingleOrDefault yields null when none matches and
        // throws if more than one child has the name.
        return memberView.Children.SingleOrDefault(t => t.Name.Equals(name));
    }

    /// <summary>
    /// Prefers the member's own relative offset and falls back to the multi-FB TCom offset; it
    /// returns false with 0 when the layout has no offsets or neither is present.
    /// </summary>
    private bool RelativeOffset(IMember member, out uint relativeOffset)
    {
        relativeOffset = 0;
        IMemoryLayout mo = member.MemoryLayout;
        if (!mo.HasOffsets)
        {
            return false;
        }

        if (mo.Member is not null)
        {
            relativeOffset = (uint)mo.Member.Relative;
            return true;
        }

        if (mo.MultiFB is not null)
        {
            relativeOffset = (uint)mo.MultiFB.TComOffset;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Walks from the given member up through its parents, skipping section containers and member
    /// roots, and adds up each level's relative offset. baseOffset ends as the offset of the
    /// outermost member reached and is subtracted at the end, so relOffset is the position inside
    /// that member. Example: a field at 4 inside a struct at 10 gives a sum of 14, then 14 - 10 =
    /// 4, with baseOffset 10. If a level has no offsets, the method returns at once, without that
    /// subtraction.
    /// </summary>
    internal virtual void CalculateOffsets(IMemberContainer baseNavigator, out uint baseOffset, out uint relOffset)
    {
        baseOffset = 0;
        relOffset = 0;
        while (baseNavigator is IMember member)
        {
            if (!RelativeOffset(member, out uint relativeOffset))
            {
                return;
            }

            relOffset += relativeOffset;
            baseOffset = relativeOffset;

            baseNavigator = baseNavigator.Parent;
            if (baseNavigator is not null && baseNavigator.IsSection)
            {
                baseNavigator = baseNavigator.Parent;
            }

            if (baseNavigator is IMemberRoot)
            {
                baseNavigator = baseNavigator.Parent;
            }
        }

        relOffset -= baseOffset;
    }

    /// <summary>
    /// Offsets are calculated only when the view lacks them. If the view is missing or offsets
    /// still cannot be calculated, 0 is returned; otherwise the method returns the local stack's
    /// unpadded size from the block memory layout.
    /// </summary>
    internal virtual uint BlockInterfaceLstackBitSize(IOfflineBlockBase block)
    {
        // Get the Memberview of the local db
        IMemberView localView = GetMemberView(block);
        if (localView is not null)
        {
            // calculate offsets if not done yet
            if (!localView.HasOffsets)
            {
                localView.CalculateOffsets();
            }

            if (localView.HasOffsets)
            {
                return (uint)localView.BlockMemoryLayout.LocalStack.LocalStackUnpaddedSize;
            }
        }

        return 0;
    }

    internal virtual IMemberContainer GetSectionContainer(IMemberView memberView, Section section)
    {
        // A null view yields null, so callers such as Read and Write treat a missing view like a
        // missing section.
        if (memberView is null)
        {
            return null;
        }

        string sectionstr = section.ToString();
        if (section == Section.Temps)
        {
            // The section Temps is named "Temp" in the MemberView
            sectionstr = "Temp";
        }

        return GetSection(memberView, sectionstr);
    }

    /// <summary>
    /// Source and destination types are taken from the node only when the instruction declares a
    /// type template parameter at that position; otherwise they stay 0. The library service then
    /// looks up a block by the instruction's version id, the node's CPU, the selector and these
    /// types, and the result is wrapped as an IFBlock. Null is returned when the library yields no
    /// block.
    /// </summary>
    internal IFBlock GetCodeblockOfInstruction(IInstruction instruction, string selector, IFailsafeNode node)
    {
        // search for selector installation blocks
        TypeClass srcType = 0;
        TypeClass destType = 0;

        foreach (TemplateParameter t in instruction.TemplateParameterInfo.Where(
                     t => t.Type == TemplateType.Type))
        {
            if (t.Pos == TemplatePos.Source)
            {
                srcType = node.Node.SrcType;
            }
            else if (t.Pos == TemplatePos.Destination)
            {
                destType = node.Node.DestType;
            }
        }

        IIECPLObject codeBlock = CompileFactory.FailsafeLibraryService.ClassicService.GetBlockWithTypeOfCompiler(
            instruction.VersionId.ToString(), node.Block.Block.FCpu, selector, srcType, destType);

        IFBlock fBlock = null;
        if (codeBlock != null)
        {
            ObjectFactory.TryCreate<IFBlock>(codeBlock.CoreObject, out fBlock);
        }

        return fBlock;
    }

    /// <summary>
    /// The info message is logged under the block's name only when ResetAllValuesToDefault returns
    /// true.
    /// </summary>
    internal virtual void ResetActualValues(IFBlock block, IFailsafeInternProgram program)
    {
        if (block.BlockInterface.ResetAllValuesToDefault())
        {
            program.LogErrorMessage("S7FCO_INFO_CREATEIDB_ACTVAL_CHANGED", block.Name);
        }
    }

    private void SetUsedInFProgram(IOfflineBlockBase block, bool failsafe)
    {
        block.UsedInFProgram = failsafe;
    }

    // project a block (F_CDB or F_sDB) to it's startValSignature object (descriptor)
    internal virtual string GetStartValSignature(IBlock block)
    {
        return F_BlockHelper.GetStartValSignature(block);
    }

    internal virtual bool IsFLanguage(IOfflineBlockBase block)
    {
        return F_BlockHelper.IsFLanguage(block);
    }

    internal virtual bool IsFLanguage(ProgrammingLanguage lang)
    {
        return F_BlockHelper.IsFLanguage(lang);
    }

    internal virtual bool GetFailsafeInLoadableBinary(IFBlock block, bool ignoreCompileState = false)
    {
        return F_BlockHelper.GetFailsafeInLoadableBinary(block, ignoreCompileState);
    }
    #endregion
}
