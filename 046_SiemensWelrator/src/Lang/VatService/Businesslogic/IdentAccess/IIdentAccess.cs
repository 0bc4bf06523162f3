using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.VatService;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.IdentAccess
{
    /// <summary>
    /// The IdentAccess is a layer around the IDM in the VAT to hide the behaviour of the IDM in off or online mode
    /// and handles the manipulations on the IDM as long the user does not save his list of identificators.
    /// All operations impacting the IDM have to be processed in the transaction pattern (after ExecuteBy or
    /// ExecuteBlocking was called on a copy of the IDM). After the transaction was finished the AdaptIdents has to be called to
    /// adapt all ident informations if no ident errors are displayed or to correct them before. Furthermore all identifier have to be
    /// stored with store during the NotifyObjectFrame call automatically.
    /// </summary>
    internal interface IIdentAccess : IDisposable
    {
        /// <summary>
        /// Looks up an ident by its reference id.
        /// </summary>
        IIdent Get(int refId);
        /// <summary>
        /// Every create method can take an optional cross-reference location. Null means no
        /// cross-reference entry is recorded.
        /// </summary>
        IIdent CreateIdent(IIdent ident, CrossRefLocation? xRefLocation = null);
        IIdent CreateIdent(string inputString, CrossRefLocation? xRefLocation = null);
        IIdent CreateIdent(IStructureItem structureItem, CrossRefLocation? xRefLocation = null);
        IConstant CreateConstant(string inputString, Format format, TypeClass operandType, CrossRefLocation? xRefLocation);
        /// <summary>
        /// Creates an access from an operand range, an address, an operand width and a modifier.
        /// </summary>
        ISimpleAccess CreateSimpleAccess(OperandRange range, uint address, OperandWidth width, SimpleAccessModifier modifier, CrossRefLocation? xRefLocation = null);
        /// <summary>
        /// In this overload the cross-reference location is required and cannot be null.
        /// </summary>
        IGlobalAccess CreateGlobalAccess(int dbNumber, uint absOffset, OperandWidth width, CrossRefLocation xRefLocation);
        IGlobalAccess CreateGlobalAccess(ICoreObject dataBlock, IMember member, CrossRefLocation? xRefLocation = null);

        /// <summary>
        /// Removes the reference with this id, together with the given cross-reference location.
        /// </summary>
        void DeleteReference(int refId, CrossRefLocation? xRefLocation);

        /// <summary>
        /// Run this after a transaction. Pass the results, after correcting them if needed, to
        /// AdaptIdents.
        /// </summary>
        IList<IdentCheckResult> CheckIdents();
        /// <summary>
        /// Result is keyed by reference id, with the operand updates for each id.
        /// </summary>
        IDictionary<int, List<OperandUpdateInfo>> AdaptIdents(IList<IdentCheckResult> identsToAdapt);

        string GetXmlForIdents(List<int> refIds);
        /// <summary>
        /// Counts the idents in the XML without importing them.
        /// </summary>
        int GetNumberofIdentsForXml(string externalXml);
        /// <summary>
        /// By default the import uses the NoExtended flag.
        /// </summary>
        IList<int> GetIdentsForXml(string externalXml, ImportExportFlags flags = ImportExportFlags.NoExtended);
        /// <summary>
        /// Online variant of the import. It returns update infos instead of reference ids.
        /// </summary>
        IList<OperandUpdateInfo> GetIdentsForXmlOnline(string externalXml);
        void GetXmlForIdentsOnline(XmlWriter writer);

        IIdentAccessNotifications IdentAccessNotifications { get; }
        string GetSymbolStringForIdent(IIdent ident);
        IVatInputString InputStringUtilities { get; }
        bool IsResponsibleFor(IIdent ident);
    }

    /// <summary>
    /// This Factory is responsible for the creation of the IdentAccess
    /// </summary>
    internal interface IIdentAccessFactory
    {
        /// <summary>
        /// With withEventing set, the created access raises ident notifications.
        /// </summary>
        IIdentAccess CreateIdentAccess(bool withEventing);
    }

    /// <summary>
    /// Receives the reference ids that changed and the kinds of change.
    /// </summary>
    internal delegate void IdentsChanged(IEnumerable<int> changedIdentRefIds, IdentChangeTypes identChangeTypes);
    internal delegate void IdentsMerged(IEnumerable<MergedIdents> mergedIdentsList);

    /// <summary>
    /// Subscriptions come in two kinds, write notifications and business logic update
    /// notifications. Each is removed with its own unsubscribe method.
    /// </summary>
    internal interface IIdentAccessNotifications
    {
        /// <summary>
        /// True while write notifications are subscribed.
        /// </summary>
        bool HasSignedInIdentWriteNotifications { get; }

        void SubscribeIdentWriteNotifications(IdentsChanged onIdentsChanged, IdentsMerged onIdentsMerged);
        void SubscribeIdentUpdateBLNotifications(IdentsChanged onIdentsChanged, IdentsMerged onIdentsMerged);
        void UnsubscribeIdentWriteNotifications();
        void UnsubscribeIdentUpdateBLNotifications();
    }
}
