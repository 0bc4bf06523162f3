using System;
using Siemens.Welrator.Lang.FLDiagram.Compiler;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
	/// <summary>
	/// Class for FBD Contact
	/// </summary>
	internal class ContactGate : Gate, IFLDContactGate, IFLDGate
	{
		#region constructor
		/// <summary>
		/// Constructor for FBD Contact
		/// </summary>
		/// <param name="family"></param>
		/// <param name="type"></param>
		public ContactGate(IFLDFamily family, GateTypeInternal type)
			: base(family, type)
		{
			// Contact wires are selected with the contact-specific selector, replacing whatever
			// the base constructor set.
			WireSelector = new WireSelectorContactWire();
		}
		#endregion //constructor

		#region public methodes

		#region IFBDGate Members

		/// <summary>
		/// gets the right logic Operator depending on what type the operator will be
		/// </summary>
		/// <param name="bFirst"></param>
		/// <param name="bNegated"></param>
		/// <param name="ot"></param>
		/// <returns></returns>
		public override CodeGenPlus.DOLExternal.MC7plus.PlusOperator GetPlusLogicInOperator(bool bFirst, bool bNegated, TypeClass ot)
		{
			CodeGenPlus.DOLExternal.MC7plus.PlusOperator res;
			// Timer and counter operands get their own operator families; every other type class,
			// including ErrorType, falls back to the plain bit operators.
			switch (ot)
			{
				case TypeClass.Timer:
					// The first contact in a chain opens the logic operation with the J or U form;
					// later contacts combine with the O form. A negated contact takes the _N
					// variant of the same operator.
					if (bFirst)
						res = (bNegated) ? CodeGenPlus.DOLExternal.MC7plus.PlusOperator.J_T_N : CodeGenPlus.DOLExternal.MC7plus.PlusOperator.J_T;
					else
						res = (bNegated) ? CodeGenPlus.DOLExternal.MC7plus.PlusOperator.O_T_N : CodeGenPlus.DOLExternal.MC7plus.PlusOperator.O_T;
					break;
				case TypeClass.Counter:
					if (bFirst)
						res = (bNegated) ? CodeGenPlus.DOLExternal.MC7plus.PlusOperator.J_C_N : CodeGenPlus.DOLExternal.MC7plus.PlusOperator.J_C;
					else
						res = (bNegated) ? CodeGenPlus.DOLExternal.MC7plus.PlusOperator.O_C_N : CodeGenPlus.DOLExternal.MC7plus.PlusOperator.O_C;
					break;
				default:
					if (bFirst)
						res = (bNegated) ? CodeGenPlus.DOLExternal.MC7plus.PlusOperator.U_N : CodeGenPlus.DOLExternal.MC7plus.PlusOperator.U;
					else
						res = (bNegated) ? CodeGenPlus.DOLExternal.MC7plus.PlusOperator.O_N : CodeGenPlus.DOLExternal.MC7plus.PlusOperator.O;
					break;
			}

			return res;
		}

		/// <summary>
		/// ContactGate wires are out of the part
		/// </summary>
		/// <param name="w">wire</param>
		/// <returns>
		/// OrigFldContentPartsType.Wire_outOfThePart
		/// </returns>
		public override OrigFldContentPartsType GetOrigFldPartsType(IFLDWire w)
		{
			// Every wire of a contact is reported as out of the part, whatever wire is passed in.
			return OrigFldContentPartsType.Wire_outOfThePart;
		}

		/// <summary>
		/// Calls the gate specific implementation of <see cref="INodeCheck"/>
		/// </summary>
		/// <param name="factory">A factory that gives us access to the implementation details of the checks</param>
		/// <returns>
		///A check for Gates of type <see cref="GateType.Contact" />
		/// </returns>
		public override INodeCheck GetSanityCheckForNode(ICheckImplFactory factory)
		{
			if (factory == null)
			{
				// Thrown before the factory is used, so a missing factory fails here rather than
				// inside the check lookup.
				throw new ArgumentNullException("factory");
			}
			return factory.GetContactGateCheck();
		}

		#endregion

		/// <summary>
		/// Checks the node
		/// </summary>
		/// <param name="current"></param>
		/// <returns>
		///   <br />
		/// </returns>
		public override ErrorMessage CheckNode(IFLDNode current)
		{
			ErrorMessage errorMessage = null;
			// The result of this call is not kept; errorMessage is still null here, so the
			// sub-node check below always runs.
			current.Gate.ValidForPlusTargets();
			if (errorMessage == null)
			{
				errorMessage = current.Gate.CheckSubNodes(current);
			}
			return errorMessage;
		}

		/// <summary>
		/// Generate IEC storage.
		/// </summary>
		/// <param name="current"></param>
		/// <param name="frag"></param>
		/// <param name="storageGenerator"></param>
		public override void GenerateClientStorage(IFLDNode current, IFLDPlusFragment frag, IStorageGenerator storageGenerator)
		{
			// IEC and ProDiag storage are generated by the same routine, so a change to one
			// changes both.
			GenerateStorage(current, frag, storageGenerator);
		}

		/// <summary>
		/// Generate ProDiag storage.
		/// </summary>
		/// <param name="current"></param>
		/// <param name="frag"></param>
		/// <param name="storageGenerator"></param>
		public override void GenerateProDiagClientStorage(IFLDNode current, IFLDPlusFragment frag, IStorageGenerator storageGenerator)
		{
			GenerateStorage(current, frag, storageGenerator);
		}
		#endregion //public methods

		private static void GenerateStorage(IFLDNode current, IFLDPlusFragment frag, IStorageGenerator storageGenerator)
		{
			// Storage is generated only for Bool operands; a missing node, reference or operand
			// maps to ErrorType and is skipped.
			if (GetDataTypeOfOperand(current?.GetFLDRef()?.Operand) != TypeClass.Bool) return;

			var contactIdent = current?.TreeReference?.Ident;
			// Without a tree ident there is nothing to store, so nothing is added to the fragment.
			if (null == contactIdent) return;

			// The debug element ties the storage to the net UId and the contact reference UId, so
			// both must be present once the ident check passes.
			var plusStatements = storageGenerator
				.GenerateIdentStorage(contactIdent, new PlcLanguages.BlockLogic.DebugInfo.Plus.LanguageElement(current.TreeReference.Net.UId, current.GetFLDRef().UId)
				);
			// Generated statements are appended in the order returned, after any statements
			// already in the fragment.
			foreach (var plusStatement in plusStatements)
			{
				frag.Compiler.StatementArray.Add(plusStatement);
			}
		}

		private static TypeClass GetDataTypeOfOperand(IOperand operand)
		{
			return operand == null ? TypeClass.ErrorType : operand.Type.TypeClass;
		}
	}
}
