using System;


namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// Builds frame resources (menus, context menus, tool tips, edit frames) from their XML
	/// descriptions, and removes them again.
	/// </summary>
	public interface IResourceGenerator
	{
		object Generate(string descriptionFile);
		object Generate(string resourceName, string descriptionFile);
		void Remove(IResource target);
		void Remove(string resourceName, Type destinationID);
	}
}
