/*
 * Maps a fail-safe block type and its header name to a block subtype. Only F-I/O source, send and
 * receive blocks are examined, and each recognises two exact header names. Every other type or
 * name yields None_Unknown.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.KnowHow.FailsafeKnowHowMappings
{
	class BlockTypeToSubBlockTypeMapping
	{
		FailsafeBlockType m_BlockType;
		string m_HeaderName;


		internal BlockTypeToSubBlockTypeMapping(FailsafeBlockType blockType, string csHeaderName)
		{
			m_BlockType = blockType;
			m_HeaderName = csHeaderName;
		}


		/// <summary>
		/// Header names are compared exactly and case-sensitively. A null or unlisted header falls
		/// through to None_Unknown. Send and receive blocks map to the same two subtypes, so
		/// "F_SENDDP" and "F_RCVDP" both give FSB_NET_DP.
		/// </summary>
		internal FailsafeBlockSubtype GetFailsafeBlockSubtype()
		{
			FailsafeBlockSubtype failsafeBlockSubtype = FailsafeBlockSubtype.None_Unknown;

			switch (m_BlockType)
			{
					case FailsafeBlockType.FDP_Source:
						if (m_HeaderName == "F_IO_BOI")
						{
							return FailsafeBlockSubtype.FSB_BINARY;
						}
						if (m_HeaderName == "F_IO_CGP")
						{
							return FailsafeBlockSubtype.FSB_CONFIGURABLE;
						}
						break;
					case FailsafeBlockType.F_SEND:
						if (m_HeaderName == "F_SENDDP")
						{
							return FailsafeBlockSubtype.FSB_NET_DP;
						}
						if (m_HeaderName == "F_SENDS7")
						{
							return FailsafeBlockSubtype.FSB_NETS7;
						}
						break;
					case FailsafeBlockType.F_RECEIVE:
						if (m_HeaderName == "F_RCVDP")
						{
							return FailsafeBlockSubtype.FSB_NET_DP;
						}
						if (m_HeaderName == "F_RCVS7")
						{
							return FailsafeBlockSubtype.FSB_NETS7;
						}
						break;
			}

			return failsafeBlockSubtype;
		}
	}
}
