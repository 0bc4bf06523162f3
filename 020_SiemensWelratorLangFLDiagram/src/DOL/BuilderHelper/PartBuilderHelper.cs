namespace Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;
using SE = Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;

using Interface;
using DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.BlockLogic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Pins;
using PlcLanguages.BlockLogic.FLDiagram;
using DOL.TypedLists;
using FldNetUpdate.CREFAndLREFUpdate;
using DOLPrivate.GateInterface;
using System.Linq;
using PlcLanguages.PLInterface;

using System;
using SplPluInterfaceFlags = Siemens.Welrator.Lang.BlockInterface.DOLExternal.InterfaceFlags;

/// <summary>
/// Builder-side helper for one part; every operation works on the part passed in, and the net and
/// net builder are looked up through it on each access, so a part moved to another net is followed.
/// </summary>
internal class PartBuilderHelper : SE.IFLDNetUpdatePartBuilderHelper, IFLDPartBuilderHelper
{
    internal PartBuilderHelper(Part part)
    {
        if (part == null)
            throw new ArgumentNullException("part");
        m_Part = part;
    }

    private Part m_Part;
    private Part Part { get { return this.m_Part; } }

    #region Properties

    /// <summary>
    /// The live connection dictionary of the part, not a copy; adds and deletes here change the
    /// part directly.
    /// </summary>
    private IFLDDictionary<IFLDPartConnectionInternalUId, IFLDPartConnection> Connections { get { return this.Part.Connections; } }

    private IFLDPartAttributes PartAttributes { get { return this.Part.PartAttributes; } }

    private IFLDNet Net { get { return this.Part.Net; } }

    private IFLDNetBuilderHelper NetBuilder { get { return this.Net.NetBuilder; } }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Erzeugt zu dem Pin mit der angegebenen <paramref name="pinID"/> ein Verbindung.
    /// </summary>
    /// <param name="pinID">Die Id des Pins zu dem die Verbindung erzeugt werden soll</param>
    /// <returns></returns>
    public IFLDPartConnection CreateConnection(IFLDPartConnectionInternalUId pinID)
    {
        if (pinID == null)
        {
            throw new System.ArgumentNullException("pinID");
        }

        // auf jeden Fall anlegen die Verbindung
        IFLDPartConnection newConnection = new Connection(pinID);
        // Adds without checking for an existing entry for the same pin id; use
        // GetOrCreateConnection when the pin may already be connected.
        this.Connections.Add(newConnection);
        return newConnection;
    }



    /// <summary>
    /// Erzeugt eine Verbindung zum angegebenen Pin ohne Indizes
    /// </summary>
    /// <param name="pinName">Fl-Pinname</param>
    /// <returns></returns>
    public IFLDPartConnection CreateConnection(PinNames pinName)
    {
        IFLDPartConnectionInternalUId pinID = PinID.Get(pinName);
        return this.CreateConnection(pinID);
    }

    /// <summary>
    /// Erzeugt eine Verbindung mit dem angegebenen Pin
    /// </summary>
    /// <param name="pinName"></param>
    /// <param name="pinNumber"></param>
    /// <returns></returns>
    public IFLDPartConnection CreateConnection(PinNames pinName, int pinNumber)
    {
        // Numbered pins get a NumberedPinID, unnumbered ones the id from PinID.Get; both overloads
        // end in the id-based overload, which owns the null check and the add.
        PinID pinID = new NumberedPinID(pinName, pinNumber);
        return this.CreateConnection(pinID);
    }

    /// <summary>
    /// Sucht pass zur Id bzw. erzeugt die Verbindung
    /// </summary>
    /// <param name="pinID"></param>
    /// <returns></returns>
    public IFLDPartConnection GetOrCreateConnection(IFLDPartConnectionInternalUId pinID)
    {
        if (pinID == null)
        {
            throw new System.ArgumentNullException("pinID");
        }

        IFLDPartConnection result;

        // Looks up first so that calling this twice for the same pin yields the same connection
        // instead of a second entry.
        if (!this.Connections.TryGetValue(pinID, out result))
        {
            // wenn noch nicht vorhanden dann hinzufuegen
            result = this.CreateConnection(pinID);
        }

        return result;
    }

