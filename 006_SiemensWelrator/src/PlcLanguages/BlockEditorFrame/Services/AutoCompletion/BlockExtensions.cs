/*
 * Gets a block's browsable view by casting it to a business logic object and its core object to
 * IBrowsable; null throws ArgumentNullException, and a failed cast throws InvalidCastException.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using System;

    internal static class BlockExtensions
    {
        public static IBrowsable GetBrowsable(this IBlockBase block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            return (IBrowsable)((IBusinessLogicObject)block).CoreObject;
        }
    }
}
