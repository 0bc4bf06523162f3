using System;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.CompileInterface
{
    /// <summary>
    /// Edit session for compile interface change. Is IDisposable, because after
    /// disposal of this edit session, some code execution can happen.
    /// </summary>
    internal class CompileInterfaceEditSession : ICompileInterfaceEditSession
    {
        #region Fields

        /// <summary>
        /// Member Creator 
        /// </summary>
        private readonly ICompileInterfaceMemberCreator m_CompileInterfaceMemberCreator;
        /// <summary>
        /// Block interface for begin and end init.
        /// </summary>
        private readonly IInterface m_Interface;
        /// <summary>
        /// Disposed
        /// </summary>
        private bool m_Disposed;
        #endregion Fields

        /// <summary>
        /// Initializes a new instance of the <see cref="CompileInterfaceEditSession"/> class.
        /// </summary>
        /// <param name="compileInterfaceMemberCreator">The ICompileInterfaceMemberCreator.</param>
        /// <param name="blockInterface">The block interface.</param>
        /// <exception cref="System.ArgumentNullException">compileInterfaceMemberCreator or blockInterface is null</exception>
        public CompileInterfaceEditSession(ICompileInterfaceMemberCreator compileInterfaceMemberCreator, IInterface blockInterface)
        {
            if (compileInterfaceMemberCreator == null)
            {
                throw new ArgumentNullException(nameof(compileInterfaceMemberCreator));
            }
            if (blockInterface == null)
            {
                throw new ArgumentNullException(nameof(blockInterface));
            }

            m_CompileInterfaceMemberCreator = compileInterfaceMemberCreator;
            m_Interface = blockInterface;

            // BeginInit runs in the constructor, so the interface stays in init state until
            // Dispose calls EndInit; use the session in a using block.
            m_Interface.BeginInit();
        }

        /// <summary>
        /// End the edit session
        /// </summary>
        public void Dispose()
        {
            // The flag is set before EndInit, so a second Dispose never calls EndInit again, even
            // if the first EndInit throws.
            if (!m_Disposed)
            {
                m_Disposed = true;

                m_Interface.EndInit();
            }
        }

        /// <summary>
        /// Gets or creates compile interface member for a variable definitino
        /// </summary>
        /// <param name="variableDefinition">variable definition.</param>
        /// <returns>compile interface member.</returns>
        public ICompileInterfaceMember GetOrCreate(IVariableDefinition variableDefinition)
        {
            // Forwarded with no edit-mode or dispose check; a disabled creator throws
            // InvalidOperationException here.
            return m_CompileInterfaceMemberCreator.GetOrCreate(variableDefinition);
        }

    }
}
