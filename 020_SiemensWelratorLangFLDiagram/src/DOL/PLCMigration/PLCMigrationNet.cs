/*
 * Wraps one compile unit as a migration net. The constructor only stores the compile unit, and one
 * call to an Init overload creates the underlying net and loads its content, either from the
 * compile unit or from a given XmlDocument. Guarded members throw InvalidOperationException until
 * then. Net elements are exposed and deleted through the migration types by casting, and the net
 * builder is created on first use and cached. The content can be written back to the compile unit
 * or exported as a new XmlDocument.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.Basics.Collections;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PLCMigration
{
	class PLCMigrationNet : VELVOTROMigrationNet, IUIdProvider
	{
		public PLCMigrationNet(ICompileUnit compileUnit)
		{
			if (compileUnit == null)
				throw new ArgumentNullException("compileUnit");

			m_CompileUnit = compileUnit;
		}

		private void CheckNetExistsIfNotThrowException()
		{
			if (m_Net == null)
				throw new InvalidOperationException("Instance is not initialized");
		}

		/// <summary>
		/// Unlike the guarded properties, this one does not check initialization and returns null
		/// before Init.
		/// </summary>
		public IFLDNet			FLDNet			{ get { return m_Net; } }	

		public int				CompileUnitRefId{ get { CheckNetExistsIfNotThrowException(); return m_Net.Dependency.CompileUnit.RefID; } }			
		/// <summary>
		/// The builder is created on first access over the net present at that time, and the same
		/// instance is returned afterwards.
		/// </summary>
		public VELVOTROMigrationNetBuilder	NetBuilder	
		{ 
			get 
			{ 
				CheckNetExistsIfNotThrowException();
				if (m_PLCMigrationNetBuilder == null)
					m_PLCMigrationNetBuilder = new PLCMigrationNetBuilder(m_Net);
				return m_PLCMigrationNetBuilder;
			} 
		}
			
		public ProgrammingLanguage Language			{ get { CheckNetExistsIfNotThrowException(); return m_Net.Language; } }
		public int				LabelCount		{ get { CheckNetExistsIfNotThrowException(); return m_Net.Labels.Count; } }
		public int				PartCount		{ get { CheckNetExistsIfNotThrowException(); return m_Net.Parts.Count; } }

		/// <summary>
		/// These iterators run lazily, so the net's collections are read only when enumerated; each
		/// element is cast, which throws InvalidCastException for an element that does not
		/// implement the migration type.
		/// </summary>
		public IEnumerable<VELVOTROMigrationPart>		Parts			{ get { foreach (IFLDPart elem in m_Net.Parts.Values) yield return (Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration.VELVOTROMigrationPart)elem; } }
		public IEnumerable<VELVOTROMigrationLabel>		Labels			{ get { foreach (IFLDReference elem in m_Net.Labels.Values) yield return (Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration.VELVOTROMigrationLabel)elem; } }
		public IEnumerable<VELVOTROMigrationReference>	References		{ get { foreach (IFLDReference elem in m_Net.References.Values) yield return (Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration.VELVOTROMigrationReference)elem; } }
		public IEnumerable<VELVOTROMigrationWire>		Wires			{ get { foreach (IFLDWire elem in m_Net.Wires.Values) yield return (Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration.VELVOTROMigrationWire)elem; } }

		/// <summary>
		/// The net is assigned before reading, so a failed read still leaves the instance
		/// initialized and a second Init throws; the return value only reports whether the XML was
		/// read.
		/// </summary>
		public bool Init()
		{
			if (m_Net != null)
				throw new InvalidOperationException("class is already initilized; calling init two times is not supported");
			
			m_Net = new Net(m_CompileUnit, default(ProgrammingLanguage), null, null);

			return m_Net.Serialization.TryReadXmlFromCompileUnit().Success;
		}

		public bool Init(XmlDocument xmlDoc)
		{
			if (m_Net != null)
				throw new InvalidOperationException("class is already initilized; calling init two times is not supported");
			if (xmlDoc == null)
				throw new ArgumentNullException("xmlDoc");

			m_Net = new Net(m_CompileUnit, default(ProgrammingLanguage), null, null);

			return m_Net.Serialization.TryReadXml(xmlDoc).Success;
		}			
 
		public XmlDocument GetXmlDocument()
		{
			CheckNetExistsIfNotThrowException();

			var retVal = new SecureXmlDocument();

			using (var memoryStream = new PEMemoryStream())
			{
				var writer = XmlWriter.Create(memoryStream);
				m_Net.Serialization.WriteXml(writer, null);
				// Flushing before rewinding ensures all buffered output has reached the stream
				// before it is read back from position zero into the new document.
				writer.Flush();
				memoryStream.Seek(0, System.IO.SeekOrigin.Begin);

				var reader = XmlReader.Create(memoryStream);
				retVal.Load(reader);
			}

			return retVal;
		}

		/// <summary>
		/// Returns false instead of throwing when Init has not been called.
		/// </summary>
		public bool WriteXmlToCompileUnit()
		{
			bool retVal = false;
			if (m_Net != null)
				retVal = m_Net.Serialization.TryWriteXmlToCompileUnit(null).Success;
			return retVal;
		}

		public void Delete(VELVOTROMigrationPart part)
		{
			CheckNetExistsIfNotThrowException();	
			((IFLDPart)part).PartBuilder.TryDelete(true, true, false);
		}

		public void Delete(VELVOTROMigrationWire wire)
		{
			CheckNetExistsIfNotThrowException();	
			((IFLDWire)wire).WireBuilder.TryDelete(true, false);
		}

		public void Delete(VELVOTROMigrationLabel label)
		{
			CheckNetExistsIfNotThrowException();	
			((IFLDReference)label).ReferenceBuilder.TryDelete(true, false);
		}

		public void Delete(VELVOTROMigrationReference reference)
		{
			CheckNetExistsIfNotThrowException();	
			// A null reference is ignored here, while the other Delete overloads pass their
			// argument straight to the cast.
			if (reference != null)
				((IFLDReference)reference).ReferenceBuilder.TryDelete(true, false);
		}
		
		public VELVOTROMigrationReference GetReference(int uId)
		{
			// TryGetValue leaves retVal null for an unknown uId, so this returns null rather than
			// throwing; the same holds for GetPart.
			m_Net.References.TryGetValue(uId, out IFLDReference retVal);
			return (Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration.VELVOTROMigrationReference)retVal;
		}

		public VELVOTROMigrationPart GetPart(int uId)
		{
			m_Net.Parts.TryGetValue(uId, out var retVal);
			return (Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration.VELVOTROMigrationPart)retVal;
		}

		public void UpdateCalls(params int[] uids)
		{
			// A null array is treated as empty; otherwise every uid is updated in the given order
			// and the resolving result is discarded.
			if(uids == null)
				uids = new int[0];

			foreach (var uid in uids)
			{
				m_Net.NetUpdate.UpdateCall(uid, true, true, out var resolvingSucceeded);
			}
		}
 
		int IUIdProvider.GetUId()
		{
			CheckNetExistsIfNotThrowException();
			return m_Net.NextUID();
		}
	
		public bool SortNetContentInZIOrder(IList<VELVOTROMigrationPartConnection> leftBehindInputPartsOut, IList<VELVOTROMigrationPartConnection> leftBehindOutputPartsOut)
		{
			CheckNetExistsIfNotThrowException();	
			// A new PLCMigrationZIOrder is built over the current net, both lists are handed to it
			// as given, and its result is returned.
			var plcMigrationZIOrder = new PLCMigrationZIOrder(m_Net);
				return plcMigrationZIOrder.SortPartsAfterDisconnectingOperandPreWiring(leftBehindInputPartsOut, leftBehindOutputPartsOut);
		}
																					  
		private readonly ICompileUnit m_CompileUnit;
		/// <summary>
		/// Null until an Init overload assigns it; it is never reset afterwards.
		/// </summary>
		private IFLDNet m_Net;

		private VELVOTROMigrationNetBuilder	m_PLCMigrationNetBuilder;
	}
}
