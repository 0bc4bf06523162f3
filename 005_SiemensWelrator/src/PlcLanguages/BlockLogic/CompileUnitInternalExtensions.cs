/*
 * Builds a RenumberUIdsContext that starts at the given UId and passes it to the compile unit's
 * own RenumberUIds overload. The context carries the old-to-new UId map and the next UId to hand
 * out.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	public static class CompileUnitInternalExtensions
	{
		public static string RenumberUIds(this ICompileUnitInternal compileUnit, string externalXml, int startUId)
		{
			if (compileUnit == null)
			{
				throw new ArgumentNullException("compileUnit");
			}

			return compileUnit.RenumberUIds(externalXml, new RenumberUIdsContext(startUId));
		}
	}

	public sealed class RenumberUIdsContext
	{
		/// <summary>
		/// Starts empty; the property returns this same instance, so code using the context adds
		/// entries to this one dictionary.
		/// </summary>
		private readonly Siemens.Automation.Basics.Collections.Generic.PEDictionary<int, int> m_OldToNewUIds =
			new Siemens.Automation.Basics.Collections.Generic.PEDictionary<int, int>();

		private int m_NextNewUId;

		public Automation.Basics.Collections.Generic.PEDictionary<int, int> OldToNewUIds
		{
			get { return this.m_OldToNewUIds; }
		}

		public int NextNewUId
		{
			get { return this.m_NextNewUId; }
			set { this.m_NextNewUId = value; }
		}

		/// <summary>
		/// Starts at 1 when no value is given; the extension method always passes its own start
		/// value.
		/// </summary>
		public RenumberUIdsContext(int startUId = 1)
		{
			this.m_NextNewUId = startUId;
		}
	}
}
