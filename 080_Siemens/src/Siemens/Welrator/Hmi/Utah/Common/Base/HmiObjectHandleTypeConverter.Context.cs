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

		/// <summary>The text the manager of the property's type shows for an undefined value of the property.</summary>
		protected string GetUndefinedString(ITypeDescriptorContext context)
		{
			IManagerHost managerHost = ContextOf(context)?.GetService(typeof(IManagerHost)) as IManagerHost;
			Type type = this.hmiType ?? context?.PropertyDescriptor?.PropertyType;
			HmiObjectManager manager = type == null ? null : managerHost?[type] as HmiObjectManager;
			return manager?.GetUndefinedString(context?.PropertyDescriptor?.Name) ?? string.Empty;
		}

		/// <summary>The type selected for the property: its default applicable type, else the first one.</summary>
		protected Type GetSelectedHmiType(ITypeDescriptorContext context)
		{
			IList types = this.GetApplicableTypes(context, out string typeToSelect);
			Type selected = typeToSelect == null ? null : TypeResolver.Resolve(typeToSelect);
			return selected ?? (types.Count > 0 ? (Type)types[0] : null);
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
