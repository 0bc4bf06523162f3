namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
	using System;
	using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
	using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.PlcLanguages.MC7plus;

	/// <summary>
	/// abstract class for FFpi- instruction
	/// </summary>
	internal abstract class FFpiBase: BaseInstruction
	{
		/// <summary>
		/// Initializes a new instance of the FFpiBase class
		/// </summary>
		/// <param name="dependency">Instruction dependency</param>
		internal FFpiBase(BaseInstructionDependency dependency)
			: base(dependency)
		{
		}

		/// <summary>
		/// creates a simple access ident
		/// </summary>
		/// <param name="valueType">the destination type of the access</param>
		/// <param name="area">the area of the access</param>
		/// <param name="baseoffsetOperand">the bit offset of the access</param>
		/// <returns>the IReference targeting the created simple access ident</returns>
		protected IReference CreateProcessImageAccessReference(TypeClass valueType, IReference area, IOperand baseoffsetOperand)
		{
			// Rejects unsupported types before any temp or ident is created, so nothing is left to
			// free when it throws.
			this.CheckAllowedPiAccessDataType(valueType);

			// This temp only supplies a UId for the returned reference; its own value is not used.
			IReference valueTypeRef = this.CompilerTempIdentProvider.GetTempRef(0, valueType);

			// Area and offset must both be constants. A non-constant throws InvalidDataException
			// from OperandValue.
			var processImageAccessIdent = ((IIECPLObject)this.CompileUnit.Parent).IdentManager.IdentFactory.CreateSimpleAccess(
				null, 
				this.GetOperandRange(area), 
				this.OperandValue(baseoffsetOperand), 
				valueType, 
				SimpleAccessModifier.Normal,
				false);
			// The ident is registered for release, so callers must not free it themselves.
			this.CompilerTempIdentProvider.AddIdentToBeFreed(processImageAccessIdent);
			
			return new InstructionCompilerReference(valueTypeRef.UId, processImageAccessIdent);
		}

		/// <summary>
		/// method to check if the access datatype is allowed 
		/// </summary>
		/// <param name="valueType">the datatype of the access</param>
		protected void CheckAllowedPiAccessDataType(TypeClass valueType)
		{
			// Only whole types of 32 bits or less, plus TIME, are allowed; anything else throws
			// InvalidOperationException.
			if (valueType == TypeClass.BOOL
				|| valueType == TypeClass.BYTE
				|| valueType == TypeClass.WORD
				|| valueType == TypeClass.DWORD
				|| valueType == TypeClass.TIME
				|| valueType == TypeClass.USINT
				|| valueType == TypeClass.SINT
				|| valueType == TypeClass.INT
				|| valueType == TypeClass.UINT
				|| valueType == TypeClass.DINT
				|| valueType == TypeClass.UDINT)
			{
				return;
			}
			throw new InvalidOperationException("invalid datatype for pi access used");
		}

		/// <summary>
		/// gets a operand value
		/// </summary>
		/// <param name="operand">the operand</param>
		/// <returns>the value</returns>
		protected uint OperandValue(IOperand operand)
		{
			// A null operand also fails this test and throws.
			if(!(operand is IConstant))
			{
				throw new System.IO.InvalidDataException("operand is not a constant");
			}
			// The value is always read as UDINT, whatever the constant's declared type.
			return ((IConstant)operand).ConstantValue.UDintVal;
		}

		/// <summary>
		/// gets the operand range
		/// </summary>
		/// <param name="operand">the reference holding the area constant</param>
		/// <returns>the operand range of the area</returns>
		protected OperandRange GetOperandRange(IReference operand)
		{
			// The area constant is cast directly to Area; a value outside that enum is not checked
			// here.
			return (AreaExtensions.ToOperandRange((Area)this.OperandValue(operand.Operand as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand)));
		}
	}
}
