/*
 * Reports the element type of the array data block's "THIS" member as a string property. Values
 * that are set are ignored.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	internal sealed class ArrayDataBlockAdapterType :
		ArrayDataBlockAdapterBase
	{
		public ArrayDataBlockAdapterType(ICoreObject propertyOwner)
			: base(propertyOwner, "PlcLanguages.BlockLogic.PlusDataBlock.ArrayDataBlockType", typeof(string))
		{
		}

		public override object PropertyValue
		{
			get
			{
				return GetArrayElementType();
			}

			// ReSharper disable once ValueParameterNotUsed
			set { }
		}

		private string GetArrayElementType()
		{
			string dataType = ThisMember.TypeName;
			// A resolved array type gives its element type's display name directly. Otherwise the
			// raw type name is used as a fallback.
			if (ThisMember.TypeData.Kind == TypeDataKind.Array)
			{
				dataType = ThisMember.TypeData.ElementType.DisplayName;
			}
			else
			{
				string cardinality;
				// dataType is passed by ref so that ParseArray can replace it. The cardinality it
				// outputs is not used.
				TypeParser.ParseArray(ref dataType, out cardinality);
			}
			return dataType;
		}
	}
}
