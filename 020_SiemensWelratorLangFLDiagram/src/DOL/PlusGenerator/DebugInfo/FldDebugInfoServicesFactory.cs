/*
 * Assembles the debug info services for one net in two ways. Create builds the full set: a part
 * status calculator over the given creator, a Ladder or FBD logic calculator and convert info
 * creator picked from the net's language, an operand source reading through the given reader, and
 * a call store shared through the compile context. CreateForFastCodeExecution builds the same
 * calculators but seeds them with null values and swaps in the fast code execution source, a null
 * convert creator and a null call store. Both methods throw ArgumentNullException for a null
 * argument before building anything.
 */
using Siemens.Welrator.Lang.Blocks.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.IC;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Toolbox.DotNet.Action;
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

using FLDPrivDebugInfo = Siemens.Welrator.Lang.FLDiagram.DebugInfo;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
	internal class FldDebugInfoServicesFactory : IFldDebugInfoServicesFactory
	{
		#region Implementation of IFldDebugInfoServicesFactory

		/// <inheritdoc />
		public IFldDebugInfoServices Create(
			IFLDNet net,
			IPlusStatementCompiler statementListCompiler,
			IDebugInfoCreator debugInfoCreator,
			FLDPrivDebugInfo.IDebugOperandReader debugOperandReader)
		{
			if (net == null)
			{
				throw new ArgumentNullException(nameof(net));
			}

			if (statementListCompiler == null)
			{
				throw new ArgumentNullException(nameof(statementListCompiler));
			}

			if (debugInfoCreator == null)
			{
				throw new ArgumentNullException(nameof(debugInfoCreator));
			}

			if (debugOperandReader == null)
			{
				throw new ArgumentNullException(nameof(debugOperandReader));
			}

			var compileUnit = net.Dependency.CompileUnit;
			var partStatusCalculator = new PartStatusCalculator(debugInfoCreator);
			ILanguageConvertDebugInfoCreator langConvertDebugInfo;
			ILogicCalculator logicCalculator;
			// Only the Ladder family gets the Ladder calculator and a real convert info creator;
			// any other language, FBD included, gets the FBD calculator and a null convert info
			// creator.
			if (net.Language.IsInFamily(ProgrammingLanguageFamily.Ladder))
			{
				logicCalculator = new LadLogicCalculator(partStatusCalculator);
				langConvertDebugInfo = new LadConvertDebugInfoCreator(compileUnit, partStatusCalculator);
			}
			else
			{
				logicCalculator = new FbdLogicCalculator(partStatusCalculator);
				langConvertDebugInfo = new NullLangConvertDebugInfoCreator(compileUnit);
			}

			// The convert creator and the operand source need each other, so the variable is
			// declared first and captured by the lambda below. The lambda must not run before the
			// source is assigned a few lines later, or it would dereference null.
			IDebugOperandSource operandSource = null;
			// With no bit size the two-argument read is used; with a bit size of, say, 16, the
			// three-argument overload reads with 16 bits.
			var convertInfoCreator = new ConvertDebugInfoCreator(
				net.Dependency.IdentInfo,
				(ident, type, bitsize) => !bitsize.HasValue ? operandSource.ReadOperand(ident, type) : operandSource.ReadOperand(ident, type, bitsize.Value),
				debugInfoCreator);

			operandSource = new DebugOperandSource(
				statementListCompiler,
				convertInfoCreator,
				debugOperandReader,
				partStatusCalculator);

			// Passed as a lambda so the extraction interface only creates an action list when the
			// compile context has none yet.
			var callStore = GetCallParameterStore(compileUnit, () =>
				net.Dependency.BlockLogicExtractionInterface.CreateCallExpandDiActionList());

			var icPartStatusCalculator = new ICPartStatusCalculator(partStatusCalculator);
			return new FldDebugInfoServices(debugInfoCreator, partStatusCalculator, icPartStatusCalculator, operandSource,
				langConvertDebugInfo, logicCalculator, callStore);
		}

		/// <inheritdoc />
		public IFldDebugInfoServices CreateForFastCodeExecution(
			IFLDNet net,
			IDebugInfoCreator debugInfoCreator)
		{
			if (net == null)
			{
				throw new ArgumentNullException(nameof(net));
			}

			if (debugInfoCreator == null)
			{
				throw new ArgumentNullException(nameof(debugInfoCreator));
			}

			var compileUnit = net.Dependency.CompileUnit;
			var partStatusCalculator = new PartStatusCalculator(debugInfoCreator);
			// Sets the age value up front, because the fast code source's ReadAge performs no
			// read.
			partStatusCalculator.SetAgeDebugValue(new NullDebugOperand().DebugValue);
			ILogicCalculator logicCalculator;
			if (net.Language.IsInFamily(ProgrammingLanguageFamily.Ladder))
			{
				logicCalculator = new LadLogicCalculator(partStatusCalculator);
			}
			else
			{
				logicCalculator = new FbdLogicCalculator(partStatusCalculator);
			}
			// Rlo starts as a null operand rather than as a value read from a reader.
			logicCalculator.Rlo = new NullDebugOperand();

			return new FldDebugInfoServices(debugInfoCreator, partStatusCalculator, new ICPartStatusCalculator(partStatusCalculator),
				new FastCodeExecutionDebugOperandSource(), new NullLangConvertDebugInfoCreator(compileUnit), logicCalculator, new NullCallStore());
		}

		/// <summary>
		/// Returns the call store shared by all nets of one compile context. The first call
		/// registers an action list, taken from the factory if the context lacks one. It also
		/// registers a new CallStore, which is added to that list as an action. Later calls find
		/// both in the context and return the same store.
		/// </summary>
		static ICallStore GetCallParameterStore(
			ILanguageServiceProvider compileUnit,
			Func<ICallExpandDiActionList> callExpandDiActionListFactory)
		{
			// Checked before the context lookup, so a null factory throws even when no compile
			// context exists.
			if (callExpandDiActionListFactory == null)
			{
				throw new ArgumentNullException(nameof(callExpandDiActionListFactory));
			}

			// A hard cast; when the service is absent it yields null, which the next check
			// handles.
			var compileContext = (ICompileContext)compileUnit.GetLanguageService(typeof(ICompileContext));

			if (compileContext == null)
			{
				// Without a compile context no store can be shared, and an empty store is returned.
				return new NullCallStore();
			}

			var callExpandDiActionList = compileContext.GetService<ICallExpandDiActionList>();
			if (callExpandDiActionList == null)
			{
				callExpandDiActionList = callExpandDiActionListFactory();
				compileContext.AddService(callExpandDiActionList);
			}

			var callStore = compileContext.GetService<ICallStore>();
			if (callStore == null)
			{
				callStore = new CallStore();
				// The cast requires CallStore to also be an ICallExpandDiAction; adding it to the
				// list makes the store one of the list's actions.
				callExpandDiActionList.Add((ICallExpandDiAction)callStore);
				compileContext.AddService(callStore);
			}

			return callStore;
		}

		#endregion Implementation of IFldDebugInfoServicesFactory
	}
}
