/*
 * Builds the compiled form of a single block call. The constructor turns each parameter named by
 * the call structure, plus one leading call parameter, into an outside parameter, and GetSection
 * builds a Call section from them on first request. The section is filled in a fixed order: each
 * call-parameter profile inserts its code before the call, then the inner call section is
 * inserted, then each profile inserts its code after the call. Every outside parameter reports
 * value changes to OutsideValueChanged, which clears and rebuilds the section once it exists.
 * Lookups map outside parameters to coded or plain data members by parameter name through the call
 * structure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.CompileBlockLogic.ObjectGraph.FBDDiagram;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.ReleaseCompanion;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
	/// <summary>Represents a call instruction for the build phase.</summary>
	internal class CallGenericBuildProfile : IGenericInstructionBuildProfile
	{
		private readonly CallInstructionStructure m_CallInstructionStructure;

		private readonly IInstructionFactory m_InstructionFactory;

		private readonly IEnumerable<IInstructionParameterFactory> m_InstructionParameterFactory;

		private readonly IInstructionCollection m_Parent;

		private readonly IInstructionBlock m_Block;

		private readonly IPlainFcCallMacroLoader m_BlockCallMacroLoader;

		/// <summary>
		/// Index 0 is always the call parameter, and the rest follow the order of AllParameters. It
		/// is filled once in the constructor and passed by reference to the inner call builder.
		/// </summary>
		private readonly List<IInterfaceParameter> m_OutsideParameters;

		/// <summary>
		/// Stays null until the first GetSection, and OutsideValueChanged reads null as meaning
		/// nothing has been built yet.
		/// </summary>
		private IInstructionSection m_InstructionSection;

		/// <summary>
		/// Set by BuildOutsideParmeters and also kept as the first entry of m_OutsideParameters.
		/// </summary>
		private ICallParameter m_CallParameter;

		private IFCompilerIntrinsicInstruction m_CallMacro;

		/// <inheritdoc />
		public bool IsCall => true;

		/// <summary>Initializes a new instance of the <see cref="T:Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities.CallGenericBuildProfile" /> class.</summary>
		/// <param name="callInstructionStructure">The call instruction structure.</param>
		/// <param name="instructionFactory">Factory for compiled network nodes.</param>
		/// <param name="instructionParameterFactory">Factories for instruction parameters.</param>
		/// <param name="parent">The parent instruction.</param>
		/// <param name="block">The block in which the call is used.</param>
		/// <param name="blockCallMacroLoader">The contextual call macro loader.</param>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="callInstructionStructure" /> is <see langword="null" />.</exception>
		public CallGenericBuildProfile(CallInstructionStructure callInstructionStructure, IInstructionFactory instructionFactory, IEnumerable<IInstructionParameterFactory> instructionParameterFactory, IInstructionCollection parent, IInstructionBlock block, IPlainFcCallMacroLoader blockCallMacroLoader)
		{
			if (callInstructionStructure == null)
			{
				throw new ArgumentNullException("callInstructionStructure");
			}
			this.m_CallInstructionStructure = callInstructionStructure;
			this.m_InstructionFactory = instructionFactory;
			this.m_InstructionParameterFactory = instructionParameterFactory;
			this.m_Parent = parent;
			this.m_Block = block;
			this.m_BlockCallMacroLoader = blockCallMacroLoader;
			this.m_OutsideParameters = new List<IInterfaceParameter>();
			// Runs last, so every field it reads (structure, factories, loader) is already
			// assigned.
			this.BuildOutsideParmeters();
		}

		/// <inheritdoc />
		public IEnumerable<IInstructionParameter> GetOutsideParameter()
		{
			return this.m_OutsideParameters;
		}

		/// <inheritdoc />
		public IInstructionSection GetSection()
		{
			if (this.m_InstructionSection == null)
			{
				// The field must be assigned before BuildSection runs, because BuildSection calls
				// GetSection again. If the field were still null, that call would recurse without
				// end.
				this.m_InstructionSection = this.m_InstructionFactory.CreateInstructionSection(this.m_Parent, TreeSectionNames.Call);
				this.BuildSection();
			}
			return this.m_InstructionSection;
		}

		/// <inheritdoc />
		public bool TryGetCodedDataMember(IInterfaceParameter interfaceParameter, out ICompileInterfaceMember dataMember)
		{
			dataMember = null;
			// A parameter not held in this instance's list gives false with a null dataMember,
			// even if its name matches one of the call's parameters.
			if (!this.m_OutsideParameters.Contains(interfaceParameter))
			{
				return false;
			}
			string name = interfaceParameter.Name;
			return this.m_CallInstructionStructure.TryGetCodedDataMemberOf(name, out dataMember);
		}

		/// <inheritdoc />
		public bool TryGetMappedParameter(ICompileInterfaceMember dataMember, out IInterfaceParameter parameter)
		{
			parameter = null;
			// Only members of this block that have no DB-context parent are accepted. Anything
			// else is treated as a caller error and throws, rather than returning false.
			if (!dataMember.Block.Equals(this.m_Block.Block) || dataMember.Parents.Any((ICompileInterfaceMember z) => z.AreYouA(DataMemberContext.DB)))
			{
				throw new ArgumentOutOfRangeException("dataMember");
			}
			// The name looked up is that of the last entry of Parents, or the member's own name
			// when it has no parents. Example: Parents [S, T] uses T's name, and empty Parents
			// uses dataMember.Name.
			if (!this.m_CallInstructionStructure.TryGetInterfaceParameterName(dataMember.Parents.Reverse().DefaultIfEmpty(dataMember).First().Name, out var parameterName))
			{
				return false;
			}
			// SingleOrDefault throws if two outside parameters share the name. No match yields
			// null and false.
			parameter = this.m_OutsideParameters.SingleOrDefault((IInterfaceParameter z) => z.Name == parameterName);
			return parameter != null;
		}

		/// <inheritdoc />
		public IFCompilerIntrinsicInstruction GetRepresentingMacro()
		{
			if (this.m_CallMacro == null)
			{
				this.m_CallMacro = this.m_BlockCallMacroLoader.LoadFcStart();
			}
			return this.m_CallMacro;
		}

		/// <inheritdoc />
		public bool TryGetPlainDataMember(IInterfaceParameter interfaceParameter, out ICompileInterfaceMember plainDataMember)
		{
			plainDataMember = null;
			if (!this.m_OutsideParameters.Contains(interfaceParameter))
			{
				return false;
			}
			string name = interfaceParameter.Name;
			return this.m_CallInstructionStructure.TryGetPlainDataMemberOf(name, out plainDataMember);
		}

		private void BuildSection()
		{
			// ToList fixes one set of profile objects, so the before-call and after-call passes
			// run on the same instances. GetSection here returns the section already being built.
			IEnumerable<ICallParameterProfile> codedCallParameters = this.m_InstructionFactory.CreateCallParameterBuildProfiles(this.GetSection(), this.m_CallInstructionStructure, this.m_Block, this.m_CallParameter).ToList();
			// Only outside parameters holding a value at build time are given to the profiles. A
			// later value change triggers a full rebuild, which takes a fresh selection.
			IEnumerable<IInterfaceParameter> outsideCodedParameters = (from x in this.m_OutsideParameters
				where x.HasValue
				select x).ToList();
			codedCallParameters.ForEach(delegate(ICallParameterProfile profile)
			{
				profile.InsertBeforeCall(outsideCodedParameters);
			});
			this.InsertCall();
			codedCallParameters.ForEach(delegate(ICallParameterProfile profile)
			{
				profile.InsertAfterCall(outsideCodedParameters);
			});
		}

		private void InsertCall()
		{
			this.m_InstructionFactory.CreateInnerCallSectionBuildProfile(this.m_CallInstructionStructure, this.m_CallParameter, this.m_OutsideParameters, this.m_BlockCallMacroLoader).Insert(this.m_InstructionSection);
		}

		private void BuildOutsideParmeters()
		{
			// The call parameter is built first, while the related list is still empty. Each later
			// parameter receives the same list, which by then holds the ones built before it.
			this.m_CallParameter = this.BuildVirtualParameter<ICallParameter>("callCALL_PARAMETER_CALL1", this.m_OutsideParameters, this.OutsideValueChanged);
			this.m_OutsideParameters.Add(this.m_CallParameter);
			foreach (string parameter in this.m_CallInstructionStructure.AllParameters)
			{
				IInterfaceParameter interfaceParameter = this.BuildVirtualParameter<IInterfaceParameter>(parameter, this.m_OutsideParameters, this.OutsideValueChanged);
				// Both lookups are optional, so a parameter with no extra info or wiring
				// restrictions in the structure keeps its defaults.
				this.SetAdditionalParameterInfo(parameter, interfaceParameter);
				this.SetWiringRestrictions(interfaceParameter);
				this.m_OutsideParameters.Add(interfaceParameter);
			}
		}

		private void SetWiringRestrictions(IInterfaceParameter interfaceParameter)
		{
			if (this.m_CallInstructionStructure.TryGetWiringRestrictions(interfaceParameter.Name, out var wiringRestrictions))
			{
				interfaceParameter.WiringRestrictions = wiringRestrictions;
			}
		}

		private void SetAdditionalParameterInfo(string parameter, IInterfaceParameter interfaceParameter)
		{
			if (this.m_CallInstructionStructure.TryGetAdditionalParameterInfo(parameter, out var info))
			{
				interfaceParameter.AdditionalParameterInfo = info;
			}
		}

		private TResult BuildVirtualParameter<TResult>(string name, IEnumerable<IInstructionParameter> relatedParameters, EventHandler valueChangedHandler) where TResult : IInstructionParameter
		{
			IParameterInfo parmInfo = this.m_InstructionFactory.CreateParameterInfo(null, name, relatedParameters, null);
			try
			{
				// Exactly one factory must accept the info. If none or several do, Single throws
				// InvalidOperationException, which is rethrown below with the parameter name as
				// message and the original as inner exception.
				IInstructionParameter result = this.CreateParameter(parmInfo).Single();
				// A parameter listed as uncoded-stored is replaced by a new IN interface parameter
				// that copies name, section, section index, data type and coded type. The change
				// handler is then attached to the replacement, not to the factory result.
				if (this.IsUncodedStore(result))
				{
					IInterfaceParameter interfaceParameter = (IInterfaceParameter)result;
					result = new InterfaceParameter(interfaceParameter.Name, InterfaceType.IN, interfaceParameter.Section, interfaceParameter.SectionIndex, interfaceParameter.DataType, interfaceParameter.CodedType);
				}
				result.ValueChanged += valueChangedHandler;
				return (TResult)result;
			}
			catch (InvalidOperationException e)
			{
				throw new InvalidOperationException(name, e);
			}
		}

		private void InsideValueChanged(object sender, EventArgs e)
		{
			throw new InvalidOperationException("The change of the inside interfaceParameter is not allowed for a call!");
		}

		private void OutsideValueChanged(object sender, EventArgs e)
		{
			// Changes before the first GetSection are ignored, because the section is built from
			// the current values when it is first requested.
			if (this.m_InstructionSection != null)
			{
				this.RebuildSection();
			}
		}

		private void RebuildSection()
		{
			// Detaches this instance's InsideValueChanged from the interface parameters of every
			// macro instruction in the section, before the section is cleared.
			foreach (IInterfaceParameter item in from t in this.m_InstructionSection.OfType<IMacroInstruction>().SelectMany((IMacroInstruction t) => t.InterfaceParameters)
				select t)
			{
				item.ValueChanged -= InsideValueChanged;
			}
			// The same section object is cleared and refilled, so a caller holding it from
			// GetSection sees the new content.
			this.m_InstructionSection.Clear();
			this.BuildSection();
		}

		private IEnumerable<IInstructionParameter> CreateParameter(IParameterInfo paramInfo)
		{
			// Lazy: each factory is asked in order only as the caller enumerates, and every
			// factory that succeeds yields one parameter.
			foreach (IInstructionParameterFactory instructionParameterFactory in this.m_InstructionParameterFactory)
			{
				if (instructionParameterFactory.TryBuildParameter(paramInfo, out var parameter))
				{
					yield return parameter;
				}
			}
		}

		private bool IsUncodedStore(IInstructionParameter parameter)
		{
			// Matching is by the parameter name as key of UncodedStoredParameters.
			return this.m_CallInstructionStructure.UncodedStoredParameters.ContainsKey(parameter.Name);
		}
	}
}
