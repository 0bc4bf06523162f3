/*
 * Stores the access path of a proxy core object as a blob with two version header bytes, followed
 * by UTF-16 text. In that text, part names and comma-separated array indices alternate, separated
 * by carriage returns. TOProxyDAC parses the blob lazily into a cached AccessPath and converts the
 * older double-quote format when reading. Every set writes the current format. The linked source
 * object, also cached on first use, decides whether the proxy counts as an FB or a DB type.
 * TOProxyDACFactory builds a new wrapper on each call.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public;
using Siemens.Welrator.Lang.Common;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Model;
using Siemens.Automation.Basics;
using Siemens.Welrator.Tech.MultiInstanceSupport.DOL;
using Siemens.Welrator.Tech.MultiInstanceSupport.DAC;
using AccessPath = Siemens.Welrator.PlcLanguages.Public.BlockInterface.AccessPath;

namespace Siemens.Welrator.Tech.MultiInstanceSupport.DAC
{
	/// <summary>
	/// Each Create call builds a separate wrapper, so two calls for the same core object get
	/// independent caches.
	/// </summary>
	[DlcServiceId("Siemens.Simatic.Tech.MultiInstanceSupport.DAC.TOProxyDACFactory")]
	public class TOProxyDACFactory : Siemens.Welrator.Tech.MultiInstanceSupport.DACPrivate.ITOProxyDACFactory
	{
		ITOProxyDAC Siemens.Welrator.Tech.MultiInstanceSupport.DACPrivate.ITOProxyDACFactory.Create(ICoreObject coreObject)
		{
			return new TOProxyDAC(coreObject);
		}
	}


	internal sealed class TOProxyDAC : ITOProxyDAC
	{
		private readonly ICoreObject m_CoreObject;
		private ICoreObject m_ProxySourceCoreObject;
		private AccessPath? m_AccessPath;

		/// <summary>
		/// The getter reads the blob only while the cache is empty, and parsing always yields a
		/// value. The setter updates the cache and the blob together. A null value writes empty
		/// text, so a later read returns a path with no parts rather than null.
		/// </summary>
		private AccessPath? AccessPath
		{
			get
			{
				if (!m_AccessPath.HasValue)
				{
					string accessPathStr;
					GetToProxyData(out accessPathStr);
					m_AccessPath = AccessPathFromString(accessPathStr);
				}
				return m_AccessPath;
			}
			set
			{
				m_AccessPath = value;
				SetToProxyData(!value.HasValue ? string.Empty : AccessPathToString(value.Value));
			}
		}


		/// <summary>
		/// Format 0.1 is still recognised only in GetToProxyData, which rewrites these characters
		/// on read.
		/// </summary>
		private const char m_AccessPathSeparator_V0_1 = '"'; // same seperator for path and array index list
		/// <summary>
		/// The Max constants are written to and compared with byte 0 of the blob, and the Min
		/// constants with byte 1, so format 0.1 is the byte pair 0,1 and format 0.2 is 0,2.
		/// </summary>
		private const byte m_VersionMin_V0_1 = 1;
		private const byte m_VersionMax_V0_1 = 0;

		private const char m_AccessPathSeparator_V0_2 = '\r';
		private const byte m_VersionMin_V0_2 = 2;
		private const byte m_VersionMax_V0_2 = 0;

		/// <summary>
		/// SetToProxyData always writes these, and GetToProxyData accepts them without conversion.
		/// Changing them sends existing 0.2 blobs into the NotSupportedException branch.
		/// </summary>
		private const char m_AccessPathSeparatorCurrent = '\r';
		private const byte m_VersionMinCurrent = m_VersionMin_V0_2;
		private const byte m_VersionMaxCurrent = m_VersionMax_V0_2;


		/// <summary>
		/// The setter does nothing when the core object has no ICoreAttributes set.
		/// </summary>
		private string SubType
		{
			get { return m_CoreObject.GetSubType(); }
			set
			{
				var coreAttributes = m_CoreObject.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
				if (coreAttributes != null)
				{
					coreAttributes.Subtype = value;
				}
			}
		}

		#region ITOProxyDAC implemantation

		ICoreObject ITOProxyDAC.CoreObject { get { return CoreObject; } }
		ICoreObject ITOProxyDAC.ProxySourceCoreObject
		{
			get { return ProxySourceCoreObject; }
			set { ProxySourceCoreObject = value; }
		}
		AccessPath? ITOProxyDAC.AccessPath
		{
			get { return AccessPath; }
			set { AccessPath = value; }
		}
		/// <summary>
		/// Re-reads the blob unconditionally, discarding any cached path, including one set by
		/// UpdateName.
		/// </summary>
		void ITOProxyDAC.Reload()
		{
			string accessPathStr;
			GetToProxyData(out accessPathStr);
			m_AccessPath = AccessPathFromString(accessPathStr);
		}
		string ITOProxyDAC.SubType { get { return SubType; } set { SubType = value; } }
		/// <summary>
		/// A subtype of exactly three characters yields an empty string, and a shorter one throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		string ITOProxyDAC.TOSubType { get { return SubType.Substring(3); } } // FBT/DBT Subtype length is 3 
		string ITOProxyDAC.SITypeName { get { return "Siemens.Simatic.Lang.Model.Blocks.TechnologicalDataBlockData." + SubType; } }
		/// <summary>
		/// IsDB and IsFBT both test the linked source object for CodeBlockData, so exactly one of
		/// them is true.
		/// </summary>
		bool ITOProxyDAC.IsDB { get { return !IsFBType; } }
		bool ITOProxyDAC.IsFBT { get { return ProxySourceCoreObject.IsTypeOf(typeof(CodeBlockData)); } }
		/// <summary>
		/// Both strings must be in the stored carriage-return form, because they are matched
		/// against the raw text. For stored "a\r\rb\r", old "a\r" and new "c\r", the cache becomes
		/// the parse of "c\r\rb\r". Only the cache changes, so Reload brings back the stored name.
		/// Without a match, nothing changes.
		/// </summary>
		void ITOProxyDAC.UpdateName(string oldAccessPathStr, string newAccessPathStr)
		{
			string thisAccessPathStr;
			GetToProxyData(out thisAccessPathStr);
			if (thisAccessPathStr.StartsWith(oldAccessPathStr))
			{
				m_AccessPath = AccessPathFromString(newAccessPathStr + thisAccessPathStr.Substring(oldAccessPathStr.Length));
			}
		}
		/// <summary>
		/// Returns the header bytes through the ref arguments. Unlike GetToProxyData, it never
		/// throws for an unknown version and returns Invalid instead.
		/// </summary>
		TOProxyVersionState ITOProxyDAC.GetTOProxyVersion(ref byte major, ref byte minor)
		{
			var data = m_CoreObject.GetAttributeSet<ITOProxyData>().Data.ReadToArray();
			major = data[0];
			minor = data[1];
			if (major == m_VersionMax_V0_2 && minor == m_VersionMin_V0_2)
			{
				return TOProxyVersionState.Last;
			}
			else if (major == m_VersionMax_V0_1 && minor == m_VersionMin_V0_1)
			{
				return TOProxyVersionState.Outdated;
			}
			else
			{
				return TOProxyVersionState.Invalid;
			}
		}

		#endregion

		#region IDisposable implemantation
		void IDisposable.Dispose()
		{
		}
		#endregion

		private ICoreObject CoreObject { get { return m_CoreObject; } }
		/// <summary>
		/// The getter follows the TOProxySource link and caches the result; while the field is
		/// null, each read queries the link again. The setter replaces the cache without touching
		/// the link.
		/// </summary>
		private ICoreObject ProxySourceCoreObject
		{
			get
			{
				if (m_ProxySourceCoreObject == null)
				{
					m_ProxySourceCoreObject = m_CoreObject.GetLinkedObject(TechnologicalDataBlockProxyData.TOProxySource);
				}
				return m_ProxySourceCoreObject;
			}
			set { m_ProxySourceCoreObject = value; }
		}
		private bool IsFBType { get { return ProxySourceCoreObject.IsTypeOf(typeof(CodeBlockData)); } }

		public TOProxyDAC(ICoreObject coreObject)
		{
			if (coreObject == null)
			{
				throw new ArgumentNullException("coreObject");
			}
			this.m_CoreObject = coreObject;
		}

		/// <summary>
		/// Member is always set. SubType is added only when non-null, so a null subType leaves the
		/// key out.
		/// </summary>
		public static ICreateParams GetCreateParams(IMember member, string subType)
		{
			var parameters =
				new Dictionary<string, object>()
				{
					{ "Member", member }
				};
			if (subType != null)
			{
				parameters.Add("SubType", subType);
			}

			return new CreateParams() { CustomInitializer = parameters, };
		}

		/// <summary>
		/// Current code block of IMemeber will hold the TO Proxy.
		/// 1. IMemeber is a static/temp member of FB
		/// 2. Block of IMemeber is an FB
		/// 3. subType will override subtype  of IMember ( e.g. TON - (DBT/FBT) )
		/// </summary>
		/// <param name="member"></param>
		/// <param name="subType">exampe: TON, TOF</param>
		/// <returns></returns>
		public static ICoreObject CreateTechnologicalDataBlockProxy(IMember member, string subType = null)
		{
			var block = member.MemberView.Block;

			return TechnologicalDataBlockProxyData.CreateInstance(block.GetTarget().Context, block, GetCreateParams(member, subType));
		}


		/// <summary>
		/// For "a\r", the blob is the six bytes 00 02 61 00 0D 00, since Encoding.Unicode writes
		/// two little-endian bytes per character.
		/// </summary>
		private void SetToProxyData(string accessPathStr)
		{
			ITOProxyData data = m_CoreObject.GetAttributeSet<ITOProxyData>();

			byte[] header = { m_VersionMaxCurrent, m_VersionMinCurrent };
			byte[] binData = new byte[header.Length + System.Text.Encoding.Unicode.GetByteCount(accessPathStr)];
			header.CopyTo(binData, 0);
			System.Text.Encoding.Unicode.GetBytes(accessPathStr, 0, accessPathStr.Length, binData, header.Length);

			data.Data = new CoreBlob(binData);
		}
		private void GetToProxyData(out string accessPathStr)
		{
			ITOProxyData data = m_CoreObject.GetAttributeSet<ITOProxyData>();

			// Needs at least the two header bytes, or indexing throws IndexOutOfRangeException.
			byte[] binData = data.Data.ReadToArray();
			if (binData[0] != m_VersionMaxCurrent || binData[1] != m_VersionMinCurrent)
			{
				if (binData[0] == m_VersionMax_V0_1 && binData[1] == m_VersionMin_V0_1)
				{	// V0.1 data detected -> format data of accesspath to <unicode : \r>!!!
					// Changes each UTF-16 double quote (low byte 0x22, high byte 0) to a carriage
					// return. The blob attribute is not reassigned here, so the stored data stays
					// 0.1 until SetToProxyData runs.
					for (int i = 2; i + 1 < binData.Length; i += 2)
					{
						if (binData[i] == (byte)m_AccessPathSeparator_V0_1 && binData[i + 1] == 0)
						{
							binData[i] = (byte)m_AccessPathSeparator_V0_2;
						}
					}
				}
				else
				{
					throw new NotSupportedException("CoreObject " + m_CoreObject.GetName() + ": Internal Data Version " + binData[0] + "." + binData[1] + " is not supported.");
				}
			}
			accessPathStr = System.Text.Encoding.Unicode.GetString(binData, 2, binData.Length - 2); // binData[0] == version.major; binData[1] == version.minor;
		}

		/// <summary>
		/// Parts a[1,2] and b give "a\r1,2\rb\r". Null indices become empty text, and the trailing
		/// separator keeps names and index lists paired.
		/// </summary>
		private string AccessPathToString(AccessPath accessPath)
		{
			return accessPath.AccessParts.Join(accessPathPart =>
				{
					var indeciesStr = accessPathPart.ArrayIndices != null ? string.Join(",", accessPathPart.ArrayIndices) : string.Empty;
					return accessPathPart.Name + m_AccessPathSeparatorCurrent + indeciesStr;
				},
				m_AccessPathSeparatorCurrent.ToString()
			);
		}
		/// <summary>
		/// "a\r1,2\rb\r" splits into a, 1,2, b and an empty token, giving a with indices 1 and 2,
		/// and b with null indices. An odd final token is ignored, so empty text gives no parts.
		/// Names must not contain carriage returns, and a non-numeric index throws FormatException.
		/// </summary>
		private AccessPath AccessPathFromString(string accessPathStr)
		{
			var splittedAccessPathStr = accessPathStr.Split(m_AccessPathSeparatorCurrent);
			var accessParts = new List<AccessPathPart>();
			for (int i = 0; i < splittedAccessPathStr.Length / 2; ++i)
			{
				var indeciesStr = splittedAccessPathStr[i * 2 + 1];
				var indecies = string.IsNullOrEmpty(indeciesStr) ? null : Array.ConvertAll(indeciesStr.Split(','), int.Parse);
				accessParts.Add(new AccessPathPart(splittedAccessPathStr[i * 2], indecies));
			}

			return new AccessPath(accessParts);
		}
	}
}
