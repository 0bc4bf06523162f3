/*
 * Wraps each property reported by the base converter so that its display name and description come
 * from the resources of the object's runtime type, read in the current UI culture. GetProperties
 * builds one ResourceManager per call and shares it with every wrapper. Value access, reset and
 * serialization pass straight through to the wrapped descriptor.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Resources;


namespace Siemens.Welrator.Hmi.Utah.Common.Localize
{
	/// <summary>
	/// Shows an object's properties under names and descriptions in the current UI language,
	/// taken from the resources of the object's type ("Property.DisplayName",
	/// "Property.Description"); a property without them keeps its own.
	/// </summary>
	public class LocalizableTypeConverter : ExpandableObjectConverter
	{
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection properties = base.GetProperties(context, value, attributes);
			// A null object has no type to take resources from, so the base result is returned
			// unchanged.
			if (value == null || properties == null)
			{
				return properties;
			}
			// Keyed on the runtime type, so a subclass reads its own resources rather than those
			// of a base type.
			ResourceManager resources = new ResourceManager(value.GetType());
			PropertyDescriptor[] localized = new PropertyDescriptor[properties.Count];
			for (int i = 0; i < properties.Count; i++)
			{
				localized[i] = new LocalizedPropertyDescriptor(properties[i], resources);
			}
			// The second argument makes the returned collection read-only.
			return new PropertyDescriptorCollection(localized, true);
		}

		private sealed class LocalizedPropertyDescriptor : PropertyDescriptor
		{
			private readonly PropertyDescriptor inner;
			private readonly ResourceManager resources;

			public LocalizedPropertyDescriptor(PropertyDescriptor inner, ResourceManager resources)
				: base(inner)
			{
				this.inner = inner;
				this.resources = resources;
			}

			/// <summary>
			/// Looked up on every read, so a change of UI culture shows without rebuilding the
			/// descriptors. A missing key or missing resources falls back to the wrapped name.
			/// </summary>
			public override string DisplayName { get { return this.Lookup("DisplayName") ?? this.inner.DisplayName; } }

			public override string Description { get { return this.Lookup("Description") ?? this.inner.Description; } }

			public override Type ComponentType { get { return this.inner.ComponentType; } }

			public override bool IsReadOnly { get { return this.inner.IsReadOnly; } }

			public override Type PropertyType { get { return this.inner.PropertyType; } }

			public override bool CanResetValue(object component) { return this.inner.CanResetValue(component); }

			public override object GetValue(object component) { return this.inner.GetValue(component); }

			public override void ResetValue(object component) { this.inner.ResetValue(component); }

			public override void SetValue(object component, object value) { this.inner.SetValue(component, value); }

			public override bool ShouldSerializeValue(object component) { return this.inner.ShouldSerializeValue(component); }

			private string Lookup(string part)
			{
				try
				{
					// For a property named Width, the keys are "Width.DisplayName" and
					// "Width.Description".
					return this.resources.GetString(this.inner.Name + "." + part, CultureInfo.CurrentUICulture);
				}
				catch (MissingManifestResourceException)
				{
					return null;
				}
			}
		}
	}
}
