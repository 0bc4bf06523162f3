/*
 * Helpers for walking control trees and for reaching interface members by name through reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.Searching
{
	internal static class ControlExtensions
	{
		/// <summary>
		/// Yields the control first, then its descendants depth-first in pre-order. A null control
		/// yields nothing.
		/// </summary>
		public static IEnumerable<Control> ControlsRecursive(this Control control)
		{
			if (control == null)
			{
				yield break;
			}

			yield return control;

			foreach (var childControl in control.Controls.OfType<Control>().SelectMany(ControlsRecursive))
			{
				yield return childControl;
			}
		}
	}

	internal static class FrameExtensions
	{
		public static Type GetInterface(this object obj, string interfaceName)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}

			// Matches the interface by name on the runtime type, and returns null when the type
			// does not implement it.
			return obj.GetType().GetInterface(interfaceName);
		}

		/// <summary>
		/// Compiles a delegate equivalent to container =&gt;
		/// (TValue)((Interface)container).Property. Compiling is costly, so callers cache the
		/// result.
		/// </summary>
		public static Func<object, TValue> PropertyGetAccessor<TValue>(this Type interfaceType, string propertyName)
		{
			var container = System.Linq.Expressions.Expression.Parameter(typeof(object), "container");

			var lambda = System.Linq.Expressions.Expression.Lambda<Func<object, TValue>>(
				System.Linq.Expressions.Expression.Convert(
					System.Linq.Expressions.Expression.PropertyOrField(
						System.Linq.Expressions.Expression.Convert(
							container,
							interfaceType
						),
						propertyName
					),
					typeof(TValue)
				),
				container
			);

			return lambda.Compile();
		}

		/// <summary>
		/// Compiles a delegate equivalent to (container, value) =&gt;
		/// ((Interface)container).Property = value.
		/// </summary>
		public static Action<object, TValue> PropertySetAccessor<TValue>(this Type interfaceType, string propertyName)
		{
			var container = System.Linq.Expressions.Expression.Parameter(typeof(object), "container");
			var valueParam = System.Linq.Expressions.Expression.Parameter(typeof(TValue), "value");
			var lambda = System.Linq.Expressions.Expression.Lambda<Action<object, TValue>>(
				System.Linq.Expressions.Expression.Assign(
					System.Linq.Expressions.Expression.PropertyOrField(
						System.Linq.Expressions.Expression.Convert(container, interfaceType), propertyName
					),
					valueParam
				),
				container,
				valueParam
			);
			return lambda.Compile();
		}
	}
}
