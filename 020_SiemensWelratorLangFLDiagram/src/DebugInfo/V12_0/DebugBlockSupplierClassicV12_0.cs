namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0
{
	using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
	using Siemens.Welrator.Lang.ExceptionHandling;
	using Siemens.Welrator.Lang.FLDiagram.DebugInfo.Internal;
	using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation;
	using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier;
	using Siemens.Welrator.Lang.FLDiagram.DOL;
	using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
	using Siemens.Welrator.PlcLanguages.Block.Compiler.Shared;
	using Siemens.Welrator.PlcLanguages.Block.Compiler.Shared.DI;
	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
	using System;
	using System.Collections.Generic;
	using System.Xml;

	//---------------------------------------
	//  DebugBlockSupplierClassic
	//---------------------------------------
	/// <summary>
	/// Supplier for debug information for classic code blocks with language AWL and FBD.
	/// </summary>
	[Serializable]
	internal class DebugBlockSupplierClassicV12_0 : DebugBlockSupplierClassicAndPlusV12_0, IDebugBlockSupplierClassic, IDebugBlockSupplierClassicInternalV12_0
	{
		/// <summary>
		/// Keyed by network index, so networks are always enumerated and written in ascending index
		/// order regardless of the order they were appended or read.
		/// </summary>
		private SortedList<int, SACContainerClassic> m_Networks;

		//---------------------------------------
		//  DebugBlockSupplierClassic (public)
		//---------------------------------------
		/// <summary>
		/// Network information.
		/// </summary>
		public SortedList<int, SACContainerClassic> Networks
		{
			get { return m_Networks; }
			set { m_Networks = value; }
		}

		//---------------------------------------
		//  DebugBlockSupplierClassic (internal)
		//---------------------------------------
		/// <summary>
		/// Creates a DebugBlockSupplierClassic.
		/// </summary>
		internal static DebugBlockSupplierClassicV12_0 CreateDebugBlockSupplierClassic(IBlock codeBlock)
		{
			DebugBlockSupplierClassicV12_0 debugBlockSupplierClassic = new DebugBlockSupplierClassicV12_0();
			debugBlockSupplierClassic.CodeBlock = (ICodeBlock)codeBlock;

			// Without a code block or with empty debug information the supplier still ends up with
			// an empty, non-null network list via ReadXml(null).
			if(debugBlockSupplierClassic.CodeBlock != null &&
				debugBlockSupplierClassic.CodeBlock.DebugBlockInformation != null &&
				!debugBlockSupplierClassic.CodeBlock.DebugBlockInformation.IsEmpty)
			{
				debugBlockSupplierClassic.ReadXml(debugBlockSupplierClassic.CodeBlock.DebugBlockInformation.ReadFromXmlDocument());
			}
			else
			{
				debugBlockSupplierClassic.ReadXml((string)null);
			}

			return debugBlockSupplierClassic;
		}

		//---------------------------------------
		//  DebugBlockSupplierClassic (public)
		//---------------------------------------
		/// <summary>
		/// Constructor.
		/// </summary>
		public DebugBlockSupplierClassicV12_0()
		{
		}

		/// <summary>
		/// Resets the DebugBlockSupplier.
		/// </summary>
		void IDebugBlockSupplierClassic.Reset()
		{
			this.Reset();
		}

		/// <summary>
		///  Reset all data.
		/// </summary>
		protected override void Reset()
		{
			base.Reset();

			// A fresh list rather than Clear, so a list previously handed out through the Networks
			// property is not emptied underneath its holder.
			this.m_Networks = new SortedList<int, SACContainerClassic>();

			this.IdentXml = null;
		}

		/// <summary>
		/// Read the debug information XML.
		/// </summary>
		/// <param name="xmlDoc">XML document</param>
		internal override void ReadXml(XmlDocument xmlDoc)
		{
			// The list is replaced before any check, so a missing, unversioned or rejected
			// document leaves an empty network list rather than stale entries.
			this.m_Networks = new SortedList<int, SACContainerClassic>();

			if(xmlDoc == null)
			{
				return;
			}

			XmlAttribute verProp = xmlDoc.DocumentElement == null ? null : xmlDoc.DocumentElement.Attributes["Version"];
			if(verProp == null)
			{
				return;
			}

			// Only an exact string match is accepted; any other version, older or newer, is logged
			// and nothing past the version is read.
			if(verProp.Value != DebugBlockSupplierClassicXmlStrings.xmlValueVersionString)
			{
				this.LogErrorForWrongXmlVersion();

				return;
			}

			// Time stamp and MC7 length must both read successfully before networks are loaded; a
			// failure leaves the list empty.
			if(!this.ReadTimeStamp(xmlDoc))
			{
				return;
			}

			if(!this.ReadMC7Length(xmlDoc))
			{
				return;
			}

			// Only Net elements under a Target of type MC7 are read, matching the single Target
			// element that WriteXml produces.
			foreach(XmlNode xmlNode in xmlDoc.SelectNodes("/descendant::Target[@Type='" +
				TargetType.MC7.ToString() + "']/Net"))
			{
				SACContainerClassic networkInfo = new SACContainerClassic();

				networkInfo.ReadAttributes(xmlNode);

				// Add throws on a duplicate Id, so a document with two Net elements of the same Id
				// aborts reading with the networks read so far.
				this.m_Networks.Add((int)networkInfo.NetIndex, networkInfo);
			}

			// These are read only after all networks were parsed, so an early return above also
			// leaves them unread.
			this.ReadIdentXml(xmlDoc);
			this.ReadCompilerSettings(xmlDoc);
			this.ReadLastStatementInfo(xmlDoc);
		}

		/// <summary>
		/// Write XML out of the Debug information.
		/// </summary>
		/// <param name="xmlWriter">XmlWriter to write the Debug information into.</param>
		public override void WriteXml(XmlWriter xmlWriter, string identXml)
		{
			if(xmlWriter == null)
			{
				throw new ArgumentNullException("xmlWriter");
			}

			// The element order here mirrors what ReadXml expects: version, time stamp, MC7
			// length, the MC7 target, then ident XML, compiler settings and last statement info.
			xmlWriter.WriteStartElement("BlockDebugInfo");

			xmlWriter.WriteAttributeString("Version", DebugBlockSupplierClassicXmlStrings.xmlValueVersionString);

			this.WriteTimeStamp(xmlWriter);

			this.WriteMC7Length(xmlWriter);

			xmlWriter.WriteStartElement("Target");
			xmlWriter.WriteAttributeString("Type", TargetType.MC7.ToString());

			if(this.m_Networks != null)
			{
				for(int i = 0; i < this.m_Networks.Count; i++)
				{
					xmlWriter.WriteStartElement("Net");

					// Iterating Values by position writes networks in ascending network index
					// order.
					this.m_Networks.Values[i].WriteAttributes(xmlWriter);

					xmlWriter.WriteEndElement();
				}
			}

			xmlWriter.WriteEndElement();

			this.WriteIdentXml(xmlWriter, identXml);

			this.WriteCompilerSettings(xmlWriter);

			this.WriteLastStatementInfo(xmlWriter);

			xmlWriter.WriteEndElement();
			// Flushed so the caller's underlying stream holds the complete element after return.
			xmlWriter.Flush();
		}

		/// <summary>
		/// Appends network information.
		/// </summary>
		/// <param name="netIndex">network index</param>
		/// <param name="netRefId">network reference ID</param>
		/// <param name="beginSAC">begin of SAC for the network</param>
		/// <param name="endSAC">end of SAC for the network</param>
		/// <param name="length">network length</param>
		public void AppendNetwork(int netIndex, int netRefId, long beginSAC, long endSAC, long length)
		{
			// All Append methods are silently ignored until a code block is attached.
			if(!this.IsAttachedToCodeBlock)
			{
				return;
			}

			if(this.m_Networks == null)
			{
				this.m_Networks = new SortedList<int, SACContainerClassic>();
			}

			SACContainerClassic container = null;


			// An existing entry is updated in place; calling again for the same index overwrites
			// all four values.
			if(this.m_Networks.ContainsKey(netIndex))
			{
				container = this.m_Networks[netIndex];
			}
			else
			{
				container = new SACContainerClassic(netRefId, netIndex);
				this.m_Networks.Add((int)container.NetIndex, container);
			}

			container.BeginSAC = beginSAC;
			container.EndSAC = endSAC;
			container.NetRefId = netRefId;
			container.Length = length;
		}

		/// <summary>
		/// Append begin of SAC to network info.
		/// </summary>
		/// <param name="netIndex">network index</param>
		/// <param name="beginSAC">begin of SAC for the network</param>
		public void AppendNetworkBeginSAC(int netIndex, long beginSAC)
		{
			if(!this.IsAttachedToCodeBlock)
			{
				return;
			}

			if(this.m_Networks == null)
			{
				this.m_Networks = new SortedList<int, SACContainerClassic>();
			}

			SACContainerClassic container = null;


			if(this.m_Networks.ContainsKey(netIndex))
			{
				container = this.m_Networks[netIndex];
			}
			else
			{
				// A network created by a partial append gets -1 as reference ID, and its other
				// values stay -1 until set, so WriteAttributes omits them.
				container = new SACContainerClassic(-1, netIndex);
				this.m_Networks.Add((int)container.NetIndex, container);
			}

			container.BeginSAC = beginSAC;
		}

		/// <summary>
		/// Append end of SAC to network info.
		/// </summary>
		/// <param name="netIndex">network index</param>
		/// <param name="endSAC">begin of SAC for the network</param>
		public void AppendNetworkEndSAC(int netIndex, long endSAC)
		{
			if(!this.IsAttachedToCodeBlock)
			{
				return;
			}

			if(this.m_Networks == null)
			{
				this.m_Networks = new SortedList<int, SACContainerClassic>();
			}

			SACContainerClassic container = null;


			if(this.m_Networks.ContainsKey(netIndex))
			{
				container = this.m_Networks[netIndex];
			}
			else
			{
				container = new SACContainerClassic(-1, netIndex);
				this.m_Networks.Add((int)container.NetIndex, container);
			}

			container.EndSAC = endSAC;
		}

		/// <summary>
		/// Append length of SAC to network info.
		/// </summary>
		/// <param name="netIndex">network index</param>
		/// <param name="length">network length</param>
		public void AppendNetworkLength(int netIndex, long length)
		{
			if(!this.IsAttachedToCodeBlock)
			{
				return;
			}

			if(this.m_Networks == null)
			{
				this.m_Networks = new SortedList<int, SACContainerClassic>();
			}

			SACContainerClassic container = null;


			if(this.m_Networks.ContainsKey(netIndex))
			{
				container = this.m_Networks[netIndex];
			}
			else
			{
				container = new SACContainerClassic(-1, netIndex);
				this.m_Networks.Add((int)container.NetIndex, container);
			}

			container.Length = length;
		}

		/// <summary>
		/// Append network reference ID to network info.
		/// </summary>
		/// <param name="netIndex">network index</param>
		/// <param name="netRefId">network reference ID</param>
		public void AppendNetworkRefId(int netIndex, int netRefId)
		{
			if(!this.IsAttachedToCodeBlock)
			{
				return;
			}

			if(this.m_Networks == null)
			{
				this.m_Networks = new SortedList<int, SACContainerClassic>();
			}

			SACContainerClassic container = null;


			if(this.m_Networks.ContainsKey(netIndex))
			{
				container = this.m_Networks[netIndex];
			}
			else
			{
				container = new SACContainerClassic(-1, netIndex);
				this.m_Networks.Add((int)container.NetIndex, container);
			}

			container.NetRefId = netRefId;
		}

		/// <summary>
		/// Appends compiler settings to information.
		/// </summary>
		/// <param name="compilerSettings">compiler settings</param>
		public void AppendCompilerSettings(string compilerSettings)
		{
			if(!this.IsAttachedToCodeBlock)
			{
				return;
			}

			this.CompilerSettings = compilerSettings;
		}

		/// <summary>
		/// Gets saved compiler settings.
		/// </summary>
		/// <returns>saved compiler settings</returns>
		public string GetSavedCompilerSettings()
		{
			if(!this.IsAttachedToCodeBlock)
			{
				return null;
			}

			return this.CompilerSettings;
		}

		/// <summary>
		/// Identifies the index of the network which contains the SAC address.
		/// </summary>
		/// <param name="address">instruction SAC address</param>
		/// <returns>Index of network.</returns>
		public override int GetCompileUnitIndex(long address)
		{
			if(!this.IsAttachedToCodeBlock)
			{
				return -1;
			}
			if(this.CodeBlock == null)
			{
				return -1;
			}

			// An online block is regenerated first; if that fails no index is reported.
			if(this.CodeBlock is IOnlineBlock)
			{
				if(!((IOnlineBlock)this.CodeBlock).Regenerate())
				{
					return -1;
				}
			}

			if(this.m_Networks == null || this.m_Networks.Count <= 0)
			{
				return -1;
			}

			// Keyed by end SAC so networks are scanned in ascending address order; two non-empty
			// networks with the same end SAC would make Add throw.
			SortedList<long, SACContainerClassic> sortedSACs = new SortedList<long, SACContainerClassic>(this.m_Networks.Count);
			foreach(SACContainerClassic network in this.m_Networks.Values)
			{
				// Ignore the networks with zero length:
				// it's unfortunate, but there are more than one networks with end SAC equal to 0 in some cases.
				// E.g. read/write DB will produce nets with length zero.
				// Just let these networks go to the 1st condition below: handle them as if they were not found.
				if(network.Length <= 0)
				{
					continue;
				}
				sortedSACs.Add(network.EndSAC, network);
			}

			foreach(KeyValuePair<long, SACContainerClassic> byEndSAC in sortedSACs)
			{
				SACContainerClassic network = byEndSAC.Value;
				if(network.Length <= 0)
				{
					// Ignore the networks with zero length. See the comment above.
					continue;
				}

				// The first network whose end SAC is not below the address is taken. Example: ends
				// 10, 25, 40 and address 26 select the network ending at 40. The begin SAC is not
				// checked.
				if(address > network.EndSAC)
				{
					continue;
				}

				int numberOfCompileUnits = this.CodeBlock.CompileUnits.Count;
				bool numberOfNetworksMatchesNumberOfCompileUnits = this.m_Networks.Count == numberOfCompileUnits;
				bool isLanguageSTL = this.CodeBlock.Language == ProgrammingLanguage.STL;

				int compileUnitIndex;

				// Network index is used directly as the compile unit index only when the counts
				// match and the language is not STL; otherwise the unit is looked up by reference
				// ID.
				if (numberOfNetworksMatchesNumberOfCompileUnits && !isLanguageSTL)
				{
					// If we have the same amount of CUs and networks, we can take the index of the CU from the network ID
					compileUnitIndex = (int)network.NetIndex;
				}
				else
				{
					int cuRefId = network.NetRefId;

					ICompileUnit networkContainerFound = this.CodeBlock.CompileUnits.TryGetCompileUnit(cuRefId);

					if(networkContainerFound == null)
					{
						// A network whose reference ID matches no compile unit ends the search
						// with -1 instead of trying later networks.
						return -1;
					}

					compileUnitIndex = this.CodeBlock.CompileUnits.IndexOf(networkContainerFound);
				}

				return compileUnitIndex;
			}

			return -1;
		}

		/// <summary>
		/// Is the content of the given DebugBlockSupplierClassic equal to this one?
		/// </summary>
		/// <remarks>Note that this methods compares content not identity!</remarks>
		/// <param name="blockDI">DebugBlockSupplierClassic.</param>
		/// <returns>True if the content is equal, false otherwise.</returns>
		internal bool IsContentEqual(DebugBlockSupplierClassicV12_0 blockDI)
		{
			if(blockDI == null)
			{
				return false;
			}

			if(!base.IsContentEqual(blockDI))
			{
				return false;
			}

			if(blockDI.IdentXml != this.IdentXml)
			{
				return false;
			}

			if(blockDI.CompilerSettings != this.CompilerSettings)
			{
				return false;
			}

			// networks
			if(blockDI.Networks == null && this.Networks != null && this.Networks.Count > 0 ||
				blockDI.Networks != null && blockDI.Networks.Count > 0 && this.Networks == null)
			{
				return false;
			}

			if(this.Networks != null && blockDI.Networks != null)
			{
				if(this.Networks.Count != blockDI.Networks.Count)
				{
					return false;
				}

				foreach(var network in this.Networks)
				{
					SACContainerClassic networkB = null;
					// Networks are matched by index key, not by position.
					if(!blockDI.Networks.TryGetValue(network.Key, out networkB))
					{
						return false;
					}
					if(!networkB.IsContentEqual(network.Value))
					{
						return false;
					}
				}
			}

			return true;
		}

		//---------------------------------------
		//  DebugBlockSupplierSyntaxElements
		//---------------------------------------
		/// <summary>
		/// Attaches a CodeBlock to the DebugBlockSupplier.
		/// </summary>
		/// <param name="codeBlock">CodeBlock to be attached.</param>
		public override void AttachCodeBlock(ICodeBlock codeBlock)
		{
			if(codeBlock == null)
			{
				throw new ArgumentNullException("codeBlock");
			}

			base.AttachCodeBlock(codeBlock);

			// Checked after base attach, so a non-classic block is already attached when the
			// exception is thrown.
			if(!this.IsClassicTarget) throw new ArgumentException("wrong target", "codeBlock");


				// Reloads the networks from the newly attached block, discarding any previously
				// appended data.
				if(!this.CodeBlock.DebugBlockInformation.IsEmpty)
				{
					this.ReadXml(this.CodeBlock.DebugBlockInformation.ReadFromXmlDocument());
				}
				else
				{
					this.ReadXml((string)null);
				}
		}

		public override int GetBeginNetSAC(int netIndex)
		{
			if(this.m_Networks != null && this.m_Networks.ContainsKey(netIndex))
			{
				// SAC values are stored as long but returned truncated to int.
				return (int)this.m_Networks[netIndex].BeginSAC;
			}
			else
			{
				return -1;
			}
		}

		public int GetBeginNetSAC(ICompileUnit compileUnit)
		{
			if(compileUnit == null)
			{
				throw new ArgumentNullException("compileUnit");
			}

			int sac = -1;
			// Throws if the network list is null; returns the begin SAC of the first network in
			// index order whose reference ID matches, or -1.
			foreach(SACContainerClassic networkInfo in this.m_Networks.Values)
			{
				if(networkInfo.NetRefId == compileUnit.RefID)
				{
					sac = (int)networkInfo.BeginSAC;
					break;
				}
			}

			return sac;
		}

		public override int GetEndNetSAC(int netIndex)
		{
			if(this.m_Networks != null && this.m_Networks.ContainsKey(netIndex))
			{
				return (int)this.m_Networks[netIndex].EndSAC;
			}
			else
			{
				return -1;
			}
		}

		public override bool GetLanguageElementFromSac(long sac, out int compileUnitRefId, out int uId)
		{
			bool ret = false;
			compileUnitRefId = 0;
			uId = 0;

			if(!this.CodeblockSupportsReverseLookup())
				return ret;

			if(sac < 0)
				return ret;

			// Look the correct network to determine the compile unit
			int compileUnitIndex = this.GetCompileUnitIndex(sac);
			// Guards against an index from the network data lying outside the current compile unit
			// collection.
			if(compileUnitIndex >= 0 &&
               this.CodeBlock.CompileUnits.Count > compileUnitIndex)
			{
				ICompileUnit compileUnit = this.CodeBlock.CompileUnits[compileUnitIndex];

				if(compileUnit != null)
				{
					compileUnitRefId = compileUnit.RefID;
					// Success is reported once the compile unit is found, even if no element uId
					// can be resolved and uId stays 0.
					ret = true;

					// Loading XML...
					IDebugUnitSupplierForReverseLookupClassicTargetV12_0 debugUnitSupplier = (IDebugUnitSupplierForReverseLookupClassicTargetV12_0)compileUnit.DebugUnitInformation.GetDebugUnitSupplier();
					if(debugUnitSupplier != null)
					{
						uId = debugUnitSupplier.GetNetUId(sac);
					}
				}
			}

			return ret;
		}

		public override object GetService(Type serviceType)
		{
			object service = base.GetService(serviceType);

			// Only be open for request of debug breakpoint supplier if there is no service.
			if(service == null && serviceType == typeof(IDebugBreakPointSupplier))
			{
				if(this.DebugBreakPointSupplier == null)
				{
					this.DebugBreakPointSupplier = new DebugBlockBreakPointServiceClassicV12_0(this);
				}

				return this.DebugBreakPointSupplier;
			}

			// Any other service type the base does not supply yields null.
			return service;
		}
		//---------------------------------------
		//  SACContainerClassic
		//---------------------------------------
		/// <summary>
		/// Network information.
		/// </summary>
		public class SACContainerClassic : SACContainerBasic
		{
			private long m_BeginSAC = -1;
			private long m_EndSAC = -1;
			private long m_Length = -1;
			private long m_NetIndex = -1;

			/// <summary>
			/// Constructor
			/// </summary>
			public SACContainerClassic()
			{
			}

			/// <summary>
			/// Constructor
			/// </summary>
			public SACContainerClassic(int netRefId, int netIndex) : base(netRefId)
			{
				this.NetIndex = netIndex;
			}

			/// <summary>
			/// BeginSAC.
			/// </summary>
			public long BeginSAC
			{
				get { return this.m_BeginSAC; }
				set { this.m_BeginSAC = value; }
			}

			/// <summary>
			/// EndSAC.
			/// </summary>
			public long EndSAC
			{
				get { return this.m_EndSAC; }
				set { this.m_EndSAC = value; }
			}

			/// <summary>
			/// NetIndex.
			/// </summary>
			public long NetIndex
			{
				get { return this.m_NetIndex; }
				set { this.m_NetIndex = value; }
			}

			/// <summary>
			/// Length.
			/// </summary>
			public long Length
			{
				get { return this.m_Length; }
				set { this.m_Length = value; }
			}

			public override void WriteAttributes(XmlWriter writer)
			{
				if(writer == null)
				{
					throw new ArgumentNullException("writer");
				}

				// Id is always written; SAC and length values below zero mean unset and are
				// omitted, so they read back as -1.
				writer.WriteAttributeString("Id", this.NetIndex.ToString());
				base.WriteAttributes(writer);

				if(this.BeginSAC >= 0)
				{
					writer.WriteAttributeString("BeginSAC", this.BeginSAC.ToString());
				}

				if(this.EndSAC >= 0)
				{
					writer.WriteAttributeString("EndSAC", this.EndSAC.ToString());
				}

				if(this.Length >= 0)
				{
					writer.WriteAttributeString("Length", this.Length.ToString());
				}
			}

			public override void ReadAttributes(XmlNode xmlNode)
			{
				if(xmlNode == null)
				{
					throw new ArgumentNullException("xmlNode");
				}

				XmlAttribute attr = null;

				// Id is mandatory: a missing attribute causes a NullReferenceException and a
				// non-numeric value a FormatException.
				this.NetIndex = long.Parse(xmlNode.Attributes["Id"].Value);

				base.ReadAttributes(xmlNode);

				attr = xmlNode.Attributes["BeginSAC"];
				// Absent or empty attributes keep the -1 default.
				if(attr != null && !string.IsNullOrEmpty(attr.Value))
				{
					this.BeginSAC = long.Parse(attr.Value);
				}

				attr = xmlNode.Attributes["EndSAC"];
				if(attr != null && !string.IsNullOrEmpty(attr.Value))
				{
					this.EndSAC = long.Parse(attr.Value);
				}

				attr = xmlNode.Attributes["Length"];
				if(attr != null && !string.IsNullOrEmpty(attr.Value))
				{
					this.Length = long.Parse(attr.Value);
				}
			}

			/// <summary>
			/// Is the content of the given SACContainerClassic equal to this one?
			/// </summary>
			/// <param name="sacContainerClassic">SACContainerClassic</param>
			/// <returns>True if the content is equal, false otherwise.</returns>
			internal bool IsContentEqual(SACContainerClassic sacContainerClassic)
			{
				if(sacContainerClassic == null)
				{
					return false;
				}

				if(sacContainerClassic.BeginSAC != this.BeginSAC ||
					sacContainerClassic.EndSAC != this.EndSAC ||
					sacContainerClassic.NetIndex != this.NetIndex ||
					sacContainerClassic.NetRefId != this.NetRefId ||
					sacContainerClassic.Length != this.Length)
				{
					return false;
				}

				return true;
			}
		}

		//---------------------------------------
		//  DebugBlockSupplierClassicXmlStrings
		//---------------------------------------
		public class DebugBlockSupplierClassicXmlStrings : DebugBlockSupplierClassicAndPlusXmlStrings
		{
			/// <summary>
			/// Current XML version string (no automatic update, no SVN keyword expansion !);
			/// </summary>
			public const string xmlValueVersionString = "13.0.0.1";
		}

	}
}
