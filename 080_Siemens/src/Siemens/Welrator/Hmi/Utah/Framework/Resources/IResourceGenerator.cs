using System;
using System.Data;
using Siemens.Welrator.Hmi.Utah.Common.Base;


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
		IResource[] Generate(IContext commandContext, System.Resources.ResourceManager rm, DataSet dataSet);
		object Generate(string resourceName, string parentName, CommandEventHandler handler, string descriptionFile);
		void Remove(IResource target);
		void Remove(string resourceName, Type destinationID);
	}
}
