/*
 * Assigns slot numbers to the virtual temporaries in a list of MC7+ statements, or moves a
 * temporary to a local stack access when no slot fits. Run makes three passes over the statements.
 * The first pass records where each virtual ident appears as an operand, and which fixed
 * temporaries are live at the same time as a virtual one. The second pass replays lifetime starts
 * and ends against per-location free lists to pick slots. The third pass rewrites the operands and
 * lifetime lists. All bookkeeping sits in static collections shared by every call: Init resets and
 * fills them at the start, and Clear empties them at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.PLInterface.PLInternal.PLCodeObjectAdapters;

using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.Types.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;

using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.InstructionSet;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
    /// <summary>
    /// Thrown by Run when the statements or the ident manager are null, and when a virtual ident
    /// has a lifetime start but never appears as an operand.
    /// </summary>
    [Serializable]
    public class NativeIdentAllocatorException : BlockLogicException
    {
        public NativeIdentAllocatorException(string msg) : base(msg)
        {   
        }
    }

    public class NativeIdentAllocator
    {
        /// <summary>
        /// No instances are made, and every member is static, so callers use Run directly.
        /// </summary>
        private NativeIdentAllocator()
        {
        }

        /// <summary>
        /// Result for each virtual ident: the chosen slot number, or -1 when no slot was found and
        /// the ident goes to the local stack. An entry is written only at the ident's first
        /// lifetime start in the allocation pass.
        /// </summary>
        static Dictionary<INativeIdent, int> m_AllocationResult = new Dictionary<INativeIdent, int>();
        /// <summary>
        /// For each virtual ident, maps a statement index to the operand indexes where the ident
        /// appears. The SortedList keeps the statements in ascending order for the rewrite pass.
        /// </summary>
        static Dictionary<INativeIdent, SortedList<uint, List<uint>>> m_VirtualIdentList = new Dictionary<INativeIdent, SortedList<uint, List<uint>>>();
        /// <summary>
        /// Per location, the keys are fixed (non-virtual) temporaries that were live together with
        /// some virtual temporary of that location. IsInterfere reads only the keys' numbers.
        /// </summary>
        static Dictionary<Location, Dictionary<INativeIdent, HashSet<uint>>> m_InterferenceList = new Dictionary<Location, Dictionary<INativeIdent, HashSet<uint>>>();
        /// <summary>
        /// Temporaries live at the current statement of the analysis pass, grouped by location. It
        /// is used only to detect overlaps for the interference list.
        /// </summary>
        static Dictionary<Location, HashSet<INativeIdent>> m_LiveIdentList = new Dictionary<Location, HashSet<INativeIdent>>();

        /// <summary>
        /// Slot numbers currently free per location during the allocation pass. The sets stay empty
        /// until Init fills them from m_NumSlots.
        /// </summary>
        static IDictionary<Location, HashSet<uint>> m_FreeList = new Dictionary<Location, HashSet<uint>>
        {
            {Location.COUNTER, new HashSet<uint>()},
            {Location.TIMER, new HashSet<uint>()},
            {Location.BYTE, new HashSet<uint>()},
            {Location.WORD, new HashSet<uint>()},
            {Location.DWORD, new HashSet<uint>()},
            {Location.DWORD_COUNT, new HashSet<uint>()},
            {Location.REAL, new HashSet<uint>()}
        };

        /// <summary>
        /// Slot numbers currently held per location. Each slot moves between this set and the free
        /// list, but slot selection reads only the free list.
        /// </summary>
        static IDictionary<Location, HashSet<uint>> m_LiveList = new Dictionary<Location, HashSet<uint>>
        {
            {Location.COUNTER, new HashSet<uint>()},
            {Location.TIMER, new HashSet<uint>()},
            {Location.BYTE, new HashSet<uint>()},
            {Location.WORD, new HashSet<uint>()},
            {Location.DWORD, new HashSet<uint>()},
            {Location.DWORD_COUNT, new HashSet<uint>()},
            {Location.REAL, new HashSet<uint>()}
        };

        /// <summary>
        /// Slot count per location, read only by Init. For example, DWORD gets free slots 0 to 7
        /// and DWORD_COUNT gets 0 to 5.
        /// </summary>
        static IDictionary<Location, uint> m_NumSlots = new Dictionary<Location, uint>
        {
            {Location.COUNTER, 64},
            {Location.TIMER, 32},
            {Location.BYTE, 32},
            {Location.WORD, 32},
            {Location.DWORD, 8},
            {Location.DWORD_COUNT, 6},
            {Location.REAL, 32}
        };


        /// <summary>
        /// Changes the statements in place and returns true whenever it does not throw. Each
        /// element must be an IPlusStatement, or the cast throws. Each temporary's Location must be
        /// one of the seven keys of m_FreeList, or the dictionary lookup throws
        /// KeyNotFoundException.
        /// </summary>
        public static bool Run(IList<IBaseStatement> statements, IIdentManager identManager, IList<KeyValuePair<IBaseStatement, IIdent>> tempStringIdents)
        {
            IIdentManager IdentManager = identManager;
            if (statements == null || IdentManager == null)
            {
                throw new NativeIdentAllocatorException("A list of MC7+ statements and the IdentManager is expected.");
            }

            // Init clears anything left behind by an earlier call that threw before reaching
            // Clear.
            Init();

            // Analysis
            for (uint stmtIndex = 0; stmtIndex < statements.Count; stmtIndex++)
            {
                // Analysis pass. Ends are handled before starts, so a temporary whose lifetime
                // ends in this statement is not counted as overlapping one that starts in it.
                IPlusStatement stmt = (IPlusStatement)statements[(int)stmtIndex];

                // Collect virtual idents
                if (stmt.Operands != null)
                {
                    for (uint opIndex = 0; opIndex < stmt.Operands.Length; opIndex++)
                    {
                        IIdent ident = stmt.Operands[opIndex].Operand;
                        // Only VIRTUAL operands are recorded, because VIRTUAL_FIXED ones already
                        // carry their slot. An ident used twice in one statement adds both operand
                        // indexes under the same statement key.
                        if (ident is INativeIdent && ((INativeIdent)ident).Scope == OperandScope.VIRTUAL)
                        {
                            if (!m_VirtualIdentList.ContainsKey((INativeIdent)ident))
                            {
                                m_VirtualIdentList[(INativeIdent)ident] = new SortedList<uint, List<uint>>();
                            }
                            if (!m_VirtualIdentList[(INativeIdent)ident].ContainsKey(stmtIndex))
                            {
                                m_VirtualIdentList[(INativeIdent)ident][stmtIndex] = new List<uint>();
                            }
                            m_VirtualIdentList[(INativeIdent)ident][stmtIndex].Add(opIndex);
                        }
                    }
                }

                // Mark live idents
                if (stmt.LifetimeEnds != null)
                {
                    foreach (IIdent ident in stmt.LifetimeEnds)
                    {
                        if (IsTempLocalNativeIdent(ident))
                        {
                            INativeIdent nativeIdent = (INativeIdent)ident;
                            if (m_LiveIdentList.ContainsKey(nativeIdent.Location))
                            {
                                if (m_LiveIdentList[nativeIdent.Location].Contains(nativeIdent) == true)
                                {
                                    m_LiveIdentList[nativeIdent.Location].Remove(nativeIdent);
                                }
                            }
                        }
                    }
                }
                if (stmt.LifetimeStarts != null)
                {
                    foreach (IIdent ident in stmt.LifetimeStarts)
                    {
                        if (IsTempLocalNativeIdent(ident))
                        {
                            // The ident is added before the interference update. It then meets
                            // itself in the live set, but equal scopes match neither branch, so
                            // nothing is recorded for itself.
                            AddIdentToLiveIdentList((INativeIdent)ident);
                            UpdateInterferenceList((INativeIdent)ident);
                        }
                    }
                }
            }

            // Allocation
            for (int stmtIndex = 0; stmtIndex < statements.Count; stmtIndex++)
            {
                // Allocation pass. Here starts are handled before ends, so a slot freed by an
                // ident ending in this statement is not given to one starting in the same
                // statement.
                IPlusStatement stmt = (IPlusStatement)statements[stmtIndex];

                if (stmt.LifetimeStarts != null)
                {
                    foreach (IIdent ident in stmt.LifetimeStarts)
                    {
                        if (IsTempLocalNativeIdent(ident))
                        {
                            INativeIdent nativeIdent = (INativeIdent)ident;

                            // A fixed temporary holds its own Number, which keeps that slot from
                            // any virtual ident that starts while it lives. Example: if WORD fixed
                            // #3 lives from statement 2 to 6, a WORD virtual starting at statement
                            // 4 cannot get slot 3.
                            if (nativeIdent.Scope != OperandScope.VIRTUAL)
                            {
                                m_FreeList[nativeIdent.Location].Remove(nativeIdent.Number);
                                m_LiveList[nativeIdent.Location].Add(nativeIdent.Number);
                            }
                            else
                            {
                                // One temporary may list a start in several statements. Only the
                                // first start allocates; the later ones keep that result and hold its slot again.
                                if (m_AllocationResult.ContainsKey(nativeIdent))
                                {
                                    // A result of -1 means the ident was sent to the stack, so
                                    // there is no slot to hold again.
                                    if (m_AllocationResult[nativeIdent] != -1)
                                    {
                                        m_FreeList[nativeIdent.Location].Remove((uint)m_AllocationResult[nativeIdent]);
                                        m_LiveList[nativeIdent.Location].Add((uint)m_AllocationResult[nativeIdent]);
                                    }
                                    continue;
                                }

                                uint slotNum = 0;
                                // This is the first start of this virtual ident: take the first
                                // free slot that IsInterfere does not refuse.
                                bool result = FindAvailableSlot(nativeIdent, out slotNum);

                                if (result)
                                {
                                    m_AllocationResult[nativeIdent] = (int)slotNum;
                                    m_FreeList[nativeIdent.Location].Remove(slotNum);
                                    m_LiveList[nativeIdent.Location].Add(slotNum);
                                }
                                else
                                {
                                    // Storing -1 makes later starts and the end skip this ident,
                                    // and the rewrite pass turns it into a local stack access.
                                    m_AllocationResult[nativeIdent] = -1;
                                }
                            }
                        }
                    }
                }

                if (stmt.LifetimeEnds != null)
                {
                    foreach (IIdent ident in stmt.LifetimeEnds)
                    {
                        if (IsTempLocalNativeIdent(ident))
                        {
                            INativeIdent nativeIdent = (INativeIdent)ident;

                            // An end frees a slot only if one is held: always for a fixed ident,
                            // and for a virtual one only when its result is not -1. A virtual
                            // ident that ends before any start has no result entry and is skipped.
                            if ((nativeIdent.Scope != OperandScope.VIRTUAL) || 
                                (m_AllocationResult.ContainsKey(nativeIdent) && m_AllocationResult[nativeIdent] != -1))
                            {
                                uint slotNum = 0;
                                if (nativeIdent.Scope == OperandScope.VIRTUAL)
                                {
                                    slotNum = (uint)m_AllocationResult[nativeIdent];
                                }
                                else
                                {
                                    slotNum = nativeIdent.Number;
                                }

                                // Because these are sets, freeing the same slot twice leaves it in
                                // the free list once.
                                m_FreeList[nativeIdent.Location].Add(slotNum);
                                m_LiveList[nativeIdent.Location].Remove(slotNum);
                            }
                        }
                    }
                }
            }

            // XWork: replace the virtual locals identified by VIR mode with the native ident
            Dictionary<INativeIdent, IIdent> lstackIndirectMap = new Dictionary<INativeIdent, IIdent>();
            // Rewrite pass over every ident that got a result. Each such ident must have been
            // recorded as an operand, otherwise the exception below is thrown.
            foreach (INativeIdent virIdent in m_AllocationResult.Keys)
            {
                SortedList<uint, List<uint>> occurrencesOfIdent;
                if (!m_VirtualIdentList.TryGetValue(virIdent, out occurrencesOfIdent))
                {
                    throw new NativeIdentAllocatorException("The virtual ident " + virIdent + " cannot be allocated.");
                }

                // iterate each occurrences of the identified VIR mode ident
                // 1. occurrence map:  statement index -> list of its operand indexes
                foreach (uint stmtIdx in occurrencesOfIdent.Keys)
                {
                    IPlusStatement stmt = (IPlusStatement)statements[(int)stmtIdx];

                    // 2. retrieve the operand indexes to locate an operand
                    foreach (uint opIdx in occurrencesOfIdent[stmtIdx])
                    {
                        // The old operand is kept so the lifetime lists can still be matched
                        // against it after the operand is replaced.
                        IIdent oldOperand = stmt.Operands[(int)opIdx].Operand;
                        IIdent newOperand = null;

                        // 3. assign the allocation result
                        if (m_AllocationResult[virIdent] != -1)
                        {
                            // Every occurrence gets its own new VIRTUAL_FIXED ident, built from
                            // the virtual ident's Location and its slot number. Reserved is
                            // cleared after the operand is set.
                            newOperand = identManager.IdentFactory.CreateNativeIdent(virIdent.Location, OperandScope.VIRTUAL_FIXED, m_AllocationResult[virIdent]);
                            stmt.SetOperand((int)opIdx, 0, newOperand);
                            ((INativeIdent)newOperand).Reserved = false;
                        }
                        else
                        {
                            // All occurrences of one ident sent to the stack share a single stack
                            // access object, cached in lstackIndirectMap.
                            if (lstackIndirectMap.ContainsKey(virIdent))
                            {
                                newOperand = lstackIndirectMap[virIdent];
                                stmt.SetOperand((int)opIdx, 0, newOperand);
                            }
                            else
                            {
                                // Return the current type bitsized
                                newOperand = identManager.IdentFactory.CreateLStackAccess(virIdent.Type, virIdent.Type.TypeClass.TypeToBitsize(), 0, LocalStackStorageType.MC7LOCAL);
                                // The stack access is built from the ident's type and the bit size
                                // of its type class.
                                stmt.SetOperand((int)opIdx, 0, newOperand);
                                lstackIndirectMap[virIdent] = newOperand;
                            }
                        }

                        // 4. update the lifetimes
                        if (stmt.LifetimeStarts != null && stmt.LifetimeStarts.Contains(oldOperand))
                        {
                            // The virtual ident is removed from the starts. A replacement is added
                            // only if it is an INativeIdent and not already listed, so a stack
                            // access that is not an INativeIdent leaves no entry.
                            stmt.LifetimeStarts.Remove(oldOperand);
                            if (newOperand is INativeIdent && (!stmt.LifetimeStarts.Contains(newOperand)))
                            {
                                stmt.LifetimeStarts.Add(newOperand);
                            }
                        }
                        // Ends follow the same rule as the starts above.
                        if (stmt.LifetimeEnds != null && stmt.LifetimeEnds.Contains(oldOperand))
                        {
                            stmt.LifetimeEnds.Remove(oldOperand);
                            if (newOperand is INativeIdent && (!stmt.LifetimeEnds.Contains(newOperand)))
                            {
                                stmt.LifetimeEnds.Add(newOperand);
                            }
                        }
                    }
                }
            }

            // Empties the static collections so they do not hold this call's idents until the next
            // call.
            Clear();
            return true;
        }

        /// <summary>
        /// True only for native idents with VIRTUAL or VIRTUAL_FIXED scope. Any other ident,
        /// including null, gives false, since the is check fails.
        /// </summary>
        private static bool IsTempLocalNativeIdent(IIdent ident)
        {
            if (ident is INativeIdent)
            {
                if (((INativeIdent)ident).Scope == OperandScope.VIRTUAL || ((INativeIdent)ident).Scope == OperandScope.VIRTUAL_FIXED)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first free slot of the ident's location that IsInterfere accepts. The order
        /// is HashSet enumeration, not numeric order. On failure slotNum stays 0, so callers must
        /// check the result.
        /// </summary>
        private static bool FindAvailableSlot(INativeIdent ident, out uint slotNum)
        {
            slotNum = 0;
            if (m_FreeList[ident.Location].Count == 0)
            {
                return false;
            }

            foreach (uint freeSlot in m_FreeList[ident.Location])
            {
                if (IsInterfere(ident, freeSlot))
                {
                    continue;
                }
                else
                {
                    slotNum = freeSlot;
                    return true;
                }
            }

            // Not OK - interference with some scalar idents
            return false;
        }

        /// <summary>
        /// True when any fixed temporary recorded for the ident's location has slotNum as its
        /// Number. Only the ident's Location is used, so a refused number is refused for every
        /// virtual ident of that location. Example: if WORD fixed #3 ever overlapped any WORD
        /// virtual, slot 3 is never chosen for WORD.
        /// </summary>
        private static bool IsInterfere(INativeIdent ident, uint slotNum)
        {
            if (m_InterferenceList.ContainsKey(ident.Location))
            {
                foreach (INativeIdent existingIdent in m_InterferenceList[ident.Location].Keys)
                {
                    if (existingIdent.Number == slotNum)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Empties the seven free and live sets while keeping the set objects, then empties the
        /// four dictionaries that are filled per call.
        /// </summary>
        private static void Clear()
        {
            m_LiveList[Location.COUNTER].Clear();
            m_FreeList[Location.COUNTER].Clear();

            m_LiveList[Location.TIMER].Clear();
            m_FreeList[Location.TIMER].Clear();

            m_LiveList[Location.BYTE].Clear();
            m_FreeList[Location.BYTE].Clear();

            m_LiveList[Location.WORD].Clear();
            m_FreeList[Location.WORD].Clear();

            m_LiveList[Location.DWORD].Clear();
            m_FreeList[Location.DWORD].Clear();

            m_LiveList[Location.DWORD_COUNT].Clear();
            m_FreeList[Location.DWORD_COUNT].Clear();

            m_LiveList[Location.REAL].Clear();
            m_FreeList[Location.REAL].Clear();

            m_InterferenceList.Clear();
            m_LiveIdentList.Clear();
            m_VirtualIdentList.Clear();
            m_AllocationResult.Clear();
        }

        /// <summary>
        /// Clears first, so each free list holds exactly 0 up to its slot count minus one and no
        /// leftovers from an earlier call.
        /// </summary>
        private static void Init()
        {
            Clear();

            for (uint i = 0; i < m_NumSlots[Location.COUNTER]; i++)
            {
                m_FreeList[Location.COUNTER].Add(i);
            }

            for (uint i = 0; i < m_NumSlots[Location.TIMER]; i++)
            {
                m_FreeList[Location.TIMER].Add(i);
            }

            for (uint i = 0; i < m_NumSlots[Location.BYTE]; i++)
            {
                m_FreeList[Location.BYTE].Add(i);
            }

            for (uint i = 0; i < m_NumSlots[Location.WORD]; i++)
            {
                m_FreeList[Location.WORD].Add(i);
            }

            for (uint i = 0; i < m_NumSlots[Location.DWORD]; i++)
            {
                m_FreeList[Location.DWORD].Add(i);
            }

            for (uint i = 0; i < m_NumSlots[Location.DWORD_COUNT]; i++)
            {
                m_FreeList[Location.DWORD_COUNT].Add(i);
            }

            for (uint i = 0; i < m_NumSlots[Location.REAL]; i++)
            {
                m_FreeList[Location.REAL].Add(i);
            }

        }

        /// <summary>
        /// Records overlap only between a VIRTUAL and a non-VIRTUAL temporary of the same location.
        /// Pairs of two virtual or two fixed temporaries are not recorded. The location key exists
        /// because AddIdentToLiveIdentList ran just before.
        /// </summary>
        private static void UpdateInterferenceList(INativeIdent ident)
        {
            foreach (INativeIdent existingIdent in m_LiveIdentList[ident.Location])
            {
                // In both branches the non-virtual ident is passed first, so it becomes the
                // interference key and the virtual ident's Number goes into its set.
                if (existingIdent.Scope != OperandScope.VIRTUAL && ident.Scope == OperandScope.VIRTUAL)
                {
                    AddIdentToInterferenceList(existingIdent, ident);
                }
                else if (existingIdent.Scope == OperandScope.VIRTUAL && ident.Scope != OperandScope.VIRTUAL)
                {
                    AddIdentToInterferenceList(ident, existingIdent);
                }
            }
        }

        /// <summary>
        /// The first argument becomes the key under its location, and the second adds its Number to
        /// that key's set. The callers pass the fixed ident first.
        /// </summary>
        private static void AddIdentToInterferenceList(INativeIdent virtualIdent, INativeIdent existingIdent)
        {
            if (!m_InterferenceList.ContainsKey(virtualIdent.Location))
            {
                m_InterferenceList[virtualIdent.Location] = new Dictionary<INativeIdent, HashSet<uint>>();
            }
            if (!m_InterferenceList[virtualIdent.Location].ContainsKey(virtualIdent))
            {
                m_InterferenceList[virtualIdent.Location][virtualIdent] = new HashSet<uint>();
            }
            m_InterferenceList[virtualIdent.Location][virtualIdent].Add(existingIdent.Number);
        }

        /// <summary>
        /// Creates the set for a location on first use. Adding an ident that is already live
        /// changes nothing.
        /// </summary>
        private static void AddIdentToLiveIdentList(INativeIdent ident)
        {
            if (!m_LiveIdentList.ContainsKey(ident.Location))
            {
                m_LiveIdentList[ident.Location] = new HashSet<INativeIdent>();
            }
            m_LiveIdentList[ident.Location].Add(ident);
        }
    }
}
