namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM
{
    /// <summary>
    /// This enum defines all possible accesses for STL.
    /// </summary>
    internal enum STLAccessEOM
    {
        /// <summary>
        /// Use this for undefined.
        /// </summary>
        undef,

        /// <summary>
        /// Use this to register the indirect register-based address of the word in operand 1 on the ACCU 1. The result is a pointer.
        /// </summary>
        RegisterIndirect_RI_1,
        /// <summary>
        /// Use ths to add the contents of ACCU 1 to the lower bits of the pointer and to ennter the whole pointer into AR1.
        /// </summary>
        RegisterIndirect_RI_2,
        /// <summary>
        /// Use this for Access Memory Indirect (Access Indirect Memory Area
        /// [AR1,<address>] or [AR2,<address>]). Can be combined with eg L,T or AU.
        /// </summary>
        MemoryIndirect,
    }
}
