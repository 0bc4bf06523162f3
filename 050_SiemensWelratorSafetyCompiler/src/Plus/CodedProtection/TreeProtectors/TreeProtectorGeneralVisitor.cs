namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    using System;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;

    /// <summary>
    /// Tree protector, who is able to recursively visit the tree with given visit action to do some protection (protection algorithm is on client side).
    /// </summary>
    /// <typeparam name="TIn">The type of the in.</typeparam>
    internal class TreeProtectorGeneralVisitor<TIn> : TreeProtectorRecursiveVisitorBase<TIn>
    {
        /// <summary>
        /// The client
        /// </summary>
        private readonly ITreeProtectorGeneralVisitorClient<TIn> m_Client;

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeProtectorGeneralVisitor{TIn}" /> class.
        /// </summary>
        /// <param name="client">The client.</param>
        public TreeProtectorGeneralVisitor(ITreeProtectorGeneralVisitorClient<TIn> client)
        {           
            m_Client = client;
        }

        protected override void ProtectInitialBlock(IInstructionBlock instructionBlock)
        {
            if (instructionBlock == null)
            {
                throw new ArgumentNullException(nameof(instructionBlock));
            }

            TIn iniData;
            // The client decides whether to visit the block and gives the starting data for the
            // visit.
            if (m_Client.Accept(instructionBlock, out iniData))
            {
                instructionBlock.Visit(this, iniData);
            }
        }

        protected override bool Accept(TIn data, IMacroInstruction macro)
        {
            // The client's answer is ignored, so macros never stop the traversal.
            m_Client.Accept(data, macro);
            return true;
        }

        protected override bool Accept(TIn data, IGenericInstruction generic)
        {
            // When the client declines, the children are skipped, but Finish is still called so
            // each Accept is paired with a Finish.
            var needFurtherParseStep = m_Client.Accept(data, generic);
            if (needFurtherParseStep)
            {
                // The children are visited before Finish, so the client sees the whole subtree
                // first.
                base.Accept(data, generic);
                m_Client.Finish(data, generic);
            }
            else
            {
                m_Client.Finish(data, generic);
                return false;
            }
            return true;
        }
    }
}
