/*
 * Creates compile interface members for a UDT's type interface. The comparer comes from the given
 * container, and the view and edit roots are built over the UDT. No dependencies need updating
 * after unused variables are removed, and disposing releases the base first, then the comparer
 * container.
 */
using System;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.CompileInterface
{
    class UdtCompileInterfaceMemberCreator : EnableCompileInterfaceMemberCreatorBase
    {
        private readonly IDataMemberResolver m_DataMemberResolver;
        private IMemberComparerContainer m_ComparerContainer;
        private readonly IUdt m_Udt;

        #region constructors
        public UdtCompileInterfaceMemberCreator(IDataMemberResolver dataMemberResolver,
            IMemberComparerContainer comparerContainer, IUdt udt, ICompileInterfaceUpdateNumberData updateData)
            : base(udt.TypeInterface, comparerContainer.Comparer, dataMemberResolver, updateData)
        {
            m_DataMemberResolver = dataMemberResolver ?? throw new ArgumentNullException(nameof(dataMemberResolver));
            m_ComparerContainer = comparerContainer;
            m_Udt = udt ?? throw new ArgumentNullException(nameof(udt));
            Init();
        }
        #endregion

        #region Protected methods

        protected override ICompileInterfaceMemberRoot CreateRootView()
        {
            return new DataMemberViewInterfaceMemberRoot(m_DataMemberResolver, m_Udt);
        }

        protected override ICompileInterfaceMemberRoot CreateRootEdit()
        {
            return new CompileInterfaceMemberRootEdit(m_DataMemberResolver, m_Udt);
        }

        /// <summary>
        /// Left empty, so RemoveUnusedVariables does nothing more for a UDT after deleting.
        /// </summary>
        protected override void UpdateDependencies()
        {
        }
        #endregion

        #region Implements - IDisposable
        /// <inheritdoc />
        public override void Dispose()
        {
            try
            {
                base.Dispose();
            }
            finally
            {
                // Runs in finally so the container that created the comparer handed to the base is
                // disposed even if base disposal throws.
                m_ComparerContainer.Dispose();
                m_ComparerContainer = null;
            }
        }
        #endregion
    }
}
