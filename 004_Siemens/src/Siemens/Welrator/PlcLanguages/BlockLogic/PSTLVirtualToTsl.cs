/*
 * Forwarder stage that replaces direct native operands in temporary or accumulator scope with a
 * virtual-pointer area operand aimed at a type-safe local stack (TsL) slot. Each distinct pair of
 * location and number gets one slot, created through the ident manager's factory the first time it
 * is seen and reused from a dictionary afterwards. Operands in any other scope go unchanged to the
 * base Forwarder, which writes to the output given to the constructor. The constructor sets the
 * ident manager's type-safe stack start to its current maximum and resets the stack to it before
 * any slot is made.
 */
using System.Collections.Generic;
using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOL;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.Types;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
using LocalStackStorageType = Siemens.Welrator.PlcLanguages.PLInternal.LocalStackStorageType;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class PSTLVirtualToTsl : Forwarder
    {
        /// <summary>
        /// Dictionary key combining a location and a number; two keys are equal only when both
        /// parts match.
        /// </summary>
        class VirtualsKey
        {
            protected Location m_Location;
            protected uint m_Nr;

            public VirtualsKey(Location location, uint nr)
            {
                m_Location = location;
                m_Nr = nr;
            }

            public override int GetHashCode()
            {
                // Shifts the location left by 8 bits and ORs in the number: location value 3 with
                // number 5 gives 3<<8 | 5 = 773. Numbers of 256 or more overlap the location bits,
                // but Equals still compares both fields.
                UInt32 addr = (UInt32)m_Location;
                addr <<= 8;
                addr |= m_Nr;
                return (int)addr;
            }

            public override bool Equals(object obj)
            {
                if (obj == null)
                    return false;

                VirtualsKey key = obj as VirtualsKey;

                if (key == null)
                    return false;

                return m_Location == key.m_Location && m_Nr == key.m_Nr;
            }
        }
        /// <summary>
        /// Size passed for the byte-array slot made for BLOCK_LOCAL locations.
        /// </summary>
        private const uint c_NATIVE_POINTER_SIZE = 512;
        private readonly IIdentManager m_IM;
        private readonly ISplSwType m_NativePointerType = SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.BYTE_ARRAY, (uint)PlusExpandUtilities.SimpleTypeToRid(TypeClass.BYTE_ARRAY, true), "Byte array for native pointer");
        private Dictionary<VirtualsKey, IInterfaceAccess> m_Virtual2TsL;

        public PSTLVirtualToTsl(IMC7plusExchange2 output, IIdentManagerExternal im)
            : base(output)
        {
            if (im == null)
                throw new ArgumentException("Expect a valid instance of IIdentManagerExternal");

            // The stack start is set to the highest type-safe stack use so far, and the stack is
            // reset to it, so slots made here are allocated from that point.
            m_IM = im as IIdentManager;
            m_IM.TypeSafeLStackInitSize = m_IM.GetMaxTypeSafeLStack();
            m_IM.ResetLStackToInit();
            m_Virtual2TsL = new Dictionary<VirtualsKey, IInterfaceAccess>();
        }

        private static TypeClass GetOperandTypeForSlot(Location location)
        {
            // Locations not listed in the switch return the raw value 255 cast to TypeClass.
            TypeClass tcVirtual2Tsl = (TypeClass)255;
            switch (location)
            {
                case Location.BLOCK_LOCAL:
                    // BLOCK_LOCAL throws here; AddDirectNative handles that location separately
                    // and never calls this for it.
                    throw new BlockLogicException("Can not create virtual pointer on TsL");
                case Location.DIGITAL_INPUTS:
                    {
                        tcVirtual2Tsl = TypeClass.INT;
                        break;
                    }
                case Location.DIGITAL_OUTPUTS:
                    {
                        tcVirtual2Tsl = TypeClass.WORD;
                        break;
                    }
                case Location.DIGITAL_BIT_INPUTS:
                case Location.DIGITAL_BIT_OUTPUTS:
                    {
                        tcVirtual2Tsl = TypeClass.BOOL_ARRAY;
                        break;
                    }
                case Location.ANALOG_INPUTS:
                    {
                        tcVirtual2Tsl = TypeClass.BYTE_ARRAY;
                        break;
                    }
                case Location.ANALOG_OUTPUTS:
                    {
                        tcVirtual2Tsl = TypeClass.LREAL;
                        break;
                    }
            }
            return tcVirtual2Tsl;
        }

        public override void AddDirectNative(int uid, Scope scope, Location location, uint nr)
        {
            switch (scope)
            {
                case Scope.TEMPORARY:
                case Scope.ACCUMULATOR:
                    {
                        // The same location and number always resolve to one cached slot within
                        // this instance, so repeated operands share a TsL offset.
                        VirtualsKey key = new VirtualsKey(location, nr);
                        IInterfaceAccess sto;
                        if (!m_Virtual2TsL.ContainsKey(key))
                        {
                            if (location == Location.BLOCK_LOCAL)
                            {
                                sto = m_IM.IdentFactory.CreateLStackAccess(m_NativePointerType, c_NATIVE_POINTER_SIZE, 0, LocalStackStorageType.TSL);
                            }
                            else
                            {
                                TypeClass simpleType = GetOperandTypeForSlot(location);
                                // The slot type is built from the mapped simple type, and its size
                                // comes from that type's bit size.
                                ISplSwType t = SplTypes.GetCompatibilityWrapperFactory().CreateType(simpleType, (uint)PlusExpandUtilities.SimpleTypeToRid(simpleType, false), simpleType.ToString());
                                sto = m_IM.IdentFactory.CreateLStackAccess(t, simpleType.TypeToBitsize(), 0, LocalStackStorageType.TSL);
                            }
                            m_Virtual2TsL.Add(key, sto);
                        }
                        else
                        {
                            sto = m_Virtual2TsL[key];
                        }
                        // The operand is emitted as a virtual-pointer area operand at the slot's
                        // offset; the incoming uid is replaced by 0.
                        base.AddDirectArea(0, Area.VIRTUAL_POINTER, sto.AbsOffset);
                        break;
                    }
                default:
                    // Every other scope is forwarded unchanged with its original uid.
                    base.AddDirectNative(uid, scope, location, nr);
                    break;
            }
        }
    }
}
