/*
 * Bundles a type class with optional symbolic type information. Each Is...DataType query forwards
 * to the matching check on the stored type class, so those results depend only on the type class
 * given to the constructor.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.BlockLogic.SplTypeInfo
{
	/// <summary>
	/// This class provides SplTypeInfo data and methods for PLC debug
	/// </summary>
	internal class SplTypeInfo : ISplTypeInfo
	{
		public SplTypeInfo(TypeClass typeClass, ISymbolicTypeInfo symbolicTypeInfo)
		{
			TypeClass = typeClass;
			SymbolicTypeInfo = symbolicTypeInfo;
		}

		public TypeClass TypeClass { get; private set; }
		/// <summary>
		/// Null when no named value type was available, because the factory passes null in that
		/// case.
		/// </summary>
		public ISymbolicTypeInfo SymbolicTypeInfo { get; private set; }

		public bool IsAlarmDataType()
		{
			return TypeClass.IsAlarmDataType();
		}

		public bool IsIecCounterDataType()
		{
			return TypeClass.IsIecCounterDataType();
		}

		public bool IsIecTimerDataType()
		{
			return TypeClass.IsIecTimerDataType();
		}

		public bool IsSystemDataType()
		{
			return TypeClass.IsSystemDataType();
		}
	}
}
