using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockInterface;
using Siemens.Welrator.PlcLanguages.MC7plus.External;
using Siemens.Welrator.PlcLanguages.Public.NamedValueTypes;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Blocks.ProgramElements;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories
{
	/// <summary>
	/// Base class for MacroInstruction factories
	/// </summary>
	internal abstract class MacroInstructionFactoryBase
	{
		protected IInstructionFactory InstructionFactory { get; }

		protected IEnumerable<IInstructionParameterFactory> ParameterFactories { get; set; }

		protected MacroInstructionFactoryBase(IInstructionFactory instructionFactory, IEnumerable<IInstructionParameterFactory> parameterFactories)
		{
			if (instructionFactory == null)
			{
				throw new ArgumentNullException("instructionFactory");
			}

			if (parameterFactories == null)
			{
				throw new ArgumentNullException("parameterFactories");
			}

			InstructionFactory = instructionFactory;
			ParameterFactories = parameterFactories;
		}

		public IInstructionParameter CreateInstructionParameter(IParameterInfo paramInfo)
		{
			IInstructionParameter createdInstructionParameter = null;
			IInstructionParameter parameter;
			// Every factory is asked, not just the first match, so that two factories claiming the
			// same parameter are detected instead of silently resolved by order.
			foreach (IInstructionParameterFactory parameterFactory in ParameterFactories)
			{
				if (parameterFactory.TryBuildParameter(paramInfo, out parameter))
				{
					if (createdInstructionParameter != null)
					{
						// Exactly one factory may claim a parameter; the order of factories must
						// never decide which one wins.
						throw new InvalidOperationException("Found to many valid ParameterFactories for " + paramInfo.RealName);
					}
					createdInstructionParameter = parameter;
				}
			}

			// When no factory claims the parameter, a generic one is built from the interface type
			// data or from the name alone.
			return createdInstructionParameter ?? CreateUnspecificParameter(paramInfo);
		}

		// Use this method for all missing parameters which cannot be handled by the special parameter factories, e.g. TimeSource, CastType...
		private IInstructionParameter CreateUnspecificParameter(IParameterInfo paramInfo)
		{
			if (paramInfo.HasInterfaceMember)
			{
				IInterfaceMember interfaceMember = paramInfo.InterfaceMember;
				Siemens.Welrator.PlcLanguages.Public.BlockInterface.ITypeData typeData = interfaceMember.TypeData;
				DataType dataType;

				// Array-context members keep their bounds, e.g. dimensions [0..3] and [1..2] give
				// a two-dimensional data type with those same bounds.
				if (interfaceMember.AreYouA(DataMemberContext.Array)) // the array context, as the comment below names it
				{
					// AT Overlay in a structure instance -> data member context = array -> create array dataType, otherwise there will be 
					// an error in CreateLocalTagsToMirroringStatements due to overlaying array type is two dimensional ...
					ArrayBounds[] arrayDimensions = typeData.ArrayDimensions.Select(dimension => new ArrayBounds(dimension.LowerBound, dimension.UpperBound)).ToArray();
					dataType = new DataType(typeData.OperandType, arrayDimensions);
				}
				else
				{
					dataType = new DataType(typeData.OperandType);
				}

				return InstructionFactory.CreateUnspecificParameter(paramInfo.RealName, dataType);
			}

			// Without an interface member there is no type data, so only the real name is passed
			// on.
			return InstructionFactory.CreateUnspecificParameter(paramInfo.RealName);
		}
	}
}
