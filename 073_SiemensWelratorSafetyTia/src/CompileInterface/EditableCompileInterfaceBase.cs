using System.Collections.Generic;
using Siemens.Automation.CommonServices.Compare;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Telemetry;
using System;
using Section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;

namespace Siemens.Welrator.Safety.Tia.CompileInterface
{
    /// <summary>
    /// Editable compile interface base class.
    /// </summary>
    internal abstract class EditableCompileInterfaceBase : CompileInterfaceBase, ICompileInterfaceControl, ICompileInterfaceRoot
    {
        #region Fields

        /// <summary>
        /// CodedVariableConventions helper.
        /// </summary>
        private readonly IPlainCodedVariableConventions m_CodedVariableConventions;

        #endregion Fields

        /// <summary>
        /// Gets the interface.
        /// </summary>
        /// <returns>Interface</returns>
        public IInterface Interface { get; set; }

        protected EditableCompileInterfaceBase(ICompileInterfaceMemberCreatorInternal memberCreator, IInterface pinterface, IPlainCodedVariableConventions codedVariableConventions) : base(memberCreator)
        {
            Interface = pinterface;
            m_CodedVariableConventions = codedVariableConventions;
        }

        #region ICompileInterface

        /// <summary>
        /// Removes unused variables
        /// </summary>
        public void RemoveUnusedVariables()
        {
            // Checked here because the creator does not report disposal of this wrapper.
            CheckForDispose();
            MemberCreator.RemoveUnusedVariables();
        }

        /// <summary>
        /// Removes unused variables in a section of the metadata.
        /// </summary>
        /// <param name="sectionToSearch"><see cref="Section"/> to search.</param>
        /// <param name="updateDependencies"><c>true</c> if its required to update dependencies</param>
        [MetricTimer]
        public void RemoveUnusedVariables(IEnumerable<Section> sectionToSearch, bool updateDependencies = true)
        {
            CheckForDispose();
            MemberCreator.RemoveUnusedVariables(sectionToSearch, updateDependencies);
        }

        /// <summary>
        /// Starts the editing of compile interface. Could be called multiple times.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">if this object has been disposed.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">if edit mode is still not ended.
        /// </exception>
        [MetricTimer]
        public void BeginEdit()
        {
            CheckForDispose();
            MemberCreator.BeginEdit();
        }

        /// <summary>
        /// Ends the editing of compile interface. Could be called multiple times.
        /// After calling this method the model dependent data of this compile interface are updated.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">if this object has been disposed.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">if edit mode is not yet started.
        /// </exception>
        [Timer]
        public void EndEdit()
        {
            CheckForDispose();
            MemberCreator.EndEdit();
        }

        /// <summary>
        /// Gets the compile interface edit mode.
        /// </summary>
        /// <returns>Returns the compile interface edit mode.</returns>
        public CompileInterfaceEditMode EditMode => MemberCreator.EditMode;

        /// <summary>
        /// Creates a new edit session.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">if this object has been disposed.
        /// </exception>
        /// <returns>Returns a new edit session.</returns>
        [Timer]
        public ICompileInterfaceEditSession CreateEditSession()
        {
            CheckForDispose();
            // Switch to edit mode only when needed, since a second BeginEdit would throw.
            if (MemberCreator.EditMode != CompileInterfaceEditMode.EditInMetadata)
            {
                BeginEdit();
            }
            // Each call returns a new session that calls BeginInit on the interface; every one
            // must be disposed to reach EndInit.
            return new CompileInterfaceEditSession(MemberCreator, Interface);
        }

        /// <summary>
        /// Indicates whether the current compile interface has a specified section.
        /// </summary>
        /// <param name="section">Specified section.</param>
        /// <returns>If current compile interface has the specified section.</returns>
        public bool HasSection(Section section)
        {
            CheckForDispose();
            return Interface.HasSection(section);
        }

        /// <summary>
        /// Indicates whether the compile interfaceMember with specified name exists.
        /// </summary>
        /// <param name="name">Specified name.</param>
        /// <returns>Indicator whether the compile interfaceMember with specified name exists.</returns>
        public bool HasCompileInterfaceMember(string name)
        {
            // GetChildByNameOrDefault does the dispose check; like GetCompileInterfaceMember,
            // prefixed coded names are also tried here.
            return GetChildByNameOrDefault(name) != null
                || m_CodedVariableConventions.GetPrefixedCodedCompileInterfaceMember(Children, name) != null;
        }

        /// <summary>
        /// Gets the specified compile interface member.
        /// </summary>
        /// <param name="name">Specified name</param>
        /// <returns>Specified ICompileInterfaceMember</returns>
        /// <exception cref="System.InvalidOperationException">CompileInterfaceMember with spcified name is not existed.
        /// </exception>
        public ICompileInterfaceMember GetCompileInterfaceMember(string name)
        {
            var member = GetChildByNameOrDefault(name);
            if (member == null)
            {
                // Fallback for names that only match after the coded-variable prefix rule is
                // applied to the top-level children.
                member = m_CodedVariableConventions.GetPrefixedCodedCompileInterfaceMember(Children, name);
            }
            if (member == null)
            {
                throw new InvalidOperationException("No member with name " + name + " exists. Call HasCompileInterfaceMember before.");
            }
            return member;
        }

        /// <summary>
        /// Gets the section with a specified section identification.
        /// </summary>
        /// <param name="section">Specified section identification</param>
        /// <returns>Section for a specified section identification.</returns>
        /// <exception cref="System.InvalidOperationException">Section does not exist.
        /// </exception>
        public IContainedMembersBase<ICompileInterfaceMember> GetSection(Section section)
        {
            CheckForDispose();
            // Checking first gives a clear InvalidOperationException instead of whatever
            // GetRootForSection does with a missing section.
            if (!HasSection(section))
            {
                throw new InvalidOperationException(string.Format("Section {0} does not exist on {1}", section, GetType().FullName));
            }
            return Root.GetRootForSection(section);
        }

        /// <summary>
        /// Gets specified child(not Recursively) by a specified name.
        /// </summary>
        /// <param name="childName">Specified child name.</param>
        /// <param name="section">The section.</param>
        /// <returns>Specified child(not Recursively).</returns>
        public ICompileInterfaceMember GetChildByNameOrDefault(string childName, Section section)
        {
            // Throws through GetSection when the section is missing instead of returning null.
            return GetSection(section).GetChildByNameOrDefault(childName);
        }

        #endregion ICompileInterface

        #region ICompileInterfaceRoot

        /// <summary>
        /// Gets the root of the ICompileInterfaceMember structure.
        /// </summary>
        /// <returns>Root of the compile interface member structure.</returns>
        public ICompileInterfaceMemberRoot Root
        {
            get
            {
                CheckForDispose();
                // Returns whatever root the creator holds now, which is replaced on every
                // BeginEdit or EndEdit.
                return MemberCreator.RootInterfaceMember;
            }
        }

        #endregion ICompileInterfaceRoot
    }
}
