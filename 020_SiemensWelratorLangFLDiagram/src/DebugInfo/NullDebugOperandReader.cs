using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>
    /// The <see cref="IDebugOperandReader"/> that is used in the facade if there are
    /// no debug operand readers available. In that case the execution will go on, but
    /// any action executed through operand readers will just do nothing.
    /// </summary>
    [SuppressMessage( "Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Is created through a factory" )]
    internal class NullDebugOperandReader : IDebugOperandReader
    {
        #region IDebugOperandReader Member

        /// <summary>
        /// Gets the age of the values that are returned by the
        /// <see cref="IDebugOperandReader.ReadOperand(IIdent,TypeClass)"/> member.
        /// </summary>
        /// <returns>
        /// The age of the values that are returned by the
        /// <see cref="IDebugOperandReader.ReadOperand(IIdent,TypeClass)"/> member.
        /// </returns>
        [SuppressMessage( "Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate" )]
        public ReadDebugOperand<IAgeProvider> ReadAge()
        {
            // A null result means nothing could be read; callers must handle null instead of
            // getting a value.
            return null;
        }

        /// <summary>
        /// Reads the RLO register.
        /// </summary>
        /// <returns>The RLO register.</returns>
        [SuppressMessage( "Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate" )]
        public ReadDebugOperand<IDebugValue> ReadRlo()
        {
            return null;
        }

        /// <summary>
        /// Reads the passed named operand.
        /// </summary>
        /// <param name="operand">
        /// The operand which has to be read.
        /// </param>
        /// <param name="operandType">
        /// Type of the operand to be read.
        /// </param>
        /// <returns>Read debug operand.</returns>
        public ReadDebugOperand<IDebugValue> ReadOperand( IIdent operand, TypeClass operandType )
        {
            // The argument check is kept so that a null operand is rejected the same way as by
            // real readers, even though nothing is read.
            if (operand == null)
            {
                throw new System.ArgumentNullException( "operand" );
            }

            return null;
        }

        /// <summary>
        /// Reads the passed named operand with the requested bit size.
        /// </summary>
        /// <param name="operand">
        /// The operand which has to be read.
        /// </param>
        /// <param name="operandType">Type of the operand to be read.</param>
        /// <param name="bitSize">The bit size of the operand to read.</param>
        /// <returns>The read debug operand.</returns>
        public ReadDebugOperand<IDebugValue> ReadOperand( IIdent operand, TypeClass operandType, uint bitSize )
        {
            if (operand == null)
            {
                throw new System.ArgumentNullException( "operand" );
            }

            return null;
        }

        #endregion IDebugOperandReader Member
    }
}