    /// <summary>
    /// Method to set template variables
    /// </summary>
    /// <param name="templateType">Type of the Template Variable</param>
    /// <param name="templateName">Name of the Template Variable</param>
    /// <param name="templateValue">Value of the Template Variable</param>
    public void SetTemplateValue(TemplateType templateType, string templateName, string templateValue)
    {
        // Throwing variant of TrySetTemplateValue; the message names the instruction when the part
        // has a generic interface, otherwise the gate type.
        if (this.TrySetTemplateValue(templateType, templateName, templateValue) == false)
        {
            // construct the exception message
            string typeInfo = (Part is IFLDInstructionPart && Part.AsInstructionPart.GenericInterface != null)
            ? "instruction '" + ((IIdent)Part.AsInstructionPart.GenericInterface).Display() + "'"
            : "gate type '" + Part.GateName + "'";

            throw new System.InvalidOperationException("Template name " + templateName + " does not exist for " + typeInfo);
        }
    }

    /// <summary>
    /// Method to set template variables
    /// </summary>
    /// <param name="templateType">Type of the Template Variable</param>
    /// <param name="templateName">Name of the Template Variable</param>
    /// <param name="templateValue">Value of the Template Variable</param>
    public bool TrySetTemplateValue(TemplateType templateType, string templateName, string templateValue)
    {
        bool supportedAndSet = false;
        // A template name the part does not support leaves the attributes unchanged and returns
        // false.
        if (this.Part.SupportsTemplateName(templateType, templateName))
        {
            this.PartAttributes.SetTemplateValue(templateType, templateName, templateValue);
            supportedAndSet = true;
        }

        return supportedAndSet;
    }


    /// <summary>
    /// Loescht eine Verbindung aus dieser Instanz wenn die Verbindung zu dieser Instanz gehoert
    /// </summary>
    public bool TryDeleteConnection(IFLDPartConnectionInternalUId pinId)
    {
        bool result = false;
        IFLDPartConnection con;
        // Lookup goes through the part's access helper; an unknown pin id returns false rather
        // than throwing.
        if (this.Part.AccessHelper.TryGetConnection(pinId, out con))
        {
            result = this.TryDeleteConnection(con);
        }

        return result;
    }


    /// <summary>
    /// Loescht eine Verbindung aus dieser Instanz wenn die Verbindung mit dem Namen und der Nummer existiert
    /// </summary>
    public bool TryDeleteConnection(PinNames pinName, int pinNumber)
    {
        bool result = false;
        IFLDPartConnection con;
        if (this.Part.AccessHelper.TryGetConnection(pinName, pinNumber, out con))
        {
            result = this.TryDeleteConnection(con);
        }

        return result;
    }

    /// <summary>
    /// Loescht eine Verbindung aus dieser Instanz wenn die Verbindung ohne Pinnummer existiert
    /// </summary>
    public bool TryDeleteConnection(PinNames pinName)
    {
        bool result = false;
        IFLDPartConnection con;
        if (this.Part.AccessHelper.TryGetConnection(pinName, out con))
        {
            result = this.TryDeleteConnection(con);
        }

        return result;
    }

    /// <summary>
    /// Loescht eine gegebene Verbindung
    /// </summary>
    public bool TryDeleteConnection(IFLDPartConnection con)
    {
        bool result = false;
        // Null or a connection owned by another part is not an error here; it returns false and
        // nothing is touched.
        if (con != null && this.Connections.Contains(con))
        {
            result = true;
            // The wire is cleared before the connection leaves the dictionary, so the connection
            // is detached from its wire while it still belongs to the part.
            con.Wire = null;
            this.Connections.Delete(con);
        }

        return result;
    }

    internal void DeleteConnection(IFLDPartConnection con)
    {
        if (con == null)
            throw new System.ArgumentNullException("con");
        // Strict form: a connection not owned by this part becomes an ArgumentException instead of
        // a false result.
        if (!this.TryDeleteConnection(con))
            throw new System.ArgumentException("con is not a connection of this part", "con");
    }


