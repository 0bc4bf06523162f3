/*
 * Collects a call part's data while an exchange-side builder calls its Add methods, then exposes
 * the same object read-only through ICallPartOutput. Each Add method stores or overwrites a value
 * and returns true. AddCalleeReference and AddInstanceReference hand back a new reference object
 * for the caller to fill in. The output members cast or wrap the stored data instead of copying
 * it, so they show whatever has been added by the time they are read.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeImpl.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.SharedModel.DataImpl
{
    internal class FldCallPart : FldPart, IExchangePartToTextLadCallCallPart, ICallPartData, IPartFldElement<IExchangePartToTextLadCallCallPart, ICallPartData>, ICallPartOutput
    {
        /// <summary>
        /// Both pin lists start empty with capacity 0 and only grow through the two Add methods
        /// below.
        /// </summary>
        public IList<IPinData> NegatedParameterConnections { get; } = new List<IPinData>(0);

        public IList<IPinData> InvisibleParameterConnections { get; } = new List<IPinData>(0);

        public ICallTypeReferenceData CalleeReferenceData { get; private set; }

        public ICallTypeReferenceData InstanceReferenceData { get; private set; }

        public int BlockInterfaceInfoIdentRefId { get; private set; }

        public string DisplayName { get; private set; }

        public FldCallPart(IPartFldElementServices services) : base(services)
        {
        }

        /// <summary>
        /// Always returns true, so callers get no signal of failure; a second call silently
        /// replaces the earlier id.
        /// </summary>
        public bool AddBlockInterfaceInfoIdentRefId(int refId)
        {
            BlockInterfaceInfoIdentRefId = refId;
            return true;
        }

        /// <summary>
        /// Each call creates a fresh reference and drops any earlier one, so values filled into a
        /// previously returned object no longer reach CalleeReferenceData.
        /// </summary>
        public IExchangePartToTextLadCallCallTypeReference AddCalleeReference()
        {
            var callTypeReference = new FldCallTypeReference();
            CalleeReferenceData = callTypeReference;
            return callTypeReference;
        }

        public IExchangePartToTextLadCallCallTypeReference AddInstanceReference()
        {
            var callTypeReference = new FldCallTypeReference();
            InstanceReferenceData = callTypeReference;
            return callTypeReference;
        }

        /// <summary>
        /// Appends without checking for an existing entry, so the same pin name added twice appears
        /// twice.
        /// </summary>
        public bool AddNegationForParameterConnection(string pinName)
        {
            NegatedParameterConnections.Add(new PinData(pinName));
            return true;
        }

        public bool AddInvisibleForParameterConnection(string pinName)
        {
            InvisibleParameterConnections.Add(new PinData(pinName));
            return true;
        }

        public bool AddDisplayName(string displayString)
        {
            DisplayName = displayString;
            return true;
        }

        /// <summary>
        /// Exchange and Access both return this object, so writes through the exchange view are
        /// seen at once through the data view.
        /// </summary>
        IExchangePartToTextLadCallCallPart IPartFldElement<IExchangePartToTextLadCallCallPart, ICallPartData>.Exchange => this;

        ICallPartData IPartFldElement<IExchangePartToTextLadCallCallPart, ICallPartData>.Access => this;

        /// <summary>
        /// The cast succeeds because the Add methods only store FldCallTypeReference, which
        /// implements the output interface; if no reference was added, the cast of null yields
        /// null.
        /// </summary>
        ICallTypeReferenceOutput ICallPartOutput.CalleeReferenceData => (ICallTypeReferenceOutput)CalleeReferenceData;

        ICallTypeReferenceOutput ICallPartOutput.InstanceReferenceData => (ICallTypeReferenceOutput)InstanceReferenceData;

        /// <summary>
        /// Cast is deferred until enumeration, so pins added after this property is read still show
        /// up; an element not implementing IPinOutput would throw only when reached.
        /// </summary>
        IEnumerable<IPinOutput> ICallPartOutput.NegatedParameterConnections => NegatedParameterConnections.Cast<IPinOutput>();

        IEnumerable<IPinOutput> ICallPartOutput.InvisibleParameterConnections => InvisibleParameterConnections.Cast<IPinOutput>();
    }
}
