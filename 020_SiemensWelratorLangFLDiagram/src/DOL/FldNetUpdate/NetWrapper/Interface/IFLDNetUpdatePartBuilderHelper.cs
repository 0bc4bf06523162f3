/*
 * Write side of one part under update. It expands or deletes the part, gives it a new UId, edits
 * template variables and auto mode, and adds connections. The Create methods return an
 * IFLDNetUpdatePartConnection, which is the type AddConnection and AddConnections take. A
 * connection made for EN, ENO or an LREF pin can therefore be passed straight on to them.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface
{
    internal interface IFLDNetUpdatePartBuilderHelper
    {
        bool Expand();

        void Delete();

        /// <summary>
        /// Returns an IFLDNetUpdatePart, so the caller gets a part object back after the UId
        /// change.
        /// </summary>
        IFLDNetUpdatePart ChangeUIdOfPart(int newUId);

        bool UpdateReferenceInformation();

        //TEMPLATE
        void DeleteTemplateVariable(TemplateType type, string variableName);

        /// <summary>
        /// The value is typed object, so any kind of template value fits the signature.
        /// </summary>
        void SetTemplateVariable(TemplateType type, string variableName, object variableValue);

        void SetAutoModeIsActiveForTemplateType(bool active, string templateVariableName);

        /// <summary>
        /// Uses the same Append and -1 defaults as the net builder's create methods.
        /// </summary>
        void AddConnection(IFLDNetUpdatePartConnection connection, ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1);

        void AddConnections(IEnumerable<IFLDNetUpdatePartConnection> connection, ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1);

        IFLDNetUpdatePartConnection CreateConnectionForEN();

        IFLDNetUpdatePartConnection CreateConnectionForENO();

        IFLDNetUpdatePartConnection CreateConnectionForLREFNoneParameterConnection(IFLDPartConnectionInternalUId pinID, IFLDPinInstance pin);

        IFLDNetUpdatePartConnection CreateConnectionForLREFParameterFromGateLib(IFLDPartConnectionInternalUId pinID, IFLDPinInstance pin);

        IFLDNetUpdatePartConnection CreateConnectionForLREFParameterFromGenericInterface(ILibraryParameterInfo newLibraryParameterInfo, int libraryParameterNumber, IInstruction instruction);
    }
}