    /// <summary>
    /// Loescht den Part aus dem Netzwerk. IdentXRef wird ebenfalls entfernt.
    /// </summary>
    public void Delete(
                        bool deleteIdentXRef = true,    // aus Kompatibilitaet auf true vorbesetzt
                        bool deleteLinkedCommentId = true,  // aus Kompatibilitaet auf true vorbesetzt
                        bool unconnect = true       // aus Kompatibilitaet auf true vorbesetzt
                      )
    {
        // Delete requires a net and throws without one; TryDelete below checks for a net and its
        // builder and returns false instead.
        if (this.Net == null) // intern, da merkwuerdigerweise Gate den NetBuilder kennt, aber nicht das Net
        {
            throw new Siemens.Welrator.Lang.FLDiagram.DOL.NetException("Part.Net is null");
        }

        // All three flags are passed through unchanged; defaults of true keep existing callers
        // deleting the ident cross reference, the linked comment id and the wires.
        this.NetBuilder.Delete(this.Part, deleteIdentXRef, deleteLinkedCommentId, unconnect);
    }

    /// <summary>
    /// Loescht den Part aus dem Netzwerk. IdentXRef wird ebenfalls entfernt.
    /// </summary>
    public bool TryDelete(
                        bool deleteIdentXRef = true,    // aus Kompatibilitaet auf true vorbesetzt
                        bool deleteLinkedCommentId = true,  // aus Kompatibilitaet auf true vorbesetzt
                        bool unconnect = true       // aus Kompatibilitaet auf true vorbesetzt
                      )
    {
        bool deleted = false;
        // The Net property is dereferenced to reach NetBuilder, so the net is checked before its
        // builder.
        if (this.Net != null && this.NetBuilder != null) // intern, da merkwuerdigerweise Gate den NetBuilder kennt, aber nicht das Net
        {
            deleted = this.NetBuilder.TryDelete(this.Part, deleteIdentXRef, deleteLinkedCommentId, unconnect);
        }

        return deleted;
    }

    #endregion Methods

    #region IFLDNetUpdatePartBuilderHelper
    bool SE.IFLDNetUpdatePartBuilderHelper.Expand()
    {
        return this.Part.Expand();
    }

    void SE.IFLDNetUpdatePartBuilderHelper.Delete()
    {
        // The cast assumes the part is a call part; any other part type raises
        // InvalidCastException.
        UpdateElementHelper.Delete((IFLDCallPart)Part);
    }

    SE.IFLDNetUpdatePart SE.IFLDNetUpdatePartBuilderHelper.ChangeUIdOfPart(int newUId)
    {
        return (Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface.IFLDNetUpdatePart)UpdateElementHelper.ChangeUIdOfPart(Part, newUId);
    }

    bool SE.IFLDNetUpdatePartBuilderHelper.UpdateReferenceInformation()
    {
        return this.Part.Gate.UpdateReferenceInformation(this.Part);
    }

    void SE.IFLDNetUpdatePartBuilderHelper.DeleteTemplateVariable(TemplateType type, string variableName)
    {
        Part.PartAttributes.Remove(type, variableName);
    }

    void SE.IFLDNetUpdatePartBuilderHelper.SetTemplateVariable(TemplateType type, string variableName, object variableValue)
    {
        string typeName = null;
        // A string is stored as is, a software type by its name; anything else falls to the string
        // cast and throws InvalidCastException unless it is null.
        if (variableValue is string)
        {
            typeName = (string)variableValue;
        }
        else if (variableValue is ISplSwType)
        {
            typeName = ((ISplSwType)variableValue).Name;
        }
        else
        {
            typeName = (string)variableValue;
        }

        Part.PartAttributes.SetTemplateValue(type, variableName, typeName);
    }

    void SE.IFLDNetUpdatePartBuilderHelper.SetAutoModeIsActiveForTemplateType(bool active, string templateVariableName)
    {
        this.Part.PartAttributes.SetAutoModeIsActiveForTemplateType(active, templateVariableName);
    }



    SE.IFLDNetUpdatePartConnection SE.IFLDNetUpdatePartBuilderHelper.CreateConnectionForEN()
    {
        // Die GateLib muss schon vorher initialisiert sein
        IFLDPinInstance enPin = this.Net.Dependency.GateLib.Get(GateTypeInternal.CallBox).Family.GetPins(Net.TargetType).Values.ToArray()[1];
        return new Connection(PinID.Get(PinNames.EN), enPin, Part);
    }

