/*
 * Registers the multi-instance checks and runs a project-wide check or repair of TOProxies. As a
 * DLC it keeps the working context from Attach to Detach, and through IServiceProvider it serves
 * itself as check registration and global check/repair. The global pass collects the members every
 * data and code block expects to have a proxy, then lets each valid proxy use up one of them.
 * Failing or unmatched proxies are gathered for removal. In repair mode these are deleted and
 * proxies are created for the leftover members; otherwise both are only reported.
 */
namespace Siemens.Welrator.Tech.MultiInstanceSupport.DOL
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.CheckRepair;
    using Siemens.Automation.ObjectFrame.Consistency.Public.Interfaces;
    using Siemens.Automation.ObjectFrame.Filter;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

    using DOLExternal;

    internal sealed class MultiInstanceChecks : IDlc, ICheckRegistration, ICheckRepairGlobal, IServiceProvider
    {
        /// <summary>
        /// WorkingContext
        /// </summary>
        private IWorkingContext m_WorkingContext;

        private IWorkingContext WorkingContext
        {
            get
            {
                return this.m_WorkingContext;
            }
        }

        bool IDlc.Attach(IWorkingContext workingContext)
        {
            this.m_WorkingContext = workingContext;
            return true;
        }

        PreDetachResults IDlc.CanUnload
        {
            get
            {
                return PreDetachResults.Ok;
            }
        }

        string IDlc.ClassName
        {
            get
            {
                return this.GetType().FullName;
            }
        }

        /// <summary>
        /// Cloning into another working context is not supported and throws.
        /// </summary>
        IDlc IDlc.Clone(IWorkingContext workingContext)
        {
            throw new NotSupportedException();
        }

        void IDlc.Detach()
        {
            this.m_WorkingContext = null;
        }

        void IDlc.PostAttach()
        {
        }

        void IDlc.PreDetach()
        {
        }

        IWorkingContext IDlc.WorkingContext
        {
            get
            {
                return this.m_WorkingContext;
            }
        }

        /// <summary>
        /// Registers the per-block check and the per-proxy check, each as a new instance.
        /// </summary>
        IEnumerable<ICheck> ICheckRegistration.GetChecks()
        {
            yield return new MultiInstanceCheckBlock();
            yield return new MultiInstanceCheckTOProxy();
        }

        /// <summary>
        /// Both arguments are required. The work is framed by start and done info messages naming
        /// the persistence.
        /// </summary>
        void ICheckRepairGlobal.CheckRepairGlobal(ICorePersistence persistence, bool repair,
            ICheckRepairInfo info)
        {
            if (persistence == null)
            {
                throw new ArgumentNullException("persistence");
            }

            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.Output(MessageType.Info,
                string.Format("C0030:0001 start check/repair project {0}", persistence));
            this.CheckRepair(persistence, repair, info);
            info.Output(MessageType.Info,
                string.Format("C0030:0002 done check/repair project {0}", persistence));
        }

        /// <summary>
        /// Answers only for ICheckRegistration and ICheckRepairGlobal, both served by this object;
        /// any other type gives null.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(ICheckRegistration))
            {
                return this;
            }

            if (serviceType == typeof(ICheckRepairGlobal))
            {
                return this;
            }

            return null;
        }

        public static ICoreObjectCollection GetAllObjects(ICorePersistence persistence,
            string type)
        {
            return GetAllObjects(persistence, new[]
        {
            type
        });
        }

        /// <summary>
        /// Builds one query over all type names, e.g. A and B give SELECT elements.OBJECTS FROM
        /// TYPES(A,B) elements. It runs in the project context, or in the library context when
        /// there is no project context.
        /// </summary>
        public static ICoreObjectCollection GetAllObjects(ICorePersistence persistence,
            params string[] types)
        {
            var queryString =
                ("USING Siemens.Automation.ObjectFrame " +
                 "USING Siemens.Simatic.Lang.Model.Blocks " +
                 ("SELECT elements.OBJECTS FROM TYPES(" + string.Join<string>(",", types) + ") " +
                  "elements"));
            IQueryExpression query = persistence.CreateQuery(queryString);

            return
                (persistence.ProjectContext ?? persistence.LibraryContext).GetCoreObjectCollection(
                    query, CollectionFlag.None);
        }

        private void CheckRepair(ICorePersistence persistence, bool repair,
            ICheckRepairInfo info)
        {
            // Repair reports its findings as warnings; a pure check reports them as errors.
            var messageType = repair ? MessageType.Warning : MessageType.Error;
            ICoreObjectCollection toProxies = GetAllObjects(persistence, "TechnologicalDataBlockProxyData");

            // Each valid proxy below removes one matching entry from this list; whatever remains
            // has no proxy.
            var members = new List<IMember>();
            foreach (ICoreObject block in GetAllObjects(persistence,
                new string[]
                {
                    "DataBlockData", "CodeBlockData"
                }))
            {
                var iecplProject = block.GetBlock();
                members.AddRange(TOProxyCreator.GetMiToMember(iecplProject).ToList());
            }

            var toProxyCollection = new List<ICoreObject>();
            foreach (ICoreObject toProxy in toProxies)
            {
                // A proxy that fails its own check is queued for removal without using up a
                // member.
                if (!MultiInstanceCheckTOProxy.CheckTOProxy(toProxy, info, messageType))
                {
                    toProxyCollection.Add(toProxy);
                }
                else
                {
                    var checkedMember = toProxy.GetTOProxyDOL().Member;
                    // Uses up one expected member. A second proxy for the same member finds it
                    // already gone and falls to the else branch, as does a proxy with a null
                    // member.
                    if (checkedMember != null && members.Contains(checkedMember))
                    {
                        members.Remove(checkedMember);
                    }
                    else
                    {
                        info.Output(messageType,
                            string.Format(
                                "C0030:0003 Member {0} is not expected to have a TOProxy or more than one TOProxy exists for this member",
                                checkedMember?.AccessPath));
                        toProxyCollection.Add(toProxy);
                    }
                }
            }

            // Corrupted proxies are deleted before new proxies are created for the members still
            // without one.
            if (repair)
            {
                foreach (ICoreObject toProxy in toProxyCollection)
                {
                    info.Output(messageType,
                        $"R0030:0001 removing corrupted TOProxy {toProxy.GetFullName()}");
                    toProxy.Delete();
                }

                foreach (IMember member in members)
                {
                    info.Output(messageType,
                        string.Format("R0030:0002 creating TOProxy for member {0}", member.AccessPath));
                    TOProxyDOL.CreateTechnologicalDataBlockProxy(member, null);
                }
            }
            else
            {
                // Without repair, leftover members are only reported.
                foreach (IMember member in members)
                {
                    info.Output(messageType,
                        string.Format("C0030:0004 Member {0} has no TOProxy", member.AccessPath));
                }
            }
        }
    }
}
