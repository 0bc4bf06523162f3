/*
 * Collects one part's data through the IExchangePartV14 Add methods into a PartDataV14, then
 * writes it as a single Part element when IWriteXmlV14.WriteXml is called, so all Add calls must
 * come before writing. Scalar values are overwritten on each call, while template values and
 * negated pins are appended to lists. WriteXml runs a fixed sequence of helpers: attributes first,
 * then the AutomaticTyped, TemplateValue, Equation, Negated and AbsoluteReference children. Their
 * results are combined with non-short-circuit &, so a false from one helper does not skip the
 * rest.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14.TemplateVariable;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlWriter.V14.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlWriter.V14.Impl.Connection;
using static Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlStrings.XmlStringsV14.Values;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlWriter.V14.Impl
{
	internal class PartXmlWriterV14 : SerializerBaseV14, IExchangePartV14, IWriteXmlV14
	{
		/// <summary>
		/// Sole store for everything the Add methods record until WriteXml reads it back.
		/// </summary>
		private PartDataV14 m_PartData = new PartDataV14();

		public PartXmlWriterV14(IDependencyWriterV14 dependency) : base(dependency)
		{
		}

		protected IList<ConnectionToPartDataV14> NegatedConnections
		{
			get
			{
				return this.m_PartData.NegatedConnections;
			}
		}

		protected IList<ConnectionToPartDataV14> InvisibleConnections
		{
			get
			{
				return this.m_PartData.InvisibleConnections;
			}
		}

		protected int? UId
		{
			get
			{
				return this.m_PartData.UId;
			}
			set
			{
				this.m_PartData.UId = value;
			}
		}

		protected string CommentString
		{
			get
			{
				return this.m_PartData.CommentString;
			}
		}

		protected IList<TemplateCardinalityV14> TemplateCardinalities
		{
			get
			{
				return this.m_PartData.TemplateCardinalities;
			}
		}

		protected IList<TemplateTypeV14> TemplateTypes
		{
			get
			{
				return this.m_PartData.TemplateTypes;
			}
		}

		protected IList<TemplateOperationV14> TemplateOperations
		{
			get
			{
				return this.m_PartData.TemplateOperations;
			}
		}

		private bool WriteXml()
		{
			bool succeeded = true;
			// Called before the start tag is written, so it acts on the data before any output
			// exists.
			this.m_PartData.CheckConsistency(true);
			this.XmlWriter.WriteStartElement("Part");
			// The order matters: XmlWriter only accepts attributes before the first child is
			// written, so UId, Gate, DisableENO and DictId must precede the child-writing helpers.
			// The child order here is also the order in the output.
			succeeded = (succeeded & this.WriteAttributeForUId() & this.WriteAttributeForGate() & this.WriteAttributeForDisabledENO() & this.WriteAttributeForComment(NodeStep.PartNode) & this.WriteAutomaticTyped() & this.WriteTemplateCardinality() & this.WriteTemplateType() & this.WriteTemplateOperation() & this.WriteEquation() & this.WriteNodeForNegatedConnection() & this.WriteNodeForAbsoluteReference());
			this.XmlWriter.WriteEndElement();
			return succeeded;
		}

		/// <summary>
		/// The AbsoluteReference child appears only when the comment string is neither null nor
		/// empty, and it carries that string as DictString.
		/// </summary>
		private bool WriteNodeForAbsoluteReference()
		{
			bool succeeded = true;
			if (!string.IsNullOrEmpty(this.m_PartData.CommentString))
			{
				this.XmlWriter.WriteStartElement("AbsoluteReference");
				if (!string.IsNullOrEmpty(this.m_PartData.CommentString))
				{
					succeeded &= this.WriteAttributeForComment(NodeStep.AbsoluteReferenceChildNode);
				}
				this.XmlWriter.WriteEndElement();
			}
			return succeeded;
		}

		private bool WriteEquation()
		{
			bool result = true;
			EquationContainerV14 equation = this.m_PartData.Equation;
			if (equation != null)
			{
				this.XmlWriter.WriteStartElement("Equation");
				// bool.ToString yields True or False, which is lowered here to true or false.
				this.XmlWriter.WriteAttributeString("Valid", equation.Valid.ToString().ToLowerInvariant());
				// The equation text becomes the element's content, and XmlWriter escapes any
				// markup characters in it.
				this.XmlWriter.WriteString(equation.Equation);
				this.XmlWriter.WriteEndElement();
			}
			return result;
		}

		/// <summary>
		/// Writes one Negated element per recorded pin. The foreach casts each entry to
		/// IConnectionWriterV14, which holds for the ConnectionToPartWriterV14 items that
		/// AddNegationForConnection adds. Their PartUId is null, so only PinName and any comment
		/// attributes are written.
		/// </summary>
		protected bool WriteNodeForNegatedConnection()
		{
			bool succeeded = true;
			foreach (IConnectionWriterV14 connectionWriterV in this.NegatedConnections)
			{
				this.XmlWriter.WriteStartElement("Negated");
				succeeded &= connectionWriterV.WriteAttributes(this.XmlWriter);
				this.XmlWriter.WriteEndElement();
			}
			return succeeded;
		}

		protected bool WriteAttributeForDisabledENO()
		{
			bool result = true;
			// Reads .Value, so DisableENO must hold a value by now; only true is written, and
			// false leaves the attribute out.
			if (this.m_PartData.DisableENO.Value)
			{
				this.XmlWriter.WriteAttributeString("DisableENO", "true");
			}
			return result;
		}

		/// <summary>
		/// At the PartNode step the base helper writes only DictId, and only for a positive id;
		/// DictString goes to the AbsoluteReference child instead.
		/// </summary>
		protected bool WriteAttributeForComment(NodeStep step)
		{
			return base.WriteAttributeForComment(step, this.m_PartData.CommentId, this.m_PartData.CommentString);
		}

		protected bool WriteAttributeForGate()
		{
			bool result = true;
			this.XmlWriter.WriteAttributeString("Gate", this.m_PartData.Gate);
			return result;
		}

		protected bool WriteAttributeForUId()
		{
			bool result = true;
			// UId must have been set with AddUId; a null value makes .Value throw.
			this.XmlWriter.WriteAttributeString("UId", this.UId.Value.ToString());
			return result;
		}

		protected bool WriteTemplateCardinality()
		{
			bool result = true;
			foreach (TemplateCardinalityV14 config in this.m_PartData.TemplateCardinalities)
			{
				// Cardinality is written as its integer text; for example, 3 becomes "3".
				this.WriteTemplateValue(TemplateValueTypeDef.Cardinality, config.Name, config.Cardinality.ToString());
			}
			return result;
		}

		/// <summary>
		/// Emits a TemplateValue element with Name and Type attributes and the value as text. Type
		/// is the enum member's name, so the three callers yield Cardinality, Type and Operation
		/// entries.
		/// </summary>
		private bool WriteTemplateValue(TemplateValueTypeDef type, string name, string value)
		{
			bool result = true;
			this.XmlWriter.WriteStartElement("TemplateValue");
			this.XmlWriter.WriteAttributeString("Name", name);
			this.XmlWriter.WriteAttributeString("Type", type.ToString());
			this.XmlWriter.WriteValue(value);
			this.XmlWriter.WriteEndElement();
			return result;
		}

		/// <summary>
		/// Handles only entries flagged Auto and writes just their variable name. WriteTemplateType
		/// walks the same list for the rest, so each template type lands in exactly one of the two
		/// forms.
		/// </summary>
		protected bool WriteAutomaticTyped()
		{
			bool result = true;
			foreach (TemplateTypeV14 templateTypeV in this.m_PartData.TemplateTypes)
			{
				if (templateTypeV.Auto)
				{
					this.XmlWriter.WriteStartElement("AutomaticTyped");
					this.XmlWriter.WriteAttributeString("Name", templateTypeV.Name);
					this.XmlWriter.WriteEndElement();
				}
			}
			return result;
		}

		protected bool WriteTemplateType()
		{
			bool result = true;
			foreach (TemplateTypeV14 templateTypeV in this.m_PartData.TemplateTypes)
			{
				if (!templateTypeV.Auto)
				{
					string name = templateTypeV.Type.Name;
					// The type name LTOD is written as LTime_Of_Day. Any other name, including
					// lower-case ltod, is written unchanged because the comparison is
					// case-sensitive.
					string typeName = name.Equals("LTOD", StringComparison.InvariantCulture) ? "LTime_Of_Day" : name;
					this.WriteTemplateValue(TemplateValueTypeDef.Type, templateTypeV.Name, typeName);
				}
			}
			return result;
		}

		protected bool WriteTemplateOperation()
		{
			bool result = true;
			foreach (TemplateOperationV14 op in this.m_PartData.TemplateOperations)
			{
				this.WriteTemplateValue(TemplateValueTypeDef.Operation, op.Name, op.Operation);
			}
			return result;
		}

		bool IWriteXmlV14.WriteXml()
		{
			return this.WriteXml();
		}

		/// <summary>
		/// Like every Add method here, this only records data and returns true; calling it again
		/// replaces the earlier UId.
		/// </summary>
		public bool AddUId(int uId)
		{
			bool result = true;
			this.UId = new int?(uId);
			return result;
		}

		public bool AddGate(string gate)
		{
			bool result = true;
			this.m_PartData.Gate = gate;
			return result;
		}

		public bool AddDisableENO(bool disableENO)
		{
			bool result = true;
			this.m_PartData.DisableENO = new bool?(disableENO);
			return result;
		}

		public bool AddCommentId(int commentId)
		{
			bool result = true;
			this.m_PartData.CommentId = new int?(commentId);
			return result;
		}

		/// <summary>
		/// The list-based Add methods append, so a repeated variable name is written once per call.
		/// </summary>
		public bool AddTemplateCardinality(string variableName, int cardinality)
		{
			bool result = true;
			TemplateCardinalityV14 item = new TemplateCardinalityV14
			{
				Name = variableName,
				Cardinality = cardinality
			};
			this.m_PartData.TemplateCardinalities.Add(item);
			return result;
		}

		public bool AddTemplateOperation(string variableName, string operation)
		{
			bool result = true;
			TemplateOperationV14 item = new TemplateOperationV14
			{
				Name = variableName,
				Operation = operation
			};
			this.m_PartData.TemplateOperations.Add(item);
			return result;
		}

		public bool AddTemplateType(string variableName, ISplSwType ost, bool isAuto)
		{
			bool result = true;
			TemplateTypeV14 item = new TemplateTypeV14
			{
				Name = variableName,
				Type = ost,
				Auto = isAuto
			};
			this.m_PartData.TemplateTypes.Add(item);
			return result;
		}

		public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos)
		{
			bool result = true;
			this.m_PartData.ViewInfo = new ViewInfoDataV14
			{
				Start = start,
				Heigth = heigth,
				Width = width,
				XPos = xpos,
				YPos = ypos
			};
			return result;
		}

		/// <summary>
		/// PartUId stays null, so the Negated element written for this pin carries no UId
		/// attribute.
		/// </summary>
		public bool AddNegationForConnection(string pinName)
		{
			bool result = true;
			this.m_PartData.NegatedConnections.Add(new ConnectionToPartWriterV14
			{
				ConnectionName = pinName,
				PartUId = null
			});
			return result;
		}

		public bool AddInvisibleForConnection(string pinName)
		{
			bool result = true;
			this.m_PartData.InvisibleConnections.Add(new ConnectionToPartWriterV14
			{
				ConnectionName = pinName,
				PartUId = null
			});
			return result;
		}

		/// <summary>
		/// Replaces any earlier equation; only the last one is written.
		/// </summary>
		public bool AddEquation(bool valid, string equation)
		{
			bool result = true;
			this.m_PartData.Equation = new EquationContainerV14
			{
				Valid = valid,
				Equation = equation
			};
			return result;
		}

		public bool AddCommentString(string comment)
		{
			bool result = true;
			this.m_PartData.CommentString = comment;
			return result;
		}

		public bool AddLayer(ElementLayer layer)
		{
			bool result = true;
			this.m_PartData.Layer = new ElementLayer?(layer);
			return result;
		}
	}
}