    SE.IFLDNetUpdatePartConnection SE.IFLDNetUpdatePartBuilderHelper.CreateConnectionForENO()
    {
        // Die GateLib muss schon vorher initialisiert sein
        IFLDPinInstance eoPin = this.Net.Dependency.GateLib.Get(GateTypeInternal.CallBox).Family.GetPins(Net.TargetType).Values.ToArray()[2];
        return new Connection(PinID.Get(PinNames.ENO), eoPin, Part);
    }

    /// <summary>
    /// Erlaubt es die Werte der neuen FLDNetUpdate Connection zu setzen.
    /// </summary>
    SE.IFLDNetUpdatePartConnection SE.IFLDNetUpdatePartBuilderHelper.CreateConnectionForLREFNoneParameterConnection(IFLDPartConnectionInternalUId pinID, IFLDPinInstance pin)
    {
        if (pin == null) throw new System.ArgumentNullException("pin");

        // The connection is built and bound to the part and pin but not added; AddConnection does
        // that separately.
        Connection result = new Connection(pinID);
        result.Set(Part, pin);
        return result;
    }

    void SE.IFLDNetUpdatePartBuilderHelper.AddConnection(SE.IFLDNetUpdatePartConnection connection, ElementAddMode addMode, int addIndex)
    {
        if (connection == null) throw new System.ArgumentNullException("connection");

        // Prepend inserts at index 0; Insert uses addIndex; an unknown mode falls through and adds
        // nothing.
        switch (addMode)
        {
            case ElementAddMode.Append:
                this.Part.Connections.Add((IFLDPartConnection)connection);
                break;
            case ElementAddMode.Prepend:
                this.Part.Connections.Insert((IFLDPartConnection)connection, 0);
                break;
            case ElementAddMode.Insert:
                this.Part.Connections.Insert((IFLDPartConnection)connection, addIndex);
                break;
        }
    }

    void SE.IFLDNetUpdatePartBuilderHelper.AddConnections(System.Collections.Generic.IEnumerable<SE.IFLDNetUpdatePartConnection> connection, ElementAddMode addMode, int addIndex)
    {
        // A null sequence is ignored; only Append is supported for several connections at once.
        if (connection != null)
        {
            if (addMode != ElementAddMode.Append)
            {
                throw new NotImplementedException(string.Format("add mode {0} not implemented", addMode));
            }
            else
            {
                foreach (var c in connection)
                {
                    this.Part.Connections.Add((IFLDPartConnection)c);
                }
            }
        }
    }

    SE.IFLDNetUpdatePartConnection SE.IFLDNetUpdatePartBuilderHelper.CreateConnectionForLREFParameterFromGateLib(IFLDPartConnectionInternalUId pinID, IFLDPinInstance pin)
    {
        Connection result = new Connection(pinID);
        result.Set(Part, pin);
        return result;
    }


    SE.IFLDNetUpdatePartConnection SE.IFLDNetUpdatePartBuilderHelper.CreateConnectionForLREFParameterFromGenericInterface(ILibraryParameterInfo newLibraryParameterInfo, int libraryParameterNumber, IInstruction instruction)
    {
        // Generic pins are numbered from 1, so library parameter 0 becomes Generic pin 1; the same
        // id is used for the pin and its connection.
        LREFPin pin = new LREFPin(new NumberedPinID(PinNames.Generic, libraryParameterNumber + 1), newLibraryParameterInfo, instruction).SetType(Part.PartAttributes);
        Connection result = new Connection(new NumberedPinID(PinNames.Generic, libraryParameterNumber + 1), pin, Part);
        // Input parameters and required ones are mandatory; otherwise the connection is optional
        // only when the parameter is not required, else Optional keeps its default.
        if ((newLibraryParameterInfo.InterfaceFlags & SplPluInterfaceFlags.In) == SplPluInterfaceFlags.In || pin.LibParameter.IsRequired)
        {
            result.Optional = false;
        }
        else if (!newLibraryParameterInfo.IsRequired)
        {
            result.Optional = true;
        }
        return result;
    }


    #endregion
}
