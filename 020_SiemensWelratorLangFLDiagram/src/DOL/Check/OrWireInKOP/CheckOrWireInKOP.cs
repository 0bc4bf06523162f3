/*
 * Finds OR gates in LAD-language nets whose line output wire leads straight into another OR gate,
 * and merges each such pair. RunCheck returns the UIds of the upstream ORs, or null when there are
 * none or the language is not LAD. RunRepair reruns the check, then widens each downstream OR and
 * moves the upstream OR's inputs onto it. It then deletes the upstream OR and the wire that joined
 * the two gates. Each static entry point works on a new instance bound to one net.
 */
#region Using Directives
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using System;
using System.Linq;
using System.Collections.Generic;
#endregion Using Directives

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.OrWireInKOP
{

    internal class CheckOrWireInKOP
    {
        #region private Members

        private IFLDNet m_Net;

        #endregion private Members

        #region  ctor / factorys

        private CheckOrWireInKOP(IFLDNet net)
        {
            if (net == null)
            {
                throw new ArgumentNullException(nameof(net));
            }

            m_Net = net;
        }

        public static IList<int> RunCheck(IFLDNet net)
        {
            var result = new CheckOrWireInKOP(net).Run();

            return result;
        }

        public static CheckOrWireInKOPResult RunRepair(IFLDNet net)
        {
            var result = new CheckOrWireInKOP(net).Repair();

            return result;
        }

        #endregion ctor / factorys



        #region private Methods
        private bool GetIsAnyLADLanguage()
        {
            var result = m_Net.Language.IsAnyLAD();

            return result;
        }

        /// <summary>
        /// The filter is lazy and is evaluated when Run enumerates the parts.
        /// </summary>
        private IEnumerable<IFLDPart> GetAllOParts()
        {
            var result = m_Net.Parts.Values
                .Where(a => a.GateFacade.GateType == DOLPrivate.GateInterface.GateTypeInternal.O);

            return result;
        }


        /// <summary>
        /// Returns null when the part has no line-out connection or when that connection is null.
        /// </summary>
        private static IFLDWire GetOLineOutWire(IFLDPart oPart)
        {
            IFLDWire result = null;

            if (oPart.AccessHelper.TryGetLineOutConnection(out var outPConn))
            {
                result = outPConn?.Wire;
            }

            return result;
        }


        /// <summary>
        /// Flags a part only when its output wire has exactly two connections and the second one
        /// belongs to an O gate. Returns null, not an empty list, when nothing is found.
        /// </summary>
        private IList<int> Run()
        {
            IList<int> errorOrUIds = null;

            bool isAnyLADLanguage = GetIsAnyLADLanguage();

            if (isAnyLADLanguage == true)
            {
                foreach (var part in GetAllOParts())
                {
                    var outLineWire = GetOLineOutWire(part);

                    if (outLineWire != null)
                    {
                        if (outLineWire.AccessHelper?.ConnectionCount == 2)
                        {
                            var maybeOPart = outLineWire.Connections[1]?.AsPartConnection?.Part;

                            if (maybeOPart != null && maybeOPart.GateFacade.GateType == DOLPrivate.GateInterface.GateTypeInternal.O)
                            {
                                if (errorOrUIds == null)
                                {
                                    errorOrUIds = new List<int>();
                                }
                                errorOrUIds.Add(part.UId);
                            }
                        }
                    }
                }
            }

            return errorOrUIds;
        }

        private CheckOrWireInKOPResult Repair()
        {
            var result = new CheckOrWireInKOPResult()
            {
                OrsRepaired = new List<int>(0),
                OrsWithError = new List<int>(0)
            };

            var orUIdsWithErrors = Run();

            if (orUIdsWithErrors != null)
            {
                foreach (var orUId in orUIdsWithErrors)
                {
                    var orPart = m_Net.Parts[orUId];
                    // The repair looks up the output by the ENOUT pin name, while Run located it
                    // through the line-out connection.
                    var outWire = orPart.AccessHelper.GetWire(PlcLanguages.BlockLogic.FLDiagram.PinNames.ENOUT);

                    var orPart2 = GetOrToCombine(outWire);

                    // The identity check keeps an OR from being merged into itself, and both gate
                    // types are rechecked because GetOrToCombine does not test them.
                    if (orPart != null && outWire != null && orPart2 != null && orPart != orPart2 &&
                        orPart.GateFacade.GateType == DOLPrivate.GateInterface.GateTypeInternal.O &&
                        orPart2.GateFacade.GateType == DOLPrivate.GateInterface.GateTypeInternal.O)
                    {
                        // The old connections are saved and cleared before expanding, so Expand
                        // can rebuild the pins and the saved list can rewire the existing wires.
                        var conOfOrPart2 = orPart2.Connections.Values.ToList();
                        orPart2.Connections.Clear();

                        // New cardinality = downstream connections + upstream connections - 3,
                        // removing both outputs and the input fed by the joining wire. Example:
                        // two ORs with 2 inputs and 1 output each give 3 + 3 - 3 = 3 inputs, one
                        // kept and two moved.
                        orPart2.PartAttributes
                            .SetTemplateValue(IdentManager.DOLExternal.Ident.TemplateType.CARDINALITY,
                                              conOfOrPart2[0].Pin.TemplateReferenceCardinality,
                                              (conOfOrPart2.Count + orPart.AccessHelper.ConnectionsCount - 3).ToString());
                        orPart2.Expand();

                        // New IN pins are numbered from 1 in connection order, and the upstream
                        // inputs take the place of the input fed by the joining wire, so the input
                        // order is preserved.
                        var i = 1;
                        foreach (var con in conOfOrPart2)
                        {
                            if (con?.Wire != outWire)
                            {
                                IFLDPartConnection newCon;

                                if (con.UId.Name == PlcLanguages.BlockLogic.FLDiagram.PinNames.IN)
                                {
                                    newCon = orPart2.AccessHelper.GetConnection(PlcLanguages.BlockLogic.FLDiagram.PinNames.IN, i);
                                    i++;
                                }
                                else
                                {
                                    // Any connection that is not an IN pin is mapped onto the new
                                    // ENOUT connection.
                                    newCon = orPart2.AccessHelper.GetConnection(PlcLanguages.BlockLogic.FLDiagram.PinNames.ENOUT);
                                }
                                ReplaceConInWire(con, newCon);
                            }
                            else
                            {
                                foreach (var con2 in orPart.Connections.Values)
                                {
                                    if (con2.UId.Name == PlcLanguages.BlockLogic.FLDiagram.PinNames.IN)
                                    {
                                        var newCon = orPart2.AccessHelper.GetConnection(PlcLanguages.BlockLogic.FLDiagram.PinNames.IN, i);
                                        i++;

                                        ReplaceConInWire(con2, newCon);
                                    }
                                }
                            }
                        }

                        //clean up
                        orPart.PartBuilder.Delete(true, true, true);
                        // The joining wire is deleted after the upstream OR, since its remaining
                        // ends belong to the removed part.
                        outWire.WireBuilder.Delete(true, true);
                    }

                    // The UId is recorded as repaired even when the guard above skipped the merge.
                    result.OrsRepaired.Add(orUId);
                }



            }
            return result;
        }






        /// <summary>
        /// Reinserts the new connection at the old index so the wire keeps its connection order,
        /// which matters because Run and GetOrToCombine read index 1; nothing happens when the old
        /// connection has no wire.
        /// </summary>
        private static void ReplaceConInWire(IFLDPartConnection oldCon, IFLDPartConnection newCon)
        {
            var wireOfOldCon = oldCon.Wire;

            if (wireOfOldCon != null)
            {
                var oldConIdx = wireOfOldCon.Connections.IndexOf(oldCon);

                wireOfOldCon.WireBuilder.Remove(oldCon);
                wireOfOldCon.WireBuilder.AddConnection(newCon, BuilderHelper.ElementAddMode.Insert, oldConIdx);
            }
        }

        /// <summary>
        /// Applies the same two-connection rule as Run and returns the part at the second
        /// connection, without checking its gate type.
        /// </summary>
        private static IFLDPart GetOrToCombine(IFLDWire outWire)
        {
            if (outWire == null)
            {
                return null;
            }

            if (outWire.AccessHelper.ConnectionCount != 2)
            {
                return null;
            }

            var result = outWire.Connections[1]?.AsPartConnection?.Part;

            return result;
        }
        #endregion private Methods
    }
}
