/*
 * Classifies ProgrammingLanguage values into language families and into a few yes/no groups.
 * GetFamily maps each value to a ProgrammingLanguageFamily with one switch, and IsInFamily
 * compares against that result. The other predicates test their own explicit value lists instead
 * of calling GetFamily, and IsKopFupLanguageFamily combines IsAnyFBD and IsAnyLAD. The lists
 * differ: LAD_IEC and FBD_IEC count for IsAnyLAD, IsAnyFBD and IsKopFupLanguageFamily, but
 * GetFamily puts them in Undef.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.Lang.Blocks.DOLInternal.Utilities
{
	public static class ProgrammingLanguageExtensions
	{
		public static bool IsInFamily(this ProgrammingLanguage language, ProgrammingLanguageFamily family)
		{
			// Example: IsInFamily(LIB_FBD, FBD) is true, while IsInFamily(FBD_IEC, FBD) is false
			// because GetFamily returns Undef for FBD_IEC.
			return language.GetFamily() == family;
		}

		public static ProgrammingLanguageFamily GetFamily(this ProgrammingLanguage language)
		{
			switch (language)
			{
				case ProgrammingLanguage.LAD:
				case ProgrammingLanguage.LADHVI:
				case ProgrammingLanguage.LIB_LAD:
					return ProgrammingLanguageFamily.LAD;

				case ProgrammingLanguage.FBD:
				case ProgrammingLanguage.FBDHVI:
				case ProgrammingLanguage.LIB_FBD:
					return ProgrammingLanguageFamily.FBD;

				case ProgrammingLanguage.STL:
				case ProgrammingLanguage.STLHVI:
					return ProgrammingLanguageFamily.STL;

				case ProgrammingLanguage.BRIVOBEX:
					return ProgrammingLanguageFamily.BRIVOBEX;

				case ProgrammingLanguage.DB:
				case ProgrammingLanguage.DBHVI:
					return ProgrammingLanguageFamily.DB;

				case ProgrammingLanguage.HiGraph:
				case ProgrammingLanguage.GRAPH:
				case ProgrammingLanguage.LIB_SEQ:
				case ProgrammingLanguage.LIB_SEQ_DB:
				case ProgrammingLanguage.GRAPHHVI:
					return ProgrammingLanguageFamily.GRAPH;

				case ProgrammingLanguage.ProDiag:
				case ProgrammingLanguage.ProDiagHVI:
					return ProgrammingLanguageFamily.ProDiag;

				// SOURCE is the only value that maps to the CB family.
				case ProgrammingLanguage.SOURCE:
					return ProgrammingLanguageFamily.CB;

				case ProgrammingLanguage.CEM:
					return ProgrammingLanguageFamily.CEM;

				// Every value not listed, including LAD_IEC and FBD_IEC, yields Undef, so
				// IsInFamily(value, Undef) is true for all of them.
				default:
					return ProgrammingLanguageFamily.Undef;
			}
		}

		/// <summary>
		/// Holds the same two values as GetFamily's STL branch, but checks them directly rather
		/// than through the family mapping.
		/// </summary>
		public static bool IsAwlLanguageFamily(this ProgrammingLanguage programmingLanguage)
		{
			return (programmingLanguage == ProgrammingLanguage.STL || programmingLanguage == ProgrammingLanguage.STLHVI);
		}

		public static bool IsKopFupLanguageFamily(this ProgrammingLanguage programmingLanguage)
		{
			return (programmingLanguage.IsAnyFBD() || programmingLanguage.IsAnyLAD());
		}

		/// <summary>
		/// Holds the same five values that GetFamily maps to GRAPH.
		/// </summary>
		public static bool IsGraphLanguageFamily(this ProgrammingLanguage programmingLanguage)
		{
			return (programmingLanguage == ProgrammingLanguage.GRAPHHVI ||
				   programmingLanguage == ProgrammingLanguage.GRAPH ||
				   programmingLanguage == ProgrammingLanguage.LIB_SEQ ||
				   programmingLanguage == ProgrammingLanguage.LIB_SEQ_DB ||
				   programmingLanguage == ProgrammingLanguage.HiGraph);
		}

		public static bool IsAnyLAD(this ProgrammingLanguage lang)
		{
			switch (lang)
			{
				case ProgrammingLanguage.LAD:
				case ProgrammingLanguage.LADHVI:
				case ProgrammingLanguage.LAD_IEC:
				case ProgrammingLanguage.LIB_LAD:
					return true;
			}

			return false;
		}

		public static bool IsAnyFBD(this ProgrammingLanguage lang)
		{
			switch (lang)
			{
				case ProgrammingLanguage.FBD:
				case ProgrammingLanguage.FBDHVI:
				case ProgrammingLanguage.FBD_IEC:
				case ProgrammingLanguage.LIB_FBD:
					return true;
			}

			return false;
		}

		/// <summary>
		/// Library and IEC variants of LAD and FBD count as convertible, but BRIVOBEX, GRAPH and DB
		/// languages do not.
		/// </summary>
		public static bool IsLanguageSupportedForLanguageConvert(this ProgrammingLanguage language)
		{
			// STL and STLHVI are accepted as well; DBHVI, GRAPHHVI, ProDiag, SOURCE, CEM and every
			// other unlisted value return false.
			switch (language)
			{
				case ProgrammingLanguage.LAD:
				case ProgrammingLanguage.FBD:
				case ProgrammingLanguage.STL:
				case ProgrammingLanguage.LADHVI:
				case ProgrammingLanguage.FBDHVI:
				case ProgrammingLanguage.LAD_IEC:
				case ProgrammingLanguage.FBD_IEC:
				case ProgrammingLanguage.LIB_LAD:
				case ProgrammingLanguage.LIB_FBD:
					return true;
				default:
					return false;
			}
		}
	}
}
