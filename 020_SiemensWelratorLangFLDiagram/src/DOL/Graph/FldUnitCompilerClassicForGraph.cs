using System;
using System.Collections.Generic;

using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache.Network;
using Siemens.Welrator.Lang.FLDiagram.DOL.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.Fragment;
using Siemens.Welrator.Lang.FLDiagram.DOL.FLDNetwork;
using Siemens.Welrator.Lang.FLDiagram.DOL.Graph.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetCheck.ErrorInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate;
using Siemens.Welrator.Lang.FLDiagram.UnitCompiler;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;


using Siemens.Welrator.Lang.GraphBlockLogic.DOLInternal.SyntaxCheck;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.Graph
{
    /// <summary>
    /// Implementation for the FLD unit compiler that is used for the compilation of graph block logic.
    /// Attantion: The DI only contains the core DI elements which are generated from the setPLCState Awl statements and the FLG XML. \n\n
    /// This is a stripped down implementation of the FLD unit compiler which contains only the steps that are absolutely necessary for the compilation of graph block logic: \n
    /// Do not try to reuse this class anywhere else.
    /// </summary>
    internal class FldUnitCompilerClassicForGraph : IFldUnitCompilerClassicForGraph, IFLDNetToCheck
    {
        #region Fields
        /// <summary>
        /// Compile unit member of this class.
        /// </summary>
        private readonly ICompileUnit m_CompileUnit;

    	/// <summary>
        /// Contains the members necessary for compiling the modified FLD
        /// </summary>   
        private IFLDNet m_Net;

    	/// <summary>
    	/// Contains the error logger for network level.
    	/// </summary>
    	private IErrorLogger m_ErrorLogger;

        /// <summary>
        /// When we are are loading a readonly net from the cache, then thuis net will be copied when we write to it.
        /// </summary>
        private bool m_CopyNetOnWrite;
        #endregion


        #region Construction
        /// <summary>
        /// Initializes a new instance of the FldUnitCompilerClassicForGraph class.
        /// </summary>
        /// <param name="compileUnit">Compile unit where the used the FLDiagram language logic is placed.</param>
        public FldUnitCompilerClassicForGraph(ICompileUnit compileUnit)
        {
            if (compileUnit == null)
            {
                throw new ArgumentNullException("compileUnit");
            }
            m_CompileUnit = compileUnit;
        }
        #endregion


        #region Static helper
        /// <summary>
        /// Creates and expands a part for the given GateType.
        /// </summary>
        /// <param name="graphCoil">Unmodified GateType value.</param>
        /// <param name="net">Net which will receive the new part.</param>
        /// <returns>The created part.</returns>
        private static IFLDPart CreatePartForGraphCoil(GateTypeInternal graphCoil, IFLDNet net)
        {
        	var part = net.NetBuilder.CreatePart(null, graphCoil, BuilderHelper.ElementAddMode.Append, -1);
            if (!part.Expand())
            {
                throw new Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.PartException(string.Format("Expanding the graphCoil did not work. GateType: {0}", graphCoil.ToString()));
            }
            return part;
        }
        #endregion


        #region Helper
        /// <summary>
        /// Picks the errorLogger from our member and puts it into the net when the errorLogger from the
        /// net is not the same as our member. Throws an exception when the net is null.
        /// </summary>
        private void CheckReadXmlWasCalledAndReplaceErrorLoggerInstance()
        {
            // Every public member that touches the net goes through here, so ReadXml must run
            // first; it also makes sure the net reports into the logger set most recently.
            if (m_Net == null)
            {
                throw new InvalidOperationException("Read xml was not called");
            }
            ReplaceErrorLoggerInNetObjectWhenRequired();
        }

        /// <summary>
        /// Checks whether the loaded net from from FLDXML is considered as being empty for graph-classic compile
        /// It is, when it has no parts, references and when it either has no wires and also:
        /// - has exactly one wire without connections,
        /// - has exactly one wire with one open conneciton
        /// </summary>
        /// <returns>True, when the FLD XML is considered empty for graph-classic compile false otherwise.</returns>
        private bool IsEmptyForGraphClassicCompile()
        {
            // Only a net with no parts and no references can count as empty; with two or more
            // wires it never does.
            var netLocal = m_Net;
            if (netLocal.Parts.Count > 0)
            {
                return false;
            }
            if (netLocal.References.Count > 0)
            {
                return false;
            }
            if (netLocal.Wires.Count > 1)
            {
                return false;
            }
            if (netLocal.Wires.Count == 0)
            {
                return true;
            }
            // exactly one particular wire is there
            var fldWire = netLocal.Wires.Values[0];
            // no empty powerline, except a base powerline
            if (!fldWire.Powerline)
            {
                return false;
            }
            if (fldWire.AccessHelper.ConnectionCount == 0)
            {
                return true;
            }
            if (fldWire.AccessHelper.ConnectionCount > 1)
            {
                return false;
            }
            // With exactly one connection the net is empty only when that powerline ends in an
            // open branch.
            var power = fldWire.Connections[0] as IFLDPartConnection;
            return power.IsOpenBranch;
        }

        /// <summary>
        /// Picks the errorLogger from our member and puts it into the net when the errorLogger from the
        /// net is not the same as our member
        /// </summary>
        private void ReplaceErrorLoggerInNetObjectWhenRequired()
        {
            // A net taken from the cache may still carry the logger it was read with, so it is
            // swapped whenever SetErrorLogger gave a different instance.
            if (!ReferenceEquals(m_Net.Dependency.ErrorLogger, m_ErrorLogger))
            {
                DependencyContainerFactory.SetNewErrorLogger(m_Net.Dependency, m_ErrorLogger, null);
            }
        }
        #endregion


        #region IFldUnitCompilerClassicForGraph Members
        public void SetErrorLogger(IErrorLogger errorLogger)
        {
        	m_ErrorLogger = errorLogger;
        }

		public bool ReadXml()
        {
            bool success = true;
            // ReadXml is one-shot; a second call would silently replace a net that may already be
            // compiled or copied.
            if (m_Net != null)
            {
                throw new InvalidOperationException("Read xml was already called, once.");
            }
            IFLDCompileCacheForNetwork fLDXMLCompileCache = CompileCacheCompileContextExtender.GetNetworkCache(m_CompileUnit);
            if (fLDXMLCompileCache != null)
            {
                // A cached net is shared and read-only, so it is flagged for copying before the
                // first write in CompileToAwl.
                success = fLDXMLCompileCache.TryGetOrCreateNetAndReadXML(out m_Net, null, m_ErrorLogger);
                m_CopyNetOnWrite = true;
            }
            else
            {
                // Without a cache the net is built here and owned by this instance, so no copy is
                // needed.
                m_Net = new Net(m_CompileUnit, default(ProgrammingLanguage), null, m_ErrorLogger);
                success = m_Net.Serialization.TryReadXmlFromCompileUnit().Success;
            }
            return success;
        }

        /// <summary>
        /// Generates a void FLDXML. \n
        /// In the compile unit of the requested block logic is generated a void FLDXML according to the VoidWriter
        /// specification in order to provide compile units which have the language property set.
        /// </summary>
        /// <param name="netRefid">RefId of the network which should be generated.</param>
        /// <param name="netUId">UId of the network which should be generated.</param>
        /// <param name="graphCoil">The requested type of the generated coil.</param>
		/// <returns>Returns true when successful.</returns>
        public bool CreateNewEmptyFLDNetForGraph(int netRefid, int netUId, GateType graphCoil)
        {
            bool success = true;
			// The net starts with a default language and then takes the language of the compile
			// unit, which decides the layout below.
			IFLDNet newFldNet = new Net(m_CompileUnit, default(ProgrammingLanguage), null, m_ErrorLogger);
            
			newFldNet.RefId = netRefid;
			newFldNet.UId = netUId;
			newFldNet.Language = m_CompileUnit.ProgrammingLanguage;

			var gateTypeGraphCoil = GateTypeMapper.Factory.GetNewGateTypeMapper().GetGateTypeInternal(graphCoil);
            
			// In LAD the coil is fed by a powerline wire attached to its set/reset pin.
			if (newFldNet.Language.IsAnyLAD())
            {
				var part = CreatePartForGraphCoil(gateTypeGraphCoil, newFldNet);

				var powerWire = newFldNet.NetBuilder.CreateWire(null, BuilderHelper.ElementAddMode.Append, -1);
                powerWire.Powerline = true;
				powerWire.WireBuilder.AddConnection(part.AccessHelper.GetConnection(PinNames.opCoilSetResetInst), BuilderHelper.ElementAddMode.Append, -1);
            }
			else if (newFldNet.Language.IsAnyFBD())
            {
				var part = CreatePartForGraphCoil(gateTypeGraphCoil, newFldNet);
				part.AccessHelper.GetConnection(PinNames.opCoilSetResetInst).ConnectionBuilder.AddReferenceAndWireToConnection
					(BuilderHelper.WireDirection.InformationFlowFromReferenceToWireToConnection, ElementLayer.Logic, null, null, null);
            }
            else
            {
                // Any language other than LAD or FBD yields false and nothing is written to the
                // compile unit.
                success = false;
            }

            if (success)
            {
                newFldNet.Serialization.WriteXmlToCompileUnit(null);
            }
            return success;
        }

		/// <summary>
		/// Checks
		/// </summary>
		/// <returns>True, when the check succeeds, false otherwise.</returns>
		public bool Check()
        {
            CheckReadXmlWasCalledAndReplaceErrorLoggerInstance();
            var result = m_Net.NetCheck.Check();
			return result;
        }

		/// <summary>
		/// Removes all debuginfo of the specified elements with the given uIds.
		/// </summary>
		/// <param name="uIdsOfDIElementsToRemove">The uId of the di elements to remove.</param>
		public void RemoveDIElementWithUId(int[] uIdsOfDIElementsToRemove)
        {
            CheckReadXmlWasCalledAndReplaceErrorLoggerInstance();
            // Debug info can be removed only when the creator supports the classic compiler
            // interface; a null or empty uid array does nothing.
            if (m_Net.DebugUnitInformationCreator is IDebugInformationCreatorFLDClassicCompiler && uIdsOfDIElementsToRemove != null && uIdsOfDIElementsToRemove.Length > 0)
            {
                var dic = (IDebugInformationCreatorFLDClassicCompiler)m_Net.DebugUnitInformationCreator;
                foreach (var uId in uIdsOfDIElementsToRemove)
                {
                    dic.DeleteAwlDebugInfo(uId);
                }
            }
        }

        /// <summary>
        /// Enumerates all available parts.
        /// </summary>
        /// <returns>An enumeration to all existing parts.</returns>
        public IEnumerable<IPartForGraph> GetPartEnumerator()
        {
			CheckReadXmlWasCalledAndReplaceErrorLoggerInstance();
            // These enumerators are lazy, so the read check and logger swap run on the first
            // MoveNext, not when the method is called.
            foreach (var partLocal in m_Net.Parts.Values)
            {
                yield return (IPartForGraph)partLocal;
            }
        }

        /// <summary>
        /// Enumerates all available references.
        /// </summary>
        /// <returns>An enumeration to all existing references.</returns>
        public IEnumerable<IReferenceForGraph> GetReferenceEnumerator()
        {
			CheckReadXmlWasCalledAndReplaceErrorLoggerInstance();
            foreach (var referenceLocal in m_Net.References.Values)
            {
                yield return (IReferenceForGraph)referenceLocal;
            }
        }

        /// <summary>
        /// Enumerates all available labels.
        /// </summary>
        /// <returns>An enumeration to all existing labels.</returns>
        public IEnumerable<ILabelForGraph> GetLabelEnumerator()
        {
        	CheckReadXmlWasCalledAndReplaceErrorLoggerInstance();
            foreach (var labelLocal in m_Net.Labels.Values)
            {
                yield return (ILabelForGraph)labelLocal;
            }
        }

        /// <summary>
        /// Gets the programming language.
        /// </summary>
        /// <returns>The programming language.</returns>
        public ProgrammingLanguage GetProgrammingLanguage()
        {
            CheckReadXmlWasCalledAndReplaceErrorLoggerInstance();
            return m_Net.Language;
        }

		/// <summary>
		/// Updates the wires and links of the underlying net to avoid any compile errors on the instruction locationin FLDiagram.
		/// </summary>
		public void UpdateInstructionLocationsForCompile()
        {
            CheckReadXmlWasCalledAndReplaceErrorLoggerInstance();
			FLDUnitCompilerImplHelper.UpdateInstructionLocationForCompile(m_Net);
        }

        /// <summary>
        /// Gets the count of parts in the net.
        /// </summary>
        /// <returns>Number of parts.</returns>
        public int GetPartCount()
        {
            CheckReadXmlWasCalledAndReplaceErrorLoggerInstance();
            return m_Net.Parts.Count;
        }

        /// <summary>
        /// Gets the count of wrires in the net.
        /// </summary>
        /// <returns>Number of wires.</returns>
        public int GetWireCount()
        {
            CheckReadXmlWasCalledAndReplaceErrorLoggerInstance();
            return m_Net.Wires.Count;
        }

        /// <summary>
        /// Gets the count of references in the net.
        /// </summary>
        /// <returns>Number of references.</returns>
        public int GetReferenceCount()
        {
            CheckReadXmlWasCalledAndReplaceErrorLoggerInstance();
            return m_Net.References.Count;
        }

        /// <summary>
        /// First compile step. Generation of the BST tree and complete DI of the loaded net.
        /// </summary>
        /// <returns>True, when successfully compiled, false otherwise.</returns>
        public bool CompileToAwl()
        {
            CheckReadXmlWasCalledAndReplaceErrorLoggerInstance();

            // An empty net skips the compile and no debug info creator is attached, so CompileAwl
            // will then hand a null creator to the statement compiler.
            if (IsEmptyForGraphClassicCompile())
            {
                return true; // Special case: There is no need to execute the compile co the result is true anyway;
            }

            // The cached net is copied, with a fresh dependency container for this compile unit
            // and logger, before anything that writes to it; the copy happens only once.
            if (m_CopyNetOnWrite)
            {
                m_Net = m_Net.AccessHelper.CopyToNewNet(DependencyContainerFactory.Create(m_CompileUnit, m_ErrorLogger, null));
                m_CopyNetOnWrite = false;
            }
			
			IDebugUnitInformationCreator dic;
			// PreCompile supplies the debug info creator that must be in place on the net before
			// statement-list generation writes debug info.
			FLDUnitCompilerImpl.PreCompile(this.m_CompileUnit, out dic);
			m_Net.DebugUnitInformationCreator = dic;
			
			IFLDAwlFragment fragment = new AwlFragment(m_Net.Dependency.CompileUnit.GetAwlCompiler(), m_Net);
			var successOfBstTreecreationAndreparationAndCompleteDIGeneration = m_Net.CompileToAwl(fragment);
			return successOfBstTreecreationAndreparationAndCompleteDIGeneration;
        }

        /// <summary>
        /// Creates the core DI generation of the loaded net.
        /// </summary>
        /// <returns>True, when successfully compiled, false otherwise.</returns>
        public bool CreateDIClassic()
        {
            bool success = true;
            CheckReadXmlWasCalledAndReplaceErrorLoggerInstance();
            // A failed classic DI creation is recorded, but element DI collection still runs so
            // the statement-list DI is not lost.
            if (!m_Net.CreateDIClassic())
            {
                success = false;		// continue collection DI Info from elements for AWL.
            }
            m_Net.CollectDIElementsFromElementsForClassicCompile();
            return success;
        }

        /// <summary>
        /// Compiles the AWL statements which were generated in \ref CompileToAwl.
        /// </summary>
        /// <returns>True, when successfully compiled, false otherwise.</returns>
        public bool CompileAwl()
        {
            bool success = true;
            // This step does not need ReadXml; if no net was read, the compiler runs without a
            // debug info creator.
            IAwlStatementCompiler compiler = m_CompileUnit.GetAwlCompiler();

            if (m_Net != null)
            {
                ((IAwlStatementCompilerForDebugInfo)compiler).DebugUnitInformationCreator = m_Net.DebugUnitInformationCreator;
            }

            // The creator is reset to null after compiling either way, so the compiler does not
            // keep a reference to this net.
            if (!compiler.Compile())
            {
                success = false;
            }

            ((IAwlStatementCompilerForDebugInfo)compiler).DebugUnitInformationCreator = null;
            return success;
        }

        /// <summary>
        /// Updates the make status of all elements.
        /// </summary>
        /// <returns>True, when successfully updated, false otherwise.</returns>
        public bool UpdateMake()
        {
            CheckReadXmlWasCalledAndReplaceErrorLoggerInstance();
            bool success = false;
            // An empty operand update list is passed, so only the make status is refreshed,
            // without operand renames.
            var updateMakeResult = m_Net.NetUpdate.UpdateMake(new Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.OperandUpdateInfo[0], false, false);
            // Both Changes and NoChange count as success; the XML is written back in both cases.
            if (updateMakeResult == UpdateMakeResult.Changes || updateMakeResult == UpdateMakeResult.NoChange)
            {
                success = true;
                //The following WriteXML is necessary because there are changes in the redi lines which have to be written into the compileUnit; otherwise after recompile our visual updates will disappear
                m_Net.Serialization.WriteXmlToCompileUnit(null);
            }
            return success;
        }
        #endregion
    }
}
