using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.BlockLogic.Internal.AST;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugStatusRecalculator.STL
{
    /// <summary>
    /// The STL Debug status recalculator works differently as the Lad and Fbd versions.
    /// The CU must be traversed from top to bottom, because the values depend on each other.
    /// </summary>
    internal class DebugStatusRecalculatorFrameSTLV12_0
    {
        private ICompileUnit m_CompileUnit;
        private IIdentCacheFacade m_IdentCacheFacade;
        private IDebugInformationFactory m_DebugInformationFactory;
        private List<DebugValueContainerSTLV12_0> m_SortedDebugValueContainerList;
        private DebugStatusRecalculatorDispatcherSTLV12_0 m_DebugStatusRecalculatorDispatcher;
        private IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> m_DIElements;

        public DebugStatusRecalculatorFrameSTLV12_0(ICompileUnit compileUnit, IIdentCacheFacade identCacheFacade, IDebugInformationFactory debugInformationFactory, IList<DebugValueContainerSTLV12_0> debugValueContainerList, IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> dIElements)
        {
            // Each of these three arguments is required. dIElements and debugValueContainerList
            // may be null.
            if (compileUnit == null)
            {
                throw new ArgumentNullException("compileUnit");
            }
            if (identCacheFacade == null)
            {
                throw new ArgumentNullException("identCacheFacade");
            }
            if (debugInformationFactory == null)
            {
                throw new ArgumentNullException("debugInformationFactory");
            }

            m_CompileUnit = compileUnit;
            m_IdentCacheFacade = identCacheFacade;
            m_DebugInformationFactory = debugInformationFactory;
            m_DIElements = dIElements;

            if (debugValueContainerList == null || debugValueContainerList.Count == 0)
            {
                m_SortedDebugValueContainerList = null;
            }
            else
            {
                // The list is copied before sorting, so the caller's list keeps its order. A null
                // or empty input leaves the field null, and every later step then skips its work.
                m_SortedDebugValueContainerList = new List<DebugValueContainerSTLV12_0>(debugValueContainerList);
                m_SortedDebugValueContainerList.Sort(CompareDebugValueContainerByCompilerSequenceNumber);
            }

            // The field is always null inside the constructor, so the dispatcher is always created
            // here.
            if (m_DebugStatusRecalculatorDispatcher == null)
            {
                m_DebugStatusRecalculatorDispatcher = new DebugStatusRecalculatorDispatcherSTLV12_0(compileUnit, m_IdentCacheFacade, this.DebugInformationFactory);
            }
        }

        protected IDebugInformationFactory DebugInformationFactory { get { return m_DebugInformationFactory; } }

        /// <summary>
        /// Sort comparer on SequenceNumber, ascending, with null containers placed before all
        /// others. STL values depend on earlier statements, so replay must follow execution order.
        /// </summary>
        private static int CompareDebugValueContainerByCompilerSequenceNumber(DebugValueContainerSTLV12_0 x, DebugValueContainerSTLV12_0 y)
        {
            if (x == y)
            {
                return 0;
            }
            // If both are null, X = Y
            if (x == null && y == null)
            {
                return 0;
            }
            // If X is null, X should be before Y in the sort order
            if (x == null)
            {
                return -1;
            }
            // If Y is null, Y should be before X in the sort order
            if (y == null)
            {
                return 1;
            }
            if (x.SequenceNumber == y.SequenceNumber)
            {
                return 0;
            }
            if (x.SequenceNumber < y.SequenceNumber)
            {
                return -1;
            }
            if (x.SequenceNumber > y.SequenceNumber)
            {
                return 1;
            }

            //this should not happen. If yes then there is an error in the read of the CompilerSequenceNumber.
            return 0;
        }

        private void InvalidateOldDebugValues()
        {
            // Runs only when the common helper's InvalidateOldDebugValues flag is set.
            if (m_SortedDebugValueContainerList != null && DebugInformationCommonHelper.InvalidateOldDebugValues)
            {
                foreach (DebugValueContainerSTLV12_0 debugValueContainer in m_SortedDebugValueContainerList)
                {
                    if (debugValueContainer.EditorDebugValues != null)
                    {
                        foreach (IDebugValue editorDebugValue in debugValueContainer.EditorDebugValues)
                        {
                            if (editorDebugValue is IDebugValueRecalculateableV12_0)
                            {
                                // Only values with a positive Age are marked outdated by setting
                                // Age to -1. Values with an Age of zero or less are left
                                // unchanged.
                                if (editorDebugValue.Age > 0)
                                {
                                    ((IDebugValueRecalculateableV12_0)(editorDebugValue)).Age = (-1);
                                }
                            }
                        }
                    }
                }
            }
        }

        //In principle we have to only clear the Debugvalue registers, but there are some special cases (e.g. error in Omod FB35)
        //Thats why all DebugValues are cleared.
        private void ResetRecalcDebugValues()
        {
            if (m_SortedDebugValueContainerList != null)
            {
                foreach (DebugValueContainerSTLV12_0 debugValueContainer in m_SortedDebugValueContainerList)
                {
                    if (debugValueContainer.CalcDebugValue != null)
                    {
                        // Only non-null entries are reset; CalcDebugValue entries that are null
                        // are skipped.
                        foreach (KeyValuePair<object, IDebugValueRecalculateableV12_0> calcDebugValue in debugValueContainer.CalcDebugValue)
                        {
                            if (calcDebugValue.Value != null)
                            {
                                //Resets only the register 
                                calcDebugValue.Value.Reset();
                            }
                        }
                    }
                    if (debugValueContainer.EditorDebugValues != null)
                    {
                        foreach (IDebugValue debugValue in debugValueContainer.EditorDebugValues)
                        {
                            if (debugValue is IDebugValueRecalculateableV12_0)
                            {
                                ((IDebugValueRecalculateableV12_0)debugValue).Reset();
                            }
                        }
                    }
                }
            }
        }

        private void RecalcDebugValues(IIdentDebugValueRecalculationContainerInternal identDebugValueRecalculationContainer)
        {
            if (identDebugValueRecalculationContainer == null)
            {
                throw new ArgumentNullException("identDebugValueRecalculationContainer");
            }

            if (m_SortedDebugValueContainerList != null)
            {
                //Backup our stored values not to loose them during the clear (they are set again to their previous values afterwards)
                IIdent[] storedIdents;
                IDebugValue[] debugValues;
                // Taken once before the loop so every pass restores the same global idents and
                // values after Clear.
                identDebugValueRecalculationContainer.GetStoredIdentsAndDebugValues(out storedIdents, out debugValues);

                int repeatCount;
                // Replays every statement until a full pass reports no further changes. The stored
                // global idents are restored at the start of each pass, so a later pass starts
                // from the same globals and sees values that an earlier pass resolved further down
                // the list.
                do
                {
                    //Clear all stored Debugvalues. The general rule is that we clear the debug values after every local statement. 
                    //For global statements we store the ident and the debugvalue to be able to use it in all other locations
                    identDebugValueRecalculationContainer.Clear();
                    identDebugValueRecalculationContainer.SetStoredIdentsAndDebugValues(storedIdents, debugValues);

                    repeatCount = 0;
                    int debugValueProcesssedWithMetaDataCounter = 0;
                    for (int i = 0; i < m_SortedDebugValueContainerList.Count; i++)
                    {
                        DebugValueContainerSTLV12_0 debugValueContainer = m_SortedDebugValueContainerList[i];
                        if (debugValueContainer.SequenceNumber >= 0)
                        {
                            debugValueProcesssedWithMetaDataCounter++;  //We have elements from the original LAD.
                                                                        //We need this information for the FirstEdge detection. If first => OFF and OFF are input values
                        }

                        // A label is a jump target, so register contents from the preceding lines
                        // cannot be assumed to hold there.
                        if (debugValueContainer.AwlLineHasLabel)
                        {
                            identDebugValueRecalculationContainer.Clear();
                        }

                        debugValueContainer.IdentDebugValueRecalculationContainer = identDebugValueRecalculationContainer;
                        // RecalculateStatement adds to repeatCount; any nonzero total forces
                        // another full pass. If a statement kept returning a positive count, the
                        // loop would never end.
                        repeatCount += m_DebugStatusRecalculatorDispatcher.RecalculateStatement(debugValueContainer);

                        //According to the sequence number the first line in an FC/FB is always the first line in the original LAD/FBD diagram
                        //=> store this value in the register for OR/XOR/TRUE/FALSE input values
                        if (debugValueProcesssedWithMetaDataCounter == 1 || debugValueContainer.AwlLineHasLabel)
                        {
                            if ((debugValueContainer.EditorDebugValues != null) && (debugValueContainer.EditorDebugValues.Length > 0))
                            {
                                IDebugValue firstEditorDebugValue = (IDebugValue)debugValueContainer.EditorDebugValues[0];
                                if (firstEditorDebugValue != null && firstEditorDebugValue.StatusValid)
                                {
                                    debugValueContainer.IdentDebugValueRecalculationContainer.SetDebugValueForRLORegister(firstEditorDebugValue);
                                }
                            }
                        }

                        // The container only borrows the recalculation container for the length of
                        // one statement.
                        debugValueContainer.IdentDebugValueRecalculationContainer = null;
                    }
                } while (repeatCount > 0); // as long as we processed debugValue containers => restart at the beginning
                    // this way, we have all debug value containers at least once with a valid Status where possible
                    // for some evaluations, you need a time-reset, too.
                for (int i = 0; i < m_SortedDebugValueContainerList.Count; i++)
                {
                    DebugValueContainerSTLV12_0 debugValueContainer = m_SortedDebugValueContainerList[i];
                    if (debugValueContainer.EditorDebugValues != null)
                    {
                        foreach (IDebugValue editorDebugValue in debugValueContainer.EditorDebugValues)
                        {
                            if (editorDebugValue is IDebugValueRecalculateableV12_0)
                            {
                                ((IDebugValueRecalculateableV12_0)(editorDebugValue)).CachePLCValuesForEditor();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Is some register cleaning which is needed because of a switch from an FLD CU to an STL CU.
        /// </summary>
        /// <param name="identDebugValueRecalculationContainer"></param>
        private void CheckForCUSwitchFromFLDToSTL(IIdentDebugValueRecalculationContainerInternal identDebugValueRecalculationContainer)
        {
            if (identDebugValueRecalculationContainer == null)
            {
                throw new ArgumentNullException("identDebugValueRecalculationContainer");
            }

            // The compile unit's parent is cast straight to ICodeBlock. A parent of any other type
            // throws InvalidCastException.
            ICodeBlock codeBlock = (ICodeBlock)m_CompileUnit.Parent;
            int index = codeBlock.CompileUnits.IndexOf(m_CompileUnit);
            // The first network has no predecessor, so its registers are left untouched.
            if (index > 0)
            {
                // A preceding network in LAD or FBD leaves RLO and the accumulators in a state
                // that STL cannot continue from, so they are cleared.
                if (DebugInformationCommonHelper.GetProgrammingLanguageForDebugInfo(codeBlock.CompileUnits[index - 1]) != Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.STL)
                {
                    //This is done because needed e.g. for the omod-fb in fb35 Standard Lad/Fbd & STL 
                    identDebugValueRecalculationContainer.ClearRloAccu1Accu2();
                }
            }
        }

        private void CheckForNotExecutedStatementsOrNetwork(IIdentDebugValueRecalculationContainerInternal identDebugValueRecalculationContainer)
        {
            if (identDebugValueRecalculationContainer == null)
            {
                throw new ArgumentNullException("identDebugValueRecalculationContainer");
            }

            if (m_SortedDebugValueContainerList != null)
            {
                // Only the first container with a sequence number of zero or more decides the
                // outcome. Zero means the network begins at its first original line, and the
                // registers are kept. A positive number means earlier lines did not run, so the
                // registers are cleared.
                for (int i = 0; i < m_SortedDebugValueContainerList.Count; i++)
                {
                    DebugValueContainerSTLV12_0 debugValueContainer = m_SortedDebugValueContainerList[i];
                    if (debugValueContainer.SequenceNumber >= 0)
                    {
                        if (debugValueContainer.SequenceNumber == 0)
                        {
                            return;
                        }
                        else if (debugValueContainer.SequenceNumber > 0)    //We start with the second element (line in an original LAD/FBD) of the CU which is not executed
                        {
                            identDebugValueRecalculationContainer.Clear();
                            return;
                        }
                    }
                }
            }
            // Reached only when no container has a sequence number of zero or more. If the network
            // has debug unit information but no recorded values at all, it did not run, and its
            // registers are cleared.
            if (!m_CompileUnit.DebugUnitInformation.IsEmpty)
            {
                if (m_SortedDebugValueContainerList == null || m_SortedDebugValueContainerList.Count == 0)
                {
                    identDebugValueRecalculationContainer.Clear();
                }
            }
        }

        /// <summary>
        /// Entry point for one network. The two checks run first and may clear registers inherited
        /// from the previous network; only then are the values reset, replayed and aged, since each
        /// step reads what the one before it left behind.
        /// </summary>
        public void RecalculateNet(IIdentDebugValueRecalculationContainerInternal identDebugValueRecalculationContainer)
        {
            CheckForCUSwitchFromFLDToSTL(identDebugValueRecalculationContainer);
            CheckForNotExecutedStatementsOrNetwork(identDebugValueRecalculationContainer);

            if (m_SortedDebugValueContainerList != null)
            {
                ResetRecalcDebugValues();

                RecalcDebugValues(identDebugValueRecalculationContainer);

                InvalidateOldDebugValues();
            }
        }
    }
}
