using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CounterGates
{
	/// <summary>
	/// Son checks for this counter box. Each son after the first is matched to a pin by its
	/// position.
	/// </summary>
	internal class CUDGate : CounterGate
	{
		#region CTOR
		public CUDGate(IFLDFamily family, GateTypeInternal type) : base(family, type)
		{

		}
		#endregion

		/// <summary>
		/// A prior error ends the check at once. The first son is checked by its own gate. Later
		/// sons are checked against their pins, then their first child is checked recursively.
		/// Success returns null.
		/// </summary>
		protected override ErrorMessage CheckSons(IFLDNode current, ErrorMessage errorMessage, GateTypeInternal gt, ref IFLDNode son)
		{
			if (errorMessage != null) return errorMessage;

			int sonPos = 0;

			// the rule, 'every node needs a son' is already checked before, and when no 
			// son is available, we cannot call CheckNode.
			son = current.First;
			if (son == null || !son.IsSetBoxNodeOrLeaf())
			{
				return new ErrorMessage(null, 33 /*ParserMessages.ERR_NTB_SONURLAUBER1_P2*/, son != null ? son.GateType.ToString() : string.Empty, gt.ToString());
			}

			if (son != null)
			{
				errorMessage = son.Gate.CheckNode(son); // Bug + Feature X-43-9801
				if (errorMessage != null) return errorMessage;
			}

			sonPos = 1;

			// Set once a CU son carries an ident reference and never cleared, so the PV rule
			// applies only when CU comes before PV.
			bool CUConnectedFirst = false;
			while ((son = son.Right) != null)
			{
				IFLDPartConnectionInternalUId pinID = null;
				//we need the pins of the part in order to find out wether a pin is output or input
				if (current.Part != null) pinID = current.Gate.GetPinID(TargetType.MC7Plus, sonPos, current.PartAttributes);

				IFLDPartConnection pinConn = null;
				if (pinID != null)
				{
					current.Part.AccessHelper.TryGetConnection(pinID, out pinConn);

					//CU is connected
					if (pinID.Name == PinNames.CU && son.TreeReference != null && son.TreeReference.Ident != null)
					{
						CUConnectedFirst = true;
					}
				}


				//we have either populated variables in CU or CD. if the variables contain comparative bits we need to make sure that CU is populated
				//if we iterate with sonPos <=2 all correct sons of the node are already populated. If the node received a populated variable in CU or CD but not namely for the Ident type in CU a Mcc error must occur - X-43-11085
				bool isOutput = false; //if we know that the pin is an output we shall NOT throw an error, because outputs can be populated as variables in CV or PV.
				// Only BOOL output pins are exempt from the checks below.
				if (pinConn != null && pinConn.Pin.Dir.Equals(PinDirection.OUT) && pinConn.Pin.Type == TypeClass.BOOL)
				{
					isOutput = true;
				}
			

				switch (pinID?.Name)
				{
					case PinNames.PV:
						// When CU has a reference, a PV son that is not a contact must have an
						// ident reference too.
						if (!isOutput && CUConnectedFirst && son.GateType != GateTypeInternal.Contact && (son.TreeReference== null || son.TreeReference.Ident == null))
						{
							//"The data type of the graphic element is not allowed here", "Linked not allowed for {0}", "Verknüpfung bei {0} unzulässig."
							return new ErrorMessage(null, 34 /*ParserMessages.ERR_NTB_SONURLAUBER2_P2*/, son.GateType.ToString(), gt.ToString());
						}
						break;

					//variables of pctr like PV can reference contacts, which creates an empty expression - X-42-119923
					default:
						// A pin that is not an input accepts only a contact, unless it is a BOOL
						// output.
						if (!isOutput && pinConn != null && pinConn.Pin.Dir != PinDirection.IN && son.GateType != GateTypeInternal.Contact)
						{
							//"The data type of the graphic element is not allowed here", "Linked not allowed for {0}", "Verknüpfung bei {0} unzulässig."
							return new ErrorMessage(null, 34 /*ParserMessages.ERR_NTB_SONURLAUBER2_P2*/, son.GateType.ToString(), gt.ToString());
						}
						break;
				}

				if (son.First != null)
				{
					errorMessage = son.First.Gate.CheckNode(son.First);
					if (errorMessage != null) return errorMessage;
				}

				sonPos++;
			}

			return null;
		}
	}
}
