using System;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.OPC
{
	/// <summary>
	/// Synthetic Int32 field that holds an array's element count.
	/// </summary>
	internal class ArrayLengthFieldSiblingNode : AbstractFieldNode
	{
		/// <summary>
		/// Constructor.
		/// <param name="name">name of the field</param>
		/// </summary>
		internal ArrayLengthFieldSiblingNode(string name)
		{
			// Rejects empty as well as null names.
			if (String.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name", "Argument should not be null");
			}
			Name = name;
			DataTypeName = OpcConstants.UAStandard.Types.Int32.ToString();

			AddAttributes();
		}

		/// <summary>
		/// Adds attributes of the field into the base taglist (TagAttributes)
		/// </summary>
		protected sealed override void AddAttributes()
		{
			// individually set attribute
			TagAttributes.Add(new System.Collections.Generic.KeyValuePair<string, string>("TypeName", "opc:" + DataTypeName));
			// Always uses the opc prefix, because Int32 is a standard binary-schema type.
			TagAttributes.Add(new System.Collections.Generic.KeyValuePair<string, string>("Name", Name));
		}
	}
}
