/*
 * Expands a parameter array in which templated entries stand for a variable number of parameters.
 * The "Card" value in the template values sets how many numbered copies each templated entry
 * becomes. Entries that are not templated keep their order and pass through unchanged.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
	internal class NonLibraryInstructionInfo
	{
		ILibraryParameterInfo[] m_LibParameterArray;

		internal NonLibraryInstructionInfo(ILibraryParameterInfo[] libraryParameterInfos)
		{
			m_LibParameterArray = libraryParameterInfos;
		}

		/// <summary>
		/// Return the ILibraryParameterInfo's array after expand cardinality to real instance.
		/// </summary>
		public ILibraryParameterInfo[] GetLibraryParameterInfosAfterExpand(IInstructionTemplates templateValues)
		{
			List<ILibraryParameterInfo> libraryParameterInfoList = new List<ILibraryParameterInfo>();

			// If there is no "Card" key, the count is 0, so templated entries then add nothing to
			// the result.
			int nCardinality = templateValues.CardinalityDict.ContainsKey("Card")
				? templateValues.CardinalityDict["Card"]
				: 0;

			string strTemplatekey = string.Empty;

			for (int i = 0; i < m_LibParameterArray.Length; i++)
			{
				// Expansion happens only when the name differs, ignoring case, from the last
				// expanded name. A repeat of that name takes the else branch and is added as it
				// is.
				if (!string.IsNullOrEmpty(m_LibParameterArray[i].TemplateReferenceCardinality) &&
					!string.Equals(m_LibParameterArray[i].Name, strTemplatekey, StringComparison.InvariantCultureIgnoreCase))
				{
					strTemplatekey = m_LibParameterArray[i].Name;
					for (int tmpCount = nCardinality, j = 0; j < tmpCount; ++j)
					{
						// For example, name "In" with Card 3 gives "In0", "In1" and "In2", each
						// with the original section and template references.
						ILibraryParameterInfo paramInfo = new NonLibraryParameterInfo(
							(strTemplatekey + j),
							m_LibParameterArray[i].Section,
							m_LibParameterArray[i].TemplateReferenceCardinality,
							m_LibParameterArray[i].TemplateReferenceType,
							null);
						libraryParameterInfoList.Add(paramInfo);
					}
				}
				else
				{
					libraryParameterInfoList.Add(m_LibParameterArray[i]);
				}
			}

			return libraryParameterInfoList.ToArray();
		}
	}
}
