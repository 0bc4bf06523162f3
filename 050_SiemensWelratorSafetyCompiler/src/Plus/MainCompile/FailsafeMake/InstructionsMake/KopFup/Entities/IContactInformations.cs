using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.Entities
{
    /// <summary>
    /// Provides information gathering for finding contact informations inside Coded blocks
    /// </summary>
    internal interface IContactInformations
    {
        /// <summary>
        /// Informs about IsPrimaryContext
        /// </summary>
        /// <param name="fNode"></param>
        /// <returns>True if PrimaryContext was set for Coded Bool Member inside Coded Block. False if PrimaryContext was not set</returns>
        bool HasCodedRepresantion(IFNode fNode);

        /// <summary>
        /// Returns false when the node has no coded data member; the out value must then not be
        /// used.
        /// </summary>
        bool TryGetCodedDataMembers(IFNode fNode, out Siemens.Welrator.Safety.Interface.CompileInterface.ICompileInterfaceMember foundCodedMember);
    }
}
