/*
 * Access to the ident behind a configuration element: a settable UID, the ident reference id, the
 * ident and its XML serializer. It also looks idents up, clears them, reloads them through an
 * IIdentResolver that maps reference ids to idents, and adapts them from old to new reference ids.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.TechTrace.Device.Plc.S71500.Configuration;

namespace Siemens.TechTrace.Device.Plc.S71500
{
    internal interface IIdentAccess
    {
        int UID { get; set; }

        int IdentRefId { get; }

        IIdent Ident { get; }

        IXmlSerializable IdentXmlSerializable { get; }
        
        IIdent GetIdent(string name, string address);

        void ClearIdent();

        void ReloadIdent(IIdentResolver identResolver);

        void AdaptIdent(int oldRefId, int newRefId);

        void LoadIdent(int oldRefId, int newRefId);

        void AdaptIdentIfRequired(IIdent ident, int changedIdentXRefLocationUid);

        /// <summary>
        /// The ref parameter lets an implementation replace the caller's collection, not only add
        /// to it.
        /// </summary>
        ErrorState DetermineErrorDescription(ref ICollection<MultiLanguageString> errorDescription);
    }

    internal interface IIdentResolver
    {
        IIdent Get(int refId);
    }
}
