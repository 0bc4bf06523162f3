using System.Drawing;
using System.Resources;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The resources of a manager: the name and icon of its object type, its strings, what an unset
	/// value shows, and the internal name of a localized (default) object name.
	/// </summary>
	public interface IHmiObjectManagerResources
	{
		string HmiTypeName { get; }

		ResourceManager ResourceManager { get; }

		Icon GetInstanceIcon();

		InstanceIconUsages InstanceIconUsage { get; }

		Icon GetIcon(string name);

		string GetString(string name);

		string GetUndefinedString();

		string GetUndefinedString(string propertyName);

		string LocalizedNameToInternalName(string localizedName);
	}
}
