/*
 * Wraps a version-dependent recalculator for a recalculation network. At construction, and again
 * whenever the network is replaced, it reads the debug information of the compile unit, finds its
 * XML version string, and asks the factory for that PLC and version to build a matching
 * recalculator. When the debug information is empty, or no factory exists for the version, no
 * recalculator is kept and recalculation does nothing. A factory that exists but returns no
 * recalculator raises NotImplementedException.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    internal class DebugStatusRecalculatorFacade
    {
        private IRecalculationNetwork m_RecalculationNet;
        /// <summary>
        /// Null whenever there is nothing to recalculate with; RecalculateNet checks this before
        /// every call.
        /// </summary>
        private IDebugStatusRecalculatorFrameFLD m_RecalculatorVersionDependent;
        private ICompileUnit m_CompileUnit;

        public DebugStatusRecalculatorFacade(ICompileUnit compileUnit, IRecalculationNetwork recalculationNetwork)
        {
            if (compileUnit == null)
            {
                throw new ArgumentNullException("compileUnit");
            }

            if (recalculationNetwork == null)
            {
                throw new ArgumentNullException("recalculationNetwork");
            }

            m_RecalculationNet = recalculationNetwork;
            m_CompileUnit = compileUnit;

            // Runs last, after both fields are set, because initialization reads the compile unit
            // and passes the network to the factory.
            InitRecalculationNet();
        }

        private DebugStatusRecalculatorFacade()
        {
        }

        public IRecalculationNetwork RecalculationNet
        {
            get { return m_RecalculationNet; }
            // Setting the network rebuilds the recalculator, so the recalculator never keeps
            // working against an earlier network.
            set
            {
                m_RecalculationNet = value;
                InitRecalculationNet();
            }
        }

        /// <summary>
        /// Does nothing when no recalculator was built.
        /// </summary>
        public void RecalculateNet()
        {
            if(m_RecalculatorVersionDependent != null)
            {
                m_RecalculatorVersionDependent.RecalculateNet(m_RecalculationNet);
            }
        }

        /// <summary>
        /// Rereads the debug information on every call, so a network change also picks up the
        /// compile unit's current debug data.
        /// </summary>
        private void InitRecalculationNet()
        {
            if (m_CompileUnit.DebugUnitInformation.IsEmpty)
            {
                m_RecalculatorVersionDependent = null;
            }
            else
            {
                string xmlVersion = new DebugInformationManagerGeneral(m_CompileUnit).GetXmlVersionString(m_CompileUnit.DebugUnitInformation.
                    ReadFromXmlReader());

                IDebugInformationFactory factory = DebugInformationFactory.
                    GetDebugInformationFactoryFromCompileUnitVersionString(m_CompileUnit.Parent.PLC, xmlVersion);
                
                // A missing factory is not an exception: the recalculator is dropped and an
                // invalid-version error message is printed for the parent.
                if (factory == null)
                {
                    m_RecalculatorVersionDependent = null;

                    if (m_CompileUnit != null && m_CompileUnit.Parent != null)
                    {
                        DebugInformationCommonHelper.PrintInvalidDIVerisonErrorMessage(m_CompileUnit.Parent);
                    }
                }
                else
                {
                    m_RecalculatorVersionDependent = factory.GetNewDebugStatusRecalculatorFrameFLD(m_CompileUnit, m_RecalculationNet);

                    // A factory found but no recalculator built counts as an unknown version and
                    // throws.
                    if (m_RecalculatorVersionDependent == null)
                    {
                        throw new NotImplementedException("Unknown XmlVersion");
                    }
                }
            }
        }

        internal interface IRecalculationNetwork
        {
            IDebugInformationFactory DebugInformationFactory { get; }
        }
    }
}
