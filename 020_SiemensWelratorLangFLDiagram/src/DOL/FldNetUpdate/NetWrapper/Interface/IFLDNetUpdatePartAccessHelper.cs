/*
 * Read side of one part under update. It finds the part's connections and wires by pin name, by
 * pin name plus index, or by internal pin UId. It also answers questions about the part's template
 * variables and auto mode. Lookups come in pairs: a Try form returns a bool and passes the result
 * out, and a Get form returns it directly.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface
{
    internal interface IFLDNetUpdatePartAccessHelper
    {
        IEnumerable<IFLDNetUpdatePartConnection> GetConnections();

        bool TryGetConnection(PinNames pinName, out IFLDNetUpdatePartConnection connection);

        /// <summary>
        /// The int picks one of several pins that share a name; it is called pinIndex here and
        /// number in the GetConnection and TryGetWire overloads.
        /// </summary>
        bool TryGetConnection(PinNames pinName, int pinIndex, out IFLDNetUpdatePartConnection connection);

        IFLDNetUpdatePartConnection GetConnection(PinNames pinName);

        IFLDNetUpdatePartConnection GetConnection(PinNames pinName, int number);

        IFLDNetUpdatePartConnection GetConnection(IFLDPartConnectionInternalUId pinID);

        bool TryGetWire(IFLDPartConnectionInternalUId pinID, out IFLDNetUpdateWire wire);

        bool TryGetWire(PinNames pinName, out IFLDNetUpdateWire wire);

        bool TryGetWire(PinNames pinName, int number, out IFLDNetUpdateWire wire);

        IFLDNetUpdatePartConnection GetFirstInputConnection();

        //Methods for template is Auto
        TypeClass GetAutoModeType();

        bool IsAutoModeGateAnyTarget();

        bool IsAutoModeIsActivatedForTemplateType(string typeVariableName);

        //Variable methods for template
        IEnumerable<string> GetTemplateVariableNames(TemplateType type);

        bool HasTemplateVariableOfType(TemplateType type);

        /// <summary>
        /// The bool tells whether value holds a template value for this variable name under the
        /// given template type.
        /// </summary>
        bool TryGetTemplateValue(TemplateType type, string templateVariableName, out string value);

        //special methods for the template type
        bool TryGetTemplateTypeValue(string templateTypeName, out ISplSwType type);
    }
}
