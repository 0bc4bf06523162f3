/*
 * Carries the attributes of an absolute address (area, type, block number, bit offset and an
 * informative flag) alongside the UId handled by GeneralAttributesOpns. Values come from XML
 * through Import, from ident data through Fill, or from the constructors, and each optional value
 * is paired with an Is...Defined flag that export reads. ExportBRIVOBEX writes exactly the defined
 * values. Export picks the attributes from the area and type and demands a block number for block
 * types. Equals with isImport set treats any informative address as matching.
 */
using System;
using System.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using IdentData = Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
	public class AddressAttributesOpns : GeneralAttributesOpns, IOpnsInformativeAttribute
	{
		public string Type { get; set; } = string.Empty;

		internal AreaOpns Area { get; set; }

		public bool IsTypeDefined
		{
			get
			{
				return !string.IsNullOrEmpty(this.Type);
			}
		}

		public int BlockNumber { get; set; }

		public bool IsBlockNumberDefined { get; set; }

		public int BitOffset { get; set; }

		public bool IsBitOffsetDefined { get; set; }

		public bool IsInformative { get; set; }

		public bool IsInformativeDefined
		{
			get;
			set;
		}

		/// <summary>
		/// Reads the address attributes from the reader's current element into the ref arguments.
		/// The UId is read first, and when it is present its text replaces parentUId, so every
		/// later error names this element: with UId 7, a missing Area reports "7". Area is the only
		/// mandatory attribute. A missing Type becomes the empty string, and a missing BlockNumber
		/// or BitOffset leaves the value at 0 with its flag false.
		/// </summary>
		internal static void Import(XmlReader xmlReader, string parentUId, ref AreaOpns outAreaOpns, ref string outType, ref int outBlockNumber, ref bool outIsBlockNumberDefined, ref int outBitOffset, ref bool outIsBitOffsetDefined, ref bool outInformative, ref bool outIsInformativeDefined, ref bool outIsUidDefined, ref int outUid)
		{
			if (xmlReader == null)
			{
				throw new ArgumentNullException("xmlReader");
			}
			GeneralAttributesOpns.Import(xmlReader, parentUId, ref outIsUidDefined, ref outUid);
			if (outIsUidDefined)
			{
				parentUId = outUid.ToString();
			}
			// Both flags are reset before the informative attribute is read, so they start false
			// whatever the caller passed in.
			outInformative = false;
			outIsInformativeDefined = false;
			GeneralAttributesOpns.Import(xmlReader, parentUId, ref outIsInformativeDefined, ref outInformative);
			string attribute;
			attribute = xmlReader.GetAttribute("Area");
			if (string.IsNullOrEmpty(attribute))
			{
				throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingArea", new global::Siemens.Automation.Basics.MultilingualText[]
				{
					parentUId
				});
			}
			outAreaOpns = AreaOpnsMapper.StringToAreaOpns(attribute);
			outType = xmlReader.GetAttribute("Type");
			if (string.IsNullOrEmpty(outType))
			{
				outType = string.Empty;
			}
			outIsBlockNumberDefined = false;
			outBlockNumber = 0;
			string attribute2 = xmlReader.GetAttribute("BlockNumber");
			if (!string.IsNullOrEmpty(attribute2))
			{
				// int.TryParse leaves outBlockNumber at 0 when the text is not an integer, and the
				// defined flag is set only after a successful parse; "12" gives 12 and true.
				if (!int.TryParse(attribute2, out outBlockNumber))
				{
					OpnsStaticHelper2.ThrowWrongTypeException("BlockNumber", typeof(int).ToString(), attribute2, parentUId);
				}
				else
				{
					outIsBlockNumberDefined = true;
				}
			}
			string attribute3 = xmlReader.GetAttribute("BitOffset");
			outIsBitOffsetDefined = false;
			outBitOffset = 0;
			// An absent or empty BitOffset ends the import with offset 0 and the flag undefined.
			if (string.IsNullOrEmpty(attribute3))
			{
				return;
			}
			if (!int.TryParse(attribute3, out outBitOffset))
			{
				OpnsStaticHelper2.ThrowWrongTypeException("BitOffset", typeof(int).ToString(), attribute3, parentUId);
				return;
			}
			outIsBitOffsetDefined = true;
		}

		/// <summary>
		/// Builds attributes from ident data. A global variable gives its range as the area, plus
		/// block number, bit offset and type where present. A local variable gives area Local with
		/// its bit offset and type. With neither, or with null data, the result has the default
		/// area and nothing defined.
		/// </summary>
		internal static AddressAttributesOpns Fill(IdentData.IIdentDataEOM addressData)
		{
			AddressAttributesOpns addressAttributes = new AddressAttributesOpns();
			if (addressData?.GlobalVariable != null)
			{
				IdentData.IGlobalDataEOM globalVariable = addressData.GlobalVariable;
				// A missing range is mapped from the default value of its type.
				addressAttributes.Area = AreaOpnsMapper.OperandRangeToAreaOpns(globalVariable.Range.GetValueOrDefault());
				// Periphery access moves Input to PeripheryInput and Output to PeripheryOutput;
				// other areas keep the area mapped from the range.
				if (globalVariable.SimpleAccessModifier.HasValue && globalVariable.SimpleAccessModifier == SimpleAccessModifier.PeripheryAccess)
				{
					if (addressAttributes.Area == AreaOpns.Input)
					{
						addressAttributes.Area = AreaOpns.PeripheryInput;
					}
					if (addressAttributes.Area == AreaOpns.Output)
					{
						addressAttributes.Area = AreaOpns.PeripheryOutput;
					}
				}
				// The global variable must also implement IBlockNumberDataEOM, because a direct
				// cast throws InvalidCastException otherwise. The bit offset is copied whether or
				// not a block number exists.
				IdentData.IBlockNumberDataEOM blockNumberDataEOM = (IdentData.IBlockNumberDataEOM)globalVariable;
				if (blockNumberDataEOM.BlockNumber.HasValue)
				{
					addressAttributes.BlockNumber = blockNumberDataEOM.BlockNumber.Value;
					addressAttributes.IsBlockNumberDefined = true;
					if (globalVariable.BitOffset.HasValue)
					{
						addressAttributes.BitOffset = (int)globalVariable.BitOffset.Value;
						addressAttributes.IsBitOffsetDefined = true;
					}
				}
				else
				{
					if (globalVariable.BitOffset.HasValue)
					{
						addressAttributes.BitOffset = (int)globalVariable.BitOffset.Value;
						addressAttributes.IsBitOffsetDefined = true;
					}
				}
				addressAttributes.Type = globalVariable.Type;
			}
			else if (addressData?.LocalVariable != null)
			{
				IdentData.ILocalDataEOM localVariable = addressData.LocalVariable;
				addressAttributes.Area = AreaOpns.Local;
				if (localVariable.BitOffset.HasValue)
				{
					addressAttributes.BitOffset = (int)localVariable.BitOffset.Value;
					addressAttributes.IsBitOffsetDefined = true;
				}
				addressAttributes.Type = localVariable.Type;
			}
			return addressAttributes;
		}

		/// <summary>
		/// BRIVOBEX export writes only the values flagged as defined, and writes Informative only when
		/// it is both defined and true.
		/// </summary>
		public static void ExportBRIVOBEX(XmlWriter xmlWriter, AddressAttributesOpns attributes, CompileUnitExportFlags flags)
		{
			if (xmlWriter == null)
			{
				throw new ArgumentNullException("xmlWriter");
			}
			if (attributes == null)
			{
				throw new ArgumentNullException("attributes");
			}
			// Area is written in every case; only the values after it depend on their defined
			// flags.
			xmlWriter.WriteAttributeString("Area", AreaOpnsMapper.AreaOpnsToString(attributes.Area));
			if (attributes.IsTypeDefined)
			{
				xmlWriter.WriteAttributeString("Type", attributes.Type);
			}
			if (attributes.IsBlockNumberDefined)
			{
				xmlWriter.WriteAttributeString("BlockNumber", attributes.BlockNumber.ToString());
			}
			if (attributes.IsBitOffsetDefined)
			{
				xmlWriter.WriteAttributeString("BitOffset", attributes.BitOffset.ToString());
			}
			if (attributes.IsInformativeDefined && attributes.IsInformative)
			{
				xmlWriter.WriteAttributeString("Informative", "true");
			}
			GeneralAttributesOpns.ExportUId(attributes, xmlWriter);
		}

		public static void Export(XmlWriter xmlWriter, AddressAttributesOpns attributes, CompileUnitExportFlags flags)
		{
			if (xmlWriter == null)
			{
				throw new ArgumentNullException("xmlWriter");
			}
			if (attributes == null)
			{
				throw new ArgumentNullException("attributes");
			}
			xmlWriter.WriteAttributeString("Area", AreaOpnsMapper.AreaOpnsToString(attributes.Area));
			if (attributes.IsTypeDefined)
			{
				xmlWriter.WriteAttributeString("Type", attributes.Type);
			}
			// Block references of type Block_DB, Block_FB or Block_FC in the matching area need a
			// block number and write no bit offset. A DB area with type Block_DB but no block
			// number throws BlockLogicException.
			if (attributes.Area == AreaOpns.DB && attributes.Type == "Block_DB" || (attributes.Area == AreaOpns.FB && attributes.Type == "Block_FB") || (attributes.Area == AreaOpns.FC && attributes.Type == "Block_FC"))
			{
				if (attributes.IsBlockNumberDefined)
				{
					xmlWriter.WriteAttributeString("BlockNumber", attributes.BlockNumber.ToString());
				}
				else
				{
					throw new BlockLogicException(string.Format("Block number is not defined, but it is mandatory for area {0} with type {1}.", attributes.Area, attributes.Type));
				}
			}
			else if (attributes.Area == AreaOpns.DB && attributes.Type != "Block_DB")
			{
				if (attributes.IsBlockNumberDefined)
				{
					xmlWriter.WriteAttributeString("BlockNumber", attributes.BlockNumber.ToString());
				}
				// For other DB accesses the block number is optional, but the bit offset is
				// written even when undefined, so it comes out as 0.
				xmlWriter.WriteAttributeString("BitOffset", attributes.BitOffset.ToString());
			}
			else if (attributes.Area == AreaOpns.Local || attributes.Area == AreaOpns.Input || attributes.Area == AreaOpns.Output || attributes.Area == AreaOpns.Memory || attributes.Area == AreaOpns.Timer || attributes.Area == AreaOpns.Counter || attributes.Area == AreaOpns.PeripheryInput || attributes.Area == AreaOpns.PeripheryOutput)
			{
				// Local, input, output, memory, timer, counter and periphery areas write only the
				// bit offset; a defined block number is left out here.
				xmlWriter.WriteAttributeString("BitOffset", attributes.BitOffset.ToString());
			}
			else
			{
				// Any remaining area writes the block number when it is defined and always writes
				// the bit offset.
				if (attributes.IsBlockNumberDefined)
				{
					xmlWriter.WriteAttributeString("BlockNumber", attributes.BlockNumber.ToString());
				}
				xmlWriter.WriteAttributeString("BitOffset", attributes.BitOffset.ToString());
			}
			// Unlike ExportBRIVOBEX, this checks only the value and not IsInformativeDefined.
			if (attributes.IsInformative)
			{
				xmlWriter.WriteAttributeString("Informative", "true");
			}
			GeneralAttributesOpns.ExportUId(attributes, xmlWriter);
		}

		/// <summary>
		/// Collects everything in locals and assigns the fields only after the static Import
		/// returns, so an exception there leaves this object as it was.
		/// </summary>
		public override void Import(XmlReader xmlReader, string parentUId)
		{
			string outType = string.Empty;
			int outBlockNumber = 0;
			bool outIsBlockNumberDefined = false;
			int outBitOffset = 0;
			bool outIsBitOffsetDefined = false;
			bool outInformative = false;
			bool outIsInformativeDefined = false;
			bool outIsUidDefined = true;
			int outUid = 0;
			AreaOpns outAreaOpns = AreaOpns.None;
			AddressAttributesOpns.Import(xmlReader, parentUId, ref outAreaOpns, ref outType, ref outBlockNumber, ref outIsBlockNumberDefined, ref outBitOffset, ref outIsBitOffsetDefined, ref outInformative, ref outIsInformativeDefined, ref outIsUidDefined, ref outUid);
			this.Area = outAreaOpns;
			this.Type = outType;
			this.BlockNumber = outBlockNumber;
			this.IsBlockNumberDefined = outIsBlockNumberDefined;
			this.BitOffset = outBitOffset;
			this.IsBitOffsetDefined = outIsBitOffsetDefined;
			this.IsInformative = outInformative;
			this.IsInformativeDefined = outIsInformativeDefined;
			this.IsUIdDefined = outIsUidDefined;
			this.UId = outUid;
		}

		public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
		{
			AddressAttributesOpns.Export(xmlWriter, this, flags);
		}

		public AddressAttributesOpns()
		{
		}

		/// <summary>
		/// Reads all attributes from the reader's current element at once.
		/// </summary>
		public AddressAttributesOpns(XmlReader xmlReader, string parentUId)
		{
			this.Import(xmlReader, parentUId);
		}

		/// <summary>
		/// Marks bit offset and UId as defined but leaves block number undefined; the area arrives
		/// as an integer cast to AreaOpns.
		/// </summary>
		public AddressAttributesOpns(int area, string type, int bitOffset, int uId)
		{
			this.Area = (AreaOpns)area;
			this.Type = type;
			this.BitOffset = bitOffset;
			this.IsBitOffsetDefined = true;
			this.UId = uId;
			this.IsUIdDefined = true;
		}

		/// <summary>
		/// Works like the four-argument constructor, with the informative flag also marked defined,
		/// even when informative is false.
		/// </summary>
		public AddressAttributesOpns(int area, string type, int bitOffset, bool informative, int uId) : this(area, type, bitOffset, uId)
		{
			this.IsInformativeDefined = true;
			this.IsInformative = informative;
		}

		/// <summary>
		/// BitOffset stays undefined, so BRIVOBEX export omits it.
		/// </summary>
		public AddressAttributesOpns(int area, int blockNumber, int uId) : this()
		{
			this.Area = (AreaOpns)area;
			this.BlockNumber = blockNumber;
			this.IsBlockNumberDefined = true;
			this.UId = uId;
			this.IsUIdDefined = true;
		}

		/// <summary>
		/// Copies every address value together with its defined flag after the base constructor has
		/// received the source.
		/// </summary>
		public AddressAttributesOpns(AddressAttributesOpns attributes) : base(attributes)
		{
			if (attributes == null)
			{
				throw new ArgumentNullException("attributes");
			}
			this.Area = attributes.Area;
			this.BitOffset = attributes.BitOffset;
			this.BlockNumber = attributes.BlockNumber;
			this.IsInformative = attributes.IsInformative;
			this.IsBitOffsetDefined = attributes.IsBitOffsetDefined;
			this.IsBlockNumberDefined = attributes.IsBlockNumberDefined;
			this.IsInformativeDefined = attributes.IsInformativeDefined;
			this.IsInformative = attributes.IsInformative;
			this.Type = attributes.Type;
		}

		/// <summary>
		/// With isImport set, an informative address on either side makes the two equal regardless
		/// of their other values, so an informative Input address matches a Memory one. Otherwise
		/// every address value and flag must match, and UId is not compared here.
		/// </summary>
		public override bool Equals(object obj, bool isImport)
		{
			// An object of another type, like null, returns false.
			AddressAttributesOpns addressAttributesOpns = obj as AddressAttributesOpns;
			if (addressAttributesOpns == null)
			{
				return false;
			}
			if (isImport)
			{
				if ((this.IsInformativeDefined && this.IsInformative) || (addressAttributesOpns.IsInformativeDefined && addressAttributesOpns.IsInformative))
				{
					return true;
				}
			}
			return this.Area == addressAttributesOpns.Area && this.BitOffset == addressAttributesOpns.BitOffset && this.BlockNumber == addressAttributesOpns.BlockNumber && this.IsInformative == addressAttributesOpns.IsInformative && this.IsBitOffsetDefined == addressAttributesOpns.IsBitOffsetDefined && this.IsBlockNumberDefined == addressAttributesOpns.IsBlockNumberDefined && this.IsInformativeDefined == addressAttributesOpns.IsInformativeDefined && this.IsTypeDefined == addressAttributesOpns.IsTypeDefined && this.Type == addressAttributesOpns.Type;
		}

		public override bool Equals(object obj)
		{
			// Plain equality is the strict comparison with isImport false.
			return this.Equals(obj, false);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override object Clone()
		{
			// Clone goes through the copy constructor, so the clone holds its own copy of every
			// address value and flag.
			return new AddressAttributesOpns(this);
		}
	}
}
