/*
 * Pin lookup for polymorphic parts. For sequence parts, and for names the part itself owns, the
 * name is parsed directly as a pin id; any other name is resolved through the part's LREF gate.
 * The id then goes to the same connection lookup the base helper uses.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization
{
    internal class PolymorphicPartSerializationHelper : PartSerializationHelper
    {
        internal PolymorphicPartSerializationHelper(PolymorphicPart polymorphicPart)
            : base(polymorphicPart)
        {
            if (polymorphicPart == null)
                throw new ArgumentNullException("polymorphicPart");

        }

        protected PolymorphicPart PolymorphicPart
        {
            // The cast holds because the constructor only accepts a PolymorphicPart.
            get { return (PolymorphicPart)Part; }
        }

        protected IFLDLREFGate LREFGate { get { return this.PolymorphicPart.LGate; } }

        public override bool GetConnection(string pinnameStr, out IFLDPartConnectionInternalUId pid, out IFLDPartConnection connection)
        {
            pid = null;
            connection = null;

            if (PolymorphicPart.IsSequence || PolymorphicPart.IsPartPin(pinnameStr))
            {
                pid = PinID.FromString(pinnameStr);
            }
            else
            {
                pid = LREFGate.GetLREFCallPinID(pinnameStr);
            }

            // If the gate yields no id, the method returns false with both outputs null.
            if (pid == null)
                return false;

            return Part.AccessHelper.TryGetConnection(pid, out connection);
        }
    }
}
