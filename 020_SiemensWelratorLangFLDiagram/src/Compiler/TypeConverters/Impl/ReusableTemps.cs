/*
 * Hands out temporaries for a conversion helper and keeps the non-BOOL ones in an ordered slot
 * list, so later requests reuse them instead of allocating again.
 */
namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl {
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    internal class ReusableTemps {
        public ReusableTemps(ImplicitConvertHelper helper) {
            this.m_helper = helper;
        }

        private readonly ImplicitConvertHelper m_helper;
        private readonly List<IIdent> m_reusableSlots = new List<IIdent>();

        public IIdent ReuseTemp(bool isInput) {
            if(this.m_reusableSlots.Count == 0) {
                // With no slots yet, an input request allocates through GetNewInputTemp. A BOOL
                // temp is not kept there, so each such call returns a fresh temp.
                if(isInput) {
                    return this.GetNewInputTemp();
                }
                this.m_reusableSlots.Add(this.m_helper.GetTemp());
            }
            return this.m_reusableSlots[0];
        }

        /// <summary>
        /// For example, with two slots, index 1 returns the existing temp, index 2 allocates a new
        /// one, and index 3 returns null.
        /// </summary>
        public IIdent ReuseTempSlotBased(int slotIndex0Based) {
            if(this.m_reusableSlots.Count > slotIndex0Based) {
                return this.m_reusableSlots[slotIndex0Based];
            }
            else if(this.m_reusableSlots.Count == slotIndex0Based) {
                return this.GetNewInputTemp();
            }
            return null;
        }

        /// <summary>
        /// This behaves like ReuseTemp(false): the first call allocates slot 0 and every later call
        /// returns that same temp.
        /// </summary>
        public IIdent GetOutputStorage() {
            if(this.m_reusableSlots.Count == 0) {
                this.m_reusableSlots.Add(this.m_helper.GetTemp());
            }
            return this.m_reusableSlots[0];
        }

        public IIdent GetNewInputTemp() {
            IIdent newTemp = this.m_helper.GetImplicitInputTemp();

            // BOOL input temps are never stored as slots, so they are never reused by index.
            if(this.m_helper.Type != TypeClass.BOOL) {
                this.m_reusableSlots.Add(newTemp);
            }
            return newTemp;
        }
    }
}
