namespace Siemens.Welrator.PlcLanguages.PLCrossRef.GoToRWAccess
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
    using Siemens.Welrator.PlcLanguages.PLCrossRef.IdentInfo.ImplUsingIdentManager;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    /// <summary>
    /// Finds the accesses of an operand in the program of a PLC: the blocks that use what the
    /// operand names (a PLC tag, a constant of a tag table, a data block; otherwise only the
    /// operand's own block), and in each of them the operands with the same display and their
    /// cross-reference locations of the access kinds asked for.
    /// </summary>
    internal sealed class LookupHelper
    {
        private readonly ICoreObject m_Target;

        public LookupHelper(ICoreObject target)
        {
            m_Target = target ?? throw new ArgumentNullException(nameof(target));
        }

        public IEnumerable<GoToXRefPair> FindUsages(IIdent ident, params CrossRefAccessKind[] accessKinds)
        {
            if (ident == null)
            {
                throw new ArgumentNullException(nameof(ident));
            }

            var result = new List<GoToXRefPair>();
            if (accessKinds == null || accessKinds.Length == 0)
            {
                return result;
            }

            Type identType;
            IEnumerable<ICoreObject> users = GetUsers(ident, out identType);
            string display = ident.Display();

            foreach (ICoreObject block in users.Where(block => block != null && !block.IsDeleted && !block.IsDeleting).Distinct())
            {
                IIdentManagerExternal identManager = IdentHelpers.GetIdentManager(block);
                using (identManager.Register(IdentManagerRegisterMode.Read | IdentManagerRegisterMode.CleanupOnDispose))
                {
                    foreach (IIdent candidate in identManager.GetIdentsByType(identType, true, IdentSearchMode.Persistent))
                    {
                        if (!string.Equals(candidate.Display(), display, StringComparison.Ordinal))
                        {
                            continue;
                        }

                        foreach (CrossRefLocation location in candidate.Locations)
                        {
                            if (accessKinds.Contains(location.AccessKind))
                            {
                                result.Add(new GoToXRefPair(location, block, candidate.RefId));
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The blocks that may access the operand, and the kind of ident to look for in them.
        /// </summary>
        private IEnumerable<ICoreObject> GetUsers(IIdent ident, out Type identType)
        {
            IIdentManagerProgramXRef programXRef = m_Target.GetCommonService<IIdentManagerProgramXRef>();
#pragma warning disable CS0618 // the tag's core object is what the program's cross-reference is asked about
            if (ident is ISimpleAccess simpleAccess && simpleAccess.TagRef != null && programXRef != null)
            {
                identType = typeof(ISimpleAccess);
                return programXRef.DetermineUsagesOfPlcTag(simpleAccess.TagRef);
            }
#pragma warning restore CS0618
            if (ident is IConstant constant && constant.TagRef != null && programXRef != null)
            {
                identType = typeof(IConstant);
                return programXRef.DetermineUsagesOfPlcTagConstant(constant.TagRef);
            }
            if (ident is IGlobalAccess globalAccess && globalAccess.GetBlock() != null && programXRef != null)
            {
                identType = typeof(IGlobalAccess);
                return programXRef.DetermineUsagesOfBlock(globalAccess.GetBlock());
            }

            identType = typeof(IIdent);
            return new[] { IdentHelpers.GetParentBlock(ident) };
        }
    }
}
