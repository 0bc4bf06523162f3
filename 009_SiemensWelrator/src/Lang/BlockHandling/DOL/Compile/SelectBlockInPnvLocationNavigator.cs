/*
 * Block navigator whose Goto selects the block in the project navigator and expands the tree to
 * it, instead of opening it for editing. A plain string location is converted to the
 * multi-language text that the base class expects.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;

// ReSharper disable once CheckNamespace

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile;

internal class SelectBlockInPnvLocationNavigator : BlockLocationNavigator
{
    public SelectBlockInPnvLocationNavigator(IIECPLObject block, string? location = null) : base(block, (MultiLanguageString?)location)
    {
    }

    protected override ICommand CreateGotoCommand(ICommandProcessor cmdProcessor)
    {
        if (Block == null)
        {
            // A collected block yields null, and the base Goto then runs nothing.
            return null!;
        }

        var p = new NameObjectCollection
        {
            { "GenericBrowser.ID", "ProjectNavigator" },
            { "Expand", "true" }
        };
        return cmdProcessor.CreateCommand("Application.GotoNavigation", new ICoreObject[] { Block.CoreObject }, p);
    }
}
