namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>The texts an HMI object shows: its display name, its info text, and what an unset property shows.</summary>
	public interface IHmiObjectResources
	{
		string GetDisplayName();

		string GetInfoText();

		string GetUndefinedString(string propertyName);
	}
}
