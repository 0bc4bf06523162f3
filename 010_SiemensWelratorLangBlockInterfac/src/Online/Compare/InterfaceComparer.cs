/*
 * Compares the interfaces of two blocks and returns their differences as edit scripts.
 * CompareInterfaces resolves both declarations, stores the editing culture and feedback context,
 * and then calls CompareWholeBlock. CompareWholeBlock checks extension memory, block type family
 * and array data block properties, and then builds member views for both sides. CompareMemberLists
 * pairs members through CompleteComparer, compares each pair and recurses into children, leaving
 * array values and comments to ArrayComparer. The stop-on-first-difference and classic online
 * flags decide at each stage whether to return early and which views and matching are used.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Context;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Block.Compiler.Comment;
namespace Siemens.Welrator.Lang.BlockInterface.Online.Compare
{
    /// <summary>
    /// The culture, the mode flags and the feedback context live in instance state that each
    /// CompareInterfaces call overwrites, so two calls running at once on one instance would share
    /// them.
    /// </summary>
    internal sealed class InterfaceComparer : DlcBase, IInterfaceCompare
    {
        /// <summary>
        /// The culture used to compare comments.
        /// </summary>
        private CultureInfo m_CompareCulture;

        /// <summary>
        /// A value indicating if a classic compare should be used
        /// Default is false, for performance reasons.
        /// </summary>
        private bool IsClassicOnline
        {
            // This flag is assigned twice in CompareWholeBlock with the same rule. It chooses both
            // the view elements of the member containers and the matching algorithm in
            // CompareMemberLists.
            get;
            set;
        }

        /// <summary>
        /// Indicates if to stop on the first difference found.
        /// </summary>
        private bool StopOnFirstDifference
        {
            // This flag is set from the options at the start of CompareWholeBlock. Every later
            // stage checks it and returns as soon as its result list holds an entry.
            get;
            set;
        }

        /// <summary>
        /// Feedback context for progress bar related tasks
        /// </summary>
        private IFeedbackContext FeedbackContext
        {
            // This context is set for one CompareInterfaces call and reset to null after
            // CompareWholeBlock returns. Each EditScript created meanwhile receives it.
            get;
            set;
        }

        /// <summary>
        /// Compares the interfaces of two blocks.
        /// </summary>
        List<IEditScript> IInterfaceCompare.CompareInterfaces(ICoreObject leftObject,
                                                                 ICoreObject rightObject,
                                                                 IFeedbackContext feedbackContext,
                                                                 NameObjectCollection comparisonOptions)
        {
            // Both objects must resolve to declarations. A null on either side stops the compare
            // with an ArgumentException that names that parameter.
            var leftDeclaration = Utilities.GetDeclaration(leftObject);
            if (leftDeclaration == null)
            {
                throw new ArgumentException("Cannot get IDeclaration from parameter.", "leftObject");
            }
            var rightDeclaration = Utilities.GetDeclaration(rightObject);
            if (rightDeclaration == null)
            {
                throw new ArgumentException("Cannot get IDeclaration from parameter.", "rightObject");
            }
            // Comments are compared in the editing culture of the left object's context only. The
            // right object's culture is not consulted.
            m_CompareCulture = CommentUtilities.GetCultureManager(leftObject.Context).EditingCulture;
            FeedbackContext = feedbackContext;

            List<IEditScript> result = CompareWholeBlock(leftDeclaration, 
                                                   rightDeclaration, 
                                                   comparisonOptions);
            FeedbackContext = null;
            return result;
        }

        private List<IEditScript> CompareWholeBlock(IDeclaration leftObject, IDeclaration rightObject, NameObjectCollection comparisonOptions)
        {
            var compareResult = new List<IEditScript>();
            // Only the presence of the key matters. Any non-null entry, whatever its value, turns
            // early return on.
            StopOnFirstDifference = comparisonOptions["StopOnFirstDifference"] != null;
            // Classic online mode needs a side that is both a classic PLC and in online scope. For
            // example, an offline classic block against an online non-classic block gives false.
            IsClassicOnline = (leftObject.IsClassicPLC && !leftObject.IsScopeOffline) || (rightObject.IsClassicPLC && !rightObject.IsScopeOffline);

            // Extension memory is compared only when both sides support it. If just one side does,
            // this stage reports nothing.
            if (leftObject.Features.SupportsExtensionMemory(true) && rightObject.Features.SupportsExtensionMemory(true))
            {
                // The flag is added to the caller's own options collection, so it stays there
                // after the call and reaches later stages unless the collection is replaced.
                comparisonOptions.Add("CheckExtensionMemoryProperties", true);
                var leftMemory = new ExtensionMemoryComparison(Utilities.CreateDataView(leftObject, ViewElements.All), comparisonOptions);
                var rightMemory = new ExtensionMemoryComparison(Utilities.CreateDataView(rightObject, ViewElements.All), comparisonOptions);

                // Equivalent runs all four property checks, and any mismatch is reported as one
                // Modify script on the left side.
                if (!leftMemory.Equivalent(rightMemory, IsClassicOnline))
                {
                    compareResult.Add(new EditScript(leftMemory, 0, EditReason.Modify, FeedbackContext));
                }

                // The extension memory script is the only possible entry at this point, so an
                // early return yields just that script.
                if (StopOnFirstDifference && compareResult.Count != 0)
                {
                    return compareResult;
                }
            }

            // Check for conflicts between array DB and normal DB
            if (leftObject.BlockTypeFamily != rightObject.BlockTypeFamily)
            {
                // Blocks of different type families are not compared member by member. At most one
                // NotComparableValue script is made, on the first member of the left side, or of
                // the right side if the left is empty. With both sides empty, nothing is added.
                EditScript blockConflict = null;
                if (Utilities.CreateDataView(leftObject, ViewElements.All).ChildrenCount > 0)
                {
                    blockConflict = new EditScript(new InterfaceItemComparison(Utilities.CreateDataView(leftObject, ViewElements.All).First(), comparisonOptions, m_CompareCulture), 0, EditReason.NotComparableValue, FeedbackContext);
                }
                else if (Utilities.CreateDataView(rightObject, ViewElements.All).ChildrenCount > 0)
                {
                    blockConflict = new EditScript(new InterfaceItemComparison(Utilities.CreateDataView(rightObject, ViewElements.All).First(), comparisonOptions, m_CompareCulture), 0, EditReason.NotComparableValue, FeedbackContext);
                }

                if (blockConflict != null)
                {
                    compareResult.Add(blockConflict);
                }
                // Returning here skips all member comparison. The only other possible entry is the
                // extension memory script.
                return compareResult;
            }

            //Compare the array of DB
            if (leftObject.BlockTypeFamily == BlockTypeFamily.ArrayDataBlock)
            {
                // For array data blocks the options are replaced by a new collection. It keeps
                // only CheckInitialValues and CheckParameterComment from the caller and adds
                // CheckArrayDataBlockProperties, so flags such as CheckExtensionMemoryProperties
                // do not reach the member comparison.
                var subOption = new NameObjectCollection
                {
                    {"CheckArrayDataBlockProperties", true}
                };
                if (comparisonOptions["CheckInitialValues"] != null)
                {
                    subOption.Add("CheckInitialValues", true);
                }

                if (comparisonOptions["CheckParameterComment"] != null)
                {
                    subOption.Add("CheckParameterComment", true);
                }

                comparisonOptions = subOption;
            }

            // This stage also runs for other block families when the caller passes
            // CheckArrayDataBlockProperties, because both families are equal here.
            if (comparisonOptions["CheckArrayDataBlockProperties"] != null)
            {
                var leftArray = new ArrayDataBlockComparison(Utilities.CreateDataView(leftObject, ViewElements.DefaultForClassicCompare
                                                                                                  | ViewElements.ArrayDataBlockProperties),
                                                                comparisonOptions);
                var rightArray = new ArrayDataBlockComparison(Utilities.CreateDataView(rightObject, ViewElements.DefaultForClassicCompare
                                                                                                   | ViewElements.ArrayDataBlockProperties),
                                                                 comparisonOptions);
                // A differing array definition ends the compare with one Modify script. Member
                // differences are not added on top of it.
                if (!leftArray.Equivalent(rightArray, IsClassicOnline))
                {
                    compareResult.Add(new EditScript(leftArray, 0, EditReason.Modify, FeedbackContext));

                    return compareResult;
                }

                // When the element type of the array is a struct, the member comparison below also
                // checks data types.
                if (leftArray.ArrayDataBlockMember.TypeData.OperandType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Struct)
                {
                    comparisonOptions.Add("CheckDataTypes", true);
                }
            }
			
            bool isLeftOnline = !leftObject.IsScopeOffline;
            bool isRightOnline = !rightObject.IsScopeOffline;

            // One online side is enough to mark the whole compare as offline/online in the
            // options.
            if (isLeftOnline || isRightOnline)
            {
                comparisonOptions.Add("OfflineOnlineCompare", true);
            }

            // The same rule as the earlier assignment, evaluated again with the online flags just
            // computed.
            IsClassicOnline = (leftObject.IsClassicPLC && isLeftOnline) || (rightObject.IsClassicPLC && isRightOnline);

            // Classic online compares build their views with ClassicCompare elements. Every other
            // compare uses DefaultForClassicCompare.
            var viewElements = ViewElements.DefaultForClassicCompare;
            if (IsClassicOnline)
            {
                viewElements = ViewElements.ClassicCompare;
            }

            IMemberContainer leftMC = Utilities.CreateDataView(leftObject, viewElements);
            IMemberContainer rightMC = Utilities.CreateDataView(rightObject, viewElements);

            var xResult = CompareMemberLists(comparisonOptions, leftMC.Children, rightMC.Children);

            // The block-level extension memory script is put ahead of the member scripts, so block
            // settings come first in the result.
            xResult.InsertRange(0, compareResult);

            return xResult;
        }

        /// <summary>
        /// F-Delta Subalgorithm implementation
        /// </summary>
        private List<IEditScript> CompareMemberLists(NameObjectCollection comparisonOptions,
                                                  IMemberList leftChildren,
                                                  IMemberList rightChildren)
        {
            // When both lists are empty, the result is an empty list. A single empty side still
            // goes through matching.
            if (leftChildren.Count == 0 && rightChildren.Count == 0)
            {
                return new List<IEditScript>();
            }

            List<IEditScript> symbolResult;
            IDictionary<IMember, IMember> matchingParts;

            if (IsClassicOnline)
            {
                // works with to IMemberLists, which still have open online variables with index
                symbolResult = (CompleteComparer.FindMatchingPartsClassicOnline(comparisonOptions, leftChildren, rightChildren, out matchingParts, StopOnFirstDifference, FeedbackContext));
            }
            else
            {
                // Outside classic online mode, position changes are collected first and the
                // matching results are appended after them. Both steps fill matchingParts with the
                // left-to-right member pairs.
                symbolResult = CompleteComparer.FindOutChangedPositions(comparisonOptions, leftChildren,
                    rightChildren, FeedbackContext, StopOnFirstDifference);

                symbolResult.AddRange(CompleteComparer.FindMatchingParts(comparisonOptions, leftChildren, rightChildren, 
                    out matchingParts, StopOnFirstDifference, FeedbackContext));
            }

            // An early return here skips the comparison of matched pairs altogether.
            if (StopOnFirstDifference && symbolResult.Count != 0)
            {
                return symbolResult;
            }

            foreach (KeyValuePair<IMember, IMember> match in matchingParts)
            {
                #region Compare with an item
                IMember leftMember = match.Key;
        
                IMember rightMember = match.Value;
                // Each side picks the array comparison from its own type data, so a left array can
                // be compared against a right member that is not an array.
                InterfaceItemComparison ic_left = leftMember.TypeData.IsArray ?
                    new ArrayInterfaceItemComparison(leftMember, comparisonOptions, m_CompareCulture) : 
                    new InterfaceItemComparison(leftMember, comparisonOptions, m_CompareCulture);

                InterfaceItemComparison ic_right = rightMember.TypeData.IsArray ?
                    new ArrayInterfaceItemComparison(rightMember, comparisonOptions, m_CompareCulture) :
                    new InterfaceItemComparison(rightMember, comparisonOptions, m_CompareCulture);

                if (!ic_left.Equivalent(ic_right, IsClassicOnline))
                {
                    // This Modify script carries both comparisons, unlike the single-sided scripts
                    // for child mismatches further down.
                    EditScript delta = new EditScript(ic_left, 0, EditReason.Modify, FeedbackContext, ic_right);
                    symbolResult.Add(delta);
                    if (StopOnFirstDifference)
                    {
                        return symbolResult;
                    }
                }
                #endregion
 
                // Pairs with a data type conflict end at the item script. Their children and array
                // values are not compared.
                if (ic_left.Conflict != Reporter.ConflictType.DataType)
                {
                    if (leftMember.TypeData.IsArray)
                    {
                        List<IEditScript> arrayStructResult = new List<IEditScript>();
                        // For arrays of structures or UDTs, only the children of the first element
                        // are compared. This uses a copy of the options without initial value and
                        // comment checks, so those checks are left to ArrayComparer.
                        if (leftMember.TypeData.Kind == Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind.Array ||
                            leftMember.TypeData.Kind == Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind.ArrayOfUdt)
                        {
                            // Compare array of structures
                            if (leftMember.Children == null || rightMember.Children == null)
                            {
                                // When both sides have no children, the pair is skipped, including
                                // the array value check. A null on one side only aborts the whole
                                // compare with an ArgumentException.
                                if ((leftMember.Children == null) && (rightMember.Children == null))
                                {
                                    continue; //no need to check for values 
                                }
                                else
                                {
                                    throw new ArgumentException("The children of array of struct should not be null here.");
                                }
                            }
                            NameObjectCollection childOptions = new NameObjectCollection();
                            comparisonOptions.MergeTo(childOptions);
                            childOptions.Remove("CheckInitialValues");
                            childOptions.Remove("CheckParameterComment");
                            arrayStructResult.AddRange(
                                CompareMemberLists(
                                    childOptions, leftMember.Children[0].Children, rightMember.Children[0].Children)  // compare array of structure in its first item
                                );
                        }

                        // Because && binds tighter than ||, ArrayComparer runs when the structure
                        // comparison found nothing or the array is of another kind. For example,
                        // an array of structs with one differing child reports only that child's
                        // scripts and skips the value and comment comparison.
                        if (arrayStructResult.Count == 0 || leftMember.TypeData.Kind != Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind.Array
                                                        && leftMember.TypeData.Kind != Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind.ArrayOfUdt)
                        {
                            var ac = new ArrayComparer(leftMember, rightMember, comparisonOptions, FeedbackContext, m_CompareCulture);
                            // In classic online mode only arrays in data blocks get a value
                            // comparison, and comments are never compared.
                            if (IsClassicOnline)
                            {
                                if (Utilities.GetDeclaration(leftMember).IsDB)
                                {
                                    arrayStructResult.AddRange(ac.CompareArrayValuesClassicOnline());
                                }
                            }
                            else
                            {
                                arrayStructResult.AddRange(ac.CompareArrayValues());
                                arrayStructResult.AddRange(ac.CompareArrayComments());
                            }
                        }
                        else if (StopOnFirstDifference)
                        {
                            symbolResult.AddRange(arrayStructResult);
                            return symbolResult;
                        }
                        symbolResult.AddRange(arrayStructResult);
                    }
                    else
                    {
                        // For a member that is not an array, children on both sides are compared
                        // recursively with the same options. Children on one side only give a
                        // Modify script for the side that has them.
                        if (leftMember.Children != null)
                        {
                            if (rightMember.Children != null)
                            {
                                symbolResult.AddRange(CompareMemberLists(comparisonOptions, leftMember.Children,
                                                                            rightMember.Children));
                            }
                            else
                            {
                                symbolResult.Add(new EditScript(ic_left, 0, EditReason.Modify, FeedbackContext));
                            }
                        }
                        else if (rightMember.Children != null)
                        {
                            symbolResult.Add(new EditScript(ic_right, 0, EditReason.Modify, FeedbackContext));
                        }

                        // Early return covers both the recursive results and the one-sided
                        // children script.
                        if (StopOnFirstDifference && symbolResult.Count != 0)
                        {
                            return symbolResult;
                        }
                    }
                }
            }

            // Scripts appear in this order: position changes and matching results, then per pair
            // the item script followed by its child or array scripts.
            return symbolResult;
        }
    } // class InterfaceComparer
}
