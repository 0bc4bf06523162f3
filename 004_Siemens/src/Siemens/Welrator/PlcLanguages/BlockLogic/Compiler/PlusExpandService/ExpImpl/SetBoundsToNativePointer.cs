/*
 * Expands a call into a single SET statement that writes to the given pointer identifier.
 * DynamicArrayBounds turns the dimension list into a low bound, an up bound and a dimension count.
 * The count becomes a UDInt constant operand, and the bounds become an area operand together with
 * the MC7plus area derived from the caller's block class. The ident factory, the immediate long
 * table, the byte-order flag and the caller class are fixed at construction and shared by every
 * Expand call.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.MC7plus.Fluent;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService.Exp;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService.ExpImpl
{
    /// <summary>
    /// Expands a SetBoundsToNativePointer-functionCall
    /// </summary>
    internal class SetBoundsToNativePointer : ISetBoundsToNativePointer
    {
        private readonly IIdentFactory m_IdentFactory;
        private readonly IImmediateLongTable m_ilt;
        private readonly bool m_IsLittle;
        private readonly BlockClass m_callerClass;

        /// <summary>
        /// Only identFactory and ilt are checked for null; isLittle and callerClass are stored as
        /// given.
        /// </summary>
        public SetBoundsToNativePointer(IIdentFactory identFactory, IImmediateLongTable ilt, bool isLittle, BlockClass callerClass)
        {
            if (identFactory == null)
                throw new ArgumentNullException("identFactory");
            if (ilt == null)
                throw new ArgumentNullException("ilt");
            m_IdentFactory = identFactory;
            m_ilt = ilt;
            m_IsLittle = isLittle;
            m_callerClass = callerClass;
        }

        #region ISetBoundsToNativePointer implementation

        /// <summary>
        /// See <see cref="ISetBoundsToNativePointer.Expand"/>.
        /// </summary>
        public ISequence Expand(INativeIdent ptrIdent, IList<Tuple<int, int>> dimensionsList)
        {
            if (ptrIdent == null)
                throw new ArgumentNullException("ptrIdent");
            if (dimensionsList == null)
                throw new ArgumentNullException("dimensionsList");

            uint lowBound, upBound;
            int numberOfDimensions;
            var dynamicArrayBounds = new DynamicArrayBounds(m_ilt, m_IsLittle);
            // The three out values come from the list, the immediate long table and the byte-order
            // flag, and they are the only inputs from dimensionsList that reach the statement.
            dynamicArrayBounds.FillDynamicArrayBounds(dimensionsList, out lowBound, out upBound, out numberOfDimensions);
            var mc7PlusArea = PlusExpandUtilities.BlockTypeToMC7PlusArea(m_callerClass, true);
            var statements = new List<IPlusStatement>
            {
                @_(PlusOperator.SET)
                .@_(ptrIdent, 0)
                ._Const.UDInt((ulong)(numberOfDimensions * 2 + 1))
                ._Area(mc7PlusArea, lowBound, upBound)
                .@_(),
            };
            // The sequence holds just the one SET statement, and null is passed for the other two
            // arguments.
            return new Sequence(statements, null, null);
        }

        #endregion ISetBoundsToNativePointer implementation

        #region InternalHelpers

        /// <summary>
        /// Unlike the Extensions version, this helper sets no UId on the new statement.
        /// </summary>
        RelFlagTypeOperand @_(PlusOperator operation)
        {
            return new RelFlagTypeOperand(m_IdentFactory, new PlusStatement(operation));
        }

        #endregion InternalHelpers
    }
}
