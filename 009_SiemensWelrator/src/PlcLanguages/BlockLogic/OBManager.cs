/*
 * Answers OB queries for a controller target. It returns the OB type names from the target's info
 * and the OB blocks belonging to the target, each optionally narrowed by a space-separated filter.
 * It also runs a pass in which each OB's event manager checks and adapts it. The only filter token
 * acted on is SUPPORTSPIP, compared case-insensitively; other tokens have no effect. Instances are
 * found with an object-frame query, copied into a list, and the query collection is disposed
 * before filtering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl.ObAccess;
using Siemens.Welrator.Lang.Blocks.DOL.OB;
using Siemens.Welrator.Lang.SwTarget;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal sealed class OBManager : DlcBase, IObAccess
    {
        IList<string> IObAccess.GetObSubtypes(ICoreObject controllerTarget, string? filter)
        {
            // The type names come from the MDD in the target's info.
            var mdd = IecplUtilities.GetTargetInfo(controllerTarget).MDD;
            var obTypesList = mdd.OBTypes.Typenames;
            if (filter != null)
            {
                string[] splitFilter = filter.Split(' ');
                foreach (var part in splitFilter)
                {
                    // Split(' ') cuts on single spaces, and each token is trimmed and upper-cased
                    // before comparing. So "supportsPip" matches, while the empty token produced
                    // by a double space does not.
                    if (part.ToUpperInvariant().Trim() == "SUPPORTSPIP")
                    {
                        // The loop runs backwards so that removals don't shift indices still to be
                        // visited; with 3 names it reads indices 2, 1 and 0.
                        for (int i = obTypesList.Count; i > 0; i--)
                        {
                            string name = obTypesList[i - 1];
                            // Each type is looked up by name and cast to IOBTypeInternal to read
                            // PipSupported.
                            if (!((IOBTypeInternal)mdd.OBTypes[name]).PipSupported)
                            {
                                obTypesList.Remove(name);
                            }
                        }
                    }
                }
            }

            return obTypesList;
        }

        IList<ICoreObject> IObAccess.GetObInstances(ICoreObject controllerTarget, string? filter)
        {
            // Selects every block reached from the target through SWObjectsBelongingToMe whose
            // block type is OB; the target's runtime type name is placed into the FROM clause.
            var obInstancesQuery =
                $@"USING Siemens.Automation.DomainModel
                                        USING Siemens.Welrator.Lang.Model.Blocks
                                        USING Siemens.Welrator.Lang.Model.Idents
                                        USING Siemens.Automation.ObjectFrame
                                        SELECT block.OBJECTS
                                        FROM OBJECTS({controllerTarget.GetObjectType().FullName}) ta, ta->SWObjectsBelongingToMe<CodeBlockData> block WHERE block.IGeneralBlockSourceData.BlockType = Enum(BlockType.OB)";

            var query = controllerTarget.Context.CreateQuery(obInstancesQuery);

            // The target itself is the single input object of the query.
            var cos = controllerTarget.Context.GetCoreObjectCollection(query, new[] { controllerTarget }, CollectionFlag.None);

            // The results are copied out before the collection is disposed, so the returned list
            // does not depend on it.
            var obs = new List<ICoreObject>(cos.ToArray());
            cos.Dispose();
            if (filter != null)
            {
                string[] splitFilter = filter.Split(' ');
                foreach (var part in splitFilter)
                {
                    if (part.ToUpperInvariant().Trim() == "SUPPORTSPIP")
                    {
                        for (int i = obs.Count; i > 0; i--)
                        {
                            var ob = obs[i - 1];
                            // OBs whose type can't be resolved are removed too, not just those
                            // without PIP support.
                            var obType = OBEventUtil.GetOBType(IecplUtilities.GetIECPLObject(ob));
                            if (obType == null || !obType.PipSupported)
                            {
                                obs.Remove(ob);
                            }
                        }
                    }
                }
            }

            return obs;
        }

        /// <summary>
        /// A null list throws; entries that don't convert to IPlusCodeBlock are skipped.
        /// </summary>
        bool IObAccess.CheckAndAdaptObInstances(System.Collections.Generic.IList<Siemens.Automation.ObjectFrame.ICoreObject> obsToCheck)
        {
            if (obsToCheck == null)
                throw new System.ArgumentNullException(nameof(obsToCheck));

            bool updated = false;
            foreach (var ob in obsToCheck.ToIECPLObject().OfType<IPlusCodeBlock>())
            {
                var obEventManager = InternalUtilities.GetLanguageService<IOBEventManager>(ob);
                // The |= operator keeps the result true once any OB reports an update, and every
                // OB is still checked. An OB with no event manager counts as not updated.
                updated |= (obEventManager?.CheckAndAdaptOBInstance(ob, false)) ?? false;
            }
            return updated;
        }
    }
}
