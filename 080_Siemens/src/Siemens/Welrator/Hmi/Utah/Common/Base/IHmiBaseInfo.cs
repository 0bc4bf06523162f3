using System;
using System.ComponentModel;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// An object that holds other objects in the pickers' trees (a folder, a structure ...): its full
	/// name in the hierarchy and its children.
	/// </summary>
	public interface IHmiBaseInfo
	{
		string FullHierarchyName { get; }

		string Name { get; }

		/// <summary>The icon the object is shown with; null for the icon of its type.</summary>
		System.Drawing.Icon Icon { get; }

		/// <summary>Whether it holds children of the type (of any type for null).</summary>
		bool HasChildren(Type hmiType);

		/// <summary>Its children that the selector chooses, of the type (of any type for null).</summary>
		IHmiObjectCollection GetChildCollection(IHmiObjectMemberSelector selector, Type hmiType, ITypeDescriptorContext typeContext);

		IHmiObjectCollection GetChildCollection(IHmiObjectMemberSelector selector, Type hmiType);
	}
}
