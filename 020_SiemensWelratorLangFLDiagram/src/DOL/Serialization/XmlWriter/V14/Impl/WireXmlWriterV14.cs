/*
 * Collects one wire's UId, powerline flag and connections through IExchangeWireV14, then writes a
 * Wire element when IWriteXmlV14.WriteXml is called. A powerline wire gets an empty Powerrail
 * child; any other wire must have at least two connections or the write throws WireException. Each
 * connection is then written in the order it was added, as Openbranch, OCon, CCon or PCon
 * depending on its runtime type and values. The attributes come from the connection's own writer.
 */
using System;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14.Connection;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlWriter.V14.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlWriter.V14.Impl.Connection;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlWriter.V14.Impl
{
	internal class WireXmlWriterV14 : SerializerBaseV14, IExchangeWireV14, IWriteXmlV14
	{
		private WireDataV14 m_WireData = new WireDataV14();

		public WireXmlWriterV14(IDependencyWriterV14 dependency) : base(dependency)
		{
		}

		private bool WriteXml()
		{
			bool succeeded = true;
			this.XmlWriter.WriteStartElement("Wire");
			System.Xml.XmlWriter xmlWriter = this.XmlWriter;
			string localName = "UId";
			int? uId = this.m_WireData.UId;
			// UId and IsPowerline must both be set before writing; a null in either makes .Value
			// throw.
			xmlWriter.WriteAttributeString(localName, uId.Value.ToString());
			// Powerline wires skip the count check, and their connections are still written after
			// Powerrail.
			if (this.m_WireData.IsPowerline.Value)
			{
				this.XmlWriter.WriteStartElement("Powerrail");
				this.XmlWriter.WriteEndElement();
			}
			else if (!this.m_WireData.IsPowerline.Value && this.m_WireData.Connections.Count <= 1)
			{
				// A non-powerline wire with zero or one connection throws here, after the Wire
				// start tag and UId have already gone to the writer. For example, UId 12 with 1
				// connection gives a message naming UId 12 and 1 connection.
				string message = "Wires that are not the powerline have to have at least two connections. But this Wire (UId:{0}) tries to write {1} connections, that can't be right.";
				uId = this.m_WireData.UId;
				throw new WireException(string.Format(message, uId.Value, this.m_WireData.Connections.Count));
			}
			foreach (IBaseConnectionV14 baseConnectionV in this.m_WireData.Connections)
			{
				bool isOpenbranch = false;
				if (baseConnectionV is ConnectionToPartDataV14)
				{
					uId = ((ConnectionToPartDataV14)baseConnectionV).PartUId;
					// A part connection with PartUId 0 whose pin name equals the text of
					// PinNames.pn_Openbranch without its pn_ prefix becomes an empty Openbranch
					// element. Call-parameter connections also derive from
					// ConnectionToPartDataV14, so they take this path too.
					if (uId.HasValue && uId.Value == 0)
					{
						isOpenbranch = string.Compare(((ConnectionToPartDataV14)baseConnectionV).ConnectionName, (PinNames.pn_Openbranch).ToString().Replace("pn_", ""), StringComparison.InvariantCulture) == 0;
					}
				}
				if (isOpenbranch)
				{
					this.XmlWriter.WriteStartElement("Openbranch");
					this.XmlWriter.WriteEndElement();
				}
				else
				{
					// Reference writers become OCon, call-parameter writers become CCon, and every
					// other connection becomes PCon.
					if (baseConnectionV is ConnectionToReferenceWriterV14)
					{
						this.XmlWriter.WriteStartElement("OCon");
					}
					else if (baseConnectionV is ConnectionToCallPartParameterWriterV14)
					{
						this.XmlWriter.WriteStartElement("CCon");
					}
					else
					{
						this.XmlWriter.WriteStartElement("PCon");
					}
					// The cast requires every connection to implement IConnectionWriterV14; the
					// three Add methods below only add such writer types.
					succeeded = (succeeded & ((IConnectionWriterV14)baseConnectionV).WriteAttributes(this.XmlWriter));
					this.XmlWriter.WriteEndElement();
				}
			}
			this.XmlWriter.WriteEndElement();
			return succeeded;
		}

		bool IWriteXmlV14.WriteXml()
		{
			return this.WriteXml();
		}

		public bool AddUId(int uId)
		{
			bool result = true;
			this.m_WireData.UId = new int?(uId);
			return result;
		}

		public bool AddIsPowerline(bool isPowerline)
		{
			bool result = true;
			this.m_WireData.IsPowerline = new bool?(isPowerline);
			return result;
		}

		public bool AddConnectionToReference(int referenceUId)
		{
			bool result = true;
			ConnectionToReferenceWriterV14 item = new ConnectionToReferenceWriterV14
			{
				ReferenceUId = referenceUId
			};
			this.m_WireData.Connections.Add(item);
			return result;
		}

		/// <summary>
		/// CommentId is always stored as a value, so ConnectionToPartWriterV14 writes DictId when
		/// commentId is positive or commentString is non-null.
		/// </summary>
		public bool AddConnectionToPart(string pinName, int partUId, int commentId, string commentString)
		{
			bool result = true;
			ConnectionToPartWriterV14 item = new ConnectionToPartWriterV14
			{
				ConnectionName = pinName,
				PartUId = new int?(partUId),
				CommentId = new int?(commentId),
				CommentString = commentString
			};
			this.m_WireData.Connections.Add(item);
			return result;
		}

		public bool AddConnectionToCallPartParameter(string pinName, int partUId, int commentId, string commentString)
		{
			bool result = true;
			ConnectionToCallPartParameterWriterV14 item = new ConnectionToCallPartParameterWriterV14
			{
				ConnectionName = pinName,
				PartUId = new int?(partUId),
				CommentId = new int?(commentId),
				CommentString = commentString
			};
			this.m_WireData.Connections.Add(item);
			return result;
		}

		public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos)
		{
			bool result = true;
			this.m_WireData.ViewInfo = new ViewInfoDataV14
			{
				Start = start,
				Heigth = heigth,
				Width = width,
				XPos = xpos,
				YPos = ypos
			};
			return result;
		}

		public bool AddLayer(ElementLayer layer)
		{
			bool result = true;
			this.m_WireData.Layer = new ElementLayer?(layer);
			return result;
		}
	}
}
