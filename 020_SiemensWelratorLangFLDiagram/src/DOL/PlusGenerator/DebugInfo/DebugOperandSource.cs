using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
	using FLDInterface = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
	using IdentManager = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
	using Types = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

	/// <summary>
	/// Builds online-status operands for one network by reading values through the operand reader
	/// and appending the generated read statements to either the IC statement list or the
	/// compiler's statement array.
	/// </summary>
	internal class DebugOperandSource : IDebugOperandSource
	{
		#region Fields

		readonly IPlusStatementCompiler m_Compiler;
		readonly IConvertDebugInfoCreator m_ConvertDebugInfoCreator;
		readonly IDebugOperandReader m_DebugOperandReader;
		readonly IPartStatusCalculator m_PartStatusCalculator;
		/// <summary>
		/// Null until SetICCompileContext is called; while set, read statements go here instead of
		/// into the compiler's statement array.
		/// </summary>
		IList<IPlusStatement> m_ICStatementList;

		#endregion

		#region Constructors

		public DebugOperandSource(
			IPlusStatementCompiler compiler,
			IConvertDebugInfoCreator convertDebugInfoCreator,
			IDebugOperandReader debugOperandReader,
			IPartStatusCalculator partStatusCalculator)
		{
			m_Compiler = compiler;
			m_ConvertDebugInfoCreator = convertDebugInfoCreator;
			m_DebugOperandReader = debugOperandReader;
			m_PartStatusCalculator = partStatusCalculator;
		}

		#endregion Constructors

		#region Implementation of IDebugOperandSource

		/// <inheritdoc />
		public void SetICCompileContext(IList<IPlusStatement> icStatementList)
		{
			// Passing null switches statement output back to the compiler's statement array.
			m_ICStatementList = icStatementList;
		}

		/// <inheritdoc />
		public IDebugOperand ReadRlo()
		{
			return CreateDebugOperand(m_DebugOperandReader.ReadRlo());
		}

		/// <inheritdoc />
		public IAgeProvider ReadAge()
		{
			return CreateAgeProvider();
		}

		/// <inheritdoc />
		public IDebugOperand ReadBoolOperand(FLDInterface.IFLDWire wire)
		{
			var type = GetTypeForOperandReader(wire);
			var operand = GetOperandToRead(wire);
			// Counters and timers report their derived state rather than the raw value; any other
			// type cannot serve as a boolean and throws below.
			switch (type)
			{
				case TypeClass.Counter:
					return ReadCounterState(operand);
				case TypeClass.Bool:
					return ReadOperand(operand, TypeClass.Bool);

				case TypeClass.Timer:
					return ReadTimerState(operand);
			}

			throw new ArgumentException(string.Format("The actual operand type '{0}' of the wire " +
			                                          "with the UID '{1}' cannot be read as boolean value.", type, wire.UId));
		}

		public IDebugOperand ReadOperand(FLDInterface.IFLDWire wire)
		{
			var type = GetTypeForOperandReader(wire);
			var operand = GetOperandToRead(wire);
			return ReadOperand(operand, type);
		}

		/// <summary>
		/// An operand is read with its own type; any other ident with the type the ident info of its
		/// ident manager gives it.
		/// </summary>
		public IDebugOperand ReadOperand(IdentManager.IIdent operand)
		{
			if (operand is IdentManager.IOperand typedOperand)
			{
				return ReadDebugOperand(typedOperand);
			}
			var identInfo = ((Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IBaseIdentManagerInternal)operand.IdentManager).
				WorkingContext.DlcResolver.
				Get<Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities.IBlockLogicExtractionInterface>().
				CreateIdentInfo();
			return ReadDebugOperand(operand, identInfo.TypeFromIdent(operand));
		}

		public IDebugOperand ReadOperand(IdentManager.IIdent operand, TypeClass type)
		{
			return ReadDebugOperand(operand, type);
		}

		public IDebugOperand ReadOperand(IdentManager.IIdent operand, TypeClass type, uint bitSize)
		{
			var readOperand = m_DebugOperandReader.ReadOperand(operand, type, bitSize);
			return CreateDebugOperand(readOperand);
		}

		public IConvertibleOperand ReadInConvertibleOperand(FLDInterface.IFLDWire wire)
		{
			var srcOperand = ReadDebugOperand(GetOperandToRead(wire));
			return new ConvertibleInputOperand(new LanguageElement(wire.Net.Dependency.CompileUnit.RefID, wire.GetReverseLookupUId()), srcOperand, m_PartStatusCalculator, m_ConvertDebugInfoCreator);
		}

		public IConvertibleOperand ReadOutConvertibleOperand(FLDInterface.IFLDWire wire, IdentManager.IIdent convertSource)
		{
			var partConnection = wire.AccessHelper.GetPartConnections().FirstOrDefault();
			var tcsType = partConnection?.FldPin?.Type.TypeClass;
			var formalType = wire.Net.Dependency.IdentInfo.TypeFromIdent(convertSource);
			// The override applies only when the first part connection has a pin type and the
			// formal type is real or lreal with a width different from the pin type.
			if (tcsType.HasValue && IsRealWithWrongTcsType(wire.Net.Dependency.IdentInfo, formalType, tcsType.Value))
			{
				//After a Set call from TCS we need to use the expand operand type for real/lreal conversion because actual values can be lost,
				//e.g. actual operand = sint(10.2) == 10 although formal operand = 10.2. After a write with formal type real, it will be 10.2;
				//Never do this in other places not using a wire because the field factory creation doesn't set the tcs type.
				formalType = tcsType.Value;
			}

			var operand = ReadDebugOperand(convertSource, formalType);
			return new ConvertibleOutputOperand(new LanguageElement(wire.Net.Dependency.CompileUnit.RefID, wire.GetReverseLookupUId()), 
				operand, m_PartStatusCalculator, this, m_ConvertDebugInfoCreator);
		}

		/// <summary>
		/// Returns true when the formal type is real/lreal and the tcs type is lreal/real, but the operand is saved
		/// as expand value and can get lost while a record to real write.
		/// </summary>
		static bool IsRealWithWrongTcsType(
			Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.IIdentInfo identInfo,
			Types.TypeClass formalType,
			Types.TypeClass tcsType)
		{
			// Formal types other than Real and Lreal always yield false, whatever the widths.
			return (formalType == Types.TypeClass.Real || formalType == Types.TypeClass.Lreal)
			       && identInfo.WidthFromType(formalType) != identInfo.WidthFromType(tcsType);
		}

		/// <inheritdoc/>
		public IDebugOperand ReadMember(IdentManager.IIdent structure, TypeClass memberType, string memberIdentifier)
		{
			// Reads a struct member through a temporary member access created from the structure's
			// own ident manager, so the member is read with the caller's member type.
			IdentManager.IOperand tempTypedConstant = ((Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IBaseIdentManagerInternal)structure.IdentManager).
				WorkingContext.DlcResolver.
				Get<Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities.IBlockLogicExtractionInterface>().
				CreateIdentInfo().
				GetTempMemberAccess(structure, memberIdentifier);

			return ReadOperand(tempTypedConstant, memberType);
		}

		/// <summary>
		/// Returns the state of a timer <see cref="IdentManager.IOperand"/>.
		/// </summary>
		/// <param name="operand">The operand.</param>
		/// <returns>The state of the timer</returns>
		IDebugOperand ReadTimerState(IdentManager.IOperand operand)
		{
			IDebugOperand sourceOperand = ReadDebugOperand(operand);
			return m_PartStatusCalculator.CalculateTimerState(sourceOperand);
		}

		/// <summary>
		/// Returns the state of a counter <see cref="IdentManager.IOperand"/>.
		/// </summary>
		/// <param name="operand">The operand.</param>
		/// <returns>The state of the counter</returns>
		IDebugOperand ReadCounterState(IdentManager.IOperand operand)
		{
			IDebugOperand sourceOperand = ReadDebugOperand(operand);
			return m_PartStatusCalculator.CalculateCounterState(sourceOperand);
		}

		/// <summary>
		/// Reads the <see cref="IDebugOperand"/> for the given <see cref="IdentManager.IOperand"/>.
		/// </summary>
		/// <param name="operand">The operand.</param>
		/// <returns>The operand. If it is not readable, then a <see cref="NullDebugOperand"/> is returned.</returns>
		IDebugOperand ReadDebugOperand(IdentManager.IOperand operand)
		{
			return ReadDebugOperand(operand, operand.Type.TypeClass);
		}

		/// <summary>
		/// Reads the <see cref="IDebugOperand"/> for the given <see cref="IdentManager.IOperand"/>.
		/// </summary>
		/// <param name="operand">The operand.</param>
		/// <param name="operandType">The overwrite operand type.</param>
		/// <returns>The operand. If it is not readable, then a <see cref="NullDebugOperand"/> is returned.</returns>
		IDebugOperand ReadDebugOperand(IdentManager.IIdent operand, TypeClass operandType)
		{
			// Constants are resolved by the part status calculator without emitting read
			// statements; if it cannot, the constant is read like any other operand.
			var constant = operand as IdentManager.IConstant;
			if (constant != null && m_PartStatusCalculator.TryGetConstant(operandType, constant.ConstantValue, out var debugOperand))
			{
				return debugOperand;
			}

			var readOperand = m_DebugOperandReader.ReadOperand(operand, operandType);
			return CreateDebugOperand(readOperand);
		}

		/// <summary>
		/// Creates the <see cref="IDebugOperand"/> instance for the given <paramref name="readOperand"/>.
		/// </summary>
		/// <param name="readOperand">The read debug operand</param>
		/// <returns>The debug operand</returns>
		IDebugOperand CreateDebugOperand(ReadDebugOperand<IDebugValue> readOperand)
		{
			// A null read means the operand is not readable; the result is a NullDebugOperand and
			// no statements are appended.
			if (readOperand == null)
			{
				return new NullDebugOperand();
			}
			// Statements must be appended before the operand is created so that the first
			// statement, which the operand links to, is already part of the output.
			AppendPlusStatements(readOperand.PlusStatements);
			return DebugOperand.NewReadOperand(
				readOperand.Value, readOperand.PlusStatements.FirstOrDefault());
		}

		/// <summary>
		/// Creates the <see cref="IAgeProvider"/> instance.
		/// </summary>
		/// <returns>The age provider</returns>
		IAgeProvider CreateAgeProvider()
		{
			ReadDebugOperand<IAgeProvider> age = m_DebugOperandReader.ReadAge();
			// A missing age read falls back to the null operand's value, so callers always get a
			// non-null provider.
			if (age == null)
			{
				return new NullDebugOperand().DebugValue;
			}
			AppendPlusStatements(age.PlusStatements);
			return age.Value;
		}

		/// <summary>
		/// Appends the given output statements to the current output statements in <see cref="m_Compiler"/>.
		/// </summary>
		/// <param name="plusStatements">The statements to call.</param>
		void AppendPlusStatements(IEnumerable<IPlusStatement> plusStatements)
		{
			// The IC list takes priority over the compiler whenever it is set.
			if (m_ICStatementList != null)
			{
				foreach (IPlusStatement statement in plusStatements)
				{
					m_ICStatementList.Add(statement);
				}

				return;
			}

			m_Compiler.StatementArray.AddRange(plusStatements);
		}

		/// <summary>
		/// Gets the type for operand reader, which must be passed to the read operand methods.
		/// In case of blocks and disabled enode/eno it must return the block type instead of bool.
		/// </summary>
		static TypeClass GetTypeForOperandReader(FLDInterface.IFLDWire wire)
		{
			return wire.PlusGeneratorWireData().OpType;
		}

		/// <summary>
		/// Gets the ident or operand for read operations.
		/// In case of blocks and disabled enode/eno it must return the block.
		/// </summary>
		static IdentManager.IOperand GetOperandToRead(FLDInterface.IFLDWire wire)
		{
			return wire.PlusGeneratorWireData().Reference.Operand;
		}

		#endregion Implementation of IDebugOperandSource
	}
}
