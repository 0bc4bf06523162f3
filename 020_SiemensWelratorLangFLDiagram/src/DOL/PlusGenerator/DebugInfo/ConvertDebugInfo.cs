using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
    /// <summary>
    /// This class stores debug info used when creating a convert sub-diagram.
    /// </summary>
    internal class ConvertDebugInfo
    {
        public ConvertDebugInfo(
            IConvertInfo convertInfo,
            IIdent srcOperand,
            IIdent destOperand,
            IPlusStatement convertStatement,
            IDebugOperand srcValue,
            IDebugOperand destValue,
            IDebugOperand rloAfterConvert,
            bool isDestValueCalculated)
        {
            ConvertInfo = convertInfo;
            SrcOperand = srcOperand;
            DestOperand = destOperand;
            ConvertStatement = convertStatement;
            SrcValue = srcValue;
            DestValue = destValue;
            RloAfterConvert = rloAfterConvert;
            IsDestValueCalculated = isDestValueCalculated;
        }

        /// <summary>
        /// Gets the convert information.
        /// </summary>
        public IConvertInfo ConvertInfo { get; }

        /// <summary>
        /// Gets the source operand debug info.
        /// </summary>
        public IIdent SrcOperand { get; }

        /// <summary>
        /// Gets the destination operand debug info.
        /// </summary>
        public IIdent DestOperand { get; }

        /// <summary>
        /// Gets the convert statement.
        /// </summary>
        public IPlusStatement ConvertStatement { get; }

        /// <summary>
        /// Gets the source value.
        /// </summary>
        public IDebugOperand SrcValue { get; }

        /// <summary>
        /// Gets the destination value.
        /// </summary>
        public IDebugOperand DestValue { get; }

        /// <summary>
        /// Gets the rlo after the convert operation.
        /// </summary>
        public IDebugOperand RloAfterConvert { get; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="ConvertDebugInfo"/> destination value is calculated.
        /// </summary>
        /// <value>
        ///   <c>true</c> if is destination value is calculated; otherwise, <c>false</c>.
        /// </value>
        public bool IsDestValueCalculated { get; }

        /// <summary>
        /// Gets a value indicating whether [was conversion performed].
        /// </summary>
        /// <value>
        /// <c>true</c> if [was conversion performed]; otherwise, <c>false</c>.
        /// </value>
        public bool WasConversionPerformed
        {
            get
            {
                // Only the presence of ConvertInfo counts; the other values may be set even when
                // no conversion was performed.
                return ConvertInfo != null;
            }
        }
    }
}
