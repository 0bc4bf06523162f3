using System;
using System.Collections;
using System.ComponentModel;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers
{
	/// <summary>
	/// The types a property of an object takes: the object's own answer where it gives one
	/// (IApplicableTypes), else the types of the property's ApplicableTypes attributes.
	/// </summary>
	public static class ApplicableTypesSimplifier
	{
		/// <summary>The types the property takes; null where the object or property is unknown.</summary>
		public static IList GetApplicableTypes(IHmiObject hmiObject, string propertyName)
		{
			if (hmiObject == null || propertyName == null)
			{
				return null;
			}
			IApplicableTypes applicableTypes = hmiObject as IApplicableTypes;
			if (applicableTypes != null)
			{
				return applicableTypes.ApplicableTypes(propertyName);
			}
			PropertyDescriptor descriptor = TypeDescriptor.GetProperties(hmiObject)[propertyName];
			if (descriptor == null)
			{
				return null;
			}
			ArrayList types = new ArrayList();
			foreach (Attribute attribute in descriptor.Attributes)
			{
				ApplicableTypes typesAttribute = attribute as ApplicableTypes;
				if (typesAttribute == null)
				{
					continue;
				}
				foreach (Type type in typesAttribute.Types)
				{
					if (type != null && !types.Contains(type))
					{
						types.Add(type);
					}
				}
			}
			return types;
		}

		/// <summary>The ApplicableTypes attributes of the type's property; null where it has no such property.</summary>
		public static IList GetApplicableTypesAttributes(Type type, string propertyName)
		{
			PropertyDescriptor descriptor = type == null || propertyName == null ? null : TypeDescriptor.GetProperties(type)[propertyName];
			if (descriptor == null)
			{
				return null;
			}
			ArrayList attributes = new ArrayList();
			foreach (Attribute attribute in descriptor.Attributes)
			{
				if (attribute is ApplicableTypes)
				{
					attributes.Add(attribute);
				}
			}
			return attributes;
		}

		/// <summary>Whether the type of the full name is one of those the property takes.</summary>
		public static bool IsApplicableType(IHmiObject hmiObject, string propertyName, string typeFullName)
		{
			IList types = GetApplicableTypes(hmiObject, propertyName);
			if (types == null)
			{
				return false;
			}
			foreach (object type in types)
			{
				if (type is Type && ((Type)type).FullName == typeFullName)
				{
					return true;
				}
			}
			return false;
		}
	}
}
