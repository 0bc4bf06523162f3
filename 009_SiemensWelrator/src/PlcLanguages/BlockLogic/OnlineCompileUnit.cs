/*
 * A compile unit for online blocks that adds two int-keyed string maps, Jumps and Definitions, to
 * the shared compile-unit base. Both maps are created with the instance and returned directly, so
 * callers fill and read the same dictionaries.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Opns.ObjectModel;
using Siemens.Automation.Opns.Mapper.Exceptions;
using Siemens.Welrator.Lang.Blocks;
using Siemens.Welrator.Lang.Blocks.DatavalueZeroInitialization;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockEditor.Kernel.Utilities;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.SuppressOptimization.Context;
using Siemens.Welrator.PlcLanguages.BlockLogic.CompileUnit;
using Siemens.Welrator.PlcLanguages.BlockLogic.ErrorList;
using Siemens.Welrator.PlcLanguages.BlockLogic.OnlineSupport;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Global.Resources;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.Lang.Types;

namespace Siemens.Welrator.PlcLanguages.BlockLogic;

internal sealed class OnlineCompileUnit : CompileUnit.CompileUnit, IOnlineCompileUnit, ICompileUnit, ICloneable, ILanguageServiceProvider, IElementCommentDictionary
{
    /// <summary>
    /// Readonly fixes only the reference; the contents stay mutable through the Jumps property.
    /// </summary>
    private readonly Dictionary<int, string> m_Jumps = new Dictionary<int, string>();

    private readonly Dictionary<int, string> m_Definitions = new Dictionary<int, string>();

    public Dictionary<int, string> Jumps => m_Jumps;

    public Dictionary<int, string> Definitions => m_Definitions;

    /// <summary>
    /// The builder is passed unchanged to the base constructor, and both maps start empty.
    /// </summary>
    internal OnlineCompileUnit(ICompileUnitBuilder builder)
        : base(builder)
    {
    }
}
