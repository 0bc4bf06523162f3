/*
 * Builds a granted pointer to an operand in two stages: IPointerComponentsFor turns the access
 * into block number, area and offset operands, then IGrantedPointerFromComponents combines them
 * with a granted length and write flag. The statements of both stages are concatenated, the
 * component operands end their lifetime on the last of them, and an optional statement stores the
 * type identifier in the pointer. The resulting sequence carries no operands; the pointer comes
 * back through the out parameter.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService.ExpImpl
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.MC7plus.Fluent;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService.Exp;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    internal class PointerToAccess : IPointerToAccess, IExpanderBase
    {
        private readonly IIdentFactoryInternal m_IdentFactory;
        private readonly IGrantedPointerFromComponents m_GrantedPointerFromComponentsExp;
        private readonly IPointerComponentsFor m_PointerComponentsFor;

        public PointerToAccess(
            [NotNull] IIdentFactoryInternal identFactory,
            [NotNull] IGrantedPointerFromComponents grantedPointerFromComponents,
            [NotNull] IPointerComponentsFor pointerComponentsFor)
        {
            if (identFactory == null)
            {
                throw new ArgumentNullException("identFactory");
            }

            if (grantedPointerFromComponents == null)
            {
                throw new ArgumentNullException("grantedPointerFromComponents");
            }

            if (pointerComponentsFor == null)
            {
                throw new ArgumentNullException("pointerComponentsFor");
            }

            this.m_IdentFactory = identFactory;
            this.m_GrantedPointerFromComponentsExp = grantedPointerFromComponents;
            this.m_PointerComponentsFor = pointerComponentsFor;
        }

        /// <summary>
        /// Returns null with pointer null when the components cannot be built, for example a
        /// non-pointer member slot when lStackCopyAllowed is false.
        /// </summary>
        public ISequence Expand(
            out INativeIdent pointer,
            [NotNull] IOperand access,
            [NotNull] IOperand grantedLength,
            bool write,
            bool setType,
            bool lStackCopyAllowed)
        {
            if (access == null)
            {
                throw new ArgumentNullException("access");
            }

            if (grantedLength == null)
            {
                throw new ArgumentNullException("grantedLength");
            }

            pointer = null;
            var statements = new List<IPlusStatement>();

            IOperand dbNrOfAny, areaOfAny, offsetOfAny;
            ISequence componentsSeq = m_PointerComponentsFor.Expand(
                out dbNrOfAny, out areaOfAny, out offsetOfAny, access, lStackCopyAllowed);

            if (componentsSeq == null)
            {
                return null;
            }

            statements.AddRange(componentsSeq.Statements);

            ISequence pointerSeq = m_GrantedPointerFromComponentsExp.Expand(
                out pointer, dbNrOfAny, areaOfAny, offsetOfAny, grantedLength, write);

            statements.AddRange(pointerSeq.Statements);
            // The components are needed only to build the pointer, so their lifetime ends on the
            // last statement added so far, before any type statement is appended.
            statements[statements.Count - 1].AddEndLifetime(new[] { dbNrOfAny, areaOfAny, offsetOfAny });

            // When setType is set, operator 83 writes the access type's Rid as a DWord constant
            // into the pointer.
            if (setType)
            {
                statements.Add(this._((PlusOperator)83)
                    ._(pointer, 0)
                    ._Const.DWord(access.Type.Rid)
                    ._());
            }

            // The lifetime callback forwards the chosen end statement to both sub-sequences, so
            // operands they own stay alive until wherever the caller ends this sequence.
            return new Sequence(statements, null,
                delegate(IPlusStatement stmt)
                {
                    componentsSeq.SetLifeTimeEnd(stmt);
                    pointerSeq.SetLifeTimeEnd(stmt);
                });
        }

        private RelFlagTypeOperand @_(PlusOperator operation)
        {
            return new RelFlagTypeOperand(this.m_IdentFactory, new PlusStatement(operation));
        }
    }
}
