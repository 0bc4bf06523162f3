/*
 * Keeps the technological data block proxies of function blocks and data blocks in step with their
 * block interfaces. Attach stores a working context, and PostAttach subscribes to project-open
 * events; each opened non-library project gets a TOProxyCreator, which then handles newly created
 * function blocks through the create hook. OnInterfaceChanged reacts to member deletions, renames,
 * type changes, additions and whole-interface reloads. It deletes, renames, reloads or creates
 * proxies matched by access path, and raises TOProxyNameChanged and TOProxyMemberDeleted for
 * listeners. During undo only struct renames are handled, and events in the Conversion scope are
 * ignored.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.BlockEditorFrame.BlockLogic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.DebuggerDiagnostics;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Tech.MultiInstanceSupport.DOLExternal;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame.BusinessLogic.Base;
using Siemens.Automation.ProjectManager;
using AccessPath = Siemens.Welrator.PlcLanguages.Public.BlockInterface.AccessPath;
using ChangedFlags = Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberProperty;

namespace Siemens.Welrator.Tech.MultiInstanceSupport.DOL
{
    // The members' ForEach, where the stand-ins' one of the same form is visible too.
    using static Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberUtilities;

    /// <summary>
    /// DLC interface implementation.
    /// </summary>
    internal class MultiInstanceService : IDlc, IInterfaceEditorChanges, IEventBroadcast, IIECPLCreateHook
    {
        /// <summary>
        /// Gets my working context.
        /// </summary>
        /// <value>My working context.</value>
        IWorkingContext WorkingContext => m_WorkingContext;

        /// <summary>
        /// Set in Attach and cleared in Detach; PostAttach reads it through WorkingContext to check
        /// the application id and to load the project manager.
        /// </summary>
        private IWorkingContext m_WorkingContext;
        /// <summary>
        /// Null until a non-library project opens, and cleared again by Detach, which is why
        /// OnCreate calls it with the null-conditional operator.
        /// </summary>
        private TOProxyCreator m_TOProxyCreator;
        /// <summary>
        /// Kept so that PreDetach can unsubscribe ProjectManagerOpened; it stays null in the
        /// CreateSysLib application, where PostAttach returns early.
        /// </summary>
        private ITiaProjectManager m_TiaProjectManager;

        /// <summary>
        /// Attach DLC.
        /// </summary>
        /// <param name="workingContext">My workingContext.</param>
        /// <returns>>true, if DLC could be attached.</returns>
        bool IDlc.Attach(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
            return true;
        }

        PreDetachResults IDlc.CanUnload => PreDetachResults.CanAlwaysDetach;

        string IDlc.ClassName => GetType().FullName;

        IDlc IDlc.Clone(IWorkingContext workingContext)
        {
            throw new NotSupportedException();
        }

        void IDlc.Detach()
        {
            // Detach clears the creator and the context, but the Opened handler is removed only in
            // PreDetach.
            m_TOProxyCreator = null;
            m_WorkingContext = null;
        }

        void IDlc.PostAttach()
        {
            // In the CreateSysLib application no project manager is loaded, so no TOProxyCreator
            // is ever made and OnCreate does nothing.
            if ((string)WorkingContext.ApplicationId == "CreateSysLib")
            {
                return;
            }
            m_TiaProjectManager = ((IWorkingContextDlcFacade)WorkingContextExtensionFacade.Instance).LoadDlc<ITiaProjectManager>(m_WorkingContext, "Siemens.Automation.ProjectManager.TiaProjectManager");
            // Each project open replaces m_TOProxyCreator with one bound to that project.
            m_TiaProjectManager.Opened += ProjectManagerOpened;
        }

        void IDlc.PreDetach()
        {
            if (m_TiaProjectManager != null)
            {
                m_TiaProjectManager.Opened -= ProjectManagerOpened;
                m_TiaProjectManager = null;
            }
        }

        IWorkingContext IDlc.WorkingContext => m_WorkingContext;

        void IEventBroadcast.OnInterfaceChanged(IIECPLObject iecplObject, bool insideUndo,
            ICollection<DeletedEventArgs> deletedEventArgs, ICollection<AddedEventArgs> addedEventArgs,
            ICollection<ChangedEventArgs> changedEventArgs)
        {
            if (iecplObject == null)
            {
                throw new ArgumentNullException(nameof(iecplObject));
            }

            if (insideUndo)             // no undo handling, do not refresh meta data
            {
                // handle typedef interface changes
                if (changedEventArgs != null && changedEventArgs.Any())
                {
                    foreach (var changedEventArg in changedEventArgs)
                    {
                        // A change qualifies only if it carries a member, is not caused by a
                        // formal-declaration reload, includes a name change, and concerns a member
                        // whose type is a struct.
                        if (changedEventArg.Member != null              // inside undo access path is not cachable any more
                            && changedEventArg.EventCause != EventCause.FormalDeclaration
                            && (changedEventArg.ChangedProperty & ChangedFlags.Name) != ChangedFlags.None
                            && changedEventArg.Member.TypeData.Kind == TypeDataKind.Struct
                           )
                        {
                            // interface of struct changed, refresh all TO proxies to update the ids.
                            var coreObject = iecplObject.CheckedCast<IBusinessLogicObject>().CoreObject;
                            // Every proxy of the block is reloaded, not only those under the
                            // renamed member, and then TOProxyNameChanged is raised for the
                            // proxies whose path starts with the member's path.
                            var toProxies = coreObject.GetTOProxies();
                            foreach (ICoreObject toProxy in toProxies)
                            {
                                var toProxyDol = toProxy.GetTOProxyDOL();
                                toProxyDol.Reload();
                            }

                            // update names in editor
                            var accessPath = changedEventArg.Member.AccessPath;
                            var proxies = GetTOProxies(toProxies, accessPath);
                            proxies?.ForEach(x =>
                            {
                                TOProxyNameChanged?.Invoke(this, new TOProxyNameChangedEventArgs(x));
                            });
                        }
                    }
                }
                // Undo events never reach the deletion, change, addition or reload handling below.
                return;
            }

            // The scope comes from the working context of the object's persistence; during
            // conversion the proxies are left untouched.
            var scope = ((IDlc)iecplObject.CheckedCast<IBusinessLogicObject>().CoreObject.Persistence).WorkingContext.Scope;
            if (scope == "Conversion")
            {
                return;
            }

            // Code blocks get full handling of deletions, changes and additions, while data blocks
            // react only to formal-declaration reloads.
            if (iecplObject is ICodeBlock)
            {
                // deletion handling
                if (deletedEventArgs != null && deletedEventArgs.Any())
                {
                    var coreObject = iecplObject.CheckedCast<IBusinessLogicObject>().CoreObject;
                    var toProxies = coreObject.GetTOProxies();
                    // A block without proxies raises no TOProxyMemberDeleted event for its
                    // deletions.
                    if (toProxies.Count > 0)
                    {
                        foreach (var deletedEventArg in deletedEventArgs)
                        {
                            // Listeners are told the member id first; then every proxy whose path
                            // starts with the deleted member's name path is deleted, so proxies
                            // nested below a deleted struct are deleted too.
                            TOProxyMemberDeleted?.Invoke(this, new TOProxyMemberDeletedEventArgs(iecplObject, deletedEventArg.MemberID));
                            GetTOProxies(toProxies, deletedEventArg.MemberNamePath.ToList())
                                .ForEach(x => x.GetService<ICoreObject>().Delete());
                        }
                    }
                }

                // changed
                if (changedEventArgs != null && changedEventArgs.Any())
                {
                    foreach (var changedEventArg in changedEventArgs)
                    {
                        if (changedEventArg.Member != null)
                        {
                            if (changedEventArg.EventCause == EventCause.FormalDeclaration)
                            {
                                // If the whole interface was reloaded: Recreate all corresponding TOProxies.
                                // Initial interface load does not trigger iefplObject "changed".  So no side effects here.
                                UpdateTOProxies(iecplObject, changedEventArg.Member);
                            }
                            else if ((changedEventArg.ChangedProperty &
                                      (ChangedFlags.Name | ChangedFlags.Deleted | ChangedFlags.Type)) != ChangedFlags.None)
                            {
                                // Renames, deletions and type changes share this one fetch of the
                                // block's proxies.
                                var toProxies = iecplObject.CheckedCast<IBusinessLogicObject>().CoreObject.GetTOProxies();

                                // multiple changed event args for inlined structures will disable the connection for struct members but no instance member
                                // re-enable
                                if (toProxies.Count > 0 && (changedEventArg.ChangedProperty & ChangedFlags.Type) != ChangedFlags.None &&
                                    toProxies.GetContainingTO(changedEventArg.Member) != null)
                                {
                                    iecplObject.BuildInfo.IsUpToDate = false;
                                    iecplObject.BuildInfo.SetMakeBody(false);
                                }
                                // A rename of a non-struct member skips everything below; only
                                // changes without a name part, or changes to struct members, go on
                                // to the rename and deletion handling.
                                if ((changedEventArg.ChangedProperty & ChangedFlags.Name) == ChangedFlags.None ||
                                    changedEventArg.Member.TypeData.Kind == TypeDataKind.Struct)
                            {
                                if (toProxies.Count > 0 && (changedEventArg.ChangedProperty & ChangedFlags.Name) != ChangedFlags.None)
                                {
                                    var accessPath = changedEventArg.Member.AccessPath;
                                    // The old path is rebuilt by replacing the last element with
                                    // OldValue; for a member renamed from a to b at path S.b, this
                                    // gives S.a, every proxy under S.a is renamed to the S.b path,
                                    // and then listeners are told.
                                    var replaceElement = accessPath.ReplaceElement(accessPath.Depth - 1, new AccessPathPart(changedEventArg.OldValue));
                                    var oldAccessPath = replaceElement;
                                    var proxies = GetTOProxies(toProxies, oldAccessPath);

                                    proxies?.ForEach(x => x.UpdateName(changedEventArg.Member, oldAccessPath, accessPath));

                                    proxies?.ForEach(x =>
                                    {
                                        TOProxyNameChanged?.Invoke(this, new TOProxyNameChangedEventArgs(x));
                                    });
                                }

                                // handle deletion
                                if ((changedEventArg.ChangedProperty & ChangedFlags.Deleted) != ChangedFlags.None)
                                {
                                    // For a deleted member, listeners are notified first, then the
                                    // proxies under its path are deleted, and finally a proxy is
                                    // created for each entry GetMiToMember returns for that
                                    // member.
                                    TOProxyMemberDeleted?.Invoke(this, new TOProxyMemberDeletedEventArgs(iecplObject, changedEventArg.Member.MemberID));
                                    GetTOProxies(toProxies, changedEventArg.Member.AccessPath)
                                        .ForEach(x => x.GetService<ICoreObject>().Delete());

                                    TOProxyCreator.GetMiToMember(iecplObject as PlcLanguages.BlockLogic.IBlock,
                                            changedEventArg.Member)
                                        .ForEach(x => TOProxyDOL.CreateTechnologicalDataBlockProxy(x));
                                }
                            }
                            }
                        }
                    }
                }

                // addition
                if (addedEventArgs != null && addedEventArgs.Any())
                {
                    var toProxies = iecplObject.CheckedCast<IBusinessLogicObject>().CoreObject.GetTOProxies();
                    foreach (var addedEventArg in addedEventArgs)
                    {
                        if (addedEventArg.Member != null)
                        {
                            // The view covers the local direct members and all parameter sections,
                            // and only a FirstRead lookup leads to creation; a member whose exact
                            // path already has a proxy in the list fetched before this loop gets
                            // no new one.
                            var lookupResult = iecplObject.BlockInterface.CreateDataView(ViewElements.LocalDirectMembers | ViewElements.InOut | ViewElements.InOut0 |
                            ViewElements.Input | ViewElements.Input0 | ViewElements.Output | ViewElements.Output0 | ViewElements.Return).Lookup(addedEventArg.Member.AccessPath);
                            if (lookupResult.State == AccessLookupResult.FirstRead)
                            {
                                TOProxyCreator.GetMiToMember(iecplObject as PlcLanguages.BlockLogic.IBlock,
                                       lookupResult.Member).ForEach(x =>
                                   {
                                       if (GetTOProxy(toProxies, x) == null)
                                       {
                                           TOProxyDOL.CreateTechnologicalDataBlockProxy(x);
                                       }
                                   });
                            }
                        }
                    }
                }
            }
            else if (iecplObject is PlcLanguages.BlockLogic.IDataBlock)
            {
                if (changedEventArgs != null && changedEventArgs.Any())
                {
                    foreach (var changedEventArg in changedEventArgs)
                    {
                        if (changedEventArg.EventCause == EventCause.FormalDeclaration)
                        {
                            // For a data block, each formal-declaration change rebuilds the
                            // proxies of the whole block, once per such event.
                            UpdateTOProxies(iecplObject);
                        }
                    }
                }
            }
        }

        public event TOProxyNameChangedEventHandler TOProxyNameChanged;

        public event TOProxyMemberDeletedEventHandler TOProxyMemberDeleted;

        /// <summary>
        /// triggers insertion of TO proxies
        /// </summary>
        /// <param name="createdObject">The created object.</param>
        /// <param name="hookContext">The hook context.</param>
        void IIECPLCreateHook.OnCreate(IIECPLObject createdObject, HookingContext hookContext)
        {
            if (createdObject == null)
            {
                throw new ArgumentNullException(nameof(createdObject));
            }
            // The block class that maps to the FunctionBlock block type and FunctionBlockExtended
            // both trigger proxy insertion; all other block classes are ignored.
            if (Lang.Types.DOLExternal.TypeSystem.BlockClassConversion.ToBlockType(createdObject.Blocktype) == Lang.Types.DOLExternal.TypeSystem.BlockClassConversion.ToBlockType(Lang.Types.DOLExternal.TypeSystem.BlockClass.FunctionBlock) ||
                createdObject.Blocktype == Lang.Types.DOLExternal.TypeSystem.BlockClass.FunctionBlockExtended)
            {
                m_TOProxyCreator?.OnCreate(createdObject);
            }
        }

        /// <summary>
        /// Reconciles the existing proxies with the members that should have one: given a member,
        /// only that static member is handled, and without one the whole block. Each proxy is
        /// paired with at most one member that has the same access path and whose subtype equals
        /// the proxy's subtype with ".DB." replaced by ".FB.". Paired entries are removed from both
        /// lists, the remaining proxies are deleted, and the remaining members get new proxies.
        /// Walking both lists backwards keeps RemoveAt from shifting indices not yet visited.
        /// </summary>
        private void UpdateTOProxies(IIECPLObject iecplObject, IMember member = null)
        {
            if (member != null && member.Section != Section.Static)
            {
                return;
            }

            var block = iecplObject as PlcLanguages.BlockLogic.IBlock;
            var toProxyChilds = iecplObject.GetTOProxyChilds(member);
            var miToMember = TOProxyCreator.GetMiToMember(block, member);
            if (toProxyChilds != null && toProxyChilds.Count > 0 && miToMember != null && miToMember.Count > 0)
            {
                for (var i = toProxyChilds.Count - 1; i >= 0; i--)
                {
                    var toProxyDol = toProxyChilds[i].GetTOProxyDOL();
                    for (var j = miToMember.Count - 1; j >= 0; j--)
                    {
                        var memberDI = miToMember[j];
                        if (memberDI.AccessPath == toProxyDol.AccessPath
                            && memberDI.GetSubType(block) == toProxyDol.SubType.Replace(".DB.", ".FB."))
                        {
                            toProxyChilds.RemoveAt(i);
                            miToMember.RemoveAt(j);
                            break;
                        }
                    }
                }
            }
            toProxyChilds.ForEach<ICoreObject>((x) => x.Delete());

            miToMember?.ForEach(x => TOProxyDOL.CreateTechnologicalDataBlockProxy(x));
        }

        private void ProjectManagerOpened(object sender, TiaProjectEventArgs eventArgs)
        {
            if (eventArgs.TiaProject.IsLibrary)
            {
                return;
            }
            // A library project returns early above and leaves the previous creator, if any, in
            // place.
            m_TOProxyCreator = new TOProxyCreator(eventArgs.TiaProject);
        }

        /// <summary>
        /// Builds an AccessPath from the name parts and applies the same prefix match as the
        /// overload below.
        /// </summary>
        private IEnumerable<ITOProxyDOL> GetTOProxies(ICoreObjectCollection toProxies,
            IList<string> accessPathParts)
        {
            return GetTOProxies(toProxies, new AccessPath(accessPathParts));
        }

        /// <summary>
        /// Exact path match that returns the first proxy found, or null when none matches.
        /// </summary>
        private ITOProxyDOL GetTOProxy(ICoreObjectCollection toProxies, IMember member)
        {
            foreach (var toProxy in toProxies)
            {
                var toProxyDol = ((ICoreObject)toProxy).GetTOProxyDOL();
                if (toProxyDol.AccessPath == member.AccessPath)
                {
                    return toProxyDol;
                }
            }
            return null;
        }

        /// <summary>
        /// Prefix match: a proxy qualifies if its access path starts with the given path, so both
        /// the member's own proxy and those nested below it are returned; the result is an empty
        /// list rather than null when nothing matches.
        /// </summary>
        private IEnumerable<ITOProxyDOL> GetTOProxies(ICoreObjectCollection toProxies,
            AccessPath accessPath)
        {
            // handle "ToProxy.ToProxy..." paths
            var result = new List<ITOProxyDOL>();
            foreach (var toProxy in toProxies)
            {
                var toProxyDol = ((ICoreObject)toProxy).GetTOProxyDOL();
                if (toProxyDol.AccessPath.StartsWith(accessPath))
                {
                    result.Add(toProxyDol);
                }
            }
            return result;
        }
    }
}
