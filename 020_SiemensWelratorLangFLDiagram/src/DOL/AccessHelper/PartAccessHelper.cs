/*
 * Looks up a part's connections and wires by pin identifier, pin instance, pin name, or pin name
 * with a number, and reads template names and auto-mode settings for the part. Every connection
 * lookup ends in TryGetConnection(IFLDPartConnectionInternalUId, ...), which reads the part's
 * Connections dictionary. Each Get variant wraps its Try variant and throws PartException when the
 * lookup fails. The explicitly implemented interface sections give the same lookups to migration
 * and net-update code by casting the results to those interface types. Template and auto-mode
 * queries pass through to the part's attributes, its gate and a compiler utility.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.AccessHelper
{
    /// <summary>
    /// Read access to the connections, wires and pin templates of one part; it holds no state of
    /// its own and always reads the part's live connections.
    /// </summary>
    internal class PartAccessHelper : IFLDPartAccessHelper, VELVOTROMigrationPartAccessHelper, IFLDNetUpdatePartAccessHelper
    {
        public PartAccessHelper(IFLDPart part)
        {
            // A null part is rejected here, so every member can use Part without testing it for
            // null.
            Part = part ?? throw new ArgumentNullException("part");
        }

        protected IFLDPart Part { get; }

        public int ConnectionsCount
        {
            get { return Part.Connections.Count; }
        }

        public IFLDPartConnection GetConnection(IFLDPartConnectionInternalUId pinID)
        {
            // A null pinID also ends up in the exception, because TryGetConnection returns false
            // for it.
            IFLDPartConnection connection;
            if (!TryGetConnection(pinID, out connection))
                throw new PartException("The part has no connection for pin " + pinID + ".");
            return connection;
        }

        public IFLDPartConnection GetConnection(IFLDPinInstance pin)
        {
            // Unlike TryGetConnection(IFLDPinInstance, ...), this overload needs a non-null pin,
            // since pin.UId is read before any lookup.
            return GetConnection(pin.UId);
        }

        public IFLDPartConnection GetConnection(PinNames pinName)
        {
            return GetConnection(PinID.Get(pinName));
        }

        public IFLDPartConnection GetConnection(PinNames pinName, int pinNumber)
        {
            return GetConnection(new NumberedPinID(pinName, pinNumber));
        }

        public IFLDPartConnection GetLineOutConnection()
        {
            // The gate facade supplies the line-out pin id. A part with no connection for that pin
            // throws PartException.
            return GetConnection(Part.GateFacade.GetLineOutPinID());
        }

        public IFLDPartConnection GetLineInConnection()
        {
            return GetConnection(Part.GateFacade.GetLineInPinID());
        }

        public IFLDWire GetWire(IFLDPartConnectionInternalUId pinID)
        {
            // A pin that has a connection but no wire returns null here instead of throwing, while
            // TryGetWire reports false for the same pin.
            return GetConnection(pinID).Wire;
        }

        public IFLDWire GetWire(PinNames pinName)
        {
            return GetConnection(pinName).Wire;
        }

        public IFLDWire GetWire(PinNames pinName, int pinNumber)
        {
            return GetConnection(pinName, pinNumber).Wire;
        }

        public IEnumerable<IFLDPartConnection> GetConnections()
        {
            return Part.Connections.Values;
        }

        public bool TryGetConnection(PinNames pinName, out IFLDPartConnection connection)
        {
            return TryGetConnection(PinID.Get(pinName), out connection);
        }

        public bool TryGetConnection(IFLDPartConnectionInternalUId pinID, out IFLDPartConnection connection)
        {
            // The out value is set first because the null test can short-circuit before
            // TryGetValue assigns it. A failed lookup therefore always yields null.
            connection = null;
            return pinID != null && Part.Connections.TryGetValue(pinID, out connection);
        }

        public bool TryGetConnection(IFLDPinInstance pin, out IFLDPartConnection connection)
        {
            // Without this assignment, a null pin would leave the out parameter unassigned when
            // the && short-circuits.
            connection = null;
            return pin != null && TryGetConnection(pin.UId, out connection);
        }

        public bool TryGetConnection(PinNames pinName, int pinNumber, out IFLDPartConnection connection)
        {
            return TryGetConnection(new NumberedPinID(pinName, pinNumber), out connection);
        }

        public bool TryGetLineOutConnection(out IFLDPartConnection lineOutConnection)
        {
            return TryGetConnection(Part.GateFacade.GetLineOutPinID(), out lineOutConnection);
        }

        public bool TryGetLineInConnection(out IFLDPartConnection lineInConnection)
        {
            return TryGetConnection(Part.GateFacade.GetLineInPinID(), out lineInConnection);
        }

        public bool TryGetWire(IFLDPartConnectionInternalUId pinID, out IFLDWire wire)
        {
            IFLDPartConnection connection;
            // False covers two cases, a missing connection and a connection without a wire, so
            // true always comes with a non-null wire.
            wire = TryGetConnection(pinID, out connection) ? connection.Wire : null;
            return wire != null;
        }

        public bool TryGetWire(PinNames pinName, out IFLDWire wire)
        {
            return TryGetWire(PinID.Get(pinName), out wire);
        }

        public bool TryGetWire(PinNames pinName, int pinNumber, out IFLDWire wire)
        {
            return TryGetWire(new NumberedPinID(pinName, pinNumber), out wire);
        }

        public bool HasEnConnection()
        {
            IFLDWire wire;
            // EN counts as connected only when its connection exists and carries a wire. A
            // connection entry alone is not enough.
            return TryGetWire(PinNames.EN, out wire);
        }

        public bool HasEnoConnection()
        {
            IFLDWire wire;
            return TryGetWire(PinNames.ENO, out wire);
        }

        /// <summary>
        /// The references wired to the input pins of the part, in pin order.
        /// </summary>
        public IList<IReference> GetInputReferences()
        {
            // Keeps connections whose pin is an input and which have a wire, then takes
            // AsReference of every connection on those wires. OfType drops the null results, so a
            // wire that joins an input to another part's pin adds nothing. A wire that also
            // reaches an operand adds that reference. The order is the dictionary's enumeration
            // order.
            return Part.Connections.Values
                .Where(c => c.Pin != null && c.Pin.IsInDir && c.Wire != null)
                .SelectMany(c => c.Wire.Connections.Select(w => w.AsReference))
                .OfType<IReference>()
                .ToList();
        }

        public string GetTemplateAssociatedWithMetaPin(TemplateType type, PinNames pinName)
        {
            return GetTemplateAssociatedWithMetaPin(type, PinID.Get(pinName));
        }

        public string GetTemplateAssociatedWithMetaPin(TemplateType type, PinNames pinName, int pinNumber)
        {
            return GetTemplateAssociatedWithMetaPin(type, new NumberedPinID(pinName, pinNumber));
        }

        public string GetTemplateAssociatedWithMetaPin(TemplateType type, IFLDPartConnectionInternalUId pid)
        {
            string templateName;
            // Throws both when no pin matches pid and when the pin names no template, or an empty
            // one, for the requested type.
            if (!TryGetTemplateAssociatedWithMetaPin(type, pid, out templateName))
                throw new PartException("No " + type + " template is associated with pin " + pid + ".");
            return templateName;
        }

        /// <summary>
        /// Reads the template named by the pin of the part's family: the type template for
        /// TemplateType.Type, the cardinality template for TemplateType.Cardinality.
        /// </summary>
        public bool TryGetTemplateAssociatedWithMetaPin(TemplateType type, IFLDPartConnectionInternalUId pid, out string templateName)
        {
            templateName = null;
            IFLDPinInstance pin = null;
            IFLDPartConnection connection;
            // The pin of the part's live connection is preferred. The family's pin list is the
            // fallback when there is no connection or the connection has no Pin.
            if (TryGetConnection(pid, out connection))
                pin = connection.Pin;
            if (pin == null)
                Part.GateFacade.FamilyFacade.GetPins().TryGetValue(pid, out pin);
            if (pin == null)
                return false;
            // Any TemplateType other than Type and Cardinality leaves templateName null, so the
            // method returns false.
            if (type == TemplateType.Type)
                templateName = pin.TemplateReferenceType;
            else if (type == TemplateType.Cardinality)
                templateName = pin.TemplateReferenceCardinality;
            // An empty template name counts as no template, unlike TryGetTemplateValue below,
            // where only null means missing.
            return !string.IsNullOrEmpty(templateName);
        }

        public bool TryGetTemplateAssociatedWithMetaPin(TemplateType type, PinNames pinNames, out string templateName)
        {
            return TryGetTemplateAssociatedWithMetaPin(type, PinID.Get(pinNames), out templateName);
        }

        public bool TryGetTemplateAssociatedWithMetaPin(TemplateType type, PinNames pinNames, int pinNumber, out string templateName)
        {
            return TryGetTemplateAssociatedWithMetaPin(type, new NumberedPinID(pinNames, pinNumber), out templateName);
        }

        #region VELVOTROMigrationPartAccessHelper

        bool VELVOTROMigrationPartAccessHelper.TryGetConnection(string pinName, int number, out VELVOTROMigrationPartConnection connection)
        {
            IFLDPartConnection con = null;
            PinNames name;
            // The pin name string is parsed case-insensitively into PinNames, so "en" and "EN"
            // both match PinNames.EN. A name that does not parse gives false without a lookup.
            bool found = Enum.TryParse(pinName, true, out name) && TryGetConnection(name, number, out con);
            // The connection object must also implement VELVOTROMigrationPartConnection, otherwise
            // this cast throws InvalidCastException.
            connection = found ? (VELVOTROMigrationPartConnection)con : null;
            return found;
        }

        bool VELVOTROMigrationPartAccessHelper.TryGetConnection(string pinName, out VELVOTROMigrationPartConnection connection)
        {
            IFLDPartConnection con = null;
            PinNames name;
            bool found = Enum.TryParse(pinName, true, out name) && TryGetConnection(name, out con);
            connection = found ? (VELVOTROMigrationPartConnection)con : null;
            return found;
        }

        #endregion

        #region IFLDNetUpdatePartAccessHelper

        IEnumerable<IFLDNetUpdatePartConnection> IFLDNetUpdatePartAccessHelper.GetConnections()
        {
            // Cast is lazy, so a connection that does not implement IFLDNetUpdatePartConnection
            // throws only when the sequence is enumerated.
            return GetConnections().Cast<IFLDNetUpdatePartConnection>();
        }

        bool IFLDNetUpdatePartAccessHelper.TryGetConnection(PinNames pinName, out IFLDNetUpdatePartConnection connection)
        {
            IFLDPartConnection con;
            bool found = TryGetConnection(pinName, out con);
            // Casting null gives null, so a failed lookup returns false with a null connection and
            // never throws here.
            connection = (IFLDNetUpdatePartConnection)con;
            return found;
        }

        bool IFLDNetUpdatePartAccessHelper.TryGetConnection(PinNames pinName, int pinIndex, out IFLDNetUpdatePartConnection connection)
        {
            IFLDPartConnection con;
            bool found = TryGetConnection(pinName, pinIndex, out con);
            connection = (IFLDNetUpdatePartConnection)con;
            return found;
        }

        IFLDNetUpdatePartConnection IFLDNetUpdatePartAccessHelper.GetConnection(PinNames pinName)
        {
            // Missing pins throw PartException from GetConnection before the cast is reached.
            return (IFLDNetUpdatePartConnection)GetConnection(pinName);
        }

        IFLDNetUpdatePartConnection IFLDNetUpdatePartAccessHelper.GetConnection(PinNames pinName, int number)
        {
            return (IFLDNetUpdatePartConnection)GetConnection(pinName, number);
        }

        IFLDNetUpdatePartConnection IFLDNetUpdatePartAccessHelper.GetConnection(IFLDPartConnectionInternalUId pinID)
        {
            return (IFLDNetUpdatePartConnection)GetConnection(pinID);
        }

        bool IFLDNetUpdatePartAccessHelper.TryGetWire(IFLDPartConnectionInternalUId pinID, out IFLDNetUpdateWire wire)
        {
            IFLDWire w;
            bool found = TryGetWire(pinID, out w);
            // A lookup that finds no wire passes null through the cast, so wire is null whenever
            // found is false.
            wire = (IFLDNetUpdateWire)w;
            return found;
        }

        bool IFLDNetUpdatePartAccessHelper.TryGetWire(PinNames pinName, out IFLDNetUpdateWire wire)
        {
            IFLDWire w;
            bool found = TryGetWire(pinName, out w);
            wire = (IFLDNetUpdateWire)w;
            return found;
        }

        bool IFLDNetUpdatePartAccessHelper.TryGetWire(PinNames pinName, int number, out IFLDNetUpdateWire wire)
        {
            IFLDWire w;
            bool found = TryGetWire(pinName, number, out w);
            wire = (IFLDNetUpdateWire)w;
            return found;
        }

        IFLDNetUpdatePartConnection IFLDNetUpdatePartAccessHelper.GetFirstInputConnection()
        {
            // The gate facade chooses which connection counts as the first input. This method only
            // changes its type.
            return (IFLDNetUpdatePartConnection)Part.GateFacade.GetFirstInputConnection();
        }

        /// <summary>
        /// The type the compiler derives from the input operands of the part.
        /// </summary>
        TypeClass IFLDNetUpdatePartAccessHelper.GetAutoModeType()
        {
            // A new compiler utility is created through the net's dependency on every call. It
            // receives the references from GetInputReferences, so only operands wired to input
            // pins affect the result.
            ICompilerUtility compilerUtility = Part.Net.Dependency.BlockLogicExtractionInterface.CreateCompilerUtility();
            return compilerUtility.GetAutoModeType(GetInputReferences());
        }

        /// <summary>
        /// True when the gate supports auto mode on at least one target.
        /// </summary>
        bool IFLDNetUpdatePartAccessHelper.IsAutoModeGateAnyTarget()
        {
            // A part without a gate gives false. Otherwise each FLDTarget value is tested with the
            // net's language, and the test stops at the first target that supports auto mode.
            return Part.Gate != null
                && Enum.GetValues(typeof(FLDTarget)).Cast<FLDTarget>().Any(t => Part.Gate.IsAutoModeSupported(t, Part.Net.Language));
        }

        bool IFLDNetUpdatePartAccessHelper.IsAutoModeIsActivatedForTemplateType(string typeVariableName)
        {
            return Part.PartAttributes.IsAutoModeIsActivatedForTemplateType(typeVariableName);
        }

        IEnumerable<string> IFLDNetUpdatePartAccessHelper.GetTemplateVariableNames(TemplateType type)
        {
            return Part.PartAttributes.GetTemplateVariableNames(type);
        }

        bool IFLDNetUpdatePartAccessHelper.HasTemplateVariableOfType(TemplateType type)
        {
            // True when the attributes list at least one template variable name of the given type.
            return Part.PartAttributes.GetTemplateVariableNames(type).Any();
        }

        bool IFLDNetUpdatePartAccessHelper.TryGetTemplateValue(TemplateType type, string templateVariableName, out string value)
        {
            value = Part.PartAttributes.GetTemplateValue(type, templateVariableName);
            // Only null means no value, so an empty string is returned as found.
            return value != null;
        }

        bool IFLDNetUpdatePartAccessHelper.TryGetTemplateTypeValue(string templateTypeName, out ISplSwType type)
        {
            type = Part.PartAttributes.GetOperandSoftwareType(templateTypeName);
            // A null software type from the attributes makes this return false.
            return type != null;
        }

        #endregion
    }
}
