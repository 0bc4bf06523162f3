/*
 * Update view of an instruction part on top of the call part: it adds the instruction ident,
 * nullable EN and ENO states, LREF attributes and gate, library parameter info after expansion and
 * access to template parameters. Template parameters come either as dictionaries keyed by name or
 * as separate lists of names, types, operation names and types, and cardinality names and values,
 * each shape returned together with the compiler type.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface
{
	/// <summary>
	/// IFLDNetUpdateCallPart already extends IFLDNetUpdatePart, so naming it again adds no members.
	/// </summary>
	internal interface IFLDNetUpdateInstructionPart : IFLDNetUpdateCallPart , IFLDNetUpdatePart
	{
		IInstruction Instruction        { get; set; }
		/// <summary>
		/// Nullable, so an EN or ENO state can be left unset besides true or false.
		/// </summary>
		bool?          EN               { get; set; }
		bool?          ENO              { get; set; }
		IFLDPartAttributes  LREFAttributes   { get; }
		IFLDLREFGate        LGate            { get;}


		void    SequenceOrCall                          ();
		ILibraryParameterInfo[] GetLibraryParameterInfosAfterExpand();
		void    GetTemplateParameterDictionaries(
					out System.String                        typeOfCompiler, 
					out System.Collections.Generic.IDictionary<System.String, ISplSwType> paramNameType, 
					out System.Collections.Generic.IDictionary<System.String, System.String> operationNameType, 
					out System.Collections.Generic.IDictionary<System.String, System.Int32> cardinalityNameValue);

		void    GetTemplateParameterLists(out System.Collections.Generic.IList<System.String> paramNameP, 
										  out System.Collections.Generic.IList<ISplSwType> paramTypeP, 
										  out System.Collections.Generic.IList<System.String> operationNameP, 
										  out System.Collections.Generic.IList<System.String> operationTypeP, 
										  out System.Collections.Generic.IList<System.String> cardinalityName, 
										  out System.Collections.Generic.IList<System.Int32> cardinalityValue, 
										  out System.String                         typeOfCompiler);

		void     DoUpdateConnectionsForConsistencyReason();
		System.String   GetCompilerTypeOrDefault();
		void     SavePinList();
	}
}
