/*
 * Runs the cross reference check for one statement list network. Check builds an instance from the
 * compiler and calls Run. DoCheckAndRepair first checks the UId range through STLUIdCheck if
 * configured. It then runs either the location details check or the base check. The services it
 * needs are fetched lazily in a chain: the working context from the compile unit's parent, then
 * the block logic extraction interface, and from that the location creator and ident info.
 * AddXRefLocationsOfSourceNet asks the creator for the locations each statement should have and
 * stores them by ident.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.Base;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.STL
{
    /// <summary>
    /// Checks UIds and cross reference locations of a statement list network
    /// </summary>
    internal class STLXRefCheck : XRefCheckBase
    {
        private IBaseStatementListCompilerInternal m_BaseStatementListCompiler;
        private IWorkingContext m_WorkingContext;
        private IAwlXRefLocationCreator m_AwlXRefLocationCreator;
        private IBlockLogicExtractionInterface m_BlockLogicExtractionInterface;
        private IIdentInfo m_IdentInfo;

        /// <summary>
        /// The base arguments come from static helpers that use ?., so building them with a null
        /// compiler does not itself dereference null.
        /// </summary>
        protected STLXRefCheck(IBaseStatementListCompilerInternal baseStatementListCompiler, BaseXRefCheckConfiguration config)
            : base(GetCompileUnit(baseStatementListCompiler), GetIdentManager(baseStatementListCompiler), config)
        {
            if (baseStatementListCompiler == null)
            {
                throw new ArgumentNullException("baseStatementListCompiler");
            }

            m_BaseStatementListCompiler = baseStatementListCompiler;
        }

        protected IBaseStatementListCompilerInternal BaseStatementListCompiler
        {
            get { return m_BaseStatementListCompiler; }
        }

        protected override string LanguageName
        {
            get { return "STL"; }
        }

        private IWorkingContext WorkingContext 
        {
            // Each lazy property below caches its first result; the chain needs CompileUnit and
            // its Parent to be set on first use.
            get { return m_WorkingContext ?? (m_WorkingContext = CompileUnit.Parent.DlcLocater().WorkingContext); }
        }

        private IBlockLogicExtractionInterface BlockLogicExtractionInterface
        {
            get { return m_BlockLogicExtractionInterface ?? (m_BlockLogicExtractionInterface = WorkingContext.DlcResolver.Get<IBlockLogicExtractionInterface>()); }
        }

        private IAwlXRefLocationCreator AwlXRefLocationCreator
        {
            get { return m_AwlXRefLocationCreator ?? (m_AwlXRefLocationCreator = BlockLogicExtractionInterface.CreateAwlXRefLocationCreator()); }
        }

        private IIdentInfo IdentInfo
        {
            get { return m_IdentInfo ?? (m_IdentInfo = BlockLogicExtractionInterface.CreateIdentInfo()); }
        }

        #region SegmentedCheck implementation

        /// <summary>
        /// Adds all XRefLocations of statements that exist in the source network
        /// to the dict of expected XRefLocations
        /// </summary>
        /// <param name="knownXRefLocations">Known XRef locations, new expected XRef locations will be added to that collection</param>
        protected override void AddXRefLocationsOfSourceNet(IDictionary<int, IList<CrossRefLocation>> knownXRefLocations)
        {
            // Cast throws InvalidCastException if an element is not an IAwlStatement; null
            // elements pass Cast and are then removed by the Where. Statements with no expected
            // locations drop out, and SelectMany flattens the rest into (ident ref id, locations)
            // pairs, where the same key can appear for several statements.
            var dictOfExpectedLocationsPerIdents = m_BaseStatementListCompiler.StatementArray
                                                    .Cast<IAwlStatement>()
                                                    .Where(a => a != null)
                                                    .Select( statement => AwlXRefLocationCreator.GetExpectedLocationsForStatement(statement, CompileUnit))
                                                    .Where(dictOfExpectedLocationsPerIdent => (dictOfExpectedLocationsPerIdent != null) && (dictOfExpectedLocationsPerIdent.Count > 0))
                                                    .SelectMany(dictOfExpectedLocationsPerIdent => dictOfExpectedLocationsPerIdent);

            foreach (KeyValuePair<Int32, IList<CrossRefLocation>> pair in dictOfExpectedLocationsPerIdents)
            {
                foreach (CrossRefLocation crossRefLocation in pair.Value)
                {
                    // The key is looked up in the ident manager and each location's UId is stored
                    // under that ident.
                    IIdent ident = IdentManager.Get(pair.Key);
                    StoreXRefLocations(knownXRefLocations, ident, crossRefLocation.UId);
                }
            }
        }

        protected override XRefCheckResult DoCheckAndRepair()
        {
            XRefCheckResult result = new XRefCheckResult();
            // The UId check runs first, so in repair mode UIds are replaced before the location
            // check below runs.
            if (Configuration.CheckUIdRange)
            {
                result += CheckUIdsOfSTLNetwork();
            }

            // Repair always goes through the location details check; the base check runs only when
            // neither flag is set.
            if (Configuration.CheckLocationDetails || Configuration.Repair)
            {
                result += CheckLocationDetails();
            }
            else
            {
                result += base.DoCheckAndRepair();
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Checks the details of the cross reference locations
        /// </summary>
        /// <returns>The result of the location details check</returns>
        private XRefCheckResult CheckLocationDetails ()
        {
            // The adapter receives a factory instead of a ready content check; the compiler is
            // cast to IAwlStatementCompilerInternal, which throws if it is not one.
            var locationDetailsCheckAdapter = new LocationContentCheckAdapter(CompileUnit.Parent, GetCompileUnitInfo, ()
                => (IClientLocationContentCheck)AwlXRefLocationCreator.CreateSTLLocationContentCheck((IAwlStatementCompilerInternal)BaseStatementListCompiler, CompileUnit, CompileUnit.Parent, IdentManager, CompileUnitRefId));

            return locationDetailsCheckAdapter.CheckLocationDetails(Configuration.NotifyTypeFlag, Configuration.Repair);
        }

        private XRefCheckResult CheckUIdsOfSTLNetwork()
        {
            if (BaseStatementListCompiler == null)
            {
                return null;
            }
            // The provider factory is passed as a lambda, so the extraction interface is only
            // asked for a provider when STLUIdCheck calls it in repair mode.
            var uidCheck = new STLUIdCheck(IdentInfo, BaseStatementListCompiler, CompileUnit, CompileUnit?.Parent, IdentManager, GetCompileUnitInfo, Configuration, compileUnit=>BlockLogicExtractionInterface.CreateStatementListUIdProvider(compileUnit));
            return uidCheck.CheckUIdsOfSTLNetwork();
        }


        private static IIdentManager GetIdentManager(IBaseStatementListCompilerInternal baseStatementListCompiler)
        {
            return baseStatementListCompiler?.IdentManager;
        }

        private static ICompileUnit GetCompileUnit(IBaseStatementListCompilerInternal baseStatementListCompiler)
        {
            return baseStatementListCompiler?.CompileUnit;
        }

        /// <summary>
        /// Checks if cross reference information and UIds are correct in the given compile unit
        /// </summary>
        /// <param name="baseStatementListCompiler">The base statement list compiler</param>
        /// <param name="config">Configuration for the XRef check</param>
        /// <returns>Check result</returns>
        public static IXRefCheckResult Check (IBaseStatementListCompilerInternal baseStatementListCompiler, BaseXRefCheckConfiguration config)
        {
            // Each call builds a fresh instance, so lazily cached services are not shared between
            // calls.
            return new STLXRefCheck(baseStatementListCompiler, config).Run();
        }
    }
}
