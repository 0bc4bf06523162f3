using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
    /// <summary>
    /// Helper class for menu items.
    /// </summary>
    public class MenuItemHelper
    {
        /// <summary>
        /// Command context of the menu item.
        /// </summary>
        private IContext commandContext;

        /// <summary>
        /// Create a <see cref="MenuItemHelper"/> instance.
        /// </summary>
        /// <param name="context">Command context of the menu item.</param>
        public MenuItemHelper(IContext context)
        {
            // The context is kept as given, and null is accepted without a check.
            commandContext = context;
        }

    }
}
