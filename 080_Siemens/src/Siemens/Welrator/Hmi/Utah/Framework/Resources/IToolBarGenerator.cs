using System.Drawing;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// Makes the entries of the tool bars.
	/// </summary>
	public interface IToolBarGenerator
	{
		/// <summary>A tool bar entry of the command, below the entry of the parent's internal name.</summary>
		IResource Generate(string text, string internalName, string parentInternalName, string commandID, Icon icon, bool submenu, bool beginGroup, IContext context);
	}
}
