namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces
{
    /// <summary>
    /// Gets the right check method for the given node.
    /// </summary>
    internal interface ICheckImplFactory
    {
        /// <summary>
        /// Gets implementation for check control node.
        /// </summary>
        INodeCheck GetBaseCheck();

        /// <summary>
        /// Gets implementation for check binary gate node.
        /// </summary>
        INodeCheck GetBinaryGateCheck();

        /// <summary>
        /// Gets implementation for check undefined gate node.
        /// </summary>
        INodeCheck GetUndefGateCheck();

        /// <summary>
        /// Gets implementation for check trigger box gate node.
        /// </summary>
        INodeCheck GetTriggerBoxGateCheck();

        /// <summary>
        /// Gets implementation for check open branch gate node.
        /// </summary>
        INodeCheck GetOpenbranchGateCheck();

        /// <summary>
        /// Gets implementation for check coil gate node.
        /// </summary>
        INodeCheck GetCoilGateCheck();

        /// <summary>
        /// Gets implementation for check counter coil gate node.
        /// </summary>
        INodeCheck GetCounterCoilGateCheck();

        /// <summary>
        /// Gets implementation for check jump gate node.
        /// </summary>
        INodeCheck GetJumpGateCheck();

        /// <summary>
        /// Gets implementation for check contact gate node.
        /// </summary>
        INodeCheck GetContactGateCheck();

        /// <summary>
        /// Gets implementation for check super coil gate node.
        /// </summary>
        INodeCheck GetSuperCoilGateCheck();

        /// <summary>
        /// Gets implementation for check counter gate node.
        /// </summary>
        INodeCheck GetCounterGateCheck();

        /// <summary>
        /// Gets implementation for check move gate node.
        /// </summary>
        INodeCheck GetMoveGateCheck();

        /// <summary>
        /// Gets implementation for check flip-flop gate node.
        /// </summary>
        INodeCheck GetFlipFlopGateCheck();

        /// <summary>
        /// Gets implementation for check logic gate node.
        /// </summary>
        INodeCheck GetLogicGateChecks();

        /// <summary>
        /// Gets implementation for check tab operand gate node.
        /// </summary>
        INodeCheck GetTabOperandGateChecks();

        /// <summary>
        /// Gets implementation for check tab open branch gate node.
        /// </summary>
        INodeCheck GetTabOpenbranchGateChecks();

        /// <summary>
        /// Gets implementation for check tab gate node.
        /// </summary>
        INodeCheck GetTabGateChecks();

        /// <summary>
        /// Gets implementation for check nop gate node.
        /// </summary>
        INodeCheck GetNopGateCheck();

        /// <summary>
        /// Gets implementation for check call box gate node.
        /// </summary>
        INodeCheck GetCallBoxGateChecks();
        
        /// <summary>
        /// Gets implementation for check midline super coil gate node.
        /// </summary>
        INodeCheck GetMidlineSuperCoilGateCheck();
        
        /// <summary>
        /// These getters have no separate documentation. Like the ones above, each returns the
        /// INodeCheck used for one kind of gate node.
        /// </summary>
        INodeCheck GetAGateCheck();
        /// <summary>
        /// Returns the check for range gate nodes.
        /// </summary>
        INodeCheck GetRangeGateCheck();
        /// <summary>
        /// Returns the check for compare gate nodes.
        /// </summary>
        INodeCheck GetCompareGateCheck();
        /// <summary>
        /// Returns the check for trigger contact gate nodes, which is separate from
        /// GetTriggerBoxGateCheck.
        /// </summary>
        INodeCheck GetTriggerContactGateCheck();
        /// <summary>
        /// Returns the check for concat gate nodes.
        /// </summary>
        INodeCheck GetConcatGateCheck();
        /// <summary>
        /// Returns the check for a contact gate node with two variant operands.
        /// </summary>
        INodeCheck GetVariantContact2OperandGateCheck();
        /// <summary>
        /// Returns the check for IEC counter gate nodes, which is distinct from
        /// GetCounterGateCheck.
        /// </summary>
        INodeCheck GetIECCounterGateCheck();
        /// <summary>
        /// Returns the check for polymorphic call box gates, alongside GetCallBoxGateChecks.
        /// </summary>
        INodeCheck GetPolymorphicCallBoxGateCheck();
        /// <summary>
        /// This is the polymorphic call box variant without an ENO output. Unlike its neighbours,
        /// the name has no "Check" suffix.
        /// </summary>
        INodeCheck GetPolymorphicNoENOCallBoxGate();
    }
}
