/*
 * Gives equality comparers for interface values. They compare qualifier sequences, optionally the
 * value type, and instance identity, which is either a data block or a multi-instance's name and
 * blocks. Two comparers are built per value type and reused, and the non-generic class exposes the
 * three commonly used ones.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
	internal class ValueEqualityComparer<T> : IEqualityComparer<T> where T : IInterfaceValue
	{
		readonly System.Func<T, T, bool> m_GetValueTypeEquals;
		readonly System.Func<T, int> m_GetValueTypeHashCode;

		/// <summary>
		/// Holds one shared instance per comparison mode for each T, created when the type is first
		/// used.
		/// </summary>
		static readonly Dictionary<ValueEqualityCompareType, IEqualityComparer<T>> s_Instances =
			new Dictionary<ValueEqualityCompareType, IEqualityComparer<T>>
			{
				{ ValueEqualityCompareType.WithValueType, new ValueEqualityComparer<T>(ValueEqualityCompareType.WithValueType) },
				{ ValueEqualityCompareType.WithoutValueType, new ValueEqualityComparer<T>(ValueEqualityCompareType.WithoutValueType) },
			};

		private ValueEqualityComparer(ValueEqualityCompareType compareType)
		{
			switch (compareType)
			{
				case ValueEqualityCompareType.WithValueType:
					m_GetValueTypeEquals = (x, y) => x.ValueType == y.ValueType;
					// The multiplier keeps the value-type part distinct from the qualifier part of
					// the hash. Without value types this part is 0, so the type has no effect.
					m_GetValueTypeHashCode = t => 10009 * t.ValueType.GetHashCode();
					break;
				default:
					m_GetValueTypeEquals = (x, y) => true;
					m_GetValueTypeHashCode = t => 0;
					break;
			}
		}

		public static IEqualityComparer<T> GetEqualityComparer(ValueEqualityCompareType compareType)
		{
			// Any mode other than the two registered ones throws KeyNotFoundException.
			return s_Instances[compareType];
		}

		public bool Equals(T x, T y)
		{
			// Cheap checks come first: value type if enabled, then element-wise qualifier order,
			// then instance identity.
			return m_GetValueTypeEquals(x, y)
				&& x.Qualifier.SequenceEqual(y.Qualifier)
				&& EqualsInstance(x, y);
		}

		/// <summary>
		/// Values without instance info match only each other. A value with instance info never
		/// matches one without, or one of a different kind (multi-instance versus data block), and
		/// same-kind values compare their instance details.
		/// </summary>
		bool EqualsInstance(T x, T y)
		{
			var xHasInstance = x as IHasInstance;
			var yHasInstance = y as IHasInstance;

			if (xHasInstance == null && yHasInstance == null)
			{
				return true;
			}
			if (xHasInstance != null && yHasInstance != null)
			{
				if (yHasInstance.HasMultiInstance == xHasInstance.HasMultiInstance)
				{
					return (xHasInstance.HasMultiInstance ? MultInstanceEquals(yHasInstance, xHasInstance) : DataBlockEquals(yHasInstance, xHasInstance));
				}
			}
			return false;
		}

		private bool DataBlockEquals(IHasInstance yHasInstance, IHasInstance xHasInstance)
		{
			return xHasInstance.DataBlock.Equals(yHasInstance.DataBlock);
		}

		private bool MultInstanceEquals(IHasInstance leftHasInstance, IHasInstance rightHasInstance)
		{
			var rightMultiInstance = rightHasInstance.MultiInstance;
			var leftMultiInstance = leftHasInstance.MultiInstance;
			return rightMultiInstance.Name.Equals(leftMultiInstance.Name)
				&& rightMultiInstance.MultiInstanceBlock.Equals(leftMultiInstance.MultiInstanceBlock)
				&& rightMultiInstance.Block.Equals(leftMultiInstance.Block);
		}

		public int GetHashCode(T obj)
		{
			// Qualifier hashes are summed, so reordered qualifiers collide but do not compare
			// equal. Instance data is left out, which keeps equal values hashing alike since
			// equality needs matching qualifiers and value type.
			return m_GetValueTypeHashCode(obj) + 10169 * obj.Qualifier.Aggregate(0, (acc, x) => acc + x.GetHashCode());
		}
	}

	/// <summary>
	/// The shared comparers are resolved once from the cached generic instances.
	/// </summary>
	internal static class ValueEqualityComparer
	{
		public static IEqualityComparer<IInterfaceValue> InterfaceValueWithoutType { get; } =
			ValueEqualityComparer<IInterfaceValue>.GetEqualityComparer(ValueEqualityCompareType.WithoutValueType);
		public static IEqualityComparer<IInterfaceValue> InterfaceValueWithType { get; } =
			ValueEqualityComparer<IInterfaceValue>.GetEqualityComparer(ValueEqualityCompareType.WithValueType);
		public static IEqualityComparer<IEvtalinbleValue> EvtalinbleValueWithoutType { get; } =
			ValueEqualityComparer<IEvtalinbleValue>.GetEqualityComparer(ValueEqualityCompareType.WithoutValueType);
	}
}
