/*
 * Pairs a correction formula with the global value it corrects, and can be switched off. Its link
 * to the next member entry lives in a separate next-entry object, so entries that share that
 * object see the same link.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
	internal class CorrectionDataMemberEntry : ICorrectionDataMemberEntry, ICorrectionDataMemberNextEntry, IDisableableElement
	{
		private readonly ICorrectionDataMemberNextEntry m_CorrectionDataMemberNextEntry;

		public ICalculationFormulaContext CorrectionValue { get; }

		public IEvtalinbleValue GlobalValue { get; }

		public bool HasNextEntry => m_CorrectionDataMemberNextEntry.HasNextEntry;

		/// <summary>
		/// Reads and writes go straight to the shared next-entry object; no link is stored here.
		/// </summary>
		public ICorrectionDataMemberEntry NextEntry
		{
			get
			{
				return m_CorrectionDataMemberNextEntry.NextEntry;
			}
			set
			{
				m_CorrectionDataMemberNextEntry.NextEntry = value;
			}
		}

		public bool IsEnabled { get; private set; }

		public CorrectionDataMemberEntry(ICalculationFormulaContext correctionValue, IEvtalinbleValue globalValue, ICorrectionDataMemberNextEntry correctionDataMemberNextEntry)
		{
			CorrectionValue = correctionValue;
			GlobalValue = globalValue;
			m_CorrectionDataMemberNextEntry = correctionDataMemberNextEntry;
			IsEnabled = true;
		}

		/// <summary>
		/// One-way switch: entries start enabled, and no member here turns them back on.
		/// </summary>
		public void Disable()
		{
			IsEnabled = false;
		}
	}
}
