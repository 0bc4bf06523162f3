/*
 * Derives a fail-safe block type from a data block's header name, family and header version. The
 * full header name is tried first, then a four-character short name, then fixed checks on the
 * family. The result is Unknown when nothing matches.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.KnowHow.FailsafeKnowHowMappings
{
	class DbToFailsafeBlockTypeMapping
	{
		string m_HeaderName;
		string m_Family;
		string m_HeaderShortName;
		string m_FamilyShortName;



		/// <summary>
		/// Builds a new dictionary on every access, so each lookup in the resolver allocates the
		/// full table again. Keys are exact and case-sensitive.
		/// </summary>
		Dictionary<string, FailsafeBlockType> FailsafeBlockTypeMapping
		{
			get
			{
				return new Dictionary<string, FailsafeBlockType>()
				{
					{"F_GLOBDB", FailsafeBlockType.F_GLOBDB},
					{"F_FENGDB", FailsafeBlockType.F_FENGDB},
					{"FPRI", FailsafeBlockType.F_ISafety},
					{"FCDI", FailsafeBlockType.F_ISafety_Encapsulator},
					{"FUSI", FailsafeBlockType.F_Unsafe_Int},
					{"FIMI", FailsafeBlockType.F_Integer_Conversion},
					{"FRTC", FailsafeBlockType.F_RTC},
					{"FCT1", FailsafeBlockType.F_Receive_Port},
					{"FCT2", FailsafeBlockType.F_Send_Port},
					{"FCDB", FailsafeBlockType.F_CommDB},
					{"FCDX", FailsafeBlockType.F_CommDBX},
					{"COM_DBS7", FailsafeBlockType.F_CommDBS7},
					{"FCDV", FailsafeBlockType.FPROFIsafeDBV2},
					{"FDIA", FailsafeBlockType.F_Diagnostic},
					{"FWSP", FailsafeBlockType.F_WatchDog}
				};
			}
		}


		/// <summary>
		/// Short names are the first four characters, and inputs shorter than four characters leave
		/// them null. For example, header "FCDB_12" gives "FCDB". When the version is exactly "0.0"
		/// and the family has at least four characters, the family prefix replaces the header
		/// prefix.
		/// </summary>
		internal DbToFailsafeBlockTypeMapping(string headerName, string family, string headerVersion)
		{
			m_HeaderName = headerName;
			m_Family = family;

			if (!string.IsNullOrEmpty(headerName) && headerName.Length >= 4)
			{
				m_HeaderShortName = headerName.Substring(0, 4);
			}

			if (!string.IsNullOrEmpty(family) && family.Length >= 4)
			{
				m_FamilyShortName = family.Substring(0, 4);

				if (headerVersion == "0.0")
					m_HeaderShortName = m_FamilyShortName;
			}
		}


		/// <summary>
		/// Lookup order matters because an exact full-name hit wins over a prefix hit. "COM_DBS7"
		/// as a header matches directly, but as a family it is only caught by the late family
		/// check.
		/// </summary>
		internal FailsafeBlockType GetFailsafeBlockTypeByBlockHeaderName()
		{
			if (!string.IsNullOrEmpty(m_HeaderName) && FailsafeBlockTypeMapping.ContainsKey(m_HeaderName))
			{
				return FailsafeBlockTypeMapping[m_HeaderName];
			}

			if (!string.IsNullOrEmpty(m_HeaderShortName) && FailsafeBlockTypeMapping.ContainsKey(m_HeaderShortName))
			{
				return FailsafeBlockTypeMapping[m_HeaderShortName];
			}

			if (m_HeaderShortName == "FDRI" || m_FamilyShortName == "FDRI" || m_Family == "F_DRIVER")
			{
				return FailsafeBlockType.F_Driver;
			}

			if (m_Family == "COM_DBS7")
			{
				return FailsafeBlockType.F_CommDBS7;
			}

			return FailsafeBlockType.Unknown;
		}
	}
}
