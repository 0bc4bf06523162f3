/*
 * Sets make levels on blocks as a make task over make tree nodes. Run walks the nodes and keeps
 * only the block interface and block body kinds. It looks each one up by its Id as an FB in the
 * target through the injected IServices, then sets the matching make level on the core object it
 * finds. Nodes whose block is not found are skipped.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeConfiguration;
using Siemens.Welrator.Lang.Build.DOLInternal.Logging;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeEntityProvider;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeModel;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.MakeModel.MakeTasks
{
    internal class MakeLevelPropagationTask : IMakeTask
    {
        private readonly IServices m_Services;

        /// <summary>
        /// These are the same two kinds that Run filters on, so a change here should be mirrored in
        /// the check inside Run.
        /// </summary>
        public HashSet<string> Responsible4Kind { get; } = new HashSet<string>
        {
            TiaMakeItemKinds.BlockInterface,
            TiaMakeItemKinds.BlockBody
        };

        public MakeLevelPropagationTask(IServices services)
        {
            m_Services = services ?? throw new ArgumentNullException(nameof(services));
        }

        public string Id { get { return typeof(MakeLevelPropagationTask).FullName; } }

        public int Order { get { return 100; } }

        public MakeNodeOrdering RequiredMakeNodeOrder { get { return MakeNodeOrdering.None; } }

        public MakeTaskResult Run(IEnumerable<IMakeTreeNode> makeNodes, ISwTarget swTarget, ILoggerProvider makeLoggerProvider)
        {
            foreach (var makeNode in makeNodes)
            {
                // Example: a node of kind BlockBody with Id "Motor" passes this check, is looked
                // up as FB "Motor", and gets MakeLevel.Body. Any other kind is ignored.
                if (makeNode.Id.Kind != TiaMakeItemKinds.BlockInterface && makeNode.Id.Kind != TiaMakeItemKinds.BlockBody)
                {
                    continue;
                }

                var coreObject = m_Services.FindBlockByName(swTarget, BlockClass.FB, makeNode.Id.Id);  // hard-coded blockclass because in this makenode we got no information about block class

                if (coreObject != null)
                {
                    if (makeNode.Id.Kind == TiaMakeItemKinds.BlockInterface)
                    {
                        coreObject.SetMakeLevel(MakeLevel.Interface, true);
                    }
                    else if (makeNode.Id.Kind == TiaMakeItemKinds.BlockBody)
                    {
                        coreObject.SetMakeLevel(MakeLevel.Body, true);
                    }
                }
            }

            // Returns the default MakeTaskResult whatever was found.
            return default;
        }

        public bool IsScopeDependent { get { return false; } }

        public interface IServices
        {
            ICoreObject FindBlockByName(ISwTarget target, BlockClass blockClass, string name);
        }
    }
}
