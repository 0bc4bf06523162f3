using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.UndoRedo;
using Siemens.Automation.ReleaseManagement.BasicCompare;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Tech.MultiInstanceSupport.DAC;
using Siemens.Welrator.Tech.MultiInstanceSupport.DOLExternal;
using CreateParams = Siemens.Automation.ObjectFrame.CreateParams;

namespace Siemens.Welrator.Tech.MultiInstanceSupport.DOL
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Minor Bug", "S4487:Unread \"private\" fields should be removed", Justification = "ServiceProvider will be used when IBusinessLogicObject is implemented.")]
    internal partial class TOProxyDOL : IBusinessLogicObject, ITOProxyDOL, ITOProxy, IServiceProvider, ICreateHook, ICoreHook, ICanCopyHook, ICanDeleteHook, ICanMoveHook, IClipboardSource, IDisposable
    {
        #region Fields

        private ITOProxyDAC m_TOProxyDAC;
        private IServiceProvider m_ServiceProvider;

        #endregion

        #region Properties

        private IMember m_Member;

        private ITOProxyDAC TOProxyDAC => m_TOProxyDAC;

        private IMember Member
        {
            get
            {
                // The cached member is looked up again when nothing is cached or the cached one
                // has been disposed, so callers never get a disposed member.
                if (m_Member == null || m_Member.IsDisposed)
                {
                    // A disposed member means the source declaration changed, so the stored access
                    // path is reloaded before it is used for the lookup.
                    if (m_Member != null && m_Member.IsDisposed)
                    {
                        // Proxy source object has been changed, update AccessPath
                        TOProxyDAC.Reload();
                    }

                    // A proxy without an access path cannot be resolved to any member, so this
                    // throws instead of returning null.
                    if (!TOProxyDAC.AccessPath.HasValue)
                    {
                        throw new ArgumentException("AccessPath should not be null");
                    }

                    m_Member = TOProxyDAC.ProxySourceCoreObject.GetMember(TOProxyDAC.AccessPath.Value);
                }
                return m_Member;
            }
            set => m_Member = value;
        }

        private IBlock Block => TOProxyDAC.ProxySourceCoreObject.GetBlock();

        /// <summary>
        /// Gets the VersionGuid of referenced libblockref, otherwise an empty Guid
        /// </summary>
        private Guid ToVersionGuid
        {
            get
            {
                // When the member has no library block reference, this yields Guid.Empty.
                return Member.TypeData.LibBlockRef != null ? (Guid)Member.TypeData.LibBlockRef.VersionGuid : new Guid();
            }
        }

        #endregion

        #region Interface IBusinessLogicObject

        ICoreObject IBusinessLogicObject.CoreObject
        {
            get { return TOProxyDAC.CoreObject; }
            // Only the getter is supported; the core object comes from the data access object and
            // cannot be replaced here.
            set { throw new NotImplementedException(); }
        }

        #endregion

        #region Interface ITOProxy

        IBlock ITOProxy.Block => Block;

        IMember ITOProxy.Member => Member;

        AccessPath ITOProxy.AccessPath => TOProxyDAC.AccessPath.Value;

        Guid ITOProxy.ToVersionGuid => ToVersionGuid;

        bool ITOProxy.IsFBT => TOProxyDAC.IsFBT;

        #endregion

        #region Interface ITOProxyDOL

        ICoreObject ITOProxyDOL.CoreObject
        {
            get { return TOProxyDAC.CoreObject; }
        }

        /// <summary>
        /// Checks if a member exists for the AccessPath of the TOProxy
        /// </summary>
        void ITOProxyDOL.Reload()
        {
            // A proxy whose source block is not set yet has nothing to check against.
            if (TOProxyDAC.ProxySourceCoreObject == null)
            {
                return;
            }

            if (Member != null)
            {
                // The stored path is reloaded only when it has drifted from the path of the
                // resolved member.
                if (Member.AccessPath != TOProxyDAC.AccessPath.Value)
                    TOProxyDAC.Reload();
            }
        }

        string ITOProxyDOL.SubType => TOProxyDAC.SubType;

        string ITOProxyDOL.SITypeName
        {
            get
            {
                return "Siemens.Simatic.Lang.Model.Blocks.TechnologicalDataBlockData." + TOProxyDAC.SubType;
            }
        }

        bool ITOProxyDOL.IsDB
        {
            get
            {
                // This returns the stored flag, so callers get true when
                // TOProxyDAC.IsDB is true.
                return TOProxyDAC.IsDB;
            }
        }

        void ITOProxyDOL.UpdateName(IMember member, AccessPath? oldAccessPath, AccessPath? newAccessPath)
        {
            // A null member only drops the cache; the next read of Member resolves it again from
            // the stored access path.
            if (member == null)
            {
                m_Member = null;
                return;
            }

            // With nothing cached, the stored path still holds the old name and must be rewritten
            // before the getter can find the renamed member.
            if (m_Member == null)
            {
                // it is not cached, path should be updated
                var oldPath = oldAccessPath.ToString();
                var newPath = newAccessPath.ToString();

                TOProxyDAC.UpdateName(oldPath, newPath);

                // just accessing Member. The getter will handle the caching and update
                _ = Member;
            }

            // Always runs, so the name and access path of the proxy follow the member even when it
            // was already cached.
            UpdateName();
        }

        IResolver ITOProxyDOL.Resolver => TOProxyDAC.ProxySourceCoreObject.GetResolver();

        TOProxyVersionState ITOProxyDOL.GetTOProxyVersion(ref byte major, ref byte minor)
        {
            return TOProxyDAC.GetTOProxyVersion(ref major, ref minor);
        }

        #endregion ITOProxyDOL methods

        #region Interface ICreateHook

        void ICreateHook.OnCreate(ICoreObject createdObject, object customInitializer)
        {
            // Only a dictionary built by GetCreateParams is handled; any other initializer leaves
            // the proxy unlinked.
            Dictionary<string, object> customEntries = customInitializer as Dictionary<string, object>;
            if (customEntries != null)
            {
                // The "Member" entry is required; a missing key throws KeyNotFoundException.
                SetProxySourceMember(customEntries["Member"] as IMember);

                object subType;
                if (customEntries.TryGetValue("SubType", out subType))
                {
                    // When no subtype is passed, it is left to SetSubtype inside
                    // SetProxySourceMember, which derives it from the member.
                    SetSubtype(subType as string);
                }
            }
        }

        public static ICreateParams GetCreateParams(IMember member, string subType)
        {
            Dictionary<string, object> customEntries = new Dictionary<string, object>
            {
                { "Member", member }
            };

            // A null subtype is left out so that the subtype derived from the member is kept.
            if (subType != null)
            {
                customEntries.Add("SubType", subType);
            }

            return new CreateParams()
            {
                CustomInitializer = customEntries,
            };
        }

        public static ICoreObject CreateTechnologicalDataBlockProxy(IMember member, string subType = null)
        {
            var dataBlock = member.MemberView.Block;
            var proxyBlock = TechnologicalDataBlockProxyData.CreateInstance(dataBlock.GetTarget().Context, dataBlock, GetCreateParams(member, subType));
            return proxyBlock;
        }


        private void UpdateName()
        {
            var name = GetName();
            // An empty name, which means no member, never overwrites the current name, and an
            // equal name is not written again.
            if (name.IsNotEmpty() && TOProxyDAC.CoreObject.GetName() != name)
            {
                TOProxyDAC.CoreObject.SetName(name);
            }
            TOProxyDAC.AccessPath = GetAccessPath();
        }

        private string GetName()
        {
            if (Member == null)
            {
                return string.Empty;
            }

            // We now support names upto 128 Characters (Same as Variable names)
            string name = MemberUtilities.GetFullName(Member, '.', null);
            // Names are capped at 128 characters. For example, a 140-character path keeps its
            // first 125 characters and gets "..." added, giving exactly 128.
            if (name.Length > 128)
            {
                name = name.Substring(0,125) + "...";
            }
            return name;
        }

        private AccessPath GetAccessPath()
        {
            if (Member == null)
            {
                return new AccessPath();
            }

            return Member.AccessPath;
        }

        private void SetSubtype(string subtype = null)
        {
            if (subtype == null)
            {
                subtype = Member.GetSubType(Block);
            }

            // An empty subtype leaves the stored one unchanged.
            if (subtype.IsEmpty())
            {
                return;
            }

            // A proxy that is not FBT stores the DB form of the subtype, so "FB.X" becomes "DB.X".
            TOProxyDAC.SubType = TOProxyDAC.IsFBT ? subtype : subtype.Replace("FB.", "DB.");
        }

        private void SetProxySourceMember(IMember proxySourceMember)
        {
            // Member must be set first, because Block and the comparer below both resolve through
            // it.
            Member = proxySourceMember;
            TOProxyDAC.ProxySourceCoreObject = Member.MemberView.Block;

            // The proxy is unlinked before the search so that it is not compared with itself and
            // is never linked twice.
            Block.CoreObject.RemoveLink(TechnologicalDataBlockProxyData.InRelations.TOProxy, TOProxyDAC.CoreObject);

            // insert proxy in the right sorting order in the subnetwork 
            var tosorted = TOProxy.GetTOProxies(Block);
            // The proxies are kept in declaration order, so a binary search finds where this one
            // goes; AppendIndex places it after entries that compare equal.
            var index = tosorted.BinarySearchInline<ICoreObject, TOProxyMemberComparer>(new TOProxyMemberComparer(this), BinarySearchType.AppendIndex);
            Block.CoreObject.InsertLink(TechnologicalDataBlockProxyData.InRelations.TOProxy, TOProxyDAC.CoreObject, index);
            TOProxyDAC.CoreObject.AddLink(TechnologicalDataBlockProxyData.TOProxySource, TOProxyDAC.ProxySourceCoreObject);


            // The name and subtype depend on the member and block links set above, so they come
            // last.
            UpdateName();
            SetSubtype();
        }

        #endregion

        #region ICanCopyHook Members

        /// <summary>
        /// Hook for copy that is only called when the proxy is the root of the copy operation 
        /// </summary>
        /// <param name="action">Information about the initialing user action.</param>
        /// <param name="sourceObject">The original object.</param>
        /// <param name="targetObject">The copied object.</param>
        /// <param name="copyContext">Context information.</param>
        /// <returns></returns>
        bool ICanCopyHook.OnCanCopy(Siemens.Automation.ObjectFrame.Meta.Action action, ICoreObject sourceObject, ICoreObject targetObject, ICopyContext copyContext)
        {
            return true;
        }

        #endregion

        #region ICanDeleteHook Members

        /// <summary>
        /// Hook for deletion that is only called when the proxy is deleted itself, not in composite objects
        /// </summary>
        /// <param name="objectToDelete">Object that is to be deleted.</param>
        /// <param name="deleteContext">Context information.</param>
        /// <returns></returns>
        bool ICanDeleteHook.OnCanDelete(ICoreObject objectToDelete, IDeleteContext deleteContext)
        {
            return true;
        }

        #endregion

        #region ICanMoveHook Members

        /// <summary>
        /// Hook for move that is called when the proxy is the root of the move operation 
        /// </summary>
        /// <param name="action">Information about the initialing user action.</param>
        /// <param name="moveObject">The original object.</param>
        /// <param name="copyContext">Context information.</param>
        /// <returns></returns>
        bool ICanMoveHook.OnCanMove(Siemens.Automation.ObjectFrame.Meta.Action action, ICoreObject moveObject, ICopyContext copyContext)
        {
            return true;
        }

        #endregion

        #region IClipboardSource Members

        bool IClipboardSource.CanCut
        {
            // Cut and copy through the clipboard are switched off, so the Provide methods below
            // are not reached through those paths.
            get { return false; }
        }

        bool IClipboardSource.CanCopy
        {
            get { return false; }
        }

        void IClipboardSource.ProvideCopyData(IFormatterCache formatterCache, bool byRef)
        {
            throw new NotImplementedException();
        }

        void IClipboardSource.ProvideCutData(IFormatterCache formatterCache, bool byRef)
        {
            throw new NotImplementedException();
        }

        DragDropEffects IClipboardSource.DoBeginDrag(IFormatterCache formatterCache)
        {
            return DragDropEffects.None;
        }

        #endregion

        #region IServiceProvider Members

        /// <summary>
        /// The proxy serves the interfaces it implements itself and its core object (as the multi-instance service deletes a
        /// proxy through it); every other service comes from the service provider it was created with (none once disposed).
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (serviceType == null)
            {
                throw new ArgumentNullException(nameof(serviceType));
            }
            if (serviceType.IsInstanceOfType(this))
            {
                return this;
            }
            if (serviceType == typeof(ICoreObject))
            {
                return m_TOProxyDAC?.CoreObject;
            }
            return m_ServiceProvider?.GetService(serviceType);
        }

        #endregion

        #region IDisposable Members

        void IDisposable.Dispose()
        {
            // Dropping the references makes later use of this proxy fail instead of working on
            // stale data.
            m_TOProxyDAC = null;
            m_ServiceProvider = null;
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Instances of this DOLObject class are created by the IBusinessLogicObjectFactory instance when your business logic object is accessed by other layers. When creating a new instance the data configuration layer instance must be passed as a constructor parameter to allow this object to manage its own data.
        /// </summary>
        /// <param name="toProxyDAC">The data configuration object that manages the data for this business logic object.</param>
        /// <param name="serviceProvider">The service provider that handles all ObjectFrame services and other services registered by this solution.</param>
        public TOProxyDOL(ITOProxyDAC toProxyDAC, IServiceProvider serviceProvider)
        {
            if (toProxyDAC == null)
            {
                throw new ArgumentNullException(nameof(toProxyDAC));
            }
            m_TOProxyDAC = toProxyDAC;
            m_ServiceProvider = serviceProvider;
        }

        #endregion
    }
}
