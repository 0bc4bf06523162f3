/*
 * A do-nothing debug operand. Each Attach overload ignores its arguments and returns this same
 * instance, and both link methods report false. DebugValue is one shared inner value whose Attach
 * overloads also return themselves and whose Mc7PlusUid is -1. Callers can chain attach calls on
 * it exactly as on a real operand, but nothing is recorded.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using IDebugValue = Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
	internal class NullDebugOperand : IDebugOperand
	{
		private sealed class NullDebugValue : IDebugValue, IAgeProvider
		{
			public int Mc7PlusUid
			{
				get
				{
					// Fixed at -1 for every instance, whatever was attached.
					return -1;
				}
			}

			public IDebugValue Attach(int compileUnitId, int languageElementUid, RId2 typeRid)
			{
				return this;
			}

			public IDebugValue Attach(int compileUnitId, int languageElementUid, string key, RId2 typeRid)
			{
				return this;
			}

			public IDebugValue Attach(int compileUnitId, int languageElementUid, TypeClass operandType)
			{
				return this;
			}

			public IDebugValue Attach(int compileUnitId, int languageElementUid, string key, TypeClass operandType)
			{
				return this;
			}

			public IDebugValue Attach(int compileUnitId, int languageElementUid, string key, ISplType operandType)
			{
				return this;
			}
		}

		/// <summary>
		/// The nested value holds no state, so one static instance serves every NullDebugOperand.
		/// </summary>
		private static readonly IDebugValue s_DebugValue = new NullDebugValue();

		public IDebugValue DebugValue => s_DebugValue;

		/// <summary>
		/// False tells the caller that no link to the statement was made; the output variant below
		/// behaves the same.
		/// </summary>
		public bool LinkInputOperandToRealStatement(IRealStatement realStatement)
		{
			return false;
		}

		public bool LinkOutputOperandToRealStatement(IRealStatement realStatement)
		{
			return false;
		}

		/// <summary>
		/// The wire, key and every other argument are ignored here and in the overloads below, so a
		/// chain of attach calls keeps yielding the null operand.
		/// </summary>
		public IDebugOperand Attach(IFLDWire wire, UIdMeaning? key)
		{
			return this;
		}

		public IDebugOperand AttachWireOnly(IFLDWire wire, UIdMeaning? key)
		{
			return this;
		}

		public IDebugOperand Attach(IFLDWire wire, TypeClass monitoringType, UIdMeaning? key)
		{
			return this;
		}

		public IDebugOperand Attach(IFLDPart part)
		{
			return this;
		}

		public IDebugOperand Attach(int compileUnitRefId, int languageElementId, TypeClass monitoringType, UIdMeaning? key)
		{
			return this;
		}
	}
}
