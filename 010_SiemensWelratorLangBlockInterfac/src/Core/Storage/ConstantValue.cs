/*
 * Represents a value that refers to a constant or named value through the ident manager. The
 * static Create methods register a read usage under a unique id, classify it with GetConstantKind,
 * pick its display text and build the instance from the ident's reference id, value and scope. The
 * instance keeps that reference id and unique id. Later lookups, the user-constant check and
 * cross-reference removal go back to the ident manager with them, and WriteAdditionalData stores
 * them as XML attributes.
 */
using System;
using System.Diagnostics;
using System.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// Speichert die Daten einer Konstante als Xml-ähnliches Objektgeflecht im <see cref="CoreObject"/>-Datencontainer.
    /// </summary>
    [DebuggerDisplay("constant '{DisplayText,nq}'={m_Value,nq}")]
    internal sealed class ConstantValue : Value
    {
        #region constructor
        /// <summary>
        /// Reads reference id, value string and scope from the ident once, at construction, into
        /// fields that are not changed afterwards.
        /// </summary>
        public ConstantValue(
            IIdent ident,
            int uid,
            uint changeCount,
            string display,
            ConstantKind constantKind) :
            this(ident.RefId, uid, display, ident.GetValue(), GetScope(ident), changeCount, constantKind)
        {
        }

        public ConstantValue(
            int refId,
            int uid,
            string display,
            string value,
            Scope scope,
            uint changeCount,
            ConstantKind constantKind) :
            base(ValueKind.Constant, display, changeCount)
        {
            ConstantKind = constantKind;
            m_RefId = refId;
            m_UId = uid;
            m_Value = value;
            m_Scope = scope;
        }

        /// <summary>
        /// Copies every field, including change count and constant kind.
        /// </summary>
        public ConstantValue(ConstantValue value) :
            this(
                value.m_RefId,
                value.m_UId,
                value.DisplayText,
                value.m_Value,
                value.m_Scope,
                value.ChangeCount,
                value.ConstantKind)
        {
        }

        /// <summary>
        /// Kopiert die Instanz unter Hinzunahme einer neuen Ref-Id.
        /// </summary>
        /// <param name="oldValue">Alte Instanz.</param>
        /// <param name="newRefId">Neue Ref-Id.</param>
        public ConstantValue(
            ConstantValue oldValue,
            int newRefId,
            uint newChangeCount) :
            this(oldValue)
        {
            // Only the reference id and change count differ from the copied instance; the cast
            // keeps just the low 16 bits, so a change count of 65537 becomes 1.
            m_RefId = newRefId;
            ChangeCount = (ushort) newChangeCount;
        }
        #endregion

        #region Creation

        public static ConstantValue Create(
            IIdentManagerWrapper identManager,
            string constName,
            int uid)
        {
            // A null name produces no value and registers no usage.
            if (constName == null)
                return null;

            // Registers a read access under uid before the kind is known, so every non-null name
            // leaves a cross-reference usage that RemoveXRefLocation later removes by RefId and
            // UID.
            var ident = identManager.CreateConstantUsage(constName, CrossRefAccessKind.Read, uid);
            var kind = ValueExtensions.GetConstantKind(ident);
            var display = GetDisplay(kind, ident);
            return new ConstantValue(ident, uid, 0, display, kind);
        }

        public static ConstantValue CreateNamedValue(
            IIdentManagerWrapper identManager,
            Siemens.Welrator.PlcLanguages.PLInterface.IInitInfo initInfo,
            int uid)
        {
            if (initInfo == null)
                return null;

            // The kind is fixed to NamedValue here instead of being derived from the ident.
            var ident = identManager.CreateNamedValueUsage(initInfo, CrossRefAccessKind.Read, uid);
            var display = GetDisplay(ConstantKind.NamedValue, ident);
            return new ConstantValue(ident, uid, 0, display, ConstantKind.NamedValue);
        }
        #endregion

        #region Creation Helper

        public static Scope GetScope(IIdent ident)
        {
            // Any scope other than global or local maps to Undef.
            switch (ident.Scope)
            {
                case OperandScope.Global:
                    return Scope.Global;
                case OperandScope.Local:
                    return Scope.Local;
            }
            return Scope.Undef;
        }

        /// <summary>
        /// Only NamedValue idents are cast to IIdentDisplay, so such an ident must implement it;
        /// every other kind, including Undef, uses the ident's own display text.
        /// </summary>
        public static string GetDisplay(ConstantKind kind, IIdent ident)
        {
            // NamedValues definitiv IIdentDisplay.GetFullyQualifiedName(true) benutzen
            // NamedEnums sollten auch Fully-Qualifies angezeigt werden
            // wenn noch anderer Enums benutzt werden, sollte die Ausgabe aber so wie sie bis jetzt war anliegen.
            string display = kind == ConstantKind.NamedValue
                ? ((IIdentDisplay)ident).GetFullyQualifiedName(true)
                : ident.GetDisplay();

            return display;
        }

        #endregion

        #region Value overrides


        public override string GetStringValue()
        {
            return m_Value;
        }

        #endregion

        #region Value implementation
        #region constant specific overrides

        /// <summary>
        /// True only for Scope.Local; Global and Undef both count as non-local.
        /// </summary>
        internal override bool HasLocalScope => (m_Scope == Scope.Local);

        #endregion

        protected override void WriteAdditionalData(
            XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            // Stores value, ident reference id, unique id, display text, scope and constant kind,
            // which is everything the main constructor takes except the change count.
            writer.WriteAttributeString("v", m_Value);
            writer.WriteAttribute("IdentRefID", m_RefId);
            writer.WriteAttribute("IdentUID", m_UId);
            writer.WriteAttribute("Display", DisplayText);
            writer.WriteAttribute("Scope", m_Scope);
            writer.WriteAttribute("CK", ConstantKind);
        }
        #endregion

        #region properties

        public ConstantKind ConstantKind { get; }

        public int RefId => m_RefId;

        public int UID => m_UId;

        public Scope Scope => m_Scope;
        #endregion

        #region ident related members
        public bool IsUserConstant(IIdentManagerWrapper identManager)
        {
            // Looks the ident up by reference id; a null result fails the type test, so an unknown
            // id gives false.
            var ident = identManager.Get(m_RefId, false);
            return ident is IConstant;
        }

        public IIdent GetConstantIdent(IDeclaration decl)
        {
            // The registered ident manager is disposed as soon as the lookup returns.
            using(var registerIdentManager = decl.RegisterIdentManager())
            {
                return GetConstantIdent(registerIdentManager);
            }
        }

        public IIdent GetConstantIdent(IIdentManagerWrapper identManager)
        {
            return identManager.Get(m_RefId, false);
        }

        public void RemoveXRefLocation(IDeclaration decl)
        {
            using (var registerIdentManager = decl.RegisterIdentManager())
            {
                RemoveXRefLocation(registerIdentManager);
            }
        }

        public void RemoveXRefLocation(IIdentManagerWrapper identManager)
        {
            // Uses this instance's RefId and current UID, so after UpdateUId it addresses the new
            // unique id.
            identManager.RemoveXRefLocation(m_RefId, m_UId);
        }
        #endregion

        #region unique ID related members

        public void UpdateUId(int newUId)
        {
            // Only this mutates the unique id; RefId changes only through the copying constructor.
            m_UId = newUId;
        }
        #endregion

        // all this data will be written into the archive
        private readonly string m_Value;
        private readonly int m_RefId;
        // die UID ist nicht konstant, eine Initialisierung als ReadOnly daher nicht möglich
        private int m_UId;
        private readonly Scope m_Scope;
    }
}
