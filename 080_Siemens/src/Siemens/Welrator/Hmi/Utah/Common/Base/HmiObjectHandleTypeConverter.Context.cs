using System;
using System.Collections;
using System.ComponentModel;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// What the derived handle converters use: the project context taken from the descriptor
	/// context, the types the property applies to, and the range of a data type as a destination.
	/// </summary>
	public partial class HmiObjectHandleTypeConverter
	{
		/// <summary>The destination type that asks for the value range (of a data type) as a string.</summary>
		public class RangeString
		{
		}

		/// <summary>The project context of the last conversion (set by <see cref="SetUtahContext"/>).</summary>
		protected IContext UtahContext { get; private set; }

		/// <summary>Takes the project context from the descriptor context.</summary>
		protected void SetUtahContext(ITypeDescriptorContext context)
		{
			this.UtahContext = ContextOf(context);
		}

		/// <summary>
		/// The types (Type) the property of the descriptor context applies to, from its
		/// ApplicableTypes attributes (else the converter's own type); the default one to select.
		/// </summary>
		protected IList GetApplicableTypes(ITypeDescriptorContext context, out string typeToSelect)
		{
			ArrayList types = new ArrayList();
			typeToSelect = null;
			if (context?.PropertyDescriptor != null)
			{
				foreach (Attribute attribute in context.PropertyDescriptor.Attributes)
				{
					if (attribute is ApplicableTypes applicable && applicable.Types != null)
					{
						foreach (object each in applicable.Types)
						{
							Type type = each as Type ?? TypeResolver.Resolve(each as string);
							if (type != null && !types.Contains(type))
							{
								types.Add(type);
							}
						}
						if (applicable.IsDefaultType && applicable.Types.Length > 0 && typeToSelect == null)
						{
							object first = applicable.Types[0];
							typeToSelect = (first as Type)?.FullName ?? first as string;
						}
					}
				}
			}
			if (types.Count == 0 && this.hmiType != null)
			{
				types.Add(this.hmiType);
			}
			return types;
		}
	}
}
