using System;
using System.Diagnostics;
using Siemens.Welrator.Lang.BlockLogic.Sweepdata.Compiler;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence.DebugInfo
{
    /// <summary>
    /// Pairs a debug value with the pseudo statement that produces it; attach calls and the uid are
    /// forwarded to the wrapped value.
    /// </summary>
    internal class DebugValueWithTcs : IDebugValue, IAgeProvider
    {
        public DebugValueWithTcs(IDebugValue decorated, IPlusStatement tcsStatement)
        {
            this.Decorated = decorated;
            this.TcsStatement = tcsStatement;
        }

        /// <summary>
        /// Returns the cross reference operand type.
        /// </summary>
        public TypeClass SuggestOperandType()
        {
            // A native operand reports the statement's own type; any other operand has its
            // hardware type mapped to a base type.
            var res = this.TcsStatement.Operands[0].Operand as IOperand;
            if (res is INativeIdent)
            {
                return this.TcsStatement.Types[0];
            }
            return HWOperandTypeMapping.HWTypeToBaseType(res.Type.TypeClass);
        }

        public int Mc7PlusUid
        {
            // Throws if the wrapped value does not implement IAgeProvider.
            get { return this.Decorated.Mc7PlusUid; }
        }

        /// <summary>
        /// Attaches an rid to the stored uid
        /// </summary>
        /// <param name="compileUnitId">Id of the compile unit in which the language element is contained. Must be >= 0.</param>
        /// <param name="languageElementUid">Uid of the language element that should be cross-referenced. Must be >= 0.</param>
        /// <param name="typeRid">Rid that should be attached.</param>
        /// <returns>Debug value this method was called on.</returns>
        /// <exception cref="ArgumentException">Parameter <paramref name="compileUnitId"/> or <paramref name="languageElementUid"/> is invalid.</exception>
        public IDebugValue Attach(int compileUnitId, int languageElementUid, RId2 typeRid)
        {
            return this.Decorated.Attach(compileUnitId, languageElementUid, typeRid);
        }

        /// <summary>
        /// Attaches an rid to the stored uid with a key, that should be written to the type info section.
        /// </summary>
        /// <param name="compileUnitId">Id of the compile unit in which the language element is contained. Must be >= 0.</param>
        /// <param name="languageElementUid">Uid of the language element that should be cross-referenced. Must be >= 0.</param>
        /// <param name="key">Key that should be written to the type info section.</param>
        /// <param name="typeRid">Rid that should be attached.</param>
        /// <returns>Debug value this method was called on.</returns>
        /// <exception cref="ArgumentException">Parameter <paramref name="compileUnitId"/> or <paramref name="languageElementUid"/> is invalid.</exception>
        public IDebugValue Attach(int compileUnitId, int languageElementUid, string key, RId2 typeRid)
        {
            return this.Decorated.Attach(compileUnitId, languageElementUid, key, typeRid);
        }

        /// <summary>
        /// Attaches the RId of the default type for the given operand type to the stored uid.
        /// </summary>
        /// <param name="compileUnitId">Id of the compile unit in which the language element is contained. Must be >= 0.</param>
        /// <param name="languageElementUid">Uid of the language element that should be cross-referenced. Must be >= 0.</param>
        /// <param name="operandType">Operand type whose RId should be attached</param>
        /// <returns>Debug value this method was called on.</returns>
        /// <exception cref="ArgumentException">Parameter <paramref name="compileUnitId"/> or <paramref name="languageElementUid"/> is invalid
        /// <para>-or-</para>
        /// <para>
        ///     no default data type is known for type class <paramref name="operandType"/>.
        /// </para>
        /// </exception>
        public IDebugValue Attach(int compileUnitId, int languageElementUid, TypeClass operandType)
        {
            return this.Decorated.Attach(compileUnitId, languageElementUid, operandType);
        }

        /// <summary>
        /// Attaches the RId of the default type for the given operand type to the stored uid, which is
        /// written to the type info section.
        /// </summary>
        /// <param name="compileUnitId">Id of the compile unit in which the language element is contained. Must be >= 0.</param>
        /// <param name="languageElementUid">Uid of the language element that should be cross-referenced. Must be >= 0.</param>
        /// <param name="key">Key that should be written to the type info section.</param>
        /// <param name="operandType">Operand type whose RId should be attached.</param>
        /// <returns>Debug value this method was called on.</returns>
        /// <exception cref="ArgumentException">Parameter <paramref name="compileUnitId"/> or <paramref name="languageElementUid"/> is invalid
        /// <para>-or-</para>
        /// <para>
        ///     no default data type is known for type class <paramref name="operandType"/>.
        /// </para>
        /// </exception>
        public IDebugValue Attach(int compileUnitId, int languageElementUid, string key, TypeClass operandType)
        {
            return this.Decorated.Attach(compileUnitId, languageElementUid, key, operandType);
        }

        /// <summary>
        /// Links this debug value's pseudo statement to the given statement.
        /// </summary>
        /// <param name="plusStatement">The read statement the pseudo statement should be linked to.</param>
        /// <param name="operandIndex">Index of the operand which should be kept alive.
        /// This parameter is only used if <paramref name="linkMode"/> is
        /// <see cref="PlusSequence.RealStatementLinkMode.KeepRealStatementOperandAlive"/>.</param>
        /// <param name="linkMode">Specifies the way the pseudo statement should be linked to the given read statement.</param>
        public void LinkToRealStatement(IPlusStatement plusStatement, int operandIndex, PlusSequence.RealStatementLinkMode linkMode)
        {
            // The pseudo statement always records the real statement's uid and the operand index,
            // whatever the mode.
            this.TcsStatement.SetRealStatement(plusStatement.UId, operandIndex);
            if (linkMode == PlusSequence.RealStatementLinkMode.KeepReadOperandAlive)
            {
                // In this mode operandIndex is passed to SetRealStatement but only operand 0 of
                // the pseudo statement is kept alive.
                this.TcsStatement.SetKeepAlive(0);
            }
            else
            {
                // In this mode the operand stays alive on the real statement, so the link also
                // holds when the real statement does not directly follow.
                plusStatement.SetKeepAlive(operandIndex);
            }
        }

        public IDebugValue Decorated { get; }

        private IPlusStatement TcsStatement { get; }

        public IDebugValue Attach(int compileUnitId, int languageElementUid, string key, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplType operandType)
        {
            return this.Decorated.Attach(compileUnitId, languageElementUid, key, operandType);
        }
    }
}

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence.DebugInfo
{
    using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

    /// <summary>
    /// Stands in for a read that produced no operand: every Attach only checks the ids and returns
    /// this, and the uid is always -1.
    /// </summary>
    internal class NullDebugValue : IDebugValue, IAgeProvider
    {
        /// <summary>
        /// Attaches an rid to the stored uid
        /// </summary>
        /// <param name="compileUnitId">Id of the compile unit in which the language element is contained. Must be >= 0.</param>
        /// <param name="languageElementUid">Uid of the language element that should be cross-referenced. Must be >= 0.</param>
        /// <param name="typeRid">Rid that should be attached.</param>
        /// <returns>Debug value this method was called on.</returns>
        /// <exception cref="ArgumentException">Parameter <paramref name="compileUnitId"/> or <paramref name="languageElementUid"/> is invalid.</exception>
        public IDebugValue Attach(int compileUnitId, int languageElementUid, RId2 typeRid)
        {
            CheckIds(compileUnitId, languageElementUid);
            return this;
        }

        /// <summary>
        /// Attaches an rid to the stored uid with a key, that should be written to the type info section.
        /// </summary>
        /// <param name="compileUnitId">Id of the compile unit in which the language element is contained. Must be >= 0.</param>
        /// <param name="languageElementUid">Uid of the language element that should be cross-referenced. Must be >= 0.</param>
        /// <param name="key">Key that should be written to the type info section.</param>
        /// <param name="typeRid">Rid that should be attached.</param>
        /// <returns>Debug value this method was called on.</returns>
        /// <exception cref="ArgumentException">Parameter <paramref name="compileUnitId"/> or <paramref name="languageElementUid"/> is invalid.</exception>
        public IDebugValue Attach(int compileUnitId, int languageElementUid, string key, RId2 typeRid)
        {
            CheckIds(compileUnitId, languageElementUid);
            return this;
        }

        /// <summary>
        /// Attaches the RId of the default type for the given operand type to the stored uid.
        /// </summary>
        /// <param name="compileUnitId">Id of the compile unit in which the language element is contained. Must be >= 0.</param>
        /// <param name="languageElementUid">Uid of the language element that should be cross-referenced. Must be >= 0.</param>
        /// <param name="operandType">Operand type whose RId should be attached</param>
        /// <returns>Debug value this method was called on.</returns>
        /// <exception cref="ArgumentException">Parameter <paramref name="compileUnitId"/> or <paramref name="languageElementUid"/> is invalid
        /// <para>-or-</para>
        /// <para>
        ///     no default data type is known for type class <paramref name="operandType"/>.
        /// </para>
        /// </exception>
        public IDebugValue Attach(int compileUnitId, int languageElementUid, TypeClass operandType)
        {
            CheckIds(compileUnitId, languageElementUid);
            return this;
        }

        /// <summary>
        /// Attaches the RId of the default type for the given operand type to the stored uid, which is
        /// written to the type info section.
        /// </summary>
        /// <param name="compileUnitId">Id of the compile unit in which the language element is contained. Must be >= 0.</param>
        /// <param name="languageElementUid">Uid of the language element that should be cross-referenced. Must be >= 0.</param>
        /// <param name="key">Key that should be written to the type info section.</param>
        /// <param name="operandType">Operand type whose RId should be attached.</param>
        /// <returns>Debug value this method was called on.</returns>
        /// <exception cref="ArgumentException">Parameter <paramref name="compileUnitId"/> or <paramref name="languageElementUid"/> is invalid
        /// <para>-or-</para>
        /// <para>
        ///     no default data type is known for type class <paramref name="operandType"/>.
        /// </para>
        /// </exception>
        public IDebugValue Attach(int compileUnitId, int languageElementUid, string key, TypeClass operandType)
        {
            CheckIds(compileUnitId, languageElementUid);
            return this;
        }

        private static void CheckIds(int compileUnitId, int languageElementUid)
        {
            if (compileUnitId < 0)
            {
                throw new ArgumentException("The compile unit ID must be >= 0", "compileUnitId");
            }
            if (languageElementUid < 0)
            {
                throw new ArgumentException("The language element ID must be >= 0", "languageElementUid");
            }
        }

        /// <summary>
        /// -1 is never a valid uid, since uids given to Attach must be &gt;= 0.
        /// </summary>
        public int Mc7PlusUid { get; } = -1;

        public IDebugValue Attach(int compileUnitId, int languageElementUid, string key, Lang.Types.DOLExternal.TypeSystem.ISplType operandType)
        {
            CheckIds(compileUnitId, languageElementUid);
            return this;
        }
    }
}
