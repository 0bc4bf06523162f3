/*
 * Holds one instruction's uid, operator, condition and boolean flags, plus an ordered list of
 * untyped accesses that callers append and later read back by position, cast to the type they
 * expect.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer
{
    using System.Collections.Generic;

    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    using Siemens.Welrator.PlcLanguages.PLInterface;

    internal class Instruction
    {
        public int Uid { get; set; }

        public PlusOperator PlusOperator { get; set; }

        public Condition Condition { get; set; }

        public bool CondFlag { get; set; }

        public bool EnoFlag { get; set; }

        public bool StwFlag { get; set; }

        public bool WriteFlag { get; set; }

        public bool NoIntFlag { get; set; }

        public bool NegatedFlag { get; set; }

        /// <summary>
        /// Stored as object so accesses of mixed types can share one list; the order of AddAccess
        /// calls fixes the indexes that Get uses.
        /// </summary>
        private readonly List<object> m_Accesses = new List<object>();

        public Instruction(
            int uid,
            PlusOperator plusOperator,
            Condition condition,
            bool condFlag,
            bool enoFlag,
            bool stwFlag,
            bool writeFlag,
            bool noIntFlag,
            bool negatedFlag)
        {
            Uid = uid;
            PlusOperator = plusOperator;
            Condition = condition;
            CondFlag = condFlag;
            EnoFlag = enoFlag;
            StwFlag = stwFlag;
            WriteFlag = writeFlag;
            NoIntFlag = noIntFlag;
            NegatedFlag = negatedFlag;
        }

        public void AddAccess(object access)
        {
            m_Accesses.Add(access);
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException for an index outside 0..AccessCount()-1, and
        /// InvalidCastException when the stored access is not a TAccess.
        /// </summary>
        public TAccess Get<TAccess>(int index)
        {
            return (TAccess)m_Accesses[index];
        }

        public int AccessCount()
        {
            return m_Accesses.Count;
        }
    }
}
