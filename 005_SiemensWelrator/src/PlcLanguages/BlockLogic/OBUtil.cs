/*
 * Static helpers that test OB subtype strings against StringDefs.OBSubtypes and turn an
 * OBInterfaceKind into text.
 */
using System;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using StringDefs = Siemens.Welrator.PlcLanguages.StringDefs;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// helper functions for handling OBs
	/// </summary>
	static internal class OBUtil
	{
		/// <summary>
		/// True for any subtype that doesn't match the transformation subtype. That subtype passes
		/// only when the language is UNI_ST_LANG.
		/// </summary>
		public static bool IsLanguagAllowedForOB( string subType, ProgrammingLanguage language)
		{
			return ! StringDefs.OBSubtypes.EqualsTransformation( subType) ||
				language  == ProgrammingLanguage.UNI_ST_LANG;
		}

		/// <summary>
		/// Rejects only the MC transformation subtype. Every other string counts as supported,
		/// including one that isn't listed in OBSubtypes.
		/// </summary>
		public static bool IsSupportedSubType( string subType)
		{
			if( StringDefs.OBSubtypes.EqualsMCTransformation( subType) )
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Extension method whose text comes from EnumConverter.ToString.
		/// </summary>
		public static String AsString( this Siemens.Welrator.Lang.Blocks.DOLExternal.OBInterfaceKind obType)
		{
			return Siemens.Welrator.Lang.Toolbox.EnumConverter.ToString( obType);
		}

	}
}
