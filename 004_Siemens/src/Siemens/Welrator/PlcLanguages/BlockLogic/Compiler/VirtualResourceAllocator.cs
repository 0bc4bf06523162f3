using System;
using System.Collections.Generic;

using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo;

using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
    /// <summary>
    ///   Purpose:
    ///     Allocates VirtualResources on the LStack.
    ///   Goal:
    ///     Before the Expanded PLUS-Statements go into the code generator, all the
    ///     VirtualResources must be gone. Otherwise the code generator will fail.
    /// </summary>
    public class VirtualResourceAllocator
    {
        /// <summary>
        /// The map below uses reference equality, so every lookup must pass the same resource
        /// instance that was used when it was added.
        /// </summary>
        private IIdentManager m_IdentManager;
        // Contains substituted virtual resources (as key) and their LStack accesses (as value).
        // Attention: This is a REFERENCE semantics dictionary. Using [] operator on it with new IIdent of same content would fail.
        private Dictionary<IVirtualResource, IInterfaceAccess> m_ResolvedVirtualResourceIdentsInUse =
            new Dictionary<IVirtualResource, IInterfaceAccess>();

        #region Construction

        public VirtualResourceAllocator(IIdentManager identManager)
        {
            m_IdentManager = identManager;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Order matters: operands are substituted first so the lifetime starts find their resource
        /// in the map, then starts are resolved, then ends free the entries. A statement with
        /// neither call info nor operands is left untouched.
        /// </summary>
        public void AllocateVirtualResourcesOnLStack(IPlusStatement stmt)
        {
            if (stmt == null)
                throw new ArgumentNullException("stmt");

            // Call statements -----
            //
            if (stmt.CallInfo != null)
            {
                // The cast throws if the call info does not implement ICallInfoInternal.
                ICallInfoInternal callInfo = (ICallInfoInternal)stmt.CallInfo;
                Parameter[] parameterArray = callInfo.GetParameterArray();

                // Substitute VirtualResourceIdents with LStackAccessIdents at all operands in call info parameters.
                for (int i = 0; i < parameterArray.Length; i++)
                {
                    SubstituteVirtualResourceWithLStackAccess(parameterArray[i].Operand);
                }

                // Insert VirtualResourceIdents on LStack by their LifetimeStarts in the CALL statement
                UpdateLifetimeList(callInfo.LifetimeStarts);

                // Free VirtualResourceIdent from LStack by their LifetimeEnds.
                UpdateLifetimeList(stmt.LifetimeEnds, true);
            }
            // Non-call statements ---

            else if (stmt.Operands != null)
            {
                // Substitute VirtualResourceIdents with LStackAccessIdents at all operands.
                for (uint i = 0; i < stmt.Operands.Length; i++)
                {
                    SubstituteVirtualResourceWithLStackAccess(stmt.Operands[i]);
                }

                // Insert VirtualResourceIdents on LStack by their LifetimeStarts in the statement
                UpdateLifetimeList(stmt.LifetimeStarts);

                // Free VirtualResourceIdent from LStack by their LifetimeEnds.
                UpdateLifetimeList(stmt.LifetimeEnds, true);
            }
        }
        #endregion

        #region Helper methods

        private bool IsComplexVirtualResource(IVirtualResource operand)
        {
            // Only resources located on the LSTACK count as complex; the cast to INativeIdent
            // throws if the resource does not implement it.
            return (operand != null
                && operand.Location == Location.LSTACK);
        }

        /// <summary>
        /// Substitutes a candidate operand with an according lstack access ident if the operand is a complex virtual resource.
        /// </summary>
        private void SubstituteVirtualResourceWithLStackAccess(IReference opReference)
        {
            if (opReference == null)
            {
                return;
            }
            
            // Don't substitute if it's not a complex virtual resource.
            IVirtualResource complexVirtualResourceIdent = opReference.Operand as IVirtualResource;
            if (!IsComplexVirtualResource(complexVirtualResourceIdent))
            {
                return;
            }

            // We found a complex virtual resource! Substitute it now with a lstack access ident.
            IIdent lstackAccess = CreateLStackAccessIdentForVI(complexVirtualResourceIdent);
            // The operand is replaced inside the reference itself, so the statement that owns it
            // now holds the LStack access.
            opReference.Operand = lstackAccess;
        }

        /// <summary>
        /// Creates an LStack-flavour for the complex virtual resource. The LStack flavour is an access ident
        /// for an interface ident or a temporary ident like a virtual ident working on the LStack.
        /// </summary>
        private IInterfaceAccess CreateLStackAccessIdentForVI(IVirtualResource virtualResourceIdent)
        {
            // Did we already create the LStack flavour for the virtual resource?
            IInterfaceAccess lstackAccessIdent;
            // Reusing the stored access keeps every occurrence of one resource pointing at the
            // same LStack location while it is in use.
            if (m_ResolvedVirtualResourceIdentsInUse.TryGetValue(virtualResourceIdent, out lstackAccessIdent))
            {
                // We found a LStack flavour for the virtual resource!
                return lstackAccessIdent;
            }
            
            // We have to create a new LStack flavour for the virtual resource now. Collect needed data.
            uint bitSize;
            LocalStackStorageType storage;
            if (virtualResourceIdent.MemberContainer != null)
            {
                // There is a member in this virtual ident...
                IMemoryLayout valueLayout = ((Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember)virtualResourceIdent.MemberContainer).MemoryLayout;
                // Resources in the output area are measured with the output parameter layout, all
                // others with the static parameter layout, because padding can differ between the
                // two.
                MemoryLayoutKind layoutKind = (virtualResourceIdent.Area == Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea.Output)
                                            ? MemoryLayoutKind.OutputParameter
                                            : MemoryLayoutKind.StaticParameter;
                // Convert.ToUInt32 throws OverflowException for a negative padded size instead of
                // wrapping it.
                bitSize = Convert.ToUInt32(valueLayout.Member.GetPaddedSize(layoutKind));
            }
            else
            {
                // This is an unchecked cast, so a negative BitSize would wrap to a large unsigned
                // value.
                bitSize = virtualResourceIdent.BitSize;
            }
            storage = virtualResourceIdent.Area.ToLocalStackStorage();

            lstackAccessIdent = m_IdentManager.IdentFactory.CreateLStackAccess(
                                            virtualResourceIdent.Type, // Types is required for DbWord etc. access widths.
                                            bitSize,                
                                            virtualResourceIdent.WidestMemberBitSize,
                                            storage);

            // Registering here is what lets later operands and the lifetime lists of the same
            // resource resolve to this one access instead of a fresh LStack slot.
            m_ResolvedVirtualResourceIdentsInUse[virtualResourceIdent] = lstackAccessIdent;

            return lstackAccessIdent;
        }

        private void UpdateLifetimeList(IList<IIdent> lifeTimeList, bool updateIdentsInUseList = false)
        {
            if (lifeTimeList == null)
            {
                return;
            }

            IVirtualResource virtualResourceIdent = null;

            IInterfaceAccess lstackAccessIdent = null;
            for (int i = 0; i < lifeTimeList.Count; i++)
            {
                virtualResourceIdent = lifeTimeList[i] as IVirtualResource;

                if (IsComplexVirtualResource(virtualResourceIdent))
                {
                    // A complex resource named in a lifetime list must already have been
                    // substituted in an operand of this or an earlier statement; otherwise
                    // expansion stops with an exception.
                    if (!m_ResolvedVirtualResourceIdentsInUse.TryGetValue(virtualResourceIdent, out lstackAccessIdent))
                    {
                        throw new PlusExpandException("VirtualResourceIdent \"" + virtualResourceIdent.Display() + "\" has not been allocated on the LSTACK!");
                    }

                    // Substitute the protoype of the VI with the calculated location on the LStack 
                    // in the list which is to check later.
                    lifeTimeList[i] = lstackAccessIdent;

                    // Free VirtualResourceIdent from LStack by their LifetimeEnds.
                    if (updateIdentsInUseList)
                    {
                        // Removal happens only for lifetime ends; a later use of the same resource
                        // would get a new access from the factory.
                        m_ResolvedVirtualResourceIdentsInUse.Remove(virtualResourceIdent);
                    }
                }
            } // for

            // This runs after every lifetime list, including the starts list, so the LStack is
            // reset whenever no substituted resource is still in use, even between statements.
            if (m_ResolvedVirtualResourceIdentsInUse.Count == 0)
            {
                // IMPORTANT: After the expanded PLUS statements are completely iterated, the 
                // LStack must be set to the initial condition! 
                // Otherwise we get interferences with the subsequent BRIVOBEX based compiling algorithm.
                m_IdentManager.ResetLStackToInit();
            }
        }
        #endregion
    }
}
