/*
 * Receives FLD content for one network and builds it into the FlgNetOpnsImpl given at
 * construction. AddNet creates the NetFromFLD that callers fill, passing it the dependency and
 * this object. Done then finalizes that net and wraps the outcome in a DoneResult.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Result;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.FLDEOM;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness.FromFLD
{
    internal class FLDFromFLD : IExchangeFLDContentEOM
    {
        IFLDEOMNet m_Parent; //e.g. network
        FlgNetOpnsImpl m_FlgNetOpnsImpl;
        CreateDependency m_Dependency; 
        NetFromFLD m_NetFromFLD;

        /// <summary>
        /// All three arguments are required; a null one throws before any field is set.
        /// </summary>
        public FLDFromFLD(CreateDependency dependency, IFLDEOMNet parent, FlgNetOpnsImpl flgNetOpnsImpl)
        {
            if (dependency == null)
            {
                throw new ArgumentNullException(nameof(dependency));
            }
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }
            if (flgNetOpnsImpl == null)
            {
                throw new ArgumentNullException(nameof(flgNetOpnsImpl));
            }
            m_Parent = parent;
            m_FlgNetOpnsImpl = flgNetOpnsImpl;
            m_Dependency = dependency;
        }

        public IFLDEOMNet Parent
        {
            get
            {
                return m_Parent;
            }
        }

        public FlgNetOpnsImpl FlgNetOpnsImpl
        {
            get
            {
                return m_FlgNetOpnsImpl;
            }
        }

        public IExchangeNetEOM AddNet()
        {
            // Each call replaces the held net, so Done finalizes only the most recently added one.
            m_NetFromFLD = new NetFromFLD(m_Dependency, this);
            return m_NetFromFLD;
        }

        public IDoneResultEOM Done()
        {
            // With no net added there is nothing to finish, and the result counts as success.
            // Otherwise Error is the negation of the net's Done result.
            bool bResult = (m_NetFromFLD == null) ? true : m_NetFromFLD.Done();
            return new DoneResult() { Error = !bResult };
        }
    }
}
