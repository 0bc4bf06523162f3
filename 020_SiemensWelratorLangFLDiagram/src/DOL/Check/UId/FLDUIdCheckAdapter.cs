namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.UId
{
    using System;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.Base;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    /// <summary>
    /// Adapter class for encapsulating for wrong FLD UId TIAPO-54345 check in Network to Ausführende plugin
    /// </summary>
    internal class FLDUIdCheckAdapter : UIdCheckBase
    {
        /// <summary>
        /// The network to check
        /// </summary>
        private readonly IFLDNet m_net;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="net">FLD network</param>
        /// <param name="parent">the parent block, an instance of <see cref="IBlock" /></param>
        /// <param name="getCompileUnitInfo">Func to get CU info.</param>
        /// <param name="configuration"><see cref="BaseXRefCheckConfiguration"/></param>
        /// <exception cref="ArgumentNullException">if one or more params are invalid</exception>
        public FLDUIdCheckAdapter(IFLDNet net, IBlock parent, Func<String> getCompileUnitInfo, BaseXRefCheckConfiguration configuration)
            : base(net != null ? net.Dependency?.IdentInfo : null, net != null && net.Dependency != null ? net.Dependency.CompileUnit.RefID : 0, parent, getCompileUnitInfo, configuration)
        {
            if (net == null)
            {
                throw new ArgumentNullException("net");
            }

            m_net = net;
        }

        /// <summary>
        /// Checks the UIds of network if any element of the network wires, blocks, references, labels
        /// is valid
        /// </summary>
        /// <returns>A new instance <see cref="XRefCheckResult"/></returns>
        public XRefCheckResult CheckUIdsOfFLDNetwork()
        {
            var res = new XRefCheckResult();

            // The repair flag is passed on, but the check below only reports uids.
            var fldUIdCheck = new FLDUIdCheck(m_net, Configuration.Repair);
            var uidsWithError = fldUIdCheck.CheckUIdsOfFLDNetwork();

            if ((null != uidsWithError) && (uidsWithError.Count > 0))
            {
                // The error count equals the number of failing elements, not distinct uids.
                res.IncrementErrorCount(uidsWithError.Count);
            }

            // This is called even when there are no errors, with an empty list.
            DisplayErrorMessageForCheckUIdsOfNetwork(res, uidsWithError);

            return res;
        }
    }
}
