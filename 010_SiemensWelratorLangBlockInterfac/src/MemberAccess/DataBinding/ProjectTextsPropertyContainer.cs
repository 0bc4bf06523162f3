/*
 * Holds one member's property adapters for texts in project languages, created on demand and
 * cached by property name. GetOrCreatePropertyAdapter returns a cached adapter, or builds an
 * AccessPathProperty for its name and a culture-specific CommentProperty for any other name.
 * Before the first adapter is created it syncs the member view with the open mode. While events
 * are registered, a comment change on the owner's member view makes every cached comment adapter
 * raise a value change. CreateAdapter creates nothing up front.
 */
using System;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta.Operation;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Data;
using Siemens.Welrator.Lang.BlockInterface.DataObjects;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess.Comment;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.DataVisitor;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Extensions;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.FieldFilter;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Visitor.MemberTreeData.ValueHolder;
using Siemens.Welrator.Lang.Types.Internal;
using Siemens.Welrator.Lang.Types.Public;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.Lang.BlockInterface.DebugService;

namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding
{
    using Siemens.Welrator.Lang.BlockInterface.OpenMode;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface.Extensions;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface.Member;
    using Siemens.Welrator.Lang.Toolbox;
    using Siemens.Welrator.Lang.Toolbox.BlockInterface;

    /// <summary>
    /// Container holding all property adapters of texts in project languages for this <see cref="Member"/>
    /// </summary>
    /// <remarks>
    /// <para>
    /// This container holds:
    /// <ul>
    /// <li><see cref="AccessPathProperty"/></li>
    /// <li><see cref="CommentProperty"/></li>
    /// </ul>
    /// </para>
    /// </remarks>
    internal class ProjectTextsPropertyContainer : UiObjectMember
    {
        #region Constants

        /// <summary>
        /// Prefix of every comment property name. The rest of the name is a dot and an LCID, or the
        /// text postfix for the block's own comment.
        /// </summary>
        private const string s_ICoreTextName = "Siemens.Automation.ObjectFrame.ICoreText";
        private const string s_TextPostfix = ".Text";

        #endregion Constants

        public ProjectTextsPropertyContainer(Member owner)
            : base(owner)
        {
        }

        protected override void CreateAdapter()
        {
            // Do nothing.
        }

        /// <summary>
        /// Gets a localizable property for example CommentProperty or AccessPathProperty.
        /// </summary>
        /// <param name="name">Name of the requested property:
        /// <list>
        /// <item><see cref="s_ICoreTextName"/>*: Name of CommentProperty for project language with "LCID"</item>
        /// <item>AccessPathProperty</item>
        /// </list>
        /// </param>
        /// <returns>localizable property belonging to property name</returns>
        public IPropertyAdapter GetOrCreatePropertyAdapter(string name)
        {
            PropertyAdapterBase property;
            // Adapters are cached under the exact requested name, so repeated requests for a name
            // return the same adapter.
            if (PropertyAdapters.TryGetValue(name, out property))
            {
                return property;
            }

            // determine initial open mode
            if (PropertyAdapters.Count == 0)
            {
                // Runs only while the cache is empty, that is, once before the first adapter of
                // this container is created.
                SetInitialOpenMode(Declaration.CoreObject);
            }

            if (name == AccessPathProperty.Name)
            {
                property = new AccessPathProperty(this);
            }
            else
            {
                // Any name other than the access-path name is treated as a comment name. If it
                // lacks the ICoreText prefix, DetermineCulture throws ArgumentException and
                // nothing is cached.
                property = new CommentProperty(this, true, DetermineCulture(name));
            }

            PropertyAdapters.Add(name, property);
            return property;
        }

        private void SetInitialOpenMode(ICoreObject block)
        {
            // Inside a library environment the view is left as it is.
            if (IecplUtilities.IsInsideLibaryEnvironment(block))
            {
                return;
            }

            IOpenModeProvider openModeProvider = InternalUtilities.GetLanguageService<IOpenModeProvider>(Declaration.BlockLogicObject);
            if (openModeProvider == null)
            {
                return;
            }
            IOpenMode openMode = openModeProvider.GetOpenMode();
            Owner.MemberViewPrivate.SyncViewWithOpenMode(openMode, GlobalContext.DisableBlockInterfaceContextValidation);
        }

        private static CultureInfo DetermineCulture(string name)
        {
            if (!name.StartsWith(s_ICoreTextName))
            {
                throw new ArgumentException("Unexpected culture: name");
            }

            // Example: the prefix followed by ".1033" leaves ".1033", which is trimmed to 1033,
            // parsed as an LCID and turned into that culture.
            string langName = name.Substring(s_ICoreTextName.Length);

            // If property name is only Siemens.Automation.ObjectFrame.ICoreText.Text
            // then it is about the comment of the block itself
            int lcid;
            // The remainder ".Text" stands for the block's own comment and yields null. A
            // remainder that does not parse as an integer also yields null.
            if (langName != s_TextPostfix && 
                int.TryParse(langName.TrimStart('.'), NumberStyles.Integer, CultureInfo.InvariantCulture, out lcid))
            {
                // CultureInfo.GetCultureInfo throws for an integer that is not a known culture
                // identifier.
                return CultureInfo.GetCultureInfo(lcid);
            }

            return null;
        }

        protected override void DoRegisterEvents(bool register)
        {
            IMemberViewPrivate member = Owner.MemberViewPrivate;
            if (member == null || member.IsDisposed)
            {
                // A missing or disposed view gets no handler added or removed.
                return;
            }

            if (register)
            {
                member.Changed += OnMemberChanged;
            }
            else
            {
                member.Changed -= OnMemberChanged;
            }
        }

        private void OnMemberChanged(object sender, ChangedEventArgs e)
        {
            // Once the owner is disposed, the handler unregisters itself and ignores the change.
            if (Owner.IsDisposed)
            {
                DoRegisterEvents(false);
                return;
            }

            Member member = Owner as Member;
            if (member == null)
            {
                return;
            }

            MemberProperty changedProperty = e.ChangedProperty;

            // Only changes whose property flags include the comment trigger a refresh.
            if (MemberUtilities.Has(changedProperty, MemberProperty.Comment))
            {
                RefreshCultureDependentCommentPropertyAdapters();
            }
        }

        private void RefreshCultureDependentCommentPropertyAdapters()
        {
            // Get all comment property adapters and refresh their property value and name
            foreach (string key in PropertyAdapters.Keys)
            {
                // Only comment adapters, recognised by the ICoreText prefix, are refreshed. The
                // access-path adapter is skipped.
                if (!key.StartsWith(s_ICoreTextName))
                {
                    continue;
                }

                PropertyAdapterBase adapter = GetAdapterByString(key);
                // Each comment adapter reports a value change, so bindings read the text for its
                // culture again.
                adapter.FirePropertyChangedEvent(PropertyChangedReason.Values);
            }
        }

    }
}
