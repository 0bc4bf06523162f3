using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;


namespace Siemens.Welrator.OPC
{
	/// <summary>
	/// A plain Field. Its TypeName prefix is tns for struct types and opc for elementary types.
	/// </summary>
	internal class FieldNode : AbstractFieldNode
	{
		internal bool IsElementaryDataType;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="field">Field which datatype is an array whose element is elementary or struct or single-valued elementary or struct</param>
		internal FieldNode(IStructureItem field)
		{
			Name = field.GetName();

			IDataType dataTypeOfField = field.GetDataType();
			if (dataTypeOfField.IsStruct)
			{
				DataTypeName = field.GetDataTypeNameForStructureType(false);
			}
			else if (dataTypeOfField.IsString || dataTypeOfField.IsElementary)
			{
				// Elementary and string types are mapped through their known UA node, using the
				// upper-cased type name as the lookup key.
				AbstractOpcUANode knownNode = OpcUAKnownNodes.GetKnownNode(dataTypeOfField.CtsDataType.RealName().ToUpperInvariant());
				DataTypeName = knownNode.References.GetBaseOpcType();
			}

			IsElementaryDataType = field.DataType.IsElementary;
			// When the type is neither a struct, a string nor an elementary type, DataTypeName
			// stays unset and this check throws.
			if (string.IsNullOrEmpty(Name))
			{
				throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
			}
			if (string.IsNullOrEmpty(DataTypeName))
			{
				throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
			}

			AddAttributes();
		}

		/// <summary>
		/// Adds attributes of the field into the base taglist (TagAttributes)
		/// </summary>
		protected sealed override void AddAttributes()
		{
			// For example, an elementary type maps to "opc:Int32", while a struct type maps to
			// "tns:" followed by the struct type name.
			TagAttributes.Add(new System.Collections.Generic.KeyValuePair<string, string>("TypeName", (this.IsElementaryDataType ? "opc" : "tns") + ":" + DataTypeName));
			TagAttributes.Add(new System.Collections.Generic.KeyValuePair<string, string>("Name", Name));
		}
	}
}
