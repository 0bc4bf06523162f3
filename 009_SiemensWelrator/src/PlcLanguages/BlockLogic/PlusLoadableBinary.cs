/*
 * Keeps the loadable binary of a block as attributes of a core object and its dependent loadables,
 * and moves that data to and from XML. The binary covers compiled code, callee list, interface
 * signature, long-constant tables, MAC and CRCs, plus the retain, volatile and classic start-value
 * buffers for data blocks. GetOrCreateLoadableBinary picks the loadable type id from the block
 * class, and Attach then binds either the data-block or the code-block attribute sets.
 * Target-specific data (code, optimize info, closed long constants, family key) lives in a
 * dependent loadable reached through GetDependentLoadableAccess for the Plc, Simulation or VPlc
 * binary. Export writes one LoadableBinary element per existing binary, or a Loadables element for
 * libraries, and ImportLoadableBinary matches those element names in any order. Start-value
 * setters recompute the code CRC over classic, retain and volatile data, and a privately protected
 * block's MAC is encrypted with the block's crypt session.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Models;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.Compiler.DOLInternal;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.ModelAccess;
using Siemens.Welrator.Lang.Model.ModelAccess.Blocks;
using Siemens.Welrator.Lang.Model.OOP;
using Siemens.Welrator.Lang.ModelAccess;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;
using Siemens.Welrator.PlcLanguages.KnowHowProtection.Impl;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic._BusinessLogic._OOP.Interfaces;
using Siemens.Welrator.PlcLanguages.KnowHowProtection;
using BlockCryptSession = Siemens.Welrator.PlcLanguages.BlockLogic.KnowHowProtection.BlockCryptSession;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// Implements both the code-block and the data-block binary interfaces on one class; which half
	/// has backing data depends on the attribute sets Attach bound for the block.
	/// </summary>
	internal sealed class PlusLoadableBinary : PlusLoadableBinaryBase, IPlusLoadableCodeBlockBinaryInternal, IPlusLoadableDataBlockBinary, IInternalDataExchange, IPlusLoadableDataBlockCompileResultStore
	{
		#region
		// Definitions used for XML export and import
		private const string c_XmlElement_LoadableBinary = "LoadableBinary";
		/// <summary>
		/// Element and attribute names shared by ImportLoadableBinary and the export methods;
		/// changing a name on one side only stops exported XML from being read back.
		/// </summary>
		private const string c_XmlElement_LoadableObjectType = "LoadableObjectType";
		private const string c_XmlElement_OmspPlusStructData = "OMSPlusStructData";
		private const string c_XmlElement_OmspStructData = "OmspStructData";
		private const string c_XmlElement_InterfaceSignature = "InterfaceSignature";
		private const string c_XmlElement_OptimizeInfo = "OptimizeInfo";
		private const string c_XmlElement_LongConstants = "LongConstants";
		private const string c_XmlElement_LongConstantsClosed = "LongConstantsClosed";
		private const string c_XmlElement_CalleeList = "CalleeList";
		private const string c_XmlElement_CalleeReferenceList = "CalleeReferenceList";
		private const string c_XmlAttribute_Type = "type";
		private const string c_XMlAttribute_BlockNameOffset = "BlockNameOffset";
		private const string c_XMlAttribute_PenaltyBytes = "PenaltyBytes";
		private const string c_XmlElement_Code = "Code";
		private const string c_XmlElement_MAC = "Mac";
		private const string c_XmlElement_RetainBuffer = "RetainBuffer";
		private const string c_XmlElement_VolatileBuffer = "VolatileBuffer";
		private const string c_XmlElement_ClassicBuffer = "ClassicBuffer";
		private const string c_XmlElement_TypeInfo = "TypeInfo";
		private const string c_XmlElement_FamilyKey = "FamilyKey";

		/// <summary>
		/// Core object of the loadable binary, set in Attach; the null checks in the accessors
		/// below treat a missing value as not attached.
		/// </summary>
		private ICoreObject m_LoadableBinary;
		/// <summary>
		/// Data-block attribute set, bound only when Attach sees an IDataBlock; it stays null for
		/// every other block.
		/// </summary>
		private ILoadablePlusDataBlockData m_BinaryDBData;
		/// <summary>
		/// Code-block attribute sets, bound together for every block that is not an IDataBlock;
		/// both stay null for data blocks.
		/// </summary>
		private ILoadablePlusCodeBlockData m_BinaryCodeData;
		private ILoadableCodeBlockData m_BinaryData;
		/// <summary>
		/// In-memory current values of the start-value buffers, filled by SetValueActualData,
		/// SetValueInitialData and SetBinaryData; assigning them alone does not change the stored
		/// data-block attributes.
		/// </summary>
		private CoreBlob m_ValueActualClassic;
		private CoreBlob m_ValueActualRetain;
		private CoreBlob m_ValueActualVolatile;
		#endregion

		/// <summary>
		/// Fetches the ILoadableObject attribute set from the core object on every access; import
		/// and export use it for the load type.
		/// </summary>
		private ILoadableObject LoadableData
		{
			get
			{
				return m_LoadableBinary.GetAttributeSet<ILoadableObject>();
			}
		}

		/// <summary>
		/// SourceObject viewed as a block; the cast throws if the source object is not an
		/// IBlockBase.
		/// </summary>
		private IBlockBase Block
		{
			get { return (IBlockBase)SourceObject; }
		}

		#region LoadableBinary Factory

		/// <summary>
		/// Lookup-only variant that passes create as false, so no new loadable binary is made for
		/// the block.
		/// </summary>
		internal static PlusLoadableBinary GetExistingLoadableBinary(IBlockBase block)
		{
			return GetOrCreateLoadableBinary(block, false);
		}

		internal static PlusLoadableBinary GetOrCreateLoadableBinary(IBlockBase block, bool create = true)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}

			// Every block class other than DB and Class keeps the code-block type id.
			TypeId typeId = LoadablePlusCodeBlockData.TypeId;
			switch (((IIECPLObject)block).Blocktype)
			{
				case BlockClass.DB:
					typeId = LoadablePlusDataBlockData.TypeId;
					break;
				case BlockClass.Class:
					typeId = LoadableClassData.TypeId;
					break;
			}

			return GetOrCreateLoadableBinary<PlusLoadableBinary>(block, typeId, create);
		}

		#endregion

		#region --- Construction
		public PlusLoadableBinary()
			: base()
		{
		}

		/// <summary>
		/// Runs the base attach first, then keeps the core object and binds one group of attribute
		/// sets depending on the block kind.
		/// </summary>
		protected override void Attach(IIECPLObject iecplObject, ICoreObject binaryCoreObject)
		{
			base.Attach(iecplObject, binaryCoreObject);
			m_LoadableBinary = binaryCoreObject;

			if (iecplObject is IDataBlock)
			{
				m_BinaryDBData = m_LoadableBinary.GetAttributeSet<ILoadablePlusDataBlockData>();
				// Data blocks return here, leaving the code-data fields null.
				return;
			}

			//for codeblocks store additional code data
			m_BinaryCodeData = m_LoadableBinary.GetAttributeSet<ILoadablePlusCodeBlockData>();
			m_BinaryData = m_LoadableBinary.GetAttributeSet<ILoadableCodeBlockData>();
		}

		/// <summary>
		/// Stores the compile result's three data blobs as initial data before passing the result
		/// to the base; for code blocks SetValueInitialData returns false because no data-block
		/// attributes are bound, so only the base handling has an effect.
		/// </summary>
		public override void SetBlockInterfaceResults(CompileResult compileResult)
		{
			if (compileResult == null)
			{
				throw new ArgumentNullException("compileResult");
			}
			//Binary block interface of DB must be set initially (we have no compile function for DBs)
			CoreBlob blobRetainBuffer = compileResult.RetainDataBlob;
			CoreBlob blobVolatileBuffer = compileResult.VolatileDataBlob;
			CoreBlob blobClassicBuffer = compileResult.ClassicDataBlob;
			SetValueInitialData(blobRetainBuffer, blobVolatileBuffer, blobClassicBuffer);
			base.SetBlockInterfaceResults(compileResult);
		}

		public override long WorkMemoryRequired
		{
			get
			{
				return base.WorkMemoryRequired;
			}
			set
			{
				// Scaling applies only when the block's resources are handled by the CPU and the
				// PLC's feature set reports low latency support; otherwise the value is stored
				// unchanged.
				var generalData = ((IBusinessLogicObject)SourceObject).CoreObject.GetAttributeSet<IGeneralBlockSourceData>();
				if (generalData.ResourceHandling == ResourceType.Cpu && SourceObject.PLC.GetFeatureSet<IInternalFeatureSet>().IsLowLatencySupported())
				{
					var mdd = SourceObject.PLC.MDD;
					// Data blocks use the data scaling factor, every other source object the code
					// factor.
					double factor = ((SourceObject is IPlusDataBlock) ?
						((IMDDPlusServiceEdit)mdd.EditAttributes).IecplLowLatencyDataScalingFactor
						: ((IMDDPlusServiceEdit)mdd.EditAttributes).IecplLowLatencyCodeScalingFactor) / 1000d;
					// The scaling factor is divided by 1000 and multiplied with the value before
					// the result is cast to long, so a factor of 1500 scales the value by 1.5.
					value = (long)(value * factor);
				}

				// Scaling example: 1001 with a factor of 1500 becomes 1501.5, and the cast
				// truncates it to 1501 before it reaches the base.
				base.WorkMemoryRequired = value;
			}
		}

		#endregion

		#region Binary meta data

		/// <summary>
		/// Setters in this region throw BlockLogicException when no core object is attached, while
		/// the matching getters return a sentinel instead: 0 for the code length, -1 for offsets
		/// and lengths, null for references.
		/// </summary>
		public void SetUnencryptedCodeBinaryLength(ulong codeLength)
		{
			if (m_LoadableBinary == null)
			{
				throw new BlockLogicException("Expect valid instance of LoadableBinary");
			}

			m_BinaryCodeData.UnencryptedCodeBinaryLength = codeLength;
		}

		public ulong GetUnencryptedCodeBinaryLength()
		{
			if (m_LoadableBinary == null)
			{
				return 0;
			}

			return m_BinaryCodeData.UnencryptedCodeBinaryLength;
		}

		public void SetBlockNameOffset(int blockNameOffset)
		{
			if (m_LoadableBinary == null)
			{
				throw new BlockLogicException("Expect valid instance of LoadableBinary");
			}

			m_BinaryCodeData.BlockNameOffset = blockNameOffset;
		}

		public int GetBlockNameOffset()
		{
			if (m_LoadableBinary == null)
			{
				return -1;
			}

			return m_BinaryCodeData.BlockNameOffset;
		}

		/// <summary>
		/// Stored in encoded form; VersionEncoding converts between Version and the stored value in
		/// both directions.
		/// </summary>
		public Version BlockDebugInformationVersion
		{
			get
			{
				if (m_LoadableBinary == null)
				{
					return null;
				}

				return VersionEncoding.DecodeVersion(m_BinaryData.BlockDebugInformationDataVersion);
			}
			set
			{
				if (m_LoadableBinary == null)
				{
					throw new BlockLogicException("Expect valid instance of LoadableBinary");
				}

				m_BinaryData.BlockDebugInformationDataVersion = VersionEncoding.EncodeVersion(value);
			}
		}

		public CoreXmlBlob BlockDebugInformation
		{
			get
			{
				if (m_LoadableBinary == null)
				{
					return null;
				}

				return m_BinaryData.BlockDebugInformation;
			}
			set
			{
				if (m_LoadableBinary == null)
				{
					throw new BlockLogicException("Expect valid instance of LoadableBinary");
				}

				m_BinaryData.BlockDebugInformation = value;
			}
		}

		/// <summary>
		/// Kept in the common code-block data set, so it needs a code block to have backing data.
		/// </summary>
		public int LocalClassicDataLength
		{
			get
			{
				if (m_LoadableBinary == null)
				{
					return -1;
				}

				return m_BinaryData.LocalClassicDataLength;
			}
			set
			{
				if (m_LoadableBinary == null)
				{
					throw new BlockLogicException("Expect valid instance of LoadableBinary");
				}

				m_BinaryData.LocalClassicDataLength = value;
			}
		}

		/// <summary>
		/// Kept in the plus code-block data set, next to the block name offset and code length.
		/// </summary>
		public int LocalNenaDataLength
		{
			get
			{
				if (m_LoadableBinary == null)
				{
					return -1;
				}

				return m_BinaryCodeData.LocalNenaDataLength;
			}
			set
			{
				if (m_LoadableBinary == null)
				{
					throw new BlockLogicException("Expect valid instance of LoadableBinary");
				}

				m_BinaryCodeData.LocalNenaDataLength = value;
			}
		}

		#endregion

		#region IInternalDataExchange Members

		/// <summary>
		/// Of this interface only the XmlReader import works; the feedback context and the
		/// file-based import and export all throw NotSupportedException.
		/// </summary>
		IFeedbackContext IInternalDataExchange.FeedbackContext
		{
			get
			{
				throw new NotSupportedException("The method or operation is not supported.");
			}
			set
			{
				throw new NotSupportedException("The method or operation is not supported.");
			}
		}

		void IInternalDataExchange.ImportXML(string xmlFile, ImportFlags flags)
		{
			throw new NotSupportedException("The method or operation is not supported.");
		}

		void IInternalDataExchange.ExportXML(string xmlFile)
		{
			throw new NotSupportedException("The method or operation is not supported.");
		}

		void IInternalDataExchange.ImportXML(XmlReader reader, ImportFlags flags)
		{
			// Interface entry point fixes the version to 2.0, with schema validation off and no
			// library log.
			ImportXML(reader, flags, "2.0", false, null);
		}

		/// <summary>
		/// Rejects a null reader, then reads the loadable binary from the reader's current
		/// position.
		/// </summary>
		public void ImportXML(XmlReader reader, ImportFlags flags, string version, bool schemaValid, VELVOTROLibraryCreationLog log)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			ImportLoadableBinary(reader, flags);
		}
		#endregion

		/// <summary>
		/// The reader must already stand on the LoadableBinary start element, since its Relation
		/// attribute is read before the loop; ToSimulation routes target-specific data to the
		/// simulation loadable, any other value to the Plc one.
		/// </summary>
		private void ImportLoadableBinary(XmlReader reader, ImportFlags flags)
		{
			string relAttribute = reader.GetAttribute("Relation");
			var binaryType = relAttribute == "ToSimulation" ? PlusBinaryType.Simulation : PlusBinaryType.Plc;

			// Lazy, so a dependent loadable is created only when an element with non-empty
			// target-specific data (code, optimize info, closed long constants, family key) is
			// actually read.
			var dependentLoadableAccess = new Lazy<ILoadableDependentDataAccess>(() => GetDependentLoadableAccess(binaryType).CreateIfNecessary());

			// Name of the last start element seen, used to match the text node that follows it.
			string relevantXmlNode = String.Empty;
			while (reader.Read())
			{

				if (reader.NodeType == XmlNodeType.Element)
				{
					relevantXmlNode = reader.Name;
					// Reset for each element, so an unknown type attribute leaves it null and the
					// checks below store nothing.
					byte[] crcDataRead = null;

					switch (relevantXmlNode)
					{
						#region Omsp Struct Data
						case c_XmlElement_OmspStructData:
							List<byte[]> omspTypeInfo = new List<byte[]>();
							XmlReader xmlTypeInfoInHexList = reader.ReadSubtree();

							while (xmlTypeInfoInHexList.Read())
							{
								if (xmlTypeInfoInHexList.NodeType.Equals(XmlNodeType.Element) && xmlTypeInfoInHexList.Name.Equals(c_XmlElement_TypeInfo))
								{
									byte[] crcTypeInfoRead = ReadBinaryHexData(xmlTypeInfoInHexList);

									if (crcTypeInfoRead.Length != 0)
									{
										omspTypeInfo.Add(crcTypeInfoRead);
									}
								}
							}

							break;
						#endregion

						#region Callee List

						case c_XmlElement_CalleeList:
							// The type attribute selects the encoding: missing, empty or BINARY in
							// any case is hex text, XML is parsed by AddInfoManager and re-encoded
							// as binary; any other value leaves crcDataRead null and nothing is
							// stored.
							string calleeListType = reader.GetAttribute(c_XmlAttribute_Type);

							if (String.IsNullOrEmpty(calleeListType) || calleeListType.ToUpperInvariant() == "BINARY")
							{
								crcDataRead = ReadBinaryHexData(reader);
							}
							else if (!string.IsNullOrEmpty(calleeListType) && calleeListType.ToUpperInvariant() == "XML")
							{
								var addInfoManager = new AddInfoManager(Block, null);
								addInfoManager.InitializeCaleeListFromXML(reader);

								crcDataRead = addInfoManager.CreateBinaryCalleeList();
							}

							// Empty callee lists are skipped, as are data-block binaries, which
							// have no code data bound.
							if (crcDataRead != null && crcDataRead.Length != 0 && m_BinaryCodeData != null)
							{
								m_BinaryCodeData.CalleeListData = new CoreBlob(crcDataRead);
							}

							break;

						#endregion

						#region CalleeReferenceList

						case c_XmlElement_CalleeReferenceList:
							// Reads the children with the outer reader itself up to the closing
							// CalleeReferenceList element; the outer loop then continues after it.
							int calleeIndex = 0;

							while (!(reader.NodeType == XmlNodeType.EndElement && reader.Name == c_XmlElement_CalleeReferenceList))
							{
								// Indices start at 0 without gaps, for example three Callee
								// elements give CalleeRef_0 to CalleeRef_2, CalleeName_0 to
								// CalleeName_2 and a NumberOfReferencedCallees of 3.
								if (reader.NodeType == XmlNodeType.Element && reader.Name == "Callee")
								{
									((IExpandoAttributeAccess)SourceObject).SetExpandoBlockAttribute("CalleeRef_" + calleeIndex, reader.GetAttribute("CalleeRef"));
									((IExpandoAttributeAccess)SourceObject).SetExpandoBlockAttribute("CalleeName_" + calleeIndex, reader.GetAttribute("CalleeName"));
									calleeIndex++;
								}
								reader.Read();
							}

							((IExpandoAttributeAccess)SourceObject).SetExpandoBlockAttribute("NumberOfReferencedCallees", calleeIndex);
							break;

						#endregion

						#region Long Constants

						case c_XmlElement_LongConstants:
							// The attribute must be read before ReadBinaryHexData moves the reader
							// past the element; int.Parse throws on a non-numeric value.
							string blockNameOffset = reader.GetAttribute(c_XMlAttribute_BlockNameOffset);
							if (!String.IsNullOrEmpty(blockNameOffset))
							{
								((ICodeBlockInternal)Block).BlockNameOffset = int.Parse(blockNameOffset);
							}

							crcDataRead = ReadBinaryHexData(reader);

							// Here and in every case below, empty content leaves the stored value
							// unchanged rather than clearing it.
							if (crcDataRead.Length == 0)
							{
								break;
							}

							m_BinaryCodeData.OpenImmediateData = new CoreBlob(crcDataRead);
							break;

						#endregion

						#region LoadableBinary & Code
						// Both names carry the code: library export writes it inside
						// LoadableBinary with a PenaltyBytes attribute, normal export inside Code.
						case c_XmlElement_LoadableBinary:
						case c_XmlElement_Code:
							// Penalty bytes are taken only when every bit of ModifiableProperties
							// is set in flags, and they are read before the content for the same
							// reason as the block name offset.
							if ((ImportFlags.ModifiableProperties & flags) == (ImportFlags.ModifiableProperties))
							{
								string penaltyByteAttribute = reader.GetAttribute(c_XMlAttribute_PenaltyBytes);

								if (!string.IsNullOrEmpty(penaltyByteAttribute))
								{
									m_BinaryCodeData.PenaltyBytes = int.Parse(penaltyByteAttribute);
								}
							}

							crcDataRead = ReadBinaryHexData(reader);

							if (crcDataRead.Length == 0)
							{
								break;
							}

							// Goes to the Plc or simulation loadable chosen from the Relation
							// attribute, which is created on first use.
							dependentLoadableAccess.Value.MC7PlusData = new CoreBlob(crcDataRead);

							break;
						#endregion

						#region MAC

						case c_XmlElement_MAC:
							// The MAC is stored exactly as read, so a protected block's MAC stays
							// in the encrypted form in which export wrote it.
							List<byte> buffer = reader.ReadContentAsBinHex();
							if (buffer != null && buffer.Count > 0)
							{
								m_LoadableBinary.SetExpandoAttribute("MAC", new CoreBlob(buffer.ToArray()));
							}

							break;
						#endregion

						#region Optimize Info

						case c_XmlElement_OptimizeInfo:
							crcDataRead = ReadBinaryHexData(reader);

							if (crcDataRead.Length == 0)
							{
								break;
							}

							dependentLoadableAccess.Value.OptimizeInfoData = new CoreBlob(crcDataRead);
							break;

						#endregion

						#region Signature

						case c_XmlElement_InterfaceSignature:
							// Same type handling as the callee list; the XML form is parsed with
							// the import flags and re-encoded as a binary signature.
							string interfaceSignatureType = reader.GetAttribute(c_XmlAttribute_Type);

							if (String.IsNullOrEmpty(interfaceSignatureType) || interfaceSignatureType.ToUpperInvariant() == "BINARY")
							{
								crcDataRead = ReadBinaryHexData(reader);
							}
							else if (!string.IsNullOrEmpty(interfaceSignatureType) && interfaceSignatureType.ToUpperInvariant() == "XML")
							{
								var addInfoManager = new AddInfoManager(Block, null);
								addInfoManager.InitializeSignatureFromXML(reader, flags);

								crcDataRead = addInfoManager.CreateBinarySignature();
							}

							if (crcDataRead == null || crcDataRead.Length == 0)
							{
								break;
							}

							m_BinaryCodeData.OwnSignatureData = new CoreBlob(crcDataRead);
							break;
						#endregion

						#region Dependent Retain Data

						// Retain, volatile and classic buffers go straight into the data-block
						// attributes, without updating the actual buffers or the code CRC.
						case c_XmlElement_RetainBuffer:
							crcDataRead = ReadBinaryHexData(reader);

							if (crcDataRead.Length == 0)
							{
								break;
							}

							m_BinaryDBData.RetainBuffer = new CoreBlob(crcDataRead);

							break;
						#endregion

						#region Dependent Volatile Data

						case c_XmlElement_VolatileBuffer:
							crcDataRead = ReadBinaryHexData(reader);

							if (crcDataRead.Length == 0)
							{
								break;
							}

							m_BinaryDBData.VolatileBuffer = new CoreBlob(crcDataRead);

							break;
						#endregion

						#region Dependent Classic Data

						case c_XmlElement_ClassicBuffer:
							crcDataRead = ReadBinaryHexData(reader);

							if (crcDataRead.Length == 0)
							{
								break;
							}

							m_BinaryDBData.ClassicBuffer = new CoreBlob(crcDataRead);
							break;

						#endregion

						case "LibraryConformance":
							{
								// ReadElementContentAsInt throws on non-integer content; the
								// number is cast to the enum as it stands.
								int libStateValue = reader.ReadElementContentAsInt();
								LibraryConformance = (LibraryConformanceState) libStateValue;
								break;
							}

						#region Closed Immediate Long Table

						case c_XmlElement_LongConstantsClosed:
							crcDataRead = ReadBinaryHexData(reader);

							if (crcDataRead.Length == 0)
							{
								break;
							}

							dependentLoadableAccess.Value.ClosedImmediateData = new CoreBlob(crcDataRead);
							break;
						#endregion
						#region Family Key

						case c_XmlElement_FamilyKey:
							crcDataRead = ReadBinaryHexData(reader);

							if (crcDataRead.Length == 0)
							{
								break;
							}

							dependentLoadableAccess.Value.FamilyKey = new CoreBlob(crcDataRead);
							break;
						#endregion
					} //switch
				}
				else if (reader.NodeType == XmlNodeType.Text)
				{
					// relevantXmlNode keeps the name of the last element read, so the text of the
					// loadable object type element assigns LoadType here.
					if (relevantXmlNode == c_XmlElement_LoadableObjectType)
					{
						LoadableData.LoadType = reader.Value;
					}

					// Cleared after any text node, so only the first text directly after
					// LoadableObjectType sets the load type.
					relevantXmlNode = string.Empty;
				}

				//in the case of a PrimaryLoadableBinary we don't have to swallow the end element, because we are going to import a XmlOpennessLoadable next
				if (reader.NodeType == XmlNodeType.EndElement && reader.Name == c_XmlElement_LoadableBinary && (ImportFlags.PrimaryLoadableBinary & flags) != (ImportFlags.PrimaryLoadableBinary)
					|| (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Loadables"))
				{
					// Because && binds tighter than ||, the loop ends at the LoadableBinary end
					// element unless PrimaryLoadableBinary is set, and at a Loadables end element
					// in every case; otherwise it runs to the end of the reader.
					break;
				}
			}
		}

		/// <summary>
		/// Library export writes one Loadables element; otherwise the Plc binary is written and,
		/// when the core object links to a simulation object, a second LoadableBinary marked
		/// ToSimulation follows, both through the same AddInfoManager.
		/// </summary>
		public void ExportXML(XmlWriter writer, ExportFlags flags)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			if ((flags & ExportFlags.Library) == ExportFlags.Library)
			{
				ExportLibraryXML(writer);
			}
			else
			{
				var addInfoManager = new AddInfoManager(Block, null);
				var simulationObject = m_LoadableBinary.GetLinkedObject(LoadablePlusCodeBlockData.ToSimulation, GetLinkedObjectsFlags.RelationForward);

				ExportLoadableBinary(writer, addInfoManager, false);

				if (simulationObject != null)
				{
					ExportLoadableBinary(writer, addInfoManager, true);
				}
			}
		}

		/// <summary>
		/// Writes the elements in a fixed order, although import matches them by name in any order.
		/// </summary>
		private void ExportLoadableBinary(XmlWriter writer, AddInfoManager addInfoManager, bool isSimulation)
		{
			writer.WriteStartElement(c_XmlElement_LoadableBinary);

			var binaryType = PlusBinaryType.Plc;

			if (isSimulation)
			{
				writer.WriteAttribute("Relation", "ToSimulation");
				binaryType = PlusBinaryType.Simulation;
			}

			// CreateIfNecessary makes the dependent loadable when it is absent, so exporting can
			// add one to the model.
			var dependentLoadableAccess = GetDependentLoadableAccess(binaryType).CreateIfNecessary();
			writer.WriteElementString(c_XmlElement_LoadableObjectType, LoadableData.LoadType);

			#region Omsp structured data

			//OMSP struct typeinfo
			writer.WriteStartElement(c_XmlElement_OmspStructData);
			// The TypeInfo children are written only when the stored OMSP type info is non-empty;
			// the surrounding element itself is always written.
			if(m_LoadableBinary.GetAttributeSet<ILoadablePlusData>().OmspTypeInfoData.Length>0)
				foreach (var info in GetOmspStructData())
				{
					writer.WriteStartElement(c_XmlElement_TypeInfo);
					writer.WriteBinHex(info, 0, info.Length);
					writer.WriteEndElement();
				}
			writer.WriteEndElement();

			#endregion

			// do we have a valid objectframe loadable binary or is this a dummy, we could reach this point when loading a library
			if (m_BinaryCodeData != null && dependentLoadableAccess != null)
			{
				#region Callee List

				// The callee list is exported as XML: the stored binary is disassembled and
				// rendered by AddInfoManager, a failed disassembly aborts the export with
				// BlockLogicException, and an empty list gives an empty element.
				writer.WriteStartElement(c_XmlElement_CalleeList);
				writer.WriteAttributeString("type", "XML");

				if (m_BinaryCodeData.CalleeListData.Length > 0)
				{
					var calleeListByteBuffer = m_BinaryCodeData.CalleeListData.ReadToArray();
					if (!addInfoManager.DisassembleCalleeList(calleeListByteBuffer))
					{
						throw new BlockLogicException("Disassembling of callee list did not work.");
					}

					addInfoManager.GetCalleeListXML(writer);
				}

				writer.WriteEndElement();

				#endregion

				#region Long Constants

				writer.WriteStartElement(c_XmlElement_LongConstants);
				var codeBlock = Block as ICodeBlockInternal;
				// BlockNameOffset comes from the block, not from the stored code data, and is left
				// out when negative.
				if (codeBlock != null && codeBlock.BlockNameOffset >= 0)
				{
					writer.WriteAttributeString(c_XMlAttribute_BlockNameOffset, codeBlock.BlockNameOffset.ToString());
				}

				if (m_BinaryCodeData.OpenImmediateData.Length > 0)
				{
					var crcBuffer = m_BinaryCodeData.OpenImmediateData.ReadToArray();
					writer.WriteBinHex(crcBuffer, 0, crcBuffer.Length);
				}
				writer.WriteEndElement();

				#endregion

				#region Code

				// Unlike the elements written through WriteBlobConditionaly, this element is
				// always written, empty when there is no data; import then skips the empty
				// content.
				writer.WriteStartElement(c_XmlElement_Code);
				if (dependentLoadableAccess.MC7PlusData.Length > 0)
				{
					var crcBuffer = dependentLoadableAccess.MC7PlusData.ReadToArray();
					writer.WriteBinHex(crcBuffer, 0, crcBuffer.Length);
				}
				writer.WriteEndElement();

				#endregion

				#region Optimize Info

				writer.WriteStartElement(c_XmlElement_OptimizeInfo);
				if (dependentLoadableAccess.MC7PlusData.Length > 0)
				{
					var crcBuffer = dependentLoadableAccess.OptimizeInfoData.ReadToArray();
					writer.WriteBinHex(crcBuffer, 0, crcBuffer.Length);
				}
				writer.WriteEndElement();

				#endregion

				#region MAC

				if (m_LoadableBinary != null)
				{
					// The stored MAC bytes are written as they are, which for a privately
					// protected block is the encrypted form stored by SetMAC.
					var mac = m_LoadableBinary.GetExpandoAttribute<CoreBlob>("MAC");

					writer.WriteStartElement(c_XmlElement_MAC);
					if (mac != null && mac.Length > 0)
					{
						var crcBuffer = mac.ReadToArray();
						writer.WriteBinHex(crcBuffer, 0, crcBuffer.Length);
					}

					writer.WriteEndElement();
				}
				#endregion

				#region Signature

				// The binary signature is decoded by AddInfoManager and exported as XML, matching
				// the XML branch on import.
				writer.WriteStartElement(c_XmlElement_InterfaceSignature);
				writer.WriteAttributeString("type", "XML");

				if (m_BinaryCodeData.OwnSignatureData.Length > 0)
				{
					var crcBuffer = m_BinaryCodeData.OwnSignatureData.ReadToArray();
					addInfoManager.InitializeSignatureFromBinary(crcBuffer);
					addInfoManager.GetSignatureXML(writer);
				}

				writer.WriteEndElement();
				#endregion

				// Family key and closed long constants appear only when present, through
				// WriteBlobConditionaly.
				WriteBlobConditionaly(writer, c_XmlElement_FamilyKey, dependentLoadableAccess.FamilyKey);

				#region Closed Immediate Long Table

				WriteBlobConditionaly(writer, c_XmlElement_LongConstantsClosed, dependentLoadableAccess.ClosedImmediateData);

				#endregion

				// The library conformance state is written as its integer value, which import
				// reads back with ReadElementContentAsInt.
				writer.WriteStartElement("LibraryConformance");
				writer.WriteValue((int)LibraryConformance);
				writer.WriteEndElement();
			}
			else
			{
				// do we have a valid objectframe loadabledata binary or is this a dummy, we could reach this point when loading a library
				if (m_BinaryDBData != null)
				{
					// Data blocks get an empty XML callee list, followed by the three start-value
					// buffers.
					writer.WriteStartElement(c_XmlElement_CalleeList);
					writer.WriteAttributeString("type", "XML");
					writer.WriteEndElement();

					#region Retain Data

					writer.WriteStartElement(c_XmlElement_RetainBuffer);
					if (m_BinaryDBData.RetainBuffer.Length > 0)
					{
						var crcBuffer = m_BinaryDBData.RetainBuffer.ReadToArray();
						writer.WriteBinHex(crcBuffer, 0, crcBuffer.Length);
					}

					writer.WriteEndElement();

					#endregion

					#region Volatile Data

					writer.WriteStartElement(c_XmlElement_VolatileBuffer);
					if (m_BinaryDBData.VolatileBuffer.Length > 0)
					{
						var crcBuffer = m_BinaryDBData.VolatileBuffer.ReadToArray();
						writer.WriteBinHex(crcBuffer, 0, crcBuffer.Length);
					}

					writer.WriteEndElement();

					#endregion

					#region Classic Data

					writer.WriteStartElement(c_XmlElement_ClassicBuffer);
					if (m_BinaryDBData.ClassicBuffer.Length > 0)
					{
						var crcBuffer = m_BinaryDBData.ClassicBuffer.ReadToArray();
						writer.WriteBinHex(crcBuffer, 0, crcBuffer.Length);
					}

					writer.WriteEndElement();

					#endregion
				}
			}

			writer.WriteEndElement(); // LoadableBinary
		}

		/// <summary>
		/// Writes nothing at all, not even an empty element, for a null or empty blob.
		/// </summary>
		private static void WriteBlobConditionaly(XmlWriter writer, string name, CoreBlob blob)
		{
			if (blob == null)
			{
				return;
			}

			if (blob.Length <= 0)
			{
				return;
			}

			var bytes = blob.ReadToArray();
			writer.WriteStartElement(name);
			writer.WriteBinHex(bytes, 0, bytes.Length);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Library form: a Loadables element holding the signature and callee list as XML, the
		/// callee reference list, the OMSP type info, and the Plc code with penalty bytes, optimize
		/// info and long constants.
		/// </summary>
		private void ExportLibraryXML(XmlWriter writer)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			#region Initialize callee and Signature

			// we have to export signatures directly into the library manager and must not store dependent signature
			// import signature and callee list from binary object
			var addInfoManager = new AddInfoManager(Block, null);

			// Unlike the normal export, the signature and callee list elements are written only
			// when they have content.
			writer.WriteStartElement("Loadables");

			// export signature

			if (m_BinaryCodeData != null)
			{
				if (m_BinaryCodeData.OwnSignatureData.Length > 0)
				{
					writer.WriteStartElement(c_XmlElement_InterfaceSignature);
					writer.WriteAttributeString("type", "XML");

					var signatureChunk = m_BinaryCodeData.OwnSignatureData.ReadToArray();
					addInfoManager.InitializeSignatureFromBinary(signatureChunk);
					addInfoManager.GetSignatureXML(writer);

					writer.WriteEndElement();
				}

				if (m_BinaryCodeData.CalleeListData.Length > 0)
				{
					var calleeListByters = m_BinaryCodeData.CalleeListData.ReadToArray();
					if (!addInfoManager.DisassembleCalleeList(calleeListByters))
					{
						throw new BlockLogicException("Disassembling of callee list did not work.");
					}

					// The element is written only when the disassembled list holds at least one
					// callee.
					if (addInfoManager.CalleeList.Count > 0)
					{
						writer.WriteStartElement(c_XmlElement_CalleeList);

						writer.WriteAttributeString("type", "XML");
						addInfoManager.GetCalleeListXML(writer);

						writer.WriteEndElement();
					}
				}
			}
			#endregion

			#region Build CalleeRefenceList

			ClassicLoadableBinary.ExportCalleeReferenceList(writer, Block);

			#endregion

			#region OMSP struct data

			writer.WriteStartElement(c_XmlElement_OmspPlusStructData);
			if (m_LoadableBinary.GetAttributeSet<ILoadablePlusData>().OmspTypeInfoData.Length > 0)
				foreach (var info in GetOmspStructData())
				{
					writer.WriteStartElement(c_XmlElement_TypeInfo);
					writer.WriteBinHex(info, 0, info.Length);
					writer.WriteEndElement();
				}
			writer.WriteEndElement();

			#endregion

			// Checks InstanceExists instead of calling CreateIfNecessary, so library export does
			// not create a Plc loadable.
			var dependentLoadableAccess = GetDependentLoadableAccess(PlusBinaryType.Plc);

			// do we have a valid objectframe loadable binary or is this a dummy, we could reach this point when loading a library
			if (m_BinaryCodeData != null && dependentLoadableAccess.InstanceExists)
			{
				// Loadable Binary
				// currently we are exporting NENA penalty bytes
				writer.WriteStartElement(c_XmlElement_LoadableBinary);
				// The code goes directly into the LoadableBinary element with the penalty bytes as
				// attribute; import reads both through the same case as Code.
				writer.WriteAttribute(c_XMlAttribute_PenaltyBytes, m_BinaryCodeData.PenaltyBytes);

				// Code
				if (dependentLoadableAccess.ModelAccess.MC7PlusData.Length > 0)
				{
					var crcBuffer = dependentLoadableAccess.ModelAccess.MC7PlusData.ReadToArray();
					writer.WriteBinHex(crcBuffer, 0, crcBuffer.Length);
				}

				writer.WriteEndElement(); // Loadable Binary

				// Optimize Info
				writer.WriteStartElement(c_XmlElement_OptimizeInfo);
				if (dependentLoadableAccess.ModelAccess.MC7PlusData.Length > 0)
				{
					var crcBuffer = dependentLoadableAccess.ModelAccess.OptimizeInfoData.ReadToArray();
					writer.WriteBinHex(crcBuffer, 0, crcBuffer.Length);
				}

				writer.WriteEndElement();

				// Long Constants
				if (m_BinaryCodeData.OpenImmediateData.Length > 0)
				{
					// Long constants are written last and only when non-empty, without the block
					// name offset attribute of the normal export.
					writer.WriteStartElement(c_XmlElement_LongConstants);
					var crcBuffer = m_BinaryCodeData.OpenImmediateData.ReadToArray();
					writer.WriteBinHex(crcBuffer, 0, crcBuffer.Length);
					writer.WriteEndElement();
				}
			}

			writer.WriteEndElement();
		}

		#region LoadableBinary & Binary Member

		/// <summary>
		/// Adds the stored sizes of code, callee list, signature, optimize info, open long
		/// constants and additional MAC when code data and a Plc loadable exist, then adds each
		/// OMSP type info entry in every case; for example 100 + 20 + 30 + 10 + 8 bytes plus a
		/// 16-byte additional MAC counted as 57 gives 225.
		/// </summary>
		public long LoadMemoryLength
		{
			get
			{
				long memoryLength = 0;

				var dependentLoadableAccess = GetDependentLoadableAccess(PlusBinaryType.Plc);

				// do we have a valid objectframe loadable binary or is this a dummy, we could reach this point when loading a library
				if (m_BinaryCodeData != null && dependentLoadableAccess.InstanceExists)
				{
					if (dependentLoadableAccess.ModelAccess.MC7PlusData != null)
					{
						memoryLength += dependentLoadableAccess.ModelAccess.MC7PlusData.Length;
					}

					if (m_BinaryCodeData.CalleeListData != null)
					{
						memoryLength += m_BinaryCodeData.CalleeListData.Length;
					}

					if (m_BinaryCodeData.OwnSignatureData != null)
					{
						memoryLength += m_BinaryCodeData.OwnSignatureData.Length;
					}

					if (dependentLoadableAccess.ModelAccess.OptimizeInfoData != null)
					{
						memoryLength += dependentLoadableAccess.ModelAccess.OptimizeInfoData.Length;
					}

					// ImmediateLongTable reads the open immediate data into an array, and its
					// length is added.
					if (ImmediateLongTable != null)
					{
						memoryLength += ImmediateLongTable.Length;
					}

					memoryLength += GetAdditionalMacLength();
				}

				foreach (var info in GetOmspStructData())
				{
					if(info != null)
						memoryLength += info.Length;
				}

				return memoryLength;
			}
		}

		/// <summary>
		/// Counts the unencrypted code length stored by SetUnencryptedCodeBinaryLength rather than
		/// the code blob size, plus the callee list and the penalty bytes; for example 200 + 20 + 4
		/// gives 224, and a stored code length of 0 adds nothing for the code.
		/// </summary>
		public long WorkMemoryLength
		{
			get
			{
				long memoryLength = 0;

				var dependentLoadableAccess = GetDependentLoadableAccess(PlusBinaryType.Plc);

				// do we have a valid objectframe loadable binary or is this a dummy, we could reach this point when loading a library
				if (m_BinaryCodeData != null && dependentLoadableAccess.InstanceExists)
				{
					if (dependentLoadableAccess.ModelAccess.MC7PlusData != null)
					{
						var unEncryptedCodeBinaryLength = GetUnencryptedCodeBinaryLength();
						if (unEncryptedCodeBinaryLength != 0)
						{
							memoryLength += (long)unEncryptedCodeBinaryLength;
						}
					}

					if (m_BinaryCodeData.CalleeListData != null)
					{
						memoryLength += m_BinaryCodeData.CalleeListData.Length;
					}

					memoryLength += m_BinaryCodeData.PenaltyBytes;
				}

				return memoryLength;
			}
		}

		/// <summary>
		/// CRC values are expando attributes of the core object; the getters return 0 when nothing
		/// is attached, while the setters have no such guard.
		/// </summary>
		public uint CrcClosedImm
		{
			get
			{
				if (m_LoadableBinary == null)
				{
					return 0;
				}

				return (uint) m_LoadableBinary.GetExpandoAttribute<uint>("ClosedImmediateCrc");
			}
			set
			{
				m_LoadableBinary.SetExpandoAttribute("ClosedImmediateCrc", value);
			}
		}

		/// <summary>
		/// Passed through as a string expando attribute, with no attach check in either direction.
		/// </summary>
		public string Checksum
		{
			get
			{
				return m_LoadableBinary.GetExpandoAttribute<string>("Checksum");
			}
			set
			{
				m_LoadableBinary.SetExpandoAttribute("Checksum", value);
			}
		}

		/// <summary>
		/// Returns the stored MAC bytes as they are, encrypted for a privately protected block,
		/// while GetMAC gives the decrypted form; the setter calls SetMAC without a session, so it
		/// also updates the block binding.
		/// </summary>
		public byte[] MAC
		{
			get
			{
				var blob = m_LoadableBinary?.GetExpandoAttribute<CoreBlob>("MAC");

				return blob?.ReadToArray();
			}
			set
			{
				SetMAC(value);
			}
		}

		/// <summary>
		/// A block counts as secure exactly when a non-empty MAC is stored.
		/// </summary>
		public override bool IsBlockSecure
		{
			get
			{
				var mac = m_LoadableBinary?.GetExpandoAttribute<CoreBlob>("MAC");
				return (mac != null) && (mac.Length > 0);
			}
		}

		/// <summary>
		/// CrcCode is also written by SetValueInitialData and PatchBlockNumber with the CRC over
		/// the start-value buffers.
		/// </summary>
		public uint CrcCode
		{
			get
			{
				if (m_LoadableBinary == null)
				{
					return 0;
				}

				return (uint) m_LoadableBinary.GetExpandoAttribute<uint>("FailSafeCrcCode");
			}
			set
			{
				SetCrcCode(value);
			}
		}

		public uint CrcOpti
		{
			get
			{
				if (m_LoadableBinary == null)
				{
					return 0;
				}

				return (uint) m_LoadableBinary.GetExpandoAttribute<uint>("FailSafeCrcOpti");
			}
			set
			{
				SetCrcOpti(value);
			}
		}
		#endregion

		#region CoreXMLBlob creation

		/// <summary>
		/// Wraps an XmlTextWriter and records whether any element was started, so CreateXmlBlob can
		/// tell an empty result apart.
		/// </summary>
		internal class ChangesDetectingXmlWriter : ISimpleXmlWriter
		{
			private readonly XmlTextWriter m_Writer;

			/// <summary>
			/// Set only by WriteStartElement; WriteBinHex and WriteEndElement on their own never
			/// mark data as emitted.
			/// </summary>
			public bool HasDataEmmited { get; private set; }

			public ChangesDetectingXmlWriter(XmlTextWriter writer)
			{
				if (writer == null)
				{
					throw new ArgumentNullException("writer");
				}

				m_Writer = writer;
			}

			public void WriteStartElement(string localName)
			{
				SetDataEmmited();
				m_Writer.WriteStartElement(localName);
			}

			private void SetDataEmmited()
			{
				if (HasDataEmmited)
				{
					return;
				}
				HasDataEmmited = true;
			}

			public void WriteEndElement()
			{
				m_Writer.WriteEndElement();
			}

			public void WriteBinHex(byte[] data, int startIndex, int count)
			{
				m_Writer.WriteBinHex(data, startIndex, count);
			}
		}

		internal interface ISimpleXmlWriter
		{
			void WriteStartElement(string localName);
			void WriteEndElement();
			void WriteBinHex(byte[] data, int startIndex, int count);
		}

		/// <summary>
		/// Runs action against a change-detecting writer over a new blob's XML writer; if the
		/// action started no element, a fresh empty CoreXmlBlob is returned instead of the written
		/// one.
		/// </summary>
		internal static CoreXmlBlob CreateXmlBlob(Action<ISimpleXmlWriter> action)
		{
			var blob = new CoreXmlBlob();

			// The using block disposes the writer on both returns, including the early one.
			using (XmlTextWriter writer = blob.GetXmlWriter())
			{
				var dataWatchWriter = new ChangesDetectingXmlWriter(writer);
				action(dataWatchWriter);
				if (!dataWatchWriter.HasDataEmmited)
				{
					return new CoreXmlBlob();
				}
			}
			return blob;
		}

		#endregion

		#region Binary Exchange

		/// <summary>
		/// Returns -1 when there is no Plc loadable or no code blob, else the code length narrowed
		/// to int.
		/// </summary>
		public int MC7PlusLength 
		{ 
			get
			{
				var loadableDb = GetDependentLoadableAccess(PlusBinaryType.Plc);

				if (!loadableDb.InstanceExists || loadableDb.ModelAccess.MC7PlusData == null)
				{
					return -1;
				}
				return (int) loadableDb.ModelAccess.MC7PlusData.Length;
			}
		}

		#region Binary data (get/set) 

		public byte[] GetMC7Plus(PlusBinaryType binaryType = PlusBinaryType.Plc)
		{
			var loadableDb = GetDependentLoadableAccess(binaryType);

			// Returns null when the dependent loadable for binaryType does not exist.
			return !loadableDb.InstanceExists ? null : loadableDb.ModelAccess.MC7PlusData?.ReadToArray();
		}

		/// <summary>
		/// A null array is ignored. The Plc loadable is updated only if it already exists, while
		/// Simulation and VPlc loadables are created on demand; any other type throws
		/// NotSupportedException.
		/// </summary>
		public void SetMC7Plus(byte[] mc7Plus, PlusBinaryType binaryType = PlusBinaryType.Plc)
		{
			if (mc7Plus == null)
			{
				return;
			}

			var loadableDb = GetDependentLoadableAccess(binaryType);

			switch (binaryType)
			{
				case PlusBinaryType.Plc:
					if (!loadableDb.InstanceExists)
					{
						return;
					}

					loadableDb.ModelAccess.MC7PlusData = new CoreBlob(mc7Plus);
					break;
				case PlusBinaryType.Simulation:
					loadableDb.CreateIfNecessary().MC7PlusData = new CoreBlob(mc7Plus);
					break;
				case PlusBinaryType.VPlc:
					loadableDb.CreateIfNecessary().MC7PlusData = new CoreBlob(mc7Plus);
					break;
				default:
					throw new NotSupportedException("No MC7 plus for binary type " + binaryType);
			}
		}

		public byte[] GetOptimizeInfo(PlusBinaryType binaryType = PlusBinaryType.Plc)
		{
			var loadableDb = GetDependentLoadableAccess(binaryType);

			return (!loadableDb.InstanceExists || loadableDb.ModelAccess.OptimizeInfoData == null) ? null : loadableDb.ModelAccess.OptimizeInfoData.ReadToArray();
		}

		/// <summary>
		/// Resolves the dependent loadable of the block's core object for the given target, and an
		/// unknown value throws ArgumentOutOfRangeException; callers either check InstanceExists
		/// before ModelAccess or call CreateIfNecessary.
		/// </summary>
		private IModelAccess<ILoadableDependentDataAccess> GetDependentLoadableAccess(PlusBinaryType binaryType)
		{
			switch (binaryType)
			{
				case PlusBinaryType.Plc:
					return LoadableDependentDataAccess.PlcLoadableFromCodeBlock(((IBusinessLogicObject)Block).CoreObject);

				case PlusBinaryType.Simulation:
					return LoadableDependentDataAccess.SimulationLoadableFromCodeBlock(((IBusinessLogicObject)Block).CoreObject);
				
				case PlusBinaryType.VPlc:
					return LoadableDependentDataAccess.VPlcLoadableFromCodeBlock(((IBusinessLogicObject)Block).CoreObject);
				
				default:
					throw new ArgumentOutOfRangeException("binaryType", binaryType, null);
			}
		}

		/// <summary>
		/// Accepts the three known types and delegates to SetRecodedOptiInfo, which uses the same
		/// create rules as SetMC7Plus; other types throw NotSupportedException.
		/// </summary>
		public void SetOptimizeInfo(byte[] optimizeInfo, PlusBinaryType binaryType = PlusBinaryType.Plc)
		{
			switch (binaryType)
			{
				case PlusBinaryType.Plc:
				case PlusBinaryType.Simulation:
				case PlusBinaryType.VPlc:
					SetRecodedOptiInfo(optimizeInfo, binaryType);
					break;

				default:
					throw new NotSupportedException("Binary type not implemented:" + binaryType);
			}
		}

		public byte[] GetClosedImmediateLongTable(PlusBinaryType binaryType = PlusBinaryType.Plc)
		{
			var loadableDb = GetDependentLoadableAccess(binaryType);

			return (!loadableDb.InstanceExists || loadableDb.ModelAccess.ClosedImmediateData == null) ? null : loadableDb.ModelAccess.ClosedImmediateData.ReadToArray();
		}

		public byte[] GetFamilyKey(PlusBinaryType binaryType = PlusBinaryType.Plc)
		{
			var loadableDb = GetDependentLoadableAccess(binaryType);

			return !loadableDb.InstanceExists ? null : loadableDb.ModelAccess.FamilyKey.ReadToArray();
		}

		/// <summary>
		/// Creates the dependent loadable when needed, for the Plc target as well.
		/// </summary>
		public void SetFamilyKey(byte[] familyKey, PlusBinaryType binaryType = PlusBinaryType.Plc)
		{
			var loadableDb = GetDependentLoadableAccess(binaryType);
			loadableDb.CreateIfNecessary().FamilyKey = new CoreBlob(familyKey);
		}

		/// <summary>
		/// The getter returns null when no code data is bound; the setter has no such check.
		/// </summary>
		public byte[] ImmediateLongTable 
		{
			get => m_BinaryCodeData?.OpenImmediateData?.ReadToArray();
			set => m_BinaryCodeData.OpenImmediateData = new CoreBlob(value);
		}

		public byte[] OwnSignature 
		{
			get => m_BinaryCodeData?.OwnSignatureData?.ReadToArray();
		}

		public byte[] CalleeList 
		{
			get => m_BinaryCodeData?.CalleeListData?.ReadToArray();		
		}

		/// <summary>
		/// Returns -1 when no code data is bound, the same value SetCommonBinaryData treats as
		/// leave unchanged.
		/// </summary>
		public int PenaltyBytes
		{
			get
			{
				if (m_BinaryCodeData == null)
				{
					return -1;
				}
				return (int) m_BinaryCodeData.PenaltyBytes;
			}
		}

		/// <summary>
		/// Each null array, and penaltyBytes of -1, leaves the stored value unchanged; the method
		/// returns true in every case.
		/// </summary>
		public bool SetCommonBinaryData(byte[] immediateLongTable, byte[] ownSignature, byte[] calleeList, int penaltyBytes)
		{
			if (immediateLongTable != null)
			{
				m_BinaryCodeData.OpenImmediateData = new CoreBlob(immediateLongTable);
			}

			if (ownSignature != null)
			{
				m_BinaryCodeData.OwnSignatureData = new CoreBlob(ownSignature);
			}

			if (calleeList != null)
			{
				m_BinaryCodeData.CalleeListData = new CoreBlob(calleeList);
			}

			if (penaltyBytes != -1)
			{
				m_BinaryCodeData.PenaltyBytes = penaltyBytes;
			}

			return true;
		}

		/// <summary>
		/// set data if changed to store optimized loadables
		/// </summary>
		public bool SetDependentBinaryData(byte[] binaryCode, byte[] closedImmediateLongTable, byte[] optimizeInfo, byte[] familyKey, PlusBinaryType binaryType = PlusBinaryType.Plc)
		{
			// With every argument null nothing is created and true is returned; otherwise the
			// dependent loadable is created if absent, even for Plc, and only the non-null parts
			// are replaced.
			if (binaryCode == null && optimizeInfo == null && closedImmediateLongTable == null && familyKey == null)
			{
				return true;
			}

			var loadableDb = GetDependentLoadableAccess(binaryType).CreateIfNecessary();

			if (binaryCode != null)
			{
				loadableDb.MC7PlusData = new CoreBlob(binaryCode);
			}

			if (optimizeInfo != null)
			{
				loadableDb.OptimizeInfoData = new CoreBlob(optimizeInfo);
			}

			if (closedImmediateLongTable != null)
			{
				loadableDb.ClosedImmediateData = new CoreBlob(closedImmediateLongTable);
			}

			if (familyKey != null)
			{
				loadableDb.FamilyKey = new CoreBlob(familyKey); 
			}

			return true;
		}

		#endregion

		#region Data access helper to simplify code on compilers

		/// <summary>
		/// Sets the optimize info for the given binary type.
		/// </summary>
		public void SetRecodedOptiInfo(byte[] optiInfo, PlusBinaryType binaryType = PlusBinaryType.Plc)
		{
			// A null array is ignored. For Plc the info goes only into an existing loadable,
			// Simulation and VPlc loadables are created if absent, and any other type does
			// nothing.
			if (optiInfo == null)
			{
				return;
			}

			switch (binaryType)
			{
				case PlusBinaryType.Plc:
					{
						var loadableDb = GetDependentLoadableAccess(binaryType);

						if (loadableDb.InstanceExists)
						{
							loadableDb.ModelAccess.OptimizeInfoData = new CoreBlob(optiInfo);
						}
					}
					break;
				case PlusBinaryType.Simulation:
				case PlusBinaryType.VPlc:
					{
						var loadableDb = GetDependentLoadableAccess(binaryType);
						loadableDb.CreateIfNecessary().OptimizeInfoData = new CoreBlob(optiInfo);
					}
					break;
			}
		}

		#endregion

		#endregion

		#region Value and Initial Data get/set

		/// <summary>
		/// The Actual buffers return the in-memory fields, which are null until one of the setters
		/// fills them; the Initial buffers below read the stored data-block attributes instead.
		/// </summary>
		public CoreBlob ActualClassicBuffer
		{
			get { return m_ValueActualClassic; }
		}

		public CoreBlob ActualRetainBuffer
		{
			get { return m_ValueActualRetain; }
		}

		public CoreBlob ActualVolatileBuffer
		{
			get { return m_ValueActualVolatile; }
		}

		public byte[] InitialRetainBuffer => m_BinaryDBData?.RetainBuffer?.ReadToArray();

		public byte[] InitialVolatileBuffer => m_BinaryDBData?.VolatileBuffer?.ReadToArray();

		public byte[] InitialClassicBuffer => m_BinaryDBData?.ClassicBuffer?.ReadToArray();

		/// <summary>
		/// Replaces all three actual buffers without touching the stored data or the CRC, and
		/// returns true in every case.
		/// </summary>
		public bool SetValueActualData(byte[] retainBuffer, byte[] volatileBuffer, byte[] classicBuffer)
		{
			m_ValueActualRetain = new CoreBlob(retainBuffer);
			m_ValueActualVolatile = new CoreBlob(volatileBuffer);
			m_ValueActualClassic = new CoreBlob(classicBuffer);
			return true;
		}

		/// <summary>
		/// Null arrays become null blobs, so the CoreBlob overload skips those buffers.
		/// </summary>
		public bool SetValueInitialData(byte[] retainBuffer, byte[] volatileBuffer, byte[] classicBuffer)
		{
			CoreBlob retainBlob = retainBuffer != null ? new CoreBlob(retainBuffer) : null;
			CoreBlob volatileBlob = volatileBuffer != null ? new CoreBlob(volatileBuffer) : null;
			CoreBlob classicBlob = classicBuffer != null ? new CoreBlob(classicBuffer) : null;
			return SetValueInitialData(retainBlob, volatileBlob, classicBlob);
		}

		/// <summary>
		/// Returns false for code blocks, which have no data-block attributes. Each non-null buffer
		/// becomes both the actual and the stored value and is fed into one CRC in the order
		/// classic, retain, volatile; the result is stored as CrcCode even when all three are null.
		/// </summary>
		public bool SetValueInitialData(CoreBlob retainBuffer, CoreBlob volatileBuffer, CoreBlob classicBuffer)
		{
			if (m_BinaryDBData == null)
			{
				return false;
			}

			var crc32 = new CRC32(1);

			if (classicBuffer != null)
			{
				m_ValueActualClassic = classicBuffer;
				m_BinaryDBData.ClassicBuffer = classicBuffer;
				crc32.adds(classicBuffer.GetStream());
			}

			if (retainBuffer != null)
			{
				m_ValueActualRetain = retainBuffer;
				m_BinaryDBData.RetainBuffer = retainBuffer;
				crc32.adds(retainBuffer.GetStream());
			}

			if (volatileBuffer != null)
			{
				m_ValueActualVolatile = volatileBuffer;
				m_BinaryDBData.VolatileBuffer = volatileBuffer;
				crc32.adds(volatileBuffer.GetStream());
			}

			SetCrcCode(crc32.crc32);
			return true;
		}

		void IPlusLoadableDataBlockBinary.PatchBlockNumber(ushort number)
		{
			// Does nothing when no volatile buffer is stored, which also covers code blocks.
			CoreBlob volatileBuffer = m_BinaryDBData == null ? null : m_BinaryDBData.VolatileBuffer;
			if (volatileBuffer == null)
			{
				return;
			}

			// Byte order follows the little-endian flag of the target's MDD attributes.
			var littleEndian = ((ITargetInfoProvider) Block).PLC.MDD.TisAttributes.LittleEndian;

			// Opens the stored volatile buffer for writing from its start.
			using (Stream stream = volatileBuffer.GetStream(BlobMode.Start, FileAccess.Write))
			using (BinaryWriter writer = new BinaryWriter(stream))
			{
				if (littleEndian)
				{
					//little endian format of number
					writer.Write(number);
				}
				else
				{
					// Big-endian targets get the high byte first, starting at offset 2, so 0x1234
					// is written as 0x12 then 0x34; little-endian targets get the two bytes from
					// offset 0 with the low byte first.
					stream.Position = sizeof(ushort);

					//big endian format of number
					writer.Write((byte) (number >> 8));
					writer.Write((byte) number);
				}
			}
			// Writes the patched blob back to the data-block attribute.
			m_BinaryDBData.VolatileBuffer = volatileBuffer;

			// on change of volatile buffer we have also to update the CRC
			var crc32 = new CRC32(1);
			// The CRC is recomputed from the stored arrays, with the same seed and the same
			// classic, retain, volatile order as SetValueInitialData, so both give the same value
			// for the same data.
			crc32.adds(InitialClassicBuffer);
			crc32.adds(InitialRetainBuffer);
			crc32.adds(InitialVolatileBuffer);
			SetCrcCode(crc32.crc32);
		}

		#endregion

		#region Binary Data Get/Set

		/// <summary>
		/// A null array is ignored; returns true in every case.
		/// </summary>
		public bool SetCalleeListData(byte[] calleeListData)
		{
			if (calleeListData != null)
			{
				m_BinaryCodeData.CalleeListData = new CoreBlob(calleeListData);
			}
			return true;
		}

		/// <summary>
		/// Returns null for an invalid binary or a block that is not an IBlockInternal. A privately
		/// protected block's MAC is decrypted with the given session, or with the block's own
		/// session when it is unlocked, else UnauthorizedAccessException; other blocks get the
		/// stored bytes through MAC.
		/// </summary>
		public byte[] GetMAC(IBlockCryptSession session = null)
		{
			byte[] macData = null;

			if (!IsValid)
			{
				return null;
			}

			var iecBlock = Block as IBlockInternal;
			if (iecBlock != null)
			{
				if (iecBlock.CurrentProtectionState.Protection == ProtectionMode.Private)
				{
					var currentSession = session;

					if (currentSession == null)
					{
						if (!iecBlock.CurrentProtectionState.IsUnlocked)
						{
							throw new UnauthorizedAccessException("Getting MAC - locked block");
						}
						currentSession = (BlockCryptSession)iecBlock.CurrentProtectionState.Session;
					}

					if (currentSession == null)
					{
						throw new UnauthorizedAccessException("Getting MAC - no valid session");
					}

					var blob = m_LoadableBinary.GetExpandoAttribute<CoreBlob>("MAC");

					if (blob == null)
					{
						return null;
					}

					blob = currentSession.DecryptCoreBlob(blob);

					if (blob != null)
					{
						macData = blob.ReadToArray();
					}
				}
				else
				{
					macData = MAC;
				}
			}
			return macData;
		}

		/// <summary>
		/// Accepts null, an empty array or exactly 16 bytes; any other length throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		internal bool SetMAC(byte[] mac, BlockCryptSession session = null)
		{
			if (mac != null)
			{
				if ((mac.Length != 0) && (mac.Length != 16))
				{
					throw new ArgumentOutOfRangeException("mac", "mac is not valid for this function");
				}
			}

			var iecBlock = Block as IPlusCodeBlockInternal;
			// For blocks that are not IPlusCodeBlockInternal nothing is stored, and the method
			// still returns true.
			if (iecBlock != null)
			{
				// Null is stored as an empty blob, which IsBlockSecure reports as not secure.
				var blob = (mac == null) ? new CoreBlob() : new CoreBlob(mac);

				// A privately protected block needs the given session or, when unlocked, the
				// block's own one, else InvalidOperationException; its MAC is stored encrypted.
				if (((IBlockInternal)iecBlock).CurrentProtectionState.Protection == ProtectionMode.Private)
				{
					var currentSession = session;

					if (currentSession == null)
					{
						if (!((IBlockInternal)iecBlock).CurrentProtectionState.IsUnlocked)
						{
							throw new InvalidOperationException("Setting MAC for a protected block is only possible if unlocked");
						}
						currentSession = (BlockCryptSession)((IBlockInternal)iecBlock).CurrentProtectionState.Session;
					}

					if (currentSession == null)
					{
						throw new InvalidOperationException("Setting MAC ... no valid session");
					}

					//PBC specification says we must encrypt the MAC too!!
					var encryptedMacBlob = currentSession.EncryptCoreBlob(blob);
					m_LoadableBinary.SetExpandoAttribute("MAC", encryptedMacBlob);
				}
				else
				{
					m_LoadableBinary.SetExpandoAttribute("MAC", blob);
				}

				// The block binding is updated only when the caller passed no session.
				if (session == null)
				{
					iecBlock.UpdateBinding();
				}
			}

			return true;
		}

		/// <summary>
		/// Both CRC setters write the expando attribute without an attach check and return true in
		/// every case.
		/// </summary>
		internal bool SetCrcCode(uint crc)
		{
			m_LoadableBinary.SetExpandoAttribute("FailSafeCrcCode", crc);
			return true;
		}

		internal bool SetCrcOpti(uint crc)
		{
			m_LoadableBinary.SetExpandoAttribute("FailSafeCrcOpti", crc);
			return true;
		}

		#endregion

		#region IPlusLoadableDataBlockCompileResultStore Members

		/// <summary>
		/// All three arrays are required and are checked in the order classic, retain, volatile.
		/// They become the actual buffers and are then stored as the data-block attributes; unlike
		/// SetValueInitialData, no CRC is written here.
		/// </summary>
		void IPlusLoadableDataBlockCompileResultStore.SetBinaryData(byte[] retainData, byte[] volatileData, byte[] classicData)
		{
			if (classicData == null)
			{
				throw new ArgumentNullException("classicData");
			}

			if (retainData == null)
			{
				throw new ArgumentNullException("retainData");
			}

			if (volatileData == null)
			{
				throw new ArgumentNullException("volatileData");
			}

			SetValueActualData(retainData, volatileData, classicData);

			m_BinaryDBData.ClassicBuffer = m_ValueActualClassic;
			m_BinaryDBData.RetainBuffer = m_ValueActualRetain;
			m_BinaryDBData.VolatileBuffer = m_ValueActualVolatile;
		}

		#endregion

		/// <summary>
		/// Length of the block's AdditionalMAC expando blob plus 41, or 0 when the block has none;
		/// for example a 16-byte blob counts as 57.
		/// </summary>
		private long GetAdditionalMacLength()
		{
			long macLength = 0;

			var additionalMacBlob = ((IExpandoAttributeAccess)Block).GetExpandoBlockAttribute("AdditionalMAC") as CoreBlob;
			if (additionalMacBlob != null)
			{
				macLength = additionalMacBlob.Length + 41;
			}

			return macLength;
		}
	}
}
