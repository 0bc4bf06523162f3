using System;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Telemetry;

namespace Siemens.Welrator.Safety.Tia.CompileInterface
{
    /// <summary>
    /// Collection of ICompileInterfaceMembers for a block.
    /// This CompileInterface is not synchronized. 
    /// Accessible as private member of CompileInterfaceDatabase. Not to be accessed by outside directly!
    /// </summary>
    internal abstract class CompileInterfaceMemberCreatorBase : ICompileInterfaceMemberCreatorInternal
    {
        #region Fields

        /// <summary>
        /// Interface to FOM.
        /// </summary>
        protected IInterface Interface { get; }

        /// <summary>
        /// The root of compile interface member structure.
        /// </summary>
        /// <returns>Returns the root of the compile interface member structure.</returns>
        protected ICompileInterfaceMemberRoot Root { get; private set; }

        /// <summary>
        /// The data member resolver
        /// </summary>
        /// <returns>Returns the data member resolver.</returns>
        protected IDataMemberResolver DataMemberResolver { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is disposed.
        /// </summary>
        private bool IsDisposed { get; set; }
        #endregion Fields

        protected CompileInterfaceMemberCreatorBase(IInterface pinterface, IDataMemberResolver dataMemberResolver)
        {
            if (pinterface == null)
            {
                throw new ArgumentNullException(nameof(pinterface));
            }

            if (dataMemberResolver == null)
            {
                throw new ArgumentNullException(nameof(dataMemberResolver));
            }

            DataMemberResolver = dataMemberResolver;
            Interface = pinterface;

            // The mode starts at the enum default; Init in derived constructors then moves it to
            // EditOutOfMetadata.
            EditMode = default(CompileInterfaceEditMode);
        }

        #region ICompileInterfaceControlBase

        /// <summary>
        /// Starts the editing of compile interface. Could be called multiple times.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">if this object has been disposed.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">if edit mode is still not ended.
        /// </exception>
        public void BeginEdit()
        {
            // Throws InvalidOperationException if already in EditInMetadata, so calls must
            // alternate with EndEdit.
            RecreateRoot(CompileInterfaceEditMode.EditInMetadata);
        }

        /// <summary>
        /// Ends the editing of compile interface. Could be called multiple times.
        /// After calling this method the model dependent data of this compile interface are updated.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">if this object has been disposed.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">if edit mode is not yet started.
        /// </exception>
        public void EndEdit()
        {
            // Throws when already out of edit mode, so EndEdit without a prior BeginEdit fails.
            RecreateRoot(CompileInterfaceEditMode.EditOutOfMetadata);
        }

        /// <summary>
        /// Removes unused variables
        /// </summary>
        public void RemoveUnusedVariables()
        {
            // The return section is never searched for unused variables from this overload.
            RemoveUnusedVariables(VariableSections.AllWithoutReturn);
        }

        /// <summary>
        /// Removes the unused variables.
        /// </summary>
        /// <param name="sectionToSearch">The section to search</param>
        /// <param name="updateDependencies"><c>true</c> if its required to update dependencies else <c>false</c></param>
        [MetricTimer]
        public abstract void RemoveUnusedVariables(System.Collections.Generic.IEnumerable<Section> sectionToSearch, bool updateDependencies = true);


        /// <summary>
        /// Gets the compile interface edit mode.
        /// </summary>
        /// <returns>Returns the compile interface edit mode.</returns>
        public CompileInterfaceEditMode EditMode { get; private set; }

        #endregion ICompileInterface

        /// <summary>
        /// Initializes the root.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">if this object has been disposed.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">if edit mode is already ended.
        /// </exception>
        protected void Init()
        {
            // Must run at the end of derived constructors, after fields used by CreateRoot are
            // set, since CreateRoot is virtual.
            RecreateRoot(CompileInterfaceEditMode.EditOutOfMetadata);
        }

        /// <summary>
        /// Creates the compile interface root instance.
        /// </summary>
        /// <param name="editMode">The edit mode.</param>
        /// <returns>CompileInterfaceMemberRoot instance.</returns>
        protected abstract ICompileInterfaceMemberRoot CreateRoot(CompileInterfaceEditMode editMode);

        /// <summary>
        /// Checks the for dispose.
        /// </summary>
        /// <exception cref="ObjectDisposedException">Compile interface edit session is already disposed</exception>
        protected void CheckForDispose()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        /// <summary>
        /// Checks the edit mode.
        /// </summary>
        /// <exception cref="InvalidOperationException">After BeginEdit, the CompileInterface is in LifeEdit.</exception>
        protected void CheckForEditMode()
        {
            // Only EditInMetadata passes; EditOutOfMetadata and the default value both throw.
            if (EditMode != CompileInterfaceEditMode.EditInMetadata)
            {
                throw new InvalidOperationException("The compile interface is not in edit mode.");
            }
        }
        /// <summary>
        ///  Re-Creation of member root.
        /// </summary>
        /// <param name="editMode">edit mode.</param>
        /// <exception cref="System.ObjectDisposedException">if this object has been disposed.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">if recreation is invalid.
        /// </exception>
        private void RecreateRoot(CompileInterfaceEditMode editMode)
        {
            CheckForDispose();
            // The mode is checked before anything changes, so a rejected call keeps the old mode
            // and root.
            VerifyEditMode(editMode);

            EditMode = editMode;
            // Each mode switch builds a new root, so members read from the old root are not
            // updated by later changes.
            Root = CreateRoot(EditMode);
        }

        /// <summary>
        /// Checks the edit mode.
        /// </summary>
        /// <param name="editMode">The edit mode.</param>
        /// <exception cref="InvalidOperationException">if edit mode is invalid.</exception>
        private void VerifyEditMode(CompileInterfaceEditMode editMode)
        {
            // Only a repeat of the current mode is rejected; from the default mode either target
            // is allowed.
            if (EditMode == CompileInterfaceEditMode.EditInMetadata && editMode == EditMode)
            {
                throw new InvalidOperationException("The compile interface is already in edit mode.");
            }

            if (EditMode == CompileInterfaceEditMode.EditOutOfMetadata && editMode == EditMode)
            {
                throw new InvalidOperationException("The compile interface is already outside edit mode.");
            }
        }

        #region IDisposable

        /// <summary>
        /// Disposes the owned resources that aren't managed directly by the CLR.
        /// </summary>
        public virtual void Dispose()
        {
            if (!IsDisposed)
            {
                // The flag is set before the event so handlers that call back in see the creator
                // already disposed.
                IsDisposed = true;
                Disposed?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Fires when the compiler interface member creator is disposed.
        /// </summary>
        public event EventHandler<EventArgs> Disposed;
        #endregion IDisposable

        public ICompileInterfaceMemberRoot RootInterfaceMember => Root;
        public abstract ICompileInterfaceMember GetOrCreate(IVariableDefinition variableDefinition);
    }
}
