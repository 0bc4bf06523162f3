/*
 * Computes the extra "penalty" memory of a member container, in bits. The container adds its own
 * per-type byte count. For types that can have children, each descendant that is not a system data
 * type adds its count as well. The byte total is multiplied by 8.
 */
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Offsets.MemoryLayout
{
    internal static class MemoryLayoutHelper
    {
        /// <summary>
        ///   Get the amount of memory needed for all extra bytes like "Flags" or padding space, in bits.
        /// </summary>
        /// <returns>Count of penalty bytes.</returns>
        public static uint ComputePenaltyBytes(IMemberContainer memberContainer, bool ignoreSdt = true)
        {
            // A null container adds nothing.
            if (memberContainer == null)
                return 0;

            ITypeData td = memberContainer.TypeData;
            uint factor = GetPenaltyByteMultiplier(td);
            // With ignoreSdt true (the default), a system data type container counts only its own
            // bytes and its children are not walked.
            if (TypeDataUtilities.CanHaveChildren(td) && (!ignoreSdt || !TypeDataUtilities.IsSystemDataType(memberContainer.TypeData)))
            {
                // A fresh structural view is used with Root switched off, Both switched on and
                // versioning checks disabled. A root container is replaced by the view itself; any
                // other container is found again in it by MemberID.
                IMemberStructuralView view = memberContainer.MemberView.CreateStructuralView(ViewElements.None);
                view.DisableVersioningChecks = true;
                view.SwitchViewElements(ViewElements.Root, false);
                view.SwitchViewElements(ViewElements.Both, true);

                memberContainer = (memberContainer is IMemberRoot) ? (IMemberContainer)view : view.Find(memberContainer.MemberID);
                foreach (IMember member in memberContainer.RecursiveAll(m => !TypeDataUtilities.IsSystemDataType(m.TypeData)))
                    factor += GetPenaltyByteMultiplier(member.TypeData);
            }
            // Example: a String array container with two plain children gives 2+1+1 = 4 bytes,
            // returned as 32.
            return factor * 8;
        }

        private static uint GetPenaltyByteMultiplier(ITypeData td)
        {
            // TIMER and COUNTER count 4 bytes even as arrays. Other non-arrays count 1, String and
            // WString arrays count 2, and all other arrays count 1.
            switch (td.OperandType)
            {
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.TIMER:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.COUNTER:
                    return 4;
            }

            if (!td.IsArray)
                return 1;

            switch (td.Kind)
            {
                case Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind.String:
                case Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind.WString:
                    return 2;

                default:
                    return 1;
            }
        }
    }
}
