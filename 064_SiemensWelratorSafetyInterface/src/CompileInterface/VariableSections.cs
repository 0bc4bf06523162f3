/*
 * Provides fixed sets of Section values for filtering variables. One set holds only Temp, one is
 * built from every Section enum value passed through Exclude with Return, and one further removes
 * Temp. The two larger sets are built on first access and then cached in static fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface.Extensions;

namespace Siemens.Welrator.Safety.Interface.CompileInterface
{
	public static class VariableSections
	{
	    public static IEnumerable<Section> TempOnly { get; } = new HashSet<Section>(new[] { Section.Temp });

		private static HashSet<Section> s_AllWithoutReturn;

		public static IEnumerable<Section> AllWithoutReturn => s_AllWithoutReturn ?? (s_AllWithoutReturn = new HashSet<Section>(
                                                                                         Enum.GetValues(typeof(Section)).Cast<Section>().Exclude(Section.Return)));

        private static HashSet<Section> s_AllWithoutTemp;

		/// <summary>
		/// Built from AllWithoutReturn, so it also builds that cache. It is returned as a HashSet,
		/// so enumeration is not guaranteed to follow enum order.
		/// </summary>
		public static IEnumerable<Section> AllWithoutTempAndReturn => s_AllWithoutTemp ?? (s_AllWithoutTemp = new HashSet<Section>(AllWithoutReturn.Except(TempOnly)));

	}
}
