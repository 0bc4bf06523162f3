/*
 * Translates between text names and GenerateCode delegates in both directions, with a separate
 * name table for each FragmentType. At class initialization the AWL table is filled from
 * AwlGenerator and the MC7Plus table from PlusGenerator, and then a reverse delegate-to-name table
 * is built from those two. GetGenerateCodeMethod reads the forward tables and GetGenerateCodeName
 * reads the reverse tables. Both throw NotImplementedException for a fragment type or entry they
 * do not know, so callers always get a usable value or an exception.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.Fragment;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.FamilyMapper
{
    /// <summary>
    /// All state is built once by the static constructor and is only read afterwards. Concurrent
    /// lookups therefore read dictionaries that are no longer being written.
    /// </summary>
    internal static class GenerateCodeMapper
    {
        /// <summary>
        /// Forward tables: fragment type, then name, then delegate. Each inner dictionary uses the
        /// default string comparer, so lookups are case-sensitive: "ContactIn" matches and
        /// "contactin" does not.
        /// </summary>
        private static readonly IDictionary<FragmentType, IDictionary<string, GenerateCode>> m_GenerateCodeMethods;
        /// <summary>
        /// Reverse tables produced from m_GenerateCodeMethods by AddInverseDict. They are never
        /// filled directly, so a new entry belongs only in the forward tables.
        /// </summary>
        private static readonly IDictionary<FragmentType, IDictionary<GenerateCode, string>> m_GenerateCodeNames;

        /// <summary>
        /// The order is required. AddInverseDict copies whatever the forward tables hold when it
        /// runs, so calling it earlier would leave the reverse tables without entries. An exception
        /// here, such as a duplicate key, surfaces as a TypeInitializationException on the first
        /// use of the class.
        /// </summary>
        static GenerateCodeMapper()
        {
            m_GenerateCodeMethods = new SortedList<FragmentType, IDictionary<string, GenerateCode>>();
            m_GenerateCodeNames = new SortedList<FragmentType, IDictionary<GenerateCode, string>>();
            AddAwlMethods();
            AddMC7PlusMethods();
            AddInverseDict();
        }

        /// <summary>
        /// In every entry below, the key is the same text as the PlusGenerator method name it maps
        /// to. This keeps a name-to-delegate-to-name round trip stable.
        /// </summary>
        private static void AddMC7PlusMethods()
        {
            IDictionary<string, GenerateCode> mc7plusDict = new Dictionary<string, GenerateCode>();
            // The inner dictionary is registered before it is filled. Because the outer table
            // holds the same reference, entries added afterwards are still visible through it.
            m_GenerateCodeMethods.Add(FragmentType.MC7Plus, mc7plusDict);
            // Dictionary.Add throws on a repeated key. A duplicated name in this list therefore
            // fails class initialization instead of silently replacing the earlier delegate.
            mc7plusDict.Add("ABCDOutA", PlusGenerator.PlusGenerator.ABCDOutA);
            mc7plusDict.Add("ABCOutA", PlusGenerator.PlusGenerator.ABCOutA);
            mc7plusDict.Add("BinaryIn1", PlusGenerator.PlusGenerator.BinaryIn1);
            mc7plusDict.Add("BitfieldN", PlusGenerator.PlusGenerator.BitfieldN);
            mc7plusDict.Add("BlockCoilIn", PlusGenerator.PlusGenerator.BlockCoilIn);
            mc7plusDict.Add("BoundDim", PlusGenerator.PlusGenerator.BoundDim);
            mc7plusDict.Add("CallBoxEn", PlusGenerator.PlusGenerator.CallBoxEn);
            mc7plusDict.Add("CoilOperand", PlusGenerator.PlusGenerator.CoilOperand);
            mc7plusDict.Add("CompareOut", PlusGenerator.PlusGenerator.CompareOut);
            mc7plusDict.Add("ContactIn", PlusGenerator.PlusGenerator.ContactIn);
            mc7plusDict.Add("ContactOut", PlusGenerator.PlusGenerator.ContactOut);
            mc7plusDict.Add("ConvertIn", PlusGenerator.PlusGenerator.ConvertIn);
            mc7plusDict.Add("CountOfElementsIn", PlusGenerator.PlusGenerator.CountOfElementsIn);
            mc7plusDict.Add("CounterCd", PlusGenerator.PlusGenerator.CounterCd);
            mc7plusDict.Add("CounterCoilOperand", PlusGenerator.PlusGenerator.CounterCoilOperand);
            mc7plusDict.Add("CounterCu", PlusGenerator.PlusGenerator.CounterCu);
            mc7plusDict.Add("CounterCv", PlusGenerator.PlusGenerator.CounterCv);
            mc7plusDict.Add("CounterCvbcd", PlusGenerator.PlusGenerator.CounterCvbcd);
            mc7plusDict.Add("CounterPv", PlusGenerator.PlusGenerator.CounterPv);
            mc7plusDict.Add("CounterQ", PlusGenerator.PlusGenerator.CounterQ);
            mc7plusDict.Add("CounterR", PlusGenerator.PlusGenerator.CounterR);
            mc7plusDict.Add("CounterS", PlusGenerator.PlusGenerator.CounterS);
            mc7plusDict.Add("DemuxK", PlusGenerator.PlusGenerator.DemuxK);
            mc7plusDict.Add("ExtensibleInputOut", PlusGenerator.PlusGenerator.ExtensibleInputOut);
            mc7plusDict.Add("ExtensibleOutputIn", PlusGenerator.PlusGenerator.ExtensibleOutputIn);
            mc7plusDict.Add("FieldIndex", PlusGenerator.PlusGenerator.FieldIndex);
            mc7plusDict.Add("FlipFlopIn1", PlusGenerator.PlusGenerator.FlipFlopIn1);
            mc7plusDict.Add("FlipFlopIn2", PlusGenerator.PlusGenerator.FlipFlopIn2);
            mc7plusDict.Add("FlipFlopQ", PlusGenerator.PlusGenerator.FlipFlopQ);
            mc7plusDict.Add("GetBlockNameSize", PlusGenerator.PlusGenerator.GetBlockNameSize);
            mc7plusDict.Add("GetErrorGenerateErrorPin", PlusGenerator.PlusGenerator.GetErrorGenerateErrorPin);
            mc7plusDict.Add("GraphSupervisionCoilIn", PlusGenerator.PlusGenerator.GraphSupervisionCoilIn);
            mc7plusDict.Add("IECCounterCd", PlusGenerator.PlusGenerator.IECCounterCd);
            mc7plusDict.Add("IECCounterCu", PlusGenerator.PlusGenerator.IECCounterCu);
            mc7plusDict.Add("IECCounterCv", PlusGenerator.PlusGenerator.IECCounterCv);
            mc7plusDict.Add("IECCounterLd", PlusGenerator.PlusGenerator.IECCounterLd);
            mc7plusDict.Add("IECCounterQd", PlusGenerator.PlusGenerator.IECCounterQd);
            mc7plusDict.Add("IECCounterQu", PlusGenerator.PlusGenerator.IECCounterQu);
            mc7plusDict.Add("IECCounterR", PlusGenerator.PlusGenerator.IECCounterR);
            mc7plusDict.Add("IECTimerET", PlusGenerator.PlusGenerator.IECTimerET);
            mc7plusDict.Add("IECTimerIn", PlusGenerator.PlusGenerator.IECTimerIn);
            mc7plusDict.Add("IECTimerPT", PlusGenerator.PlusGenerator.IECTimerPT);
            mc7plusDict.Add("IECTimerQ", PlusGenerator.PlusGenerator.IECTimerQ);
            mc7plusDict.Add("IECTimerR", PlusGenerator.PlusGenerator.IECTimerR);
            mc7plusDict.Add("IncOperand", PlusGenerator.PlusGenerator.IncOperand);
            mc7plusDict.Add("JumpLabel", PlusGenerator.PlusGenerator.JumpLabel);
            mc7plusDict.Add("JumpListK", PlusGenerator.PlusGenerator.JumpListK);
            mc7plusDict.Add("LogicIn", PlusGenerator.PlusGenerator.LogicIn);
            mc7plusDict.Add("LogicOut", PlusGenerator.PlusGenerator.LogicOut);
            mc7plusDict.Add("MaxLenIn", PlusGenerator.PlusGenerator.MaxLenIn);
            mc7plusDict.Add("MuxK", PlusGenerator.PlusGenerator.MuxK);
            mc7plusDict.Add("NegationIn", PlusGenerator.PlusGenerator.NegationIn);
            mc7plusDict.Add("OKOut", PlusGenerator.PlusGenerator.OKOut);
            mc7plusDict.Add("RangeOut", PlusGenerator.PlusGenerator.RangeOut);
            mc7plusDict.Add("ReturnIn", PlusGenerator.PlusGenerator.ReturnIn);
            mc7plusDict.Add("ReturnOperand", PlusGenerator.PlusGenerator.ReturnOperand);
            mc7plusDict.Add("RuntimeMemPin", PlusGenerator.PlusGenerator.RuntimeMemPin);
            mc7plusDict.Add("SMoveIn", PlusGenerator.PlusGenerator.SMoveIn);
            mc7plusDict.Add("SelectIn0", PlusGenerator.PlusGenerator.SelectIn0);
            mc7plusDict.Add("StandardEn", PlusGenerator.PlusGenerator.StandardEn);
            mc7plusDict.Add("StandardOut", PlusGenerator.PlusGenerator.StandardOut);
            mc7plusDict.Add("StandardPre", PlusGenerator.PlusGenerator.StandardPre);
            mc7plusDict.Add("SuperCoilOperand", PlusGenerator.PlusGenerator.SuperCoilOperand);
            mc7plusDict.Add("SwitchboxK", PlusGenerator.PlusGenerator.SwitchboxK);
            mc7plusDict.Add("TimerQ", PlusGenerator.PlusGenerator.TimerQ);
            mc7plusDict.Add("TimerR", PlusGenerator.PlusGenerator.TimerR);
            mc7plusDict.Add("TimerRt", PlusGenerator.PlusGenerator.TimerRt);
            mc7plusDict.Add("TimerRtbcd", PlusGenerator.PlusGenerator.TimerRtbcd);
            mc7plusDict.Add("TimerS", PlusGenerator.PlusGenerator.TimerS);
            mc7plusDict.Add("TimerTv", PlusGenerator.PlusGenerator.TimerTv);
            mc7plusDict.Add("TriggerBoxIn", PlusGenerator.PlusGenerator.TriggerBoxIn);
            mc7plusDict.Add("TriggerCoilIn", PlusGenerator.PlusGenerator.TriggerCoilIn);
            mc7plusDict.Add("TriggerContactOut", PlusGenerator.PlusGenerator.TriggerContactOut);
            mc7plusDict.Add("UnaryIn", PlusGenerator.PlusGenerator.UnaryIn);
            mc7plusDict.Add("VariantContactOut", PlusGenerator.PlusGenerator.VariantContactOut);
            mc7plusDict.Add("VariantContactSingleOperand", PlusGenerator.PlusGenerator.VariantContactSingleOperand);
            mc7plusDict.Add("VariantGetSrc", PlusGenerator.PlusGenerator.VariantGetSrc);
            mc7plusDict.Add("VariantPutSrc", PlusGenerator.PlusGenerator.VariantPutSrc);
            // The position in the list has no effect. A Dictionary lookup is by key, so new
            // entries can go anywhere as long as the name is unique.
            mc7plusDict.Add("AssignmentAttemptIn", PlusGenerator.PlusGenerator.AssignmentAttemptIn);
        }

        /// <summary>
        /// Shares names such as "ContactIn", "BinaryIn1" and "TimerQ" with the MC7Plus list, but
        /// each table is separate. GetGenerateCodeMethod(AWL, "ContactIn") returns
        /// AwlGenerator.ContactIn, and the MC7Plus request returns the PlusGenerator method of that
        /// name. Names that appear only in MC7Plus, such as "JumpLabel", throw when requested for
        /// AWL.
        /// </summary>
        private static void AddAwlMethods()
        {
            IDictionary<string, GenerateCode> awlDict = new Dictionary<string, GenerateCode>();
            m_GenerateCodeMethods.Add(FragmentType.AWL, awlDict);
            // Again, every key matches the name of the AwlGenerator method it maps to.
            awlDict.Add("BinaryEn", AwlGenerator.BinaryEn);
            awlDict.Add("BinaryEno", AwlGenerator.BinaryEno);
            awlDict.Add("BinaryIn1", AwlGenerator.BinaryIn1);
            awlDict.Add("BinaryIn2", AwlGenerator.BinaryIn2);
            awlDict.Add("BinaryOut", AwlGenerator.BinaryOut);
            awlDict.Add("CallBoxEn", AwlGenerator.CallBoxEn);
            awlDict.Add("CallBoxEno", AwlGenerator.CallBoxEno);
            awlDict.Add("CallBoxGate", AwlGenerator.CallBoxGate);
            awlDict.Add("CoilIn", AwlGenerator.CoilIn);
            awlDict.Add("CoilOut", AwlGenerator.CoilOut);
            awlDict.Add("CompareIn1", AwlGenerator.CompareIn1);
            awlDict.Add("CompareIn2", AwlGenerator.CompareIn2);
            awlDict.Add("CompareOut", AwlGenerator.CompareOut);
            awlDict.Add("ComparePre", AwlGenerator.ComparePre);
            awlDict.Add("ContactIn", AwlGenerator.ContactIn);
            awlDict.Add("ContactOut", AwlGenerator.ContactOut);
            awlDict.Add("ConvertEn", AwlGenerator.ConvertEn);
            awlDict.Add("ConvertEno", AwlGenerator.ConvertEno);
            awlDict.Add("ConvertIn", AwlGenerator.ConvertIn);
            awlDict.Add("ConvertOut", AwlGenerator.ConvertOut);
            awlDict.Add("CounterCd", AwlGenerator.CounterCd);
            awlDict.Add("CounterCoilIn", AwlGenerator.CounterCoilIn);
            awlDict.Add("CounterCoilOut", AwlGenerator.CounterCoilOut);
            awlDict.Add("CounterCu", AwlGenerator.CounterCu);
            awlDict.Add("CounterCv", AwlGenerator.CounterCv);
            awlDict.Add("CounterCvbcd", AwlGenerator.CounterCvbcd);
            awlDict.Add("CounterPv", AwlGenerator.CounterPv);
            awlDict.Add("CounterQ", AwlGenerator.CounterQ);
            awlDict.Add("CounterR", AwlGenerator.CounterR);
            awlDict.Add("CounterS", AwlGenerator.CounterS);
            awlDict.Add("FcCoilBlock", AwlGenerator.FcCoilBlock);
            awlDict.Add("FcCoilIn", AwlGenerator.FcCoilIn);
            awlDict.Add("FlagOut", AwlGenerator.FlagOut);
            awlDict.Add("FlagPre", AwlGenerator.FlagPre);
            awlDict.Add("FlipFlopIn1", AwlGenerator.FlipFlopIn1);
            awlDict.Add("FlipFlopIn2", AwlGenerator.FlipFlopIn2);
            awlDict.Add("FlipFlopQ", AwlGenerator.FlipFlopQ);
            awlDict.Add("JumpIn", AwlGenerator.JumpIn);
            awlDict.Add("LogicIn", AwlGenerator.LogicIn);
            awlDict.Add("LogicOut", AwlGenerator.LogicOut);
            awlDict.Add("McrIgnore", AwlGenerator.McrIgnore);
            awlDict.Add("McrOpenIn", AwlGenerator.McrOpenIn);
            awlDict.Add("MoveEn", AwlGenerator.MoveEn);
            awlDict.Add("MoveEno", AwlGenerator.MoveEno);
            awlDict.Add("MoveIn", AwlGenerator.MoveIn);
            awlDict.Add("MoveOut", AwlGenerator.MoveOut);
            awlDict.Add("MuxEn", AwlGenerator.MuxEn);
            awlDict.Add("NegationIn", AwlGenerator.NegationIn);
            awlDict.Add("NegationOut", AwlGenerator.NegationOut);
            awlDict.Add("ReturnIn", AwlGenerator.ReturnIn);
            awlDict.Add("SaveIn", AwlGenerator.SaveIn);
            awlDict.Add("SaveOut", AwlGenerator.SaveOut);
            awlDict.Add("SelectEn", AwlGenerator.SelectEn);
            awlDict.Add("SelectEno", AwlGenerator.SelectEno);
            awlDict.Add("SelectIn0", AwlGenerator.SelectIn0);
            awlDict.Add("SelectIn1", AwlGenerator.SelectIn1);
            awlDict.Add("SelectOut", AwlGenerator.SelectOut);
            awlDict.Add("SuperCoilIn", AwlGenerator.SuperCoilIn);
            awlDict.Add("SuperCoilOut", AwlGenerator.SuperCoilOut);
            awlDict.Add("TimerQ", AwlGenerator.TimerQ);
            awlDict.Add("TimerR", AwlGenerator.TimerR);
            awlDict.Add("TimerRt", AwlGenerator.TimerRt);
            awlDict.Add("TimerRtbcd", AwlGenerator.TimerRtbcd);
            awlDict.Add("TimerS", AwlGenerator.TimerS);
            awlDict.Add("TimerTv", AwlGenerator.TimerTv);
            awlDict.Add("TriggerIn", AwlGenerator.TriggerIn);
            awlDict.Add("TriggerOut", AwlGenerator.TriggerOut);
            awlDict.Add("TriggerPre", AwlGenerator.TriggerPre);
            awlDict.Add("UnaryEn", AwlGenerator.UnaryEn);
            awlDict.Add("UnaryEno", AwlGenerator.UnaryEno);
            awlDict.Add("UnaryIn", AwlGenerator.UnaryIn);
            awlDict.Add("UnaryOut", AwlGenerator.UnaryOut);
        }

        /// <summary>
        /// Flips each forward table into a delegate-keyed table for the same fragment type.
        /// Delegates compare equal when they refer to the same method and target, so a freshly
        /// created delegate for AwlGenerator.CoilIn finds the entry added here.
        /// </summary>
        private static void AddInverseDict()
        {
            if (m_GenerateCodeMethods != null)
            {
                // Clearing first means the reverse tables hold only what the forward tables
                // contain at this moment, even if this method runs more than once.
                m_GenerateCodeNames.Clear();
                foreach (var outerKeyPair in m_GenerateCodeMethods)
                {
                    IDictionary<GenerateCode, string> codeDict = new Dictionary<GenerateCode, string>();
                    // One reverse table is created per forward table. A fragment type that has
                    // forward entries therefore always has a reverse table as well, even if that
                    // table is empty.
                    m_GenerateCodeNames.Add(outerKeyPair.Key, codeDict);

                    foreach (var innerKeyPair in outerKeyPair.Value)
                    {
                        // Dictionary.Add throws if two names in the same fragment type map to
                        // equal delegates. The mapping must therefore stay one-to-one within each
                        // type.
                        codeDict.Add(innerKeyPair.Value, innerKeyPair.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves a name to its generator method for the given fragment type. An unknown fragment
        /// type, a null, empty or whitespace name, a name missing from that type's table, and a
        /// stored null delegate all throw NotImplementedException; none of these cases returns
        /// null.
        /// </summary>
        public static GenerateCode GetGenerateCodeMethod(FragmentType fragmentType, string methodName)
        {
            GenerateCode methode = null;

            IDictionary<string, GenerateCode> methodDict;
            // The first message names only the fragment type. This lets a caller distinguish "type
            // not supported" from "name not supported for this type" by the text of the message.
            if (!m_GenerateCodeMethods.TryGetValue(fragmentType, out methodDict) || methodDict == null)
                throw new NotImplementedException(string.Format("Unhandled format type: {0}", fragmentType));

            // The whitespace test runs first, which keeps a null key away from TryGetValue. A
            // blank name therefore gets the same NotImplementedException as an unknown one, not an
            // ArgumentNullException.
            if (string.IsNullOrWhiteSpace(methodName) || !methodDict.TryGetValue(methodName, out methode) || methode == null)
                throw new NotImplementedException(string.Format("Unhandled method name '{0}' of type '{1}'.", methodName, fragmentType));

            return methode;
        }

        /// <summary>
        /// Reverse of GetGenerateCodeMethod. For example, (MC7Plus,
        /// PlusGenerator.PlusGenerator.ContactIn) returns "ContactIn". Passing
        /// AwlGenerator.ContactIn with MC7Plus throws, because that delegate points at a different
        /// method and so is not a key in the MC7Plus reverse table.
        /// </summary>
        public static string GetGenerateCodeName(FragmentType fragmentType, GenerateCode method)
        {
            // The null check must come first, because the error message below dereferences
            // method.Method.
            if (method == null)
                throw new ArgumentNullException("method");

            string name = null;

            IDictionary<GenerateCode, string> methodDict;
            // The lookup fails only for a fragment type with no forward table. AddInverseDict
            // builds a reverse table for every forward table.
            if (!m_GenerateCodeNames.TryGetValue(fragmentType, out methodDict) || methodDict == null)
                throw new NotImplementedException(string.Format("Unhandled format type: {0}", fragmentType));

            // The message reports the CLR name of the delegate's method. This helps identify a
            // generator that was never registered for this fragment type.
            if (!methodDict.TryGetValue(method, out name) || name == null)
                throw new NotImplementedException(string.Format("Unhandled method name '{0}' of type '{1}'.", method.Method.Name, fragmentType));

            // Returns the registered key. In every current entry this equals the method's own
            // name, but the tables, not reflection, are the source of the result.
            return name;
        }
    }
}
