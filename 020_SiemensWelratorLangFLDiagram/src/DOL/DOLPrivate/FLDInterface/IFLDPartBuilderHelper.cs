using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    /// <summary>
    /// Collection of methods for an easier modification of the part.
    /// </summary>
    internal interface IFLDPartBuilderHelper
    {
        /// <summary>
        /// By default Delete also removes the cross-reference of the ident and the linked comment
        /// and disconnects the part; pass false to keep any of these.
        /// </summary>
        void Delete(Boolean deleteIdentXRef = true, Boolean deleteLinkedCommentId = true, Boolean unconnect = true);
        void SetTemplateValue(TemplateType templateType, String templateName, String templateValue);
        /// <summary>
        /// Returns the connection associated to a specific connection internal unique id.
        /// If the connection does not already exist, a new connection will be created using the 
        /// connection internal unique id otherwise the existing connection will be returned.
        /// </summary>
        IFLDPartConnection GetOrCreateConnection(IFLDPartConnectionInternalUId pinID);
        /// <summary>
        /// Use CreateConnection only when no connection exists for the pin yet; otherwise use
        /// GetOrCreateConnection.
        /// </summary>
        IFLDPartConnection CreateConnection(IFLDPartConnectionInternalUId pinID);
        IFLDPartConnection CreateConnection(PinNames pinName);
        IFLDPartConnection CreateConnection(PinNames pinName, int pinNumber);
        /// <summary>
        /// Takes the same flags as Delete but reports failure through its result.
        /// </summary>
        Boolean TryDelete(Boolean deleteIdentXRef = true, Boolean deleteLinkedCommentId = true, Boolean unconnect = true);
        /// <summary>
        /// deletes connection if pin index settings allow.
        /// </summary>
        Boolean TryDeleteConnection(IFLDPartConnectionInternalUId pinId);

        /// <summary>
        /// Like the overload taking a pin id, this deletes only when the pin index settings allow
        /// it, and returns false otherwise.
        /// </summary>
        Boolean TryDeleteConnection(PinNames pinName, int pinNumber);

        Boolean TryDeleteConnection(PinNames pinName);

        Boolean TryDeleteConnection(IFLDPartConnection con);
    }
}
