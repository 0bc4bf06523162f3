using System;
using Siemens.Welrator.Hmi.Utah.Common.Services;


namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// Builds the tree of the tools options dialog: its roots and the pages under them.
	/// </summary>
	public interface IOptionsManager
	{
		void AddRoot(MultiLanguageString rootNodeName, int position);
		void AddChild(string parentNodeNameString, Type controlType, Type snapInType, MultiLanguageString childNodeName, int position);
		void LoadControl();
	}
}
