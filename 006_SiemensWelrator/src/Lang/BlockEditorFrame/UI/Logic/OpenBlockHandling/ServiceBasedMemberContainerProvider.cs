/*
 * Gets the block's IMemberStructuralView service and switches its StaticOrTempGroup view element
 * off. It then returns that view as the root member container.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.OpenBlockHandling
{
    internal sealed class ServiceBasedMemberContainerProvider : IMemberContainerProvider
    {
        #region IMemberContainerProvider members
        public IMemberContainer GetRootMemberContainer(ICoreObject block)
        {
            if (block == null) throw new ArgumentNullException("block");

            var structuralView = block.GetService<IMemberStructuralView>();
            // The switch is applied to the view before it is returned, so callers receive it with
            // the StaticOrTempGroup element already turned off.
            structuralView.SwitchViewElements(ViewElements.StaticOrTempGroup, false);

            return structuralView;
        }
        #endregion
    }
}
