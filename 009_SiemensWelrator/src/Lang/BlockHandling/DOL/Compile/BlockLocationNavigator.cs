/*
 * Lets a message point back to a block and jump to it. The block is held weakly. CanGoto reports
 * whether a jump is possible. Goto asks the working context's command processor to run the command
 * built by CreateGotoCommand, which by default opens the block's core object for editing. When no
 * location text is given, one is built on first read from the block's name, type and number.
 * Subclasses change where the jump lands by overriding CreateGotoCommand.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

// ReSharper disable once CheckNamespace
namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile;

internal class BlockLocationNavigator : ILocationNavigator, IComparable
{
    /// <summary>
    /// Weak, so the navigator does not keep the block alive. Every use goes through Block, which
    /// yields null once the target has been collected.
    /// </summary>
    private readonly WeakReference<IIECPLObject> m_Block = null!;

    internal IIECPLObject? Block => m_Block.TryGetTarget(out var result) ? result : null;

    protected MultiLanguageString LocationText { get; private set; }


    /// <summary>
    /// Computed once in the constructor from the controller target's type name. It stays false when
    /// the block has no controller target. A true value makes CanGoto refuse.
    /// </summary>
    private bool IsH7ControllerTaget { get; }

    /// <summary>
    /// A missing Block or ControllerTarget counts as unplugged; CanGoto only reaches this after the
    /// earlier checks pass.
    /// </summary>
    private bool IsControllerTargetUnplugged => Block?.ControllerTarget?.GetLinkedObjects(DeviceItemData.Container).Count is null or 0;

    public BlockLocationNavigator(IIECPLObject block, MultiLanguageString? locationText = null)
    {
        if (block == null)
        {
            throw new ArgumentNullException(nameof(block));
        }

        m_Block = new WeakReference<IIECPLObject>(block);
        // A null text is stored as it is. The explicit LocationText getter then builds the default
        // text on its first read.
        LocationText = locationText!;
        if (block.ControllerTarget != null)
        {
            IsH7ControllerTaget = block.ControllerTarget.GetObjectType().Name.Contains("H7ControllerTargetData");
        }
    }

    private MultiLanguageString BuildDefaultText()
    {
        var block = Block;
        if (block is null)
        {
            return new MultiLanguageString(string.Empty);
        }

        // Data types get no number suffix. Other blocks get their number appended to the block
        // type, so a block numbered 5 yields its type followed by 5.
        var instance = block.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.bcDataType ? string.Empty : block.Number.ToString();
        return GetResString("HeadingBlockLocationText", block.Name, block.Blocktype + instance);
    }

    public static MultiLanguageString GetResString(string menuResourceId, params object?[] parameters) =>
        new(menuResourceId, "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic.MenuService", parameters);


    bool ILocationNavigator.CanGoto(IWorkingContext viewWorkingContext) =>
        Block?.CoreObject != null && !Block.CoreObject.IsDeleted && !IsH7ControllerTaget && !IsControllerTargetUnplugged;

    void ILocationNavigator.Goto(IWorkingContext viewWorkingContext, IMessageCell? info) =>
        Goto(viewWorkingContext, info);

    /// <summary>
    /// Nothing runs when CreateGotoCommand returns null, as it does once the block has been
    /// collected.
    /// </summary>
    protected virtual void Goto(IWorkingContext viewWorkingContext, IMessageCell? info)
    {
        var cmdProcessor = viewWorkingContext.GetCommonService<ICommandProcessor>();
        var cmd = CreateGotoCommand(cmdProcessor);
        if (cmd != null)
        {
            cmdProcessor.Execute(cmd);
        }
    }

    protected virtual ICommand? CreateGotoCommand(ICommandProcessor cmdProcessor)
    {
        if (Block == null)
        {
            return null;
        }

        return cmdProcessor.CreateCommand("Application.EditObject", new ICoreObject[] { Block.CoreObject });
    }

    public event EventHandler Changed
    {
        add
        {
        }
        remove
        {
        }
    }

    /// <summary>
    /// The ??= caches the built text, so BuildDefaultText runs at most once. If the block was
    /// already gone at that moment, the empty text is what stays cached.
    /// </summary>
    MultiLanguageString ILocationNavigator.LocationText => LocationText ??= BuildDefaultText();

    /// <summary>
    /// Every navigator compares equal to any object, including null, so sorting leaves their
    /// relative order unspecified.
    /// </summary>
    int IComparable.CompareTo(object? obj) => 0;
}
