/*
 * Manager that hands the project language settings type to its base and describes where that type
 * sits in the folder tree, with text languages as its language type.
 */
using System;
using System.ComponentModel.Design;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Deklaration of ProjectLanguageSettingsManager.
	/// </summary>
	[UtahManager]
	[UtahLocal]
	public class HmiProjectLanguageSettingsManager : BaseLanguageSettingsManager
	{
		#region Constructor

		public HmiProjectLanguageSettingsManager() : base(typeof(HmiProjectLanguageSettings))
		{
		}

		#endregion Constructor

		#region IHmiNamespaceElement Members

		public override void AddFolderInformation(IFolderInfo folderInfo)
		{
			// A project folder gets one default settings folder, created one time and named by
			// GetDefaultFolderName(null). The settings folder itself then accepts the settings
			// type, and other folder types get nothing added.
			if(folderInfo.Id.HmiType == TypeResolver.Project)
			{
				folderInfo.AddFolder(TypeResolver.TextLanguageSettings,
                                     0,
                                     FolderTypes.TypeDefaultOneTime,
                                     GetDefaultFolderName(null),
                                     false);
			}
			else if(folderInfo.Id.HmiType == TypeResolver.TextLanguageSettings)
			{
				folderInfo.AddType(TypeResolver.TextLanguageSettings);
			}

		} // AddFolderInformation

		#endregion IHmiNamespaceElement Members

		#region Public Properties

		[NotScan]
		public override Type LanguageType
		{
			get
			{
				return TypeResolver.TextLanguage;
			}
		}

		#endregion Public Properties
	}
}
