/*
 * Looks up a part's connections and wires by up to four kinds of key: connection uid, pin
 * instance, pin name, or pin name plus pin number. Most lookups come in pairs: a Get form that
 * returns the object, and a Try form that returns a bool and hands the object out through an out
 * parameter. Line-in and line-out connections have their own pairs. Further members report EN and
 * ENO connections, list input references and find the template name tied to a meta pin for a given
 * template type.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    /// <summary>
    /// Collection of methods for an easier access to connections and wires of a part.
    /// </summary>
    internal interface IFLDPartAccessHelper
    {
        Int32 ConnectionsCount
        {
            get;
        }

        IFLDPartConnection GetConnection(IFLDPartConnectionInternalUId pinID);
        IFLDPartConnection GetConnection(IFLDPinInstance pin);
        IFLDPartConnection GetConnection(PinNames pinName);
        /// <summary>
        /// Pin name and pin number mirror the two parts of IFLDPartConnectionInternalUId, whose
        /// PinNumber is nullable, and the name-only overload takes no number.
        /// </summary>
        IFLDPartConnection GetConnection(PinNames pinName, Int32 pinNumber);
        IFLDPartConnection GetLineOutConnection();
        IFLDWire GetWire(IFLDPartConnectionInternalUId pinID);
        IFLDWire GetWire(PinNames pinName);
        IFLDWire GetWire(PinNames pinName, Int32 pinNumber);

        IEnumerable<IFLDPartConnection> GetConnections();
        Boolean TryGetConnection(PinNames pinName, out IFLDPartConnection connection);
        Boolean TryGetConnection(IFLDPartConnectionInternalUId pinID, out IFLDPartConnection connection);
        Boolean TryGetConnection(IFLDPinInstance pin, out IFLDPartConnection connection);
        Boolean TryGetConnection(PinNames pinName, Int32 pinNumber, out IFLDPartConnection connection);
        Boolean TryGetLineOutConnection(out IFLDPartConnection lineOutConnection);
        Boolean TryGetWire(IFLDPartConnectionInternalUId pinID, out IFLDWire wire);
        Boolean TryGetWire(PinNames pinName, out IFLDWire wire);
        Boolean TryGetWire(PinNames pinName, Int32 pinNumber, out IFLDWire wire);
        Boolean TryGetLineInConnection(out IFLDPartConnection lineInConnection);

        bool HasEnConnection();

        bool HasEnoConnection();

        IList<IReference> GetInputReferences();


        IFLDPartConnection GetLineInConnection();

        string GetTemplateAssociatedWithMetaPin(TemplateType type, PinNames pinName);

        string GetTemplateAssociatedWithMetaPin(TemplateType type, PinNames pinName, int pinNumber);

        /// <summary>
        /// The template overloads take the same keys as the connection lookups, with TemplateType
        /// choosing which kind of template name is searched.
        /// </summary>
        string GetTemplateAssociatedWithMetaPin(TemplateType type, IFLDPartConnectionInternalUId pid);

        bool TryGetTemplateAssociatedWithMetaPin(TemplateType type, IFLDPartConnectionInternalUId pid, out string templateName);

        bool TryGetTemplateAssociatedWithMetaPin(TemplateType type, PinNames pinNames, out string templateName);

        bool TryGetTemplateAssociatedWithMetaPin(TemplateType type, PinNames pinNames, int pinNumber, out string templateName);
    }
}
