using System;
using System.Windows.Forms;
using Siemens.Automation.UI.Controls.WindowlessFramework;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
	using Controls;

	/// <summary>
	/// Extensions methods for the <see cref="HostElement"/>.
	/// </summary>
	public static class HostElementExtensions
	{
		/// <summary>
		/// Adds the host element the <see cref="Control.Controls"/> of the <paramref name="parentContainer"/> and
		/// returns the host site wrapper by intercepting the <see cref="Control.ControlAdded"/> event of the <paramref name="parentContainer"/> during the add call.
		/// </summary>
		/// <param name="hostElement">The host element.</param>
		/// <param name="parentContainer">The parent container. The development environment text editor panel of your host application.</param>
		/// <returns>A <see cref="IHostSite"/> wrapper implementation for the host site.</returns>
		public static IHostSite AddToContainerAndReturnHostSite(this HostElement hostElement, Control parentContainer)
		{
			// Only hostElement is checked; a null parentContainer fails at the event subscription.
			if (hostElement == null)
			{
				throw new ArgumentNullException("hostElement");
			}

			Control hostSite = null;
			// Captures the control the container adds during AddToContainer; if several are added,
			// the last one wins.
			ControlEventHandler handler = (o, args) => hostSite = args.Control;
			parentContainer.ControlAdded += handler;
			hostElement.AddToContainer(parentContainer);
			// The handler is removed at once, so later additions to the container do not change
			// the returned site.
			parentContainer.ControlAdded -= handler;

			// If AddToContainer adds no control, the wrapper receives null.
			return new HostSiteWrapper(hostSite);
		}
	}
}
