/*
 * Runs the connection-kind check on a single compile unit and turns the outcome into report
 * entries. The network is taken from the consistency-check network cache when the action context
 * supplies one; otherwise a new Net is built and its XML is read from the compile unit.
 * CheckConnectionKind.RunCheck examines the net, and in fix mode any changes are written back to
 * the compile unit. Invalid connections become Error or Warning entries and updated connections
 * become Fixed entries. All of this runs inside an ident manager registration scope.
 */
#region Used Namespaces

using System;
using System.Collections.Generic;


using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ConnectionKind;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache.Network;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.DictId;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Toolbox;

#endregion

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.ConnectionWiring
{
    /// <summary>
    /// Checks the connection kinds of one compile unit, using the action context to find a cached
    /// network if there is one.
    /// </summary>
    public class CUCCheckConnectionKind
    {
        private readonly ICompileUnit m_CompileUnit;
        private readonly IActionContext m_CheckAndRepairContext;

        /// <summary>
        /// Both arguments are required, and a null for either one throws ArgumentNullException.
        /// </summary>
        public CUCCheckConnectionKind(ICompileUnit compileUnit, IActionContext checkAndRepairContext)
        {
            if (compileUnit == null)
            {
                throw new ArgumentNullException("compileUnit");
            }
            if (checkAndRepairContext == null)
            {
                throw new ArgumentNullException("checkAndRepairContext");
            }

            m_CompileUnit = compileUnit;
            m_CheckAndRepairContext = checkAndRepairContext;
        }

        /// <summary>
        /// Returns Error and Warning entries first and Fixed entries after them. The list is empty
        /// when the net cannot be obtained or read, and also when nothing was found.
        /// </summary>
        public IList<ErrorInfoConnectionKind> RunCheck(bool fix)
        {
            IList<ErrorInfoConnectionKind> errorInfos = new List<ErrorInfoConnectionKind>();

            // Uses ReuseExisting mode. This check runs nested inside the ForceNew registration
            // that CheckFLDConnectionWiring opens, and the scope ends only after any write-back.
            using (m_CompileUnit.Parent.IdentManager.Register(IdentManagerRegisterMode.ReuseExisting))
            {
                IFLDNet net = null;
                // A missing cache is not an error. The code then falls back to building the net
                // directly from the compile unit.
                IFLDCompileCacheForNetwork networkCheckAndRepair =  m_CheckAndRepairContext.GetConsistencyCheckNetworkCache(m_CompileUnit);
                if (networkCheckAndRepair != null)
                {
                    // If the cache cannot produce a net, net is set to null and the whole check is
                    // skipped, so the result is an empty list.
                    if (!networkCheckAndRepair.TryGetOrCreateNetAndReadXMLAndCopy(out net))
                    {
                        net = null;
                    }
                }
                else
                {
                    net = new Net(m_CompileUnit);
                    // A read failure is reported through the Error flag rather than an exception.
                    // It also leaves net null, so the check is skipped.
                    if (net.Serialization.TryReadXmlFromCompileUnit().Error)
                    {
                        net = null;
                    }
                }

                if (net != null)
                {
                    ICheckConnectionKindResult result = CheckConnectionKind.RunCheck(net, fix);
                    // The XML is written back only in fix mode and only when the check reports
                    // that it changed something.
                    if (fix && result != null && result.Updated)
                    {
                        // If the write-back fails, the changes never reached the compile unit. The
                        // updated connections are therefore reported as invalid, and clearing the
                        // list keeps them from also appearing as Fixed below.
                        if (net.Serialization.TryWriteXmlToCompileUnit().Error)
                        {
                            foreach (IFLDPartConnection con in result.UpdatedConnections)
                            {
                                result.InvalidConnections.Add(con);
                            }
                            result.UpdatedConnections.Clear();
                        }
                    }

                    if (result.InvalidConnections != null && result.InvalidConnections.Count > 0)
                    {
                        foreach (IFLDPartConnection con in result.InvalidConnections)
                        {
                            ErrorInfoConnectionState errorState = ErrorInfoConnectionState.Error;
                            // Every invalid connection starts as an Error. It is downgraded to a
                            // Warning only when this EvaluateConnection predicate holds for it.
                            if(EvaluateConnection.IsNotSupportedThisPartToPartConnectionAtLrefCallWithDisabledEnEnoAtLineOutCon(con))
                            {
                                errorState = ErrorInfoConnectionState.Warning;
                            }

                            AddToErrorInfosList(errorInfos, con, errorState);
                        }
                    }
                    if (result.UpdatedConnections != null && result.UpdatedConnections.Count > 0)
                    {
                        foreach (IFLDPartConnection con in result.UpdatedConnections)
                        {
                            AddToErrorInfosList(errorInfos, con, ErrorInfoConnectionState.Fixed);
                        }
                    }
                }
            }

            return errorInfos;
        }

        /// <summary>
        /// Builds one report entry. The parameter carries the state (Error, Warning or Fixed), not
        /// just a fixed/not-fixed flag. PartUId is 0 when the connection has no part.
        /// ConnectionName joins the connection UId and XML key, so UId 12 with key "in1" gives
        /// "12/in1". For Fixed entries both wire-kind fields are left empty; for the other states
        /// they hold the current and the expected wiring kind as text.
        /// </summary>
        private static void AddToErrorInfosList(IList<ErrorInfoConnectionKind> errorInfos, IFLDPartConnection con, ErrorInfoConnectionState fixedWiring)
        {
            errorInfos.Add(new ErrorInfoConnectionKind
            {
                Fixed = fixedWiring,
                PartUId = con?.Part?.UId ?? 0,
                ConnectionName = con.UId + "/" + con.XMLKey,
                IsWireKind = fixedWiring == ErrorInfoConnectionState.Fixed ? string.Empty : con.AccessHelper.ConnectionWiringInfo.ConnectedWiringKind.ToString(),
                ExpectedWireKind = fixedWiring == ErrorInfoConnectionState.Fixed ? string.Empty : con.AccessHelper.ConnectionWiringPossiblities.ConnectionWiringKind.ToString(),
                Section = con.Pin.Section.ToString()
            });
        }
    }

    /// <summary>
    /// Carries one report entry from the check to the logger. Despite its name, Fixed holds the
    /// full entry state, not only whether the connection was repaired.
    /// </summary>
    public class ErrorInfoConnectionKind
    {
        public ErrorInfoConnectionState Fixed { get; set; }
        public int PartUId { get; set; }
        public string ConnectionName { get; set; }
        public string IsWireKind { get; set; }
        public string ExpectedWireKind { get; set; }
        public string Section { get; set; }
    }
}
