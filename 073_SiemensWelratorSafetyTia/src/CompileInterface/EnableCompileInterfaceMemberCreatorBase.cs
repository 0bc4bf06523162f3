/*
 * Adds and removes variables of a block or UDT interface so that its data members and the compile
 * interface tree stay in step. GetOrCreate finds the editable parent node and looks for a data
 * member with the same name. If the comparer finds that member equal, it is reused and moved into
 * place by deleting the siblings in front of it. Otherwise it is deleted and a new one is
 * inserted, after which a child compile interface member is registered and the compile interface
 * number is bumped. RemoveUnusedVariables deletes interface variables that match no compile
 * interface member, deepest first, inside one bulk-init scope. Derived classes supply the view
 * root, the edit root and the dependency update.
 */
using System;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.CompileInterface
{
    /// <summary>
    /// Base class for creating an enable compile interface. The interface is created row wise.
    /// The pasting of a udt takes slightly more time as it is performed element wise.
    /// </summary>
    abstract class EnableCompileInterfaceMemberCreatorBase : CompileInterfaceMemberCreatorBase
    {
        #region Constant Fields

        /// <summary>
        /// Used both to find similar members by identity and to decide whether a similar member is
        /// fully equal.
        /// </summary>
        private readonly ICompileInterfaceMemberComparer m_Comparer;
        /// <summary>
        /// Notified through UpdateCompileInterfaceNumber each time a child member is added.
        /// </summary>
        private readonly ICompileInterfaceUpdateNumberData m_UpdateData;

        #endregion

        #region Construtcor

        /// <summary>
        /// Creates an instance of <see cref="EnableCompileInterfaceMemberCreatorBase"/>.
        /// </summary>
        /// <param name="interface">The interface of the block / udt that a compile interface is created for.</param>
        /// <param name="comparer">The <see cref="ICompileInterfaceMemberComparer"/> used to find and compare compile interface members.</param>
        /// <param name="dataMemberResolver">The <see cref="IDataMemberResolver"/> used to resolve compile interface members and fom data members.</param>
        /// <param name="updateData">The <see cref="ICompileInterfaceUpdateNumberData"/> used to update the compile interface number when data changed.</param>
        protected EnableCompileInterfaceMemberCreatorBase(IInterface @interface, ICompileInterfaceMemberComparer comparer, IDataMemberResolver dataMemberResolver, ICompileInterfaceUpdateNumberData updateData)
            : base(@interface, dataMemberResolver)
        {
            m_Comparer = comparer ?? throw new ArgumentNullException(nameof(comparer));
            m_UpdateData = updateData;
        }
        #endregion

        #region Public Methods

        protected override ICompileInterfaceMemberRoot CreateRoot(CompileInterfaceEditMode editMode)
        {
            // Any mode other than Edit yields the view root.
            if (editMode == CompileInterfaceEditMode.Edit)
            {
                return CreateRootEdit();
            }

            return CreateRootView();
        }

        /// <inheritdoc />
        public override ICompileInterfaceMember GetOrCreate(IVariableDefinition variableDefinition)
        {
            // Both checks run before the add function is built, so a disposed or non-editing
            // creator fails without touching the interface.
            CheckForDispose();
            CheckForEditMode();
            return GetOrCreate(variableDefinition, CreateAddFunction(variableDefinition));
        }

        /// <inheritdoc />
        public override void RemoveUnusedVariables(System.Collections.Generic.IEnumerable<Section> sectionsToSearch, bool updateDependencies = true)
        {
            CheckForDispose();
            CheckForEditMode();
            // Materialized before deleting, so the deletions do not change the lazily queried
            // Interface.AllMembers while it is being read.
            var unusedVariables = GetUnusedVariables(sectionsToSearch).ToList();
            bool isDeferred = false;
            // With no unused variables, neither the bulk scope nor UpdateDependencies runs.
            if (unusedVariables.Any())
            {
                try
                {
                    // A bulk-init scope is opened only if none is active; isDeferred records that
                    // this call opened it, so an outer caller's scope is left open.
                    if (!Interface.InBulkMode)
                    {
                        Interface.BeginInit(); 
                        isDeferred = true;
                    }
                    unusedVariables.ForEach(t => t.DeleteVariable());
                }
                finally
                {
                    // Runs even when a deletion throws, so a scope opened here is closed and
                    // dependencies are still updated.
                    if(isDeferred)
                    {
                        Interface.EndInit(); 
                    }
                    if (updateDependencies)
                    {
                        UpdateDependencies();
                    }
                }
            }
        }
        #endregion

        #region Private Methods

        private Func<int, IFDataMember> CreateAddFunction(IVariableDefinition variableDefinition)
        {
            // Builds the insertion step for later use: top-level definitions go straight into the
            // interface at the given index, and nested ones go into the parent's data member.
            if (!variableDefinition.HasParent)
            {
                return index => Interface.InsertVaribleAt(variableDefinition, index);
            }
            return index =>
            {
                // The parent's data member is resolved only when the function runs, not when it is
                // built.
                var parentDataMember = DataMemberResolver.ResolveDataMember(variableDefinition.Parent);
                return parentDataMember.InsertVariableAt(variableDefinition, index);
            };
        }

        private ICompileInterfaceMember GetOrCreate(IVariableDefinition variableDefinition, Func<int, IFDataMember> addFunction)
        {
            // A parent that is not an editable member resolves to null and ends in the exception
            // below.
            var parent = ResolveParentInterfaceMember(variableDefinition);
            if (parent == null)
            {
                throw new InvalidOperationException("No editable interface.");
            }
            // Check if the member is available and equal
            if (parent.Children.SingleOrDefault(t => m_Comparer.AreSimilar(t, variableDefinition)
                                                               && !m_Comparer.Equals(t, variableDefinition, variableDefinition.HasParent)) != null)
            {
                // A child that is similar but not equal cannot be reconciled here; SingleOrDefault
                // also throws if more than one child matches.
                throw new InvalidOperationException($"A similar compile interface member {variableDefinition} has already been added.");
            }
            return CreateIfNecessary(variableDefinition, addFunction, parent);
        }

        private ICompileInterfaceMemberEdit ResolveParentInterfaceMember(IVariableDefinition variableDefinition)
        {
            if (!variableDefinition.HasParent)
            {
                // Top-level definitions hang under the root's edit node for their section.
                return ((ICompileInterfaceMemberRootEdit)RootInterfaceMember).GetSectionEdit(variableDefinition.Section);
            }
            return variableDefinition.Parent as ICompileInterfaceMemberEdit;
        }

        private ICompileInterfaceMember CreateIfNecessary(IVariableDefinition variableDefinition, Func<int, IFDataMember> addFunction, ICompileInterfaceMemberEdit parent)
        {
            // The data members searched are those of the parent's resolved data member, or the
            // interface itself for top-level definitions.
            var containerMembers = variableDefinition.HasParent 
                ? DataMemberResolver.ResolveDataMember(parent)
                : (IContainedMembersBase<IFDataMember>)Interface;

            var similarDataMember = containerMembers.GetChildByNameOrDefault(variableDefinition.Name);
            var children = parent.Children;
            // Work is needed when no data member has the name, or one does but no compile
            // interface child matches it; otherwise the existing pair is reused untouched.
            if (similarDataMember == null || !children.Any(t => m_Comparer.Equals(similarDataMember, t)))
            {
                // New or reused members go after the existing compile interface children; for
                // example, with 3 children the index is 3.
                var index = children.Count();
                // An equal data member is kept and moved to index; a differing one is deleted and
                // yields null, so addFunction inserts a fresh one there.
                similarDataMember = DeleteSimilarButNotEqualDataMember(variableDefinition, similarDataMember, index) ?? addFunction.Invoke(index);
                AddToDatabase(similarDataMember, parent);
            }
            // Looks up the compile interface member for the data member under parent, passing the
            // count of its parents.
            return DataMemberResolver.Resolve(parent, similarDataMember, similarDataMember.Parents.Count());
        }

        private IFDataMember DeleteSimilarButNotEqualDataMember(IVariableDefinition variableDefinition, IFDataMember similarDataMember, int index)
        {
            if (similarDataMember != null)
            {
                if (!m_Comparer.Equals(similarDataMember, variableDefinition))
                {
                    similarDataMember.DeleteVariable();
                    similarDataMember = null;
                }
                else
                {
                    AdaptIndex(variableDefinition, similarDataMember, index);
                }
            }
            return similarDataMember;
        }

        private void AdaptIndex(IVariableDefinition variableDefinition, IFDataMember similarDataMember, int index)
        {
            var similarIndex = GetIndex(similarDataMember);
            // A member found later than index is moved down by deleting the siblings in between;
            // for example, index 2 and position 5 delete the siblings at 2, 3 and 4.
            if (index < similarIndex)
            {
                var parentsChildrenOf = GetParentsChildrenOf(similarDataMember);
                
                var variablesToDelete = parentsChildrenOf.Take(similarIndex).Skip(index);
                // Copied first because each deletion changes the sibling list being read.
                foreach (var varToDelete in variablesToDelete.ToList())
                {
                    varToDelete.DeleteVariable();
                }
            }
            else if (index > similarIndex)
            {
                // A member found earlier than index cannot be moved later by deleting, so this
                // case fails.
                throw new FailsafeException($"The index {index} of member {variableDefinition} can not be adapted as it is greater than a similar index {similarIndex}.");
            }
        }

        private void AddToDatabase(IFDataMember addedDataMember, ICompileInterfaceMemberEdit parent)
        {
            // The number is bumped before the child is added to parent.
            m_UpdateData.UpdateCompileInterfaceNumber();
            parent.Add(CreateChildMember(parent, addedDataMember));
        }

        private ICompileInterfaceMember CreateChildMember(ICompileInterfaceMemberEdit parent, IFDataMember addedDataMember)
        {
            // The order of checks decides the kind: Static and InputOutput members get a lazy
            // derived member, OutOnly a derived one, and all others an editable one.
            if (addedDataMember.AreYouA(DataMemberContext.Static) || addedDataMember.AreYouA(DataMemberContext.InputOutput))
            {
                return new LazyDerivedInterfaceMember(DataMemberResolver, parent, addedDataMember);
            }
            if (addedDataMember.AreYouA(DataMemberContext.OutOnly))
            {
                // Not supported in UI element but is in the compile interface interface for completeness -> Derived interface member
                return new DerivedInterfaceMember<IFDataMember>(DataMemberResolver, parent, addedDataMember, addedDataMember);
            }
            return new EditableInterfaceMember(DataMemberResolver, parent, addedDataMember);
        }

        protected abstract ICompileInterfaceMemberRoot CreateRootView();

        protected abstract ICompileInterfaceMemberRoot CreateRootEdit();

        protected abstract void UpdateDependencies();

        private System.Collections.Generic.IEnumerable<IFDataMember> GetUnusedVariables(System.Collections.Generic.IEnumerable<Section> sectionsToSearch)
        {
            // Materialized once so every candidate is compared against the same list.
            var allMembers = Root.AllMembers.ToList();
            // Only deletable, non-constant, non-array-element members outside multi-instances and
            // within the searched sections are candidates.
            var unusedVariables = Interface.AllMembers
                .Where(t => !t.IsMemberOfMultiInstanceDeep //don't delete members of multi instance areas
                            && !t.AreYouA(DataMemberContext.Constant)
                            && !t.AreYouA(DataMemberContext.ArrayMemberElement)
                            && sectionsToSearch.Contains(t.Section) //only the sections which shall be searched
                            && t.IsDeletable)
                .Where(t => !IsInDatabase(t, allMembers))
                .OrderByDescending(OrderByDepth);
            return unusedVariables; //first delete member variables
        }

        private int OrderByDepth(IFDataMember fDataMember)
        {
            // Depth is the count of parents; sorting it descending deletes nested members before
            // the members that contain them.
            return fDataMember.Parents.Count();
        }

        private bool IsInDatabase(IFDataMember dataMember, System.Collections.Generic.IEnumerable<ICompileInterfaceMember> allMembers)
        {
            // A data member counts as used if any compile interface member in the tree is equal to
            // it.
            return allMembers.Any(t => m_Comparer.Equals(dataMember, t));
        }

        private int GetIndex(IFDataMember dataMember)
        {
            var parentsChildrenOf = GetParentsChildrenOf(dataMember);
            return GetIndexOf(parentsChildrenOf, dataMember);

        }

        private int GetIndexOf<T>(System.Collections.Generic.IEnumerable<T> source, T searchTarget)
        {
            // Counts the items before the first equal one; if none is equal, the result is the
            // source's count.
            return source.TakeWhile(t => !t.Equals(searchTarget)).Count();
        }

        private System.Collections.Generic.IEnumerable<IFDataMember> GetParentsChildrenOf(IFDataMember dataMember)
        {
            // Siblings come from the parent member, else from the block interface section, else
            // from the UDT type interface for top-level UDT members.
            if (dataMember.HasParent)
            {
                return dataMember.Parent.Children;
            }
            if (dataMember.HasBlock)
            {
                return dataMember.Block.BlockInterface.GetInterfaceSection(dataMember.Section).Children;
            }
            return dataMember.RelatedUdtFromTypeInterface.TypeInterface.Children;
        }
        #endregion
    }
}
