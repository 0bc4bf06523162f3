using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Instructions;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.Operands;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;
using MathType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartAttributes
{


	internal class PartAttributes : IFLDPartAttributes
	{

		/// <summary>
		/// Not read anywhere in this class.
		/// </summary>
		static readonly bool m_quietCheck = true;	// Report possible problems

		/// <summary>
		/// Intentionally empty; the setters call it only to mark values that this base class
		/// ignores.
		/// </summary>
		private static void UnexpectedSet(bool bGood)
		{
		}

		protected IFLDNet Net { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="PartAttributes"/> class.
		/// </summary>
		/// <param name="net">The net.</param>
		/// <exception cref="System.ArgumentNullException">net</exception>
		internal PartAttributes(IFLDNet net)
		{
			Net = net ?? throw new ArgumentNullException("net");
		}

		/// <summary>
		/// Indicates, if this instruction has operations
		/// </summary>
		public bool HasOperations
		{
			get
			{
				return NumberOfOperations > 0;
			}
		}

		/// <summary>
		/// Indicates, if this instruction has command types
		/// </summary>
		public bool HasTypes
		{
			get
			{
				return NumberOfTypes > 0;
			}
		}

		/// <summary>
		/// Indicates, if this instruction has cardinalities
		/// </summary>
		public bool HasCardinalities
		{
			get
			{
				return NumberOfCardinalities > 0;
			}
		}

		public virtual TypeClass SrcType
		{
			// Does nothing here, redefine in derived classes that have this
			get
			{
				return 0;
			}
			set
			{
				// The value is discarded; derived classes that have a source type override this
				// setter.
				UnexpectedSet(value == 0 || value == MathType.none);
				// Does nothing here, redefine in derived classes that have this
			}
		}

		public virtual TypeClass DestType
		{
			// Does nothing here, redefine in derived classes that have this
			get
			{
				return 0;
			}
			set
			{ }
		}

		public virtual int NumberOfTypes
		{
			get
			{
				return 0;
			} // No types at all, redefine in derived classes that have this
		}

		public virtual int NumberOfCardinalities
		{
			get
			{
				return 0;
			} // No cardinality at all, redefine in derived classes that have this
		}

		public virtual int NumberOfOperations
		{
			get
			{
				return 0;
			} // No operations at all, redefine in derived classes that have this
		}

		public virtual string Equation
		{
			get { return null; } // Does nothing here, redefine in derived classes that have this
			set { UnexpectedSet(false); }
		}

		public virtual bool EquationValid
		{
			get { return false; } // Does nothing here, redefine in derived classes that have this
			set { UnexpectedSet(false); }
		}

		/// <summary>
		/// set to <c>true</c> if ENO should be disabled for this part.
		/// </summary>
		public virtual bool DisableENO { get; set; }

		public virtual IBlockInterfaceInfo BlockIF
		{
			get { return null; } // Does nothing here, redefine in deriving classes
			set { UnexpectedSet(false); }
		}

		public virtual Condition Relation
		{
			get { return 0; } // Does nothing here, redefine in deriving classes
			set { UnexpectedSet(false); }
		}

		public virtual IDictionary<string, string> PinOperatorDict
		{
			get { return null; } // Does nothing here, redefine in deriving classes
		}

		/// <summary>
		/// Defines number of used pins.
		/// </summary>
		public virtual IDictionary<string, string> CardinalityTemplateDict
		{
			get { return null; } // Does nothing here, redefine in deriving classes
		}

		public virtual IDictionary<TemplateType, IDictionary<string, string>> TemplateKindNameValue
		{
			get
			{
				return null;
			}
			set
			{
				UnexpectedSet(false);
			}
		}

		public virtual IDictionary<string, string> OperationTemplateValues
		{
			get { return null; }
			// Does nothing here, redefine in deriving classes
		}

		public virtual IDictionary<string, string> TypeTemplateDict
		{
			get { return null; } // Does nothing here, redefine in deriving classes
		}

		public virtual bool? EN
		{
			get { return null; } // Does nothing here, redefine in deriving classes
			set { UnexpectedSet(false); }
		}

		public virtual bool? ENO
		{
			get { return null; } // Does nothing here, redefine in deriving classes
			set { UnexpectedSet(false); }
		}

		public virtual IInstruction GenericInterface
		{
			get { return null; } // Does nothing here, redefine in deriving classes
			set { UnexpectedSet(false); }
		}

		public virtual string CompilerType
		{
			get { return null; } // Does nothing here, redefine in deriving classes
			set { UnexpectedSet(false); }
		}

		public virtual LREFState Kind
		{
			get { return LREFState.NotAllowed; }
			// Does nothing here, redefine in deriving classes
			set { UnexpectedSet(false); }
		}

		public virtual CrossRefLocation? GenericInterfaceTempXRefLocation
		{
			get { return null; } // Does nothing here, redefine in deriving classes
			set { UnexpectedSet(false); }
		}

		/// <summary>
		/// Determines if the underlying instruction supports an equation.
		/// </summary>
		public virtual bool SupportsEquation { get { return false; } }

		/// <summary>
		/// Tries to get the single cardinality. Fails if there is no unique cardinality defined.
		/// </summary>
		/// <param name="card">Retrieved card.</param>
		/// <returns>True if success.</returns>
		public virtual bool TryGetSingleCard(out int card)
		{
			// assume no card	
			card = 0;
			// Reports success with 0 because parts without cardinality templates have a single
			// implicit cardinality of zero.
			return true;
		}

		/// <summary>
		/// Tries to set the single cardinality. Fails if there is no unique cardinality defined.
		/// </summary>
		/// <param name="card">Cardinality that should be set.</param>
		/// <returns>True if success.</returns>
		public virtual bool TrySetSingleCard(int card)
		{
			// Only 0 is accepted, consistent with TryGetSingleCard reporting 0 for this base
			// class.
			return card == 0;
		}

		/// <summary>
		/// Clears all cardinalities.
		/// </summary>
		public virtual void ClearCardinalities()
		{
		}

		/// <summary>
		/// Gets the PinID of output pin specified by part attributes.
		/// </summary>
		/// <param name="gate">The gate.</param>
		/// <returns>
		/// The PinID of specified output pin of part.
		/// </returns>
		public virtual IFLDPartConnectionInternalUId GetOutPinID(CompilerSettings.TargetType targetType, IFLDGate gate)
		{
			// The cast throws InvalidCastException when the gate returns a pin not implementing
			// IHasKey; only a null pin falls back to ENO.
			var lineOutputPin = (IHasKey<IFLDPartConnectionInternalUId>)gate.GetLineOutPin(targetType, this);
			// Without a line output pin, ENO is used as the output pin.
			return lineOutputPin?.UId ?? PinID.Get(PinNames.ENO);
		}


		public virtual string GetTemplateValue(TemplateType ttype, string templateName)
		{
			return null;
		}

		public virtual void SetTemplateValue(TemplateType ttype, string templateName, string templateValue)
		{
			//nothing to be done here right now!
		}

		/// <summary>Removes a template value from the current parts attribute</summary>
		/// <param name="type">type of the template, e.g. <c>CardinalityTemplate</c></param>
		/// <param name="templateName">the name of the template</param>
		public virtual void Remove(TemplateType type, string templateName)
		{
			//nothing to be done here right now!
		}

		public virtual bool IsAutoModeIsActivatedForAnyTemplateType()
		{
			return false; // automode is not relevant here
		}

		public virtual bool IsAutoModeIsActivatedForTemplateType(string templateVariableName)
		{
			return false; // automode is not relevant here
		}

		public virtual void SetAutoModeIsActiveForTemplateType(bool active, string templateVariableName)
		{
			if (active)
			{
				// Switching off is a no-op because auto mode is never active here, but switching
				// on is rejected so a wrong attributes class is noticed instead of failing
				// silently.
				throw new InvalidOperationException("Automode for template values is not supported for this part type, use different PartAttributes class.");
			}
		}

		public virtual TypeClass CheckAutoMode(IFLDPart part)
		{
			return MathType.none; // basic attributes does not support automode 
		}

		public virtual void AddTemplateValues(ITemplateValuesForInstructionCompiler templateValues)
		{
			// implementation would be mostly the same for all descentend classes
			// but right now just needed by BliB
		}

		/// <summary>
		/// Returns the software type for an template operand defined by its template name. 
		/// </summary>
		/// <param name="templateName">The Template type name</param>
		/// <returns>The Software type of the opearnd or unknown if the type is not defined.</returns>
		public virtual ISplSwType GetOperandSoftwareType(string templateName)
		{
			return TypeSystemUtilities.ToOperandSoftwareType(MathType.none, false);
		}

		/// <summary>
		/// Returns the compiler type or the default compiler name
		/// </summary>
		public string GetCompilerTypeOrDefault()
		{
			// Default compiler name used when CompilerType is null, empty or whitespace.
			string prog = "Siemens.Simatic.IECPL";
			if (!string.IsNullOrWhiteSpace(CompilerType))
				prog = CompilerType;
			return prog;
		}

		/// <summary>
		/// Provides a collection of template variables filter by type
		/// </summary>
		public virtual IEnumerable<string> GetTemplateVariableNames(TemplateType type)
		{
			switch (type)
			{
				case TemplateType.TypeVariable:
				case TemplateType.Condition:
				case TemplateType.Cardinality:
					{
						// The null check is needed because the base TemplateKindNameValue returns
						// null.
						if (null != TemplateKindNameValue && TemplateKindNameValue.ContainsKey(type))
							return TemplateKindNameValue[type].Keys;
					}
					break;
				default:
					// Any template kind besides the three above is rejected rather than giving an
					// empty result.
					throw new NotImplementedException(string.Format("not supported type: {0}", type.ToString()));
			}
			return new string[] { };
		}

		/// <summary>
		/// Provides a collection which has the configured types
		/// </summary>
		public virtual IList<string> GetTypeNamesList()
		{
			IList<string> ret;
			if (null != TypeTemplateDict)
				ret = TypeTemplateDict.Keys.ToList();
			else
				ret = new List<string>();

			return ret;
		}

		/// <summary>
		/// Provides a collection of compiler types that are used by the variables
		/// </summary>
		public virtual IList<TypeClass> GetTypesList()
		{
			var ret = new List<TypeClass>();

			if (null != TypeTemplateDict)
			{
				foreach (var pair in TypeTemplateDict)
				{
					TypeClass compilerType = MathType.none;
					// Each stored type string is converted in dictionary order, so the list lines
					// up with GetTypeNamesList only while the dictionary is unchanged.
					compilerType = Net.Dependency.OperandTypeConverter.GetOperandType(pair.Value);
					ret.Add(compilerType);
				}
			}
			return ret;
		}

		/// <summary>
		/// Returns datatype conditions. This method must be overridden in part attributes classes for instructions with template types.
		/// </summary>
		public virtual IList<DataTypeConditions> GetDataTypeConditions(string templateName)
		{
			return new List<DataTypeConditions>();
		}

		/// <summary>
		/// Gets the cardinality
		/// </summary>
		/// <returns>-1 if the template variable does not exist</returns>
		public int GetCardinality(string templateName)
		{
			var singleCardinality = GetTemplateValue(TemplateType.Cardinality, templateName);
			int nCardinality = -1;
			// Blank and non-integer values both give -1, the same as a missing variable, so
			// callers cannot tell these cases apart.
			if (false == string.IsNullOrWhiteSpace(singleCardinality))
			{
				if (int.TryParse(singleCardinality, out nCardinality))
					return nCardinality;
			}
			return -1;
		}

		/// <summary>
		/// Determines the operand type for the name of the pin
		/// </summary>
		/// <param name="pinXmlName"></param>
		/// <returns></returns>
		public TypeClass GetOperandTypeForPin(string pinXmlName)
		{
			if (null != this.GenericInterface)
			{
				foreach (ILibraryParameterInfo libParamInfo in GenericInterface.LibraryParameterInfo)
				{
					if (libParamInfo.Name == pinXmlName)
					{
						string templateName = libParamInfo.TemplateReferenceType;
						// Uses the template reference type of the first library parameter whose
						// name matches the pin exactly (case-sensitive); a pin without a template
						// gives none through GetOperandSoftwareType.
						return this.GetOperandSoftwareType(templateName).TypeClass;
					}
				}
			}

			return MathType.none;
		}

		public virtual void AddType(string Name, ISplSwType ost)
		{
		}

		public bool BlockIfIsFbOrSFbWithLocalInstance(IIdent instance)
		{
			// A local instance is an FB or SFB call whose instance is accessed as a static
			// parameter of the calling block.
			if (this.BlockIfIsFbOrSFb() && this.Net.Dependency.IdentInfo.IsParaStatAccess(instance))
			{
				return true;
			}
			return false;
		}

		public bool BlockIfIsFbOrSFbWithGlobalInstance(IIdent instance)
		{
			if (this.BlockIfIsFbOrSFb())
			{
				// Instance DBs and global accesses both count as global instances.
				if (instance is IDBBlock)
				{
					return true;
				}
				if (instance is IGlobalAccess)
				{
					return true;
				}
			}
			return false;
		}

		public bool BlockIfIsFbOrSFb()
		{
			if (null == BlockIF)
			{
				return false;
			}
			// The cast throws when BlockIF does not implement IBlockInterfaceInfoInternal.
			BlockClass blockType = ((Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IBlockInterfaceInfoInternal)BlockIF).BlockType;
			switch (blockType)
			{
				// FB and SFB calls need an instance; FC and SFC calls are handled in
				// BlockIfIsFcOrSFc.
				case BlockClass.FB:
				case BlockClass.SFB:
					return true;
				default:
					return false;
			}
		}

		public bool BlockIfIsFcOrSFc()
		{
			if (null == BlockIF)
			{
				return false;
			}
			BlockClass blockType = ((Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IBlockInterfaceInfoInternal)BlockIF).BlockType;
			switch (blockType)
			{
				case BlockClass.FC:
				case BlockClass.SFC:
					return true;
				default:
					return false;
			}
		}
	}
}
