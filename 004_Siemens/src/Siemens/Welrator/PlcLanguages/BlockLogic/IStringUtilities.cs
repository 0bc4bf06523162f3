using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Builds the STL text of operands, pointers and constants.
    /// </summary>
    public interface IStringUtilities
    {
        string GetLexicalIdentString(IIdent ident);

        /// <summary>
        /// Bit pointer text from DB number, area and bit offset.
        /// </summary>
        string GetBitPointerString(
            System.UInt16 dbNo,
            OperandRange range,
            System.UInt32 offset);

        /// <summary>
        /// Text for structured operands with their scope and access modifier.
        /// </summary>
        string GetComplexLexicalIdent(
            ISimaticStorage ident,
            OperandScope scope,
            AccessModifier modifier);

        /// <summary>
        /// Writes the AWL representation of the array index portion of a symbolic operand to the supplied <see cref="StringBuilder"/> instance.
        /// </summary>
        /// <param name="sb">The <see cref="StringBuilder"/> instance to write to.</param>
        /// <param name="indexRefIds">The RIDs of the access expressions describing the array index.</param>
        /// <param name="identManager">The <see cref="IIdentManager"/> instance serving the current block.</param>
        void AppendIndexString(System.Text.StringBuilder sb, int[] indexRefIds, Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IBaseIdentManager identManager);

        /// <summary>
        /// Returns the AWL representation of the supplied bit pointer.
        /// </summary>
        /// <param name="slot8">The first byte of the bit pointer</param>
        /// <param name="slot32">The trailing 4 bytes of the bit pointer</param>
        /// <returns>The AWL string representation of the bit pointer</returns>
        string GetBitPointerString(byte slot8, uint slot32);

        /// <summary>
        /// Returns the AWL representation of the supplied any pointer.
        /// </summary>
        /// <param name="anyType">The type of the pointed to operand</param>
        /// <param name="anyLength">The number of elements of the pointed to operand</param>
        /// <param name="dbNo">The resource number for the any pointer</param>
        /// <param name="range">The <see cref="OperandRange"/> for the any pointer</param>
        /// <param name="offset">The bit offset for the any pointer</param>
        /// <returns>The AWL string representation of the any pointer</returns>
        string GetAnyPointerString(
            TypeClass anyType,
            ushort anyLength,
            ushort dbNo,
            OperandRange range,
            uint offset);

        /// <summary>
        /// Returns the AWL representation of the supplied constant value.
        /// </summary>
        string GetSimpleConstantString(ulong constValue, 
            TypeClass constType, OperandWidth constWidth, Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format constFormat);
    }
}
