using System;
using System.Linq;
using System.Xml;

using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Diagnostics;
using Siemens.Automation.CommonServices.Diagnostics.DOLExternal;
using Siemens.Automation.CommonServices.Diagnostics.DOLExternal.BlockBuilding;

using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.Graph.Compare.FLDiagram;
using Siemens.Welrator.Lang.GraphBlockLogic.DOLInternal.Structure;

using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FLDNetwork;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetCheck;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetCheck.ErrorInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetNotify;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate;
using Siemens.Welrator.Lang.FLDiagram.UnitCompiler;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Toolbox.Tia;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Lang.MC7plus.Commons;

using Siemens.Welrator.Lang.GraphBlockLogic.DOLInternal.SyntaxCheck;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Graph.Impl
{
    /// <summary>
    /// Local helper to create a new FLDiagram Net and do it's serialization stuff.
    /// </summary>
    internal class FLDGraphNet : IFLDGraphNet
    {
		#region Fields
		/// <summary>
		/// Compile unit, this Instance is related to.
		/// </summary>
		private ICompileUnit m_CompileUnit;
		#endregion


		#region Construction
		/// <summary>
		/// Initilaizes a new instance of the FLDGraphNet class.
		/// </summary>
		/// <param name="compileUnit">CompileUnit this Instance is related to.</param>
        public FLDGraphNet(ICompileUnit compileUnit)
        {
			if (compileUnit == null)
			{
				throw new ArgumentNullException("compileUnit");
			}
        	m_CompileUnit = compileUnit;
        }
		#endregion


		#region Helper
		/// <summary>
		/// Helper to Instanciate and Return a new FLDInterface net.
		/// </summary>
		/// <returns>Instance of a new FLD net or throws exception.</returns>
        private IFLDNet GetNewFLDNet()
        {
            // about sclera language: there is not the right value in target language available to set a value here:
            var newNet = new Net(m_CompileUnit, default(ProgrammingLanguage), null, null);
            return newNet;
        }

        private static bool ReadGraphClassicMigrationXML(IFLDNet net, XmlDocument docCU)
        {
            return net.LegacySerialization.TryReadXml(docCU).Success;
        }

        private static bool WriteCurrentFLDXML(IFLDNet net)
        {
            return net.Serialization.TryWriteXmlToCompileUnit().Success;
        }

        private void UpdateXRefLocationDetails(IFLDNet net)
        {
            net.NetUpdate.UpdateAllXRefLocactions();
        }

        private bool UpdateZIOrderWarnings(IFLDNet net)
        {
            bool returnValue = true;
            // With zero or one part there is no order between parts to check, so the result stays
            // true.
            if (net != null && net.Parts.Count > 1)
            {
                IFLDFldToTree tree = net.AccessHelper.GetNewFldToTree();
                // no need to be accurate for check
                var isPlus = ((ITargetInfoProvider)m_CompileUnit.Parent).PLC.IsPlusPLC;
                bool ok = tree.ToTree(true, true, isPlus);
                if (ok)
                {
                    ZIOrderDependency zIOrderDependency = new ZIOrderDependency(net, tree);
                    // we need the ZI orders to match the expected ZI orders for S7 Graph
                    zIOrderDependency.FixZIOrderIfPossible = true;
                    // errors were already propagated
                    var zIOrderCheckResult = ZIOrderCheck.RunZIOrderCheck(zIOrderDependency);
                    // Success needs a check result with no part or wire order mismatches left
                    // after the repair attempt; a null mismatch list counts as failure.
                    returnValue = zIOrderCheckResult != null && zIOrderCheckResult.PartMismatchesAgainstExpected?.Count() == 0 && zIOrderCheckResult.WireMismatchesAgainstExpected?.Count() == 0;
                }
                else
                {
                    returnValue = false;
                }
            }
            return returnValue;
        }
        #endregion


        #region Methods
        /// <summary>
		/// Sets the xml of the compile unit with the specified node and doc for graph classic migration.
		/// The old FLD XML is handled as legacy.
		/// After load back checks are triggered:
		/// * XRef location details are generated.
		/// * there is a check whether the the ZIOrder needs a repair attempt. In that case the repair is done. Actually the repair is only done if necessary.
		/// After repair the FLDXML is written to the compileUnit.
		/// </summary>
		/// <param name="docCU">Compile Unit XML with FLDKNOW nodes too.</param>
		/// <returns>True when successful, false else.</returns>
        public bool SetGraphClassicMigrationCompileUnitXml(XmlDocument docCU)
        {
			if (docCU == null)
			{
				throw new ArgumentNullException("docCU");
			}
            // The registration stays active for the whole read, update and write, and is released
            // when the using block ends, even on an exception.
            using (((IBaseIdentManager)((IIECPLObject)m_CompileUnit.Parent).IdentManager).Register(IdentManagerRegisterMode.Register))
            {
	            var newFldNet = GetNewFLDNet();
	            if (newFldNet == null)
	            {
	                throw new NetException("Can't instanciate new FLDiagram net.");
	            }
	
	            bool returnVal = ReadGraphClassicMigrationXML(newFldNet, docCU);

                // Cross-reference locations are updated right after a successful read, before the
                // ZI order step, which can still fail.
                if (returnVal)
                {
                    // XRef updates are never reverted
                    UpdateXRefLocationDetails(newFldNet);
                }

				// The repair sets the ZI order to what is expected, so a net that was fixed raises
				// no warnings, while a later edit that alters the order is still flagged.
				if (returnVal)
				{
					// need to trigger zi order repair
                    // avoids messages if the ZI order is fixed, but gives red squiggles if someone
                    // modifies the inserted F_GRAPH and alters the ZIOrder
                    returnVal = UpdateZIOrderWarnings(newFldNet);
				}
				// The repaired net is written to the compile unit only if reading and the ZI order
				// repair both succeeded.
				if (returnVal)
				{
					returnVal = WriteCurrentFLDXML(newFldNet);
				}
				return returnVal;
			}
		}
		#endregion
    }

}
