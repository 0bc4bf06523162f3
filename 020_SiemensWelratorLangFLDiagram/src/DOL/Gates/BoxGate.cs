using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
	/// <summary>
	/// Represents a gate for a box in a FLD program.
	/// </summary>
	internal abstract class BoxGate : Gate, IFLDBoxGate, IFLDGate
	{
		#region Constructors (1) 

		/// <summary>
		/// Initializes a new instance of the <see cref="BoxGate"/> class.
		/// </summary>
		/// <param name="family">The family.</param>
		/// <param name="type">The type.</param>
		protected BoxGate(IFLDFamily family, GateTypeInternal type)
			: base(family, type)
		{
			if (family == null)
			{
				throw new ArgumentNullException("family");
			}
			PartSelector = new PartSelectorPartAndNotPart(family.Type);
			WireSelector = new WireSelectorWireAndNotWire(family.Type);
		}

		#endregion Constructors 

		#region Methods (9) 

		// Public Methods (3) 

		public override bool CanHaveNegatedOutput(IFLDPart part)
		{
			return true;
		}

		/// <summary>
		/// With two types, index 0 is the destination type and index 1 the source type; when no
		/// destination type is set, index 0 gives the source type and index 1 gives the unset
		/// destination type. Example: SrcType INT, DestType REAL gives REAL for index 0 and INT for
		/// index 1.
		/// </summary>
		public override TypeClass GetPartType(IFLDPart part, int index, int totalTypes, IPlusStatement st)
		{
			if (part == null)
			{
				return TypeClass.undef;
			}
			if (totalTypes == 1)
			{
				return part.SrcType;
			}
			switch (index)
			{
				case 0:
					if (part.DestType != 0)
					{
						return part.DestType;
					}
					return part.SrcType;
				case 1:
					if (part.DestType != 0)
					{
						return part.SrcType;
					}
					return part.DestType;
				default:
					return TypeClass.undef;
			}
		}

		/// <summary>
		/// Checks stop at the first failure in this order: son count, sons, types. A wrong son
		/// count reports the gate's own NodeErrorcode.
		/// </summary>
		public override ErrorMessage CheckNode(IFLDNode current)
		{
			if (current == null)
			{
				throw new ArgumentNullException("current");
			}
			ErrorMessage errorMessage = null;
			int value = current.CountSons();
			GateTypeInternal gt = current.GateType;
			FamilyType value2 = current.FamilyType;
			IFLDNode son = null;
			if (!NodeCountOK(current, value))
			{
				return new ErrorMessage(null, NodeErrorcode(), gt.ToString());
			}
			errorMessage = CheckSons(current, errorMessage, gt, ref son);
			if (errorMessage != null)
			{
				return errorMessage;
			}
			return CheckTypes(current, errorMessage, gt);
		}

		
		// Protected Methods (3) 

		/// <summary>
		/// Checks if the node count is equal to the necessary count.
		/// </summary>
		/// <param name="parent">The parent node.</param>
		/// <param name="nSon">The n son.</param>
		/// <returns>
		/// 	<c>true</c> if the specified parent [n son] is ok; otherwise, <c>false</c>.
		/// </returns>
		protected virtual bool NodeCountOK(IFLDNode parent, int nSon)
		{
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}
			return nSon == NoOfNodes(parent.PartAttributes);
		}

		/// <summary>
		/// Checks the types of a node.
		/// </summary>
		/// <param name="current">The current node.</param>
		/// <param name="errorMessage">The error message.</param>
		/// <param name="gt">The gate type.</param>
		/// <returns>An error message if there is one.</returns>
		protected virtual ErrorMessage CheckTypes(IFLDNode current, ErrorMessage errorMessage, GateTypeInternal gt)
		{
			if (current == null)
			{
				throw new ArgumentNullException("current");
			}
			if (current.SrcType == TypeClass.ANY31 && current.FamilyType == FamilyType.ExtensibleInput)
			{
				return new ErrorMessage(null, 34, current.GateType.ToString(), gt.ToString());
			}
			return errorMessage;
		}

		/// <summary>
		/// Checks the sons of a node.
		/// </summary>
		/// <param name="current">The current node.</param>
		/// <param name="errorMessage">The error message.</param>
		/// <param name="gt">The gate type.</param>
		/// <param name="son">The son node.</param>
		/// <returns>An error message if there is one.</returns>
		protected virtual ErrorMessage CheckSons(IFLDNode current, ErrorMessage errorMessage, GateTypeInternal gt, ref IFLDNode son)
		{
			if (errorMessage != null)
			{
				return errorMessage;
			}
			if (current == null)
			{
				throw new ArgumentNullException("current");
			}
			son = current.First;
			if (son == null || !son.IsSetBoxNodeOrLeaf())
			{
				// A missing first son is reported with an empty gate type name.
				return new ErrorMessage(null, 33, son == null ? string.Empty : son.GateType.ToString(), gt.ToString());
			}
			if (son != null)
			{
				// The first son's subtree is checked recursively before the remaining sons are
				// looked at.
				errorMessage = son.Gate.CheckNode(son);
				if (errorMessage != null)
				{
					return errorMessage;
				}
			}
			// Sons after the first are numbered from 1 to look up the matching pin; a son that is
			// not a contact is accepted only if that pin is a boolean input.
			for (int sonNumber = 1; (son = son.Right) != null; sonNumber++)
			{
				IFLDPartConnection connectionForNode = GetConnectionForNode(current, sonNumber);
				bool isBoolInput = false;
				if (connectionForNode != null && connectionForNode.Pin.Dir == PinDirection.In && connectionForNode.Pin.Type == TypeClass.bool1)
				{
					isBoolInput = true;
				}
				if (!isBoolInput && son.GateType != GateTypeInternal.Contact)
				{
					return new ErrorMessage(null, 34, son.GateType.ToString(), gt.ToString());
				}
				if (son.First != null)
				{
					errorMessage = son.First.Gate.CheckNode(son.First);
					if (errorMessage != null)
					{
						return errorMessage;
					}
				}
			}
			return errorMessage;
		}

		// Private Methods (1) 

		private static IFLDPartConnection GetConnectionForNode(IFLDNode current, int sonNumber)
		{
			// When the node hangs off a parent connection, that connection is used for every son
			// number.
			if (current.ParentConnection != null)
			{
				return current.ParentConnection;
			}
			IFLDPartConnectionInternalUId uId = null;
			if (current.Part != null)
			{
				if (!current.Part.TryGetSingleCard(out var card))
				{
					card = 0;
				}
				uId = current.Gate.GetPinID(TargetType.MC7Plus, sonNumber, current.PartAttributes);
			}
			IFLDPartConnection con = null;
			if (uId != null)
			{
				current.Part.AccessHelper.TryGetConnection(uId, out con);
			}
			return con;
		}

		// Public Methods (2) 

		/// <summary>
		/// Returns the error code of the node.
		/// </summary>
		/// <returns>The error code.</returns>
		public virtual int NodeErrorcode()
		{
			return 0;
		}

		public override OrigFldContentPartsType GetOrigFldPartsType(IFLDWire w)
		{
			if (w == null)
				throw new ArgumentNullException("w");

			// Only the first connection of the wire decides the kind: EN or ENO means a wire out
			// of the part, OUT means a wire out of the negation, anything else gives None.
			if (w.Connections.Count >= 1 && w.Connections[0] is IFLDPartConnection)
			{
				if (((IFLDPartConnection)w.Connections[0]).UId.Name == PinNames.EN ||
					((IFLDPartConnection)w.Connections[0]).UId.Name == PinNames.ENO)
				{
					return OrigFldContentPartsType.Wire_outOfThePart;
				}
				if (((IFLDPartConnection)w.Connections[0]).UId.Name == PinNames.OUT)
				{
					return OrigFldContentPartsType.Wire_outOfTheNegation;
				}
			}

			return OrigFldContentPartsType.None;
		}

		#endregion Methods 
	}
}
