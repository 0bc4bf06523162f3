/*
 * Narrows a caller-owned set of candidate type classes, in place, to those that fit the type
 * classes found in an operand's type set. There is one method for the 1200 target and one for the
 * classic target. Each method tests typeSet against a fixed sequence of type classes. The first
 * four classes in each sequence narrow through the shared IntersectWithType helper, and the rest
 * intersect with the class's static per-type sets. A countdown over typeSet entries lets both
 * methods stop once every entry is handled or no candidate is left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using TC = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public abstract partial class TypeFitter : ITypeFitter
    {
        private sealed partial class TypeFitterV11 : TypeFitter
        {
            /// <summary>
            /// Both arguments must be non-null, and possibleTypes is modified in place as the
            /// method's only output. Type classes in typeSet that no check below names are ignored,
            /// and an empty typeSet leaves possibleTypes unchanged. Example: typeSet {Int, Word}
            /// starts the countdown at 2. The Int check intersects with s_IntSequenceS71200 and
            /// drops it to 1, then the Word check intersects with s_WordSequenceS71200 and drops it
            /// to 0, so the Char, USInt and Byte checks are never reached.
            /// </summary>
            protected override void IntersectOperandTypesFor1200(HashSet<TC> typeSet, HashSet<TC> possibleTypes)
            {
                // The null checks run before the countdown so that neither Count nor Contains is
                // called on a null set.
                if (typeSet == null)
                {
                    throw new ArgumentNullException("typeSet");
                }

                if (possibleTypes == null)
                {
                    throw new ArgumentNullException("possibleTypes");
                }

                // Counts the typeSet entries still waiting for a check; at zero no later Contains
                // test can match, so the method returns. An entry that none of the checks names is
                // never subtracted, so any such entry makes every reached check run.
                int remainingTypes = typeSet.Count;

                // LReal, Bool, DTL and String narrow through IntersectWithType instead of a static
                // set.
                if (typeSet.Contains(TC.LReal))
                {
                    IntersectWithType(possibleTypes, TC.LReal);
                    // The || short-circuits, so an empty candidate set returns at once without
                    // touching the counter, because empty already means no type fits.
                    if (possibleTypes.Count == 0 || --remainingTypes == 0) { return; }
                }

                if (typeSet.Contains(TC.Bool))
                {
                    IntersectWithType(possibleTypes, TC.Bool);
                    if (possibleTypes.Count == 0 || --remainingTypes == 0) { return; }
                }

                if (typeSet.Contains(TC.DTL))
                {
                    IntersectWithType(possibleTypes, TC.DTL);
                    if (possibleTypes.Count == 0 || --remainingTypes == 0) { return; }
                }

                if (typeSet.Contains(TC.String))
                {
                    IntersectWithType(possibleTypes, TC.String);
                    if (possibleTypes.Count == 0 || --remainingTypes == 0) { return; }
                }

                // From Real on, each found class intersects with its static S71200 set. The order
                // of these IntersectWith steps does not change the resulting set, only how soon an
                // early return can happen.
                if (typeSet.Contains(TC.Real))
                {
                    possibleTypes.IntersectWith(s_RealSequenceS71200);
                    if (possibleTypes.Count == 0 || --remainingTypes == 0) { return; }
                }

                if (typeSet.Contains(TC.DInt))
                {
                    possibleTypes.IntersectWith(s_DIntSequenceS71200);
                    if (possibleTypes.Count == 0 || --remainingTypes == 0) { return; }
                }

                if (typeSet.Contains(TC.Time))
                {
                    possibleTypes.IntersectWith(s_TimeSequenceS71200);
                    if (possibleTypes.Count == 0 || --remainingTypes == 0) { return; }
                }

                if (typeSet.Contains(TC.TOD))
                {
                    possibleTypes.IntersectWith(s_TODSequenceS71200);
                    if (possibleTypes.Count == 0 || --remainingTypes == 0) { return; }
                }

                if (typeSet.Contains(TC.Int))
                {
                    possibleTypes.IntersectWith(s_IntSequenceS71200);
                    if (possibleTypes.Count == 0 || --remainingTypes == 0) { return; }
                }

                if (typeSet.Contains(TC.UDInt))
                {
                    possibleTypes.IntersectWith(s_UDIntSequenceS71200);
                    if (possibleTypes.Count == 0 || --remainingTypes == 0) { return; }
                }

                if (typeSet.Contains(TC.DWord))
                {
                    possibleTypes.IntersectWith(s_DWordSequenceS71200);
                    if (possibleTypes.Count == 0 || --remainingTypes == 0) { return; }
                }

                if (typeSet.Contains(TC.SInt))
                {
                    possibleTypes.IntersectWith(s_SIntSequenceS71200);
                    if (possibleTypes.Count == 0 || --remainingTypes == 0) { return; }
                }

                if (typeSet.Contains(TC.Date))
                {
                    possibleTypes.IntersectWith(s_DateSequenceS71200);
                    if (possibleTypes.Count == 0 || --remainingTypes == 0) { return; }
                }

                if (typeSet.Contains(TC.UInt))
                {
                    possibleTypes.IntersectWith(s_UIntSequenceS71200);
                    if (possibleTypes.Count == 0 || --remainingTypes == 0) { return; }
                }

                if (typeSet.Contains(TC.Word))
                {
                    possibleTypes.IntersectWith(s_WordSequenceS71200);
                    if (possibleTypes.Count == 0 || --remainingTypes == 0) { return; }
                }

                if (typeSet.Contains(TC.Char))
                {
                    possibleTypes.IntersectWith(s_CharSequenceS71200);
                    if (possibleTypes.Count == 0 || --remainingTypes == 0) { return; }
                }

                if (typeSet.Contains(TC.USInt))
                {
                    possibleTypes.IntersectWith(s_USIntSequenceS71200);
                    if (possibleTypes.Count == 0 || --remainingTypes == 0) { return; }
                }

                // Byte is the last check in the sequence, so it needs no early-exit test.
                if (typeSet.Contains(TC.Byte))
                {
                    possibleTypes.IntersectWith(s_ByteSequenceS71200);
                }
            }

            /// <summary>
            /// Keeps the same contract and countdown as the 1200 method, over the classic list.
            /// Real and DT take the places of LReal and DTL in the IntersectWithType group, and
            /// UDInt, SInt, UInt and USInt are not checked at all. A typeSet holding only those
            /// classes therefore leaves possibleTypes as it was.
            /// </summary>
            protected override void IntersectOperandTypesForClassic(HashSet<TC> typeSet, HashSet<TC> possibleTypes)
            {
                if (typeSet == null)
                {
                    throw new ArgumentNullException("typeSet");
                }

                if (possibleTypes == null)
                {
                    throw new ArgumentNullException("possibleTypes");
                }

                // Example: typeSet {Real, Time} starts at 2. Real narrows through
                // IntersectWithType and drops the count to 1; if candidates remain, Time
                // intersects with s_TimeSequenceClassic and the count reaches 0.
                int remainingTypes = typeSet.Count;

                if (typeSet.Contains(TC.Real))
                {
                    IntersectWithType(possibleTypes, TC.Real);

                    // As in the 1200 method, an empty possibleTypes returns before the decrement,
                    // so the counter value no longer matters once nothing fits.
                    if (possibleTypes.Count == 0 || --remainingTypes == 0)
                    {
                        return;
                    }
                }

                if (typeSet.Contains(TC.Bool))
                {
                    IntersectWithType(possibleTypes, TC.Bool);

                    if (possibleTypes.Count == 0 || --remainingTypes == 0)
                    {
                        return;
                    }
                }

                if (typeSet.Contains(TC.DT))
                {
                    IntersectWithType(possibleTypes, TC.DT);

                    if (possibleTypes.Count == 0 || --remainingTypes == 0)
                    {
                        return;
                    }
                }

                if (typeSet.Contains(TC.String))
                {
                    IntersectWithType(possibleTypes, TC.String);

                    if (possibleTypes.Count == 0 || --remainingTypes == 0)
                    {
                        return;
                    }
                }

                // DInt onward uses the classic static sets, in an order that differs from the 1200
                // method: TOD comes before DWord, and Time follows DWord.
                if (typeSet.Contains(TC.DInt))
                {
                    possibleTypes.IntersectWith(s_DIntSequenceClassic);

                    if (possibleTypes.Count == 0 || --remainingTypes == 0)
                    {
                        return;
                    }
                }

                if (typeSet.Contains(TC.TOD))
                {
                    possibleTypes.IntersectWith(s_TODSequenceClassic);

                    if (possibleTypes.Count == 0 || --remainingTypes == 0)
                    {
                        return;
                    }
                }

                if (typeSet.Contains(TC.DWord))
                {
                    possibleTypes.IntersectWith(s_DWordSequenceClassic);

                    if (possibleTypes.Count == 0 || --remainingTypes == 0)
                    {
                        return;
                    }
                }

                if (typeSet.Contains(TC.Time))
                {
                    possibleTypes.IntersectWith(s_TimeSequenceClassic);

                    if (possibleTypes.Count == 0 || --remainingTypes == 0)
                    {
                        return;
                    }
                }

                if (typeSet.Contains(TC.Date))
                {
                    possibleTypes.IntersectWith(s_DateSequenceClassic);

                    if (possibleTypes.Count == 0 || --remainingTypes == 0)
                    {
                        return;
                    }
                }

                if (typeSet.Contains(TC.Int))
                {
                    possibleTypes.IntersectWith(s_IntSequenceClassic);

                    if (possibleTypes.Count == 0 || --remainingTypes == 0)
                    {
                        return;
                    }
                }

                if (typeSet.Contains(TC.Word))
                {
                    possibleTypes.IntersectWith(s_WordSequenceClassic);

                    if (possibleTypes.Count == 0 || --remainingTypes == 0)
                    {
                        return;
                    }
                }

                if (typeSet.Contains(TC.Char))
                {
                    possibleTypes.IntersectWith(s_CharSequenceClassic);

                    if (possibleTypes.Count == 0 || --remainingTypes == 0)
                    {
                        return;
                    }
                }

                // Byte closes the classic sequence, so no early-exit test follows it.
                if (typeSet.Contains(TC.Byte))
                {
                    possibleTypes.IntersectWith(s_ByteSequenceClassic);
                }
            }
        }
    }
}
