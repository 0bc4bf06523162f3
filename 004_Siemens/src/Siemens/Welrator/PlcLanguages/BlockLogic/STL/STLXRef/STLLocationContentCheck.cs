/*
 * Compares the cross-reference locations expected from an STL statement list against what the
 * ident manager holds, by handing them to a LocationContentCheck. The constructor only stores its
 * collaborators after null checks. CheckLocationDetails builds a fresh LocationContentCheck for
 * the block, ident manager and compile unit RefId. It then computes the expected locations for
 * each compiled statement and lets the check compare them and, if asked, repair them. The result
 * container properties read that check, so they work only after CheckLocationDetails has run; the
 * explicit interface members forward to the public ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ExternalDolToolbox.Blockles.LocationDetailsCheck.STLXRef;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Impl.Tree;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.LocationDetailsCheck;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Impl.CompareUId;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using IFLDLocationContentCheckForCUC = Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.LocationDetailsCheck.IFLDLocationContentCheckForCUC;
using IClientLocationContentCheck = Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Interface.IClientLocationContentCheck;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLXRef
{
    class STLLocationContentCheck : IFLDLocationContentCheckForCUC, IClientLocationContentCheck, ISTLLocationContentCheck
    {
        #region private fields

        private readonly IAwlStatementCompilerInternal m_AwlStatementListCompiler;
        private readonly ICompileUnit m_CompileUnit;
        private readonly int m_CompileUnitRefId;
        private readonly IBlock m_Parent;
        private readonly IIdentManager m_IdentManager;
        /// <summary>
        /// Null until CheckLocationDetails runs and replaced on every call, so the container
        /// properties reflect only the latest check.
        /// </summary>
        private LocationContentCheck m_Check;

        #endregion

        /// <summary>
        /// compileUnitRefId is an int and is not validated; the same value is used when building
        /// expected locations and when creating the check.
        /// </summary>
        public STLLocationContentCheck(IAwlStatementCompilerInternal awlStatementListCompiler, ICompileUnit compileUnit, IBlock parent, IIdentManager identManager, int compileUnitRefId)
        {
            if (awlStatementListCompiler == null)
            {
                throw new ArgumentNullException("awlStatementListCompiler");
            }
            if (compileUnit == null)
            {
                throw new ArgumentNullException("compileUnit");
            }
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }
            m_AwlStatementListCompiler = awlStatementListCompiler;
            m_CompileUnit = compileUnit;
            m_Parent = parent;
            m_CompileUnitRefId = compileUnitRefId;
            m_IdentManager = identManager;
        }

        /// <summary>
        /// Collect the expected locations of the operands of the statement list (UId,RefId,...).
        /// Each location can have different line number, operation id, access kind.
        /// </summary>
        /// <returns>A list of compare results, one for each expected location of each statement.</returns>
        IList<ILocationDetailsCompareUIdResult> GetAllExpectedLocationsUIdBased()
        {
            // The access-kind delegate is resolved once per call from the ident manager's working
            // context and shared by every compare result.
            GetBasicOrAndSymbolAccessKindType getBasicOrAndSymbolAccessKindType = new GetBasicOrAndSymbolAccessKindType(m_IdentManager.WorkingContext.DlcResolver.Get<IBlockLogicExtractionInterface>().GetBasicOrAndSymbolAccessKind);
            IList<ILocationDetailsCompareUIdResult> resultNew = new List<ILocationDetailsCompareUIdResult>();
            // Null slots in the compiler's statement array are skipped.
            foreach(IAwlStatement statement in m_AwlStatementListCompiler.StatementArray.Cast<IAwlStatement>().Where(a => a != null))
            {
                STLXRefUpdate update  =new STLXRefUpdate(statement, m_CompileUnit, m_CompileUnitRefId);
                // The dictionary maps an ident RefId to the locations this statement is expected
                // to produce for it; a null or empty result adds nothing.
                IDictionary<int, IList<CrossRefLocation>> expectedLocs = update.GetExpectedLocations();
                if (expectedLocs != null && expectedLocs.Count > 0)
                {
                    foreach (var kvp in expectedLocs)
                    {
                        foreach (var location in kvp.Value)
                        {
                            // The ident is looked up once per location rather than once per key,
                            // and whatever Get returns is passed on to the compare result.
                            var identCheck = m_IdentManager.Get(kvp.Key);
                            
                            // Each expected location contributes one compare result carrying its
                            // own UId, so two locations for the same ident yield two entries.
                            resultNew.Add(LocationDetailsCompareUIdResult.Create(statement, this.m_CompileUnitRefId, identCheck, location, location.UId, getBasicOrAndSymbolAccessKindType));
                        }
                    }
                }
            }
            return resultNew;
        } 

        /// <summary>
        /// IClientLocationContentCheck impl
        /// </summary>
        public ICheckResultContainer CheckResultContainer
        {
            // Throws a NullReferenceException if read before CheckLocationDetails has been called.
            get { return m_Check.CheckResultContainer; }
        }

        /// <summary>
        /// IClientLocationContentCheck impl
        /// </summary>
        public ICheckResultContainer RepairResultContainer
        {
            get { return m_Check.RepairResultContainer; }
        }

        /// <summary>
        /// IClientLocationContentCheck impl
        /// </summary>
        public void CheckLocationDetails(bool fixXRef)
        {
            // The check object is created first; the expected locations are then computed and
            // passed in as one list together with the repair flag.
            m_Check = new LocationContentCheck(m_Parent, m_IdentManager, m_CompileUnitRefId);
            m_Check.CheckLocationDetails(GetAllExpectedLocationsUIdBased(), fixXRef);
        }

        IResultContainerForCUC Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.LocationDetailsCheck.IFLDLocationContentCheckForCUC.CheckResultContainer
        {
            get
            {
                // The explicit cast throws InvalidCastException if the container does not
                // implement IResultContainerForCUC.
                return (IResultContainerForCUC)this.CheckResultContainer;
            }
        }

        IResultContainerForCUC Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.LocationDetailsCheck.IFLDLocationContentCheckForCUC.RepairResultContainer
        {
            get
            {
                return (IResultContainerForCUC)this.RepairResultContainer;
            }
        }

        void Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.LocationDetailsCheck.IFLDLocationContentCheckForCUC.CheckLocationDetails(bool fixXRef)
        {
            // Forwards to the public method so that both interfaces share the same m_Check
            // instance.
            this.CheckLocationDetails(fixXRef);
        }
    }
}
