/*
 * Presents an FLD net to the net reader as elements, operands and wires with string ids. The
 * built-in Powerrail and Openbranch elements come first, then labels and parts keyed by their UId
 * text; references are listed separately as operands. Wires start with one synthetic wire per
 * label linking it to the power rail, followed by each real wire, whose pins target those same
 * ids. All three properties are iterators, so each enumeration creates new wrapper objects.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.Common.ElementProvider;
using Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.Common.SemanticAwareNetReader;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.NetBased.ElementProvider
{
    // The net reader's pin (the namespace Siemens.Welrator.Lang.FLDiagram holds a pin type of the same name).
    using IPin = Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.Common.SemanticAwareNetReader.IPin;
    // The open branch element (the namespace Siemens.Welrator.Lang holds a namespace of the same name).
    using BuiltIn = Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.Common.ElementProvider.BuiltIn;

    internal class NetElementProvider : INetElementsProvider
    {
        private readonly IFLDNet m_Net;
        private readonly INetElement m_Openbranch;
        private readonly INetElement m_Powerrail;

        public NetElementProvider(IFLDNet net)
        {
            m_Net = net ?? throw new ArgumentNullException(nameof(net));

            // The power rail wraps the net itself under the id "Powerrail", the same literal
            // GetPins uses for powerline pins, so the two must stay equal.
            m_Powerrail = new NetElement(m_Net, "Powerrail");
            // "Openbranch" is also the target GetPins gives to open-branch pins.
            m_Openbranch = new BuiltIn("Openbranch");
        }

        public IEnumerable<INetElement> Elements
        {
            get
            {
                yield return m_Powerrail;
                yield return m_Openbranch;
                foreach (var label in m_Net.Labels.Values)
                {
                    yield return new NetElement(label, label.UId.ToString());
                }
                foreach (var part in m_Net.Parts.Values)
                {
                    yield return new NetElement(part, part.UId.ToString());
                }
            }
        }

        public IEnumerable<INetElement> Operands
        {
            get
            {
                foreach (var reference in m_Net.References.Values)
                {
                    yield return new NetElement(reference, reference.UId.ToString());
                }
            }
        }

        public IEnumerable<IWire> Wires
        {
            get
            {
                foreach (var label in m_Net.Labels.Values)
                {
                    // Each label gets a two-pin wire: one pin targets the power rail id with name
                    // pinToLabel, the other targets the label's own id with name pinToPowerrail.
                    yield return new BuiltInWire(new Pin[] { new Pin(label, m_Powerrail.Id, "pinToLabel"), new Pin(label, label.UId.ToString(), "pinToPowerrail") });
                }

                foreach (var wire in m_Net.Wires.Values)
                {
                    yield return new Wire(wire, GetPins(wire));
                }
            }
        }

        private IEnumerable<IPin> GetPins(IFLDWire wire)
        {
            // A powerline wire gets an extra unnamed pin to the power rail before its connection
            // pins.
            if (wire.Powerline)
            {
                yield return new Pin(wire, "Powerrail", string.Empty);
            }

            foreach (var con in wire.Connections)
            {
                // A connection on a PB_IN pin is redirected to the Openbranch element instead of
                // its own part.
                if (con?.AsPartConnection?.UId != null && con.AsPartConnection.UId.Name == PinNames.PB_IN)
                {
                    yield return new Pin(wire, "Openbranch", string.Empty);
                }
                else
                {
                    // By default the pin name is the connection's XMLKey, or empty for a reference
                    // connection; the target is the owning part's UId, or the reference's UId when
                    // there is no part connection.
                    string pinName = con.AsPartConnection?.XMLKey ?? string.Empty;
                    // For a call parameter pin the name becomes the parameter's name from the
                    // block interface, but only when the lookup succeeds; otherwise XMLKey stays.
                    if(IsCallPartParameter(con) && TryGetPinNameForCallPartParameter(con, out var outPinName))
                    {
                        pinName = outPinName;
                    }
                    yield return new Pin(con, con.AsPartConnection?.Part.UId.ToString() ?? con.AsReference.UId.ToString(), pinName);
                }
            }
        }
        
        /// <summary>
        /// True only for a PIN_IN connection on a call part that is not also an instruction part; a
        /// missing connection, part connection or part gives false.
        /// </summary>
        internal static bool IsCallPartParameter(IFLDWireConnection con)
        {
            if (con?.AsPartConnection?.Part == null)
            {
                return false;
            }
            
            var part = con.AsPartConnection.Part;
            if (part.AsInstructionPart != null)
            {
                return false;
            }
            
            if (part.AsCallPart == null)
            {
                return false;
            }

            return con.AsPartConnection.UId.Name == PinNames.PIN_IN;
        }

        /// <summary>
        /// PinNumber is 1-based, so pin 1 maps to BlockParameterInfos[0]. For example, pin 3 with
        /// two parameter infos fails because 2 &gt; 2 is false, leaving pinName null; a missing pin
        /// number or one below 1 fails the same way.
        /// </summary>
        internal static bool TryGetPinNameForCallPartParameter(IFLDWireConnection con, out string pinName)
        {
            var result = false;
            pinName = null;
            if (con.AsPartConnection.UId.PinNumber.HasValue && con.AsPartConnection.UId.PinNumber.Value >= 1)
            {
                var pinNumber = con.AsPartConnection.UId.PinNumber.Value;
                var parameterInfos = con.AsPartConnection.Part?.AsCallPart?.BlockIF?.BlockParameterInfos;
                if (parameterInfos != null && parameterInfos.Count > pinNumber - 1)
                {
                    pinName = parameterInfos[pinNumber - 1].Name;
                    result = true;
                }
            }

            return result;
        }
    }
}
