/*
 * Wraps another hardware parameter accessor so that a test can override any of eight F-parameter
 * components with its own byte array. GetData looks the requested component up in a dictionary
 * filled by the constructor and calls the matching getter. Each getter returns its replacement
 * unless the replacement equals the sentinel Default, the four bytes of -1. In that case it
 * forwards the request to the wrapped accessor. Because every replacement starts at the sentinel,
 * a fresh mock passes all eight components through unchanged.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.FPlugin.Injection.FunctionalSignature
{
    internal class HardwareAccessorTestMock : IHardwareAccessorTestMock, IHardwareParameterAccessor
    {
        /// <summary>
        /// Receives every request whose replacement still holds the sentinel value.
        /// </summary>
        private readonly IHardwareParameterAccessor m_OriginalAccessor;

        /// <summary>
        /// Despite its name, this is the value GetCrc1 returns for the Crc1 component.
        /// </summary>
        public byte[] StartValueReplacement { get; set; }

        public byte[] PassivationKindReplacement { get; set; }

        public byte[] InputStartAddressReplacement { get; set; }

        public byte[] OutputStartAddressReplacement { get; set; }

        public byte[] SlotNumberReplacement { get; set; }

        public byte[] SubSlotNumberReplacement { get; set; }

        public byte[] IoStructureDescVersionReplacement { get; set; }

        public byte[] IoStructureDescCrcReplacement { get; set; }

        /// <summary>
        /// Holds one getter per component and is filled only in the constructor, so it has eight
        /// entries; a component missing from it makes GetData throw.
        /// </summary>
        private readonly IDictionary<FHSComponents, Func<IFhwsCalculationContext, byte[]>> m_AccessorDictionary = new Dictionary<FHSComponents, Func<IFhwsCalculationContext, byte[]>>();

        public HardwareAccessorTestMock(IHardwareParameterAccessor originalAccessor)
        {
            if (originalAccessor == null)
            {
                throw new ArgumentNullException("originalAccessor");
            }
            this.m_OriginalAccessor = originalAccessor;
            // Each property gets its own fresh sentinel array, so a test that changes the bytes of
            // one replacement leaves the others at their defaults.
            StartValueReplacement = Default;
            PassivationKindReplacement = Default;
            InputStartAddressReplacement = Default;
            OutputStartAddressReplacement = Default;
            SlotNumberReplacement = Default;
            SubSlotNumberReplacement = Default;
            IoStructureDescVersionReplacement = Default;
            IoStructureDescCrcReplacement = Default;

            // Crc1 is served by GetCrc1, which reads StartValueReplacement.
            m_AccessorDictionary.Add(FHSComponents.Crc1, GetCrc1);
            m_AccessorDictionary.Add(FHSComponents.PassivationKind, GetPassivationKind);
            m_AccessorDictionary.Add(FHSComponents.InputStartAddress, GetInputStartAddress);
            m_AccessorDictionary.Add(FHSComponents.OutputStartAddress, GetOutputStartAddress);
            m_AccessorDictionary.Add(FHSComponents.SlotNumber, GetSlotNumber);
            m_AccessorDictionary.Add(FHSComponents.SubSlotNumber, GetSubSlotNumber);
            m_AccessorDictionary.Add(FHSComponents.IoStructureDescCrc, GetIoStructureDescCrc);
            m_AccessorDictionary.Add(FHSComponents.IoStructureDescVersion, GetIoStructureDescVersion);
        }

        /// <summary>
        /// Reports FOOffline as a constant, whatever source the wrapped accessor reports.
        /// </summary>
        public FhwsCalculationProviderSource Source => FhwsCalculationProviderSource.FOOffline;

        /// <summary>
        /// Dispatches through the dictionary; for example, GetData(ctx, FHSComponents.SlotNumber)
        /// calls GetSlotNumber(ctx), which either returns SlotNumberReplacement or asks the wrapped
        /// accessor for SlotNumber.
        /// </summary>
        public byte[] GetData(IFhwsCalculationContext calculationContext, FHSComponents fhsValueComponents)
        {
            if (calculationContext == null)
            {
                throw new ArgumentNullException("calculationContext");
            }
            Func<IFhwsCalculationContext, byte[]> func;
            if (m_AccessorDictionary.TryGetValue(fhsValueComponents, out func))
            {
                return func(calculationContext);
            }
            // Reached for any component value other than the eight registered in the constructor.
            throw new InvalidOperationException("FHS component value of wrong datatype detected");
        }

        public byte[] GetCrc1(IFhwsCalculationContext calculationContext)
        {
            if (calculationContext == null)
            {
                throw new ArgumentNullException("calculationContext");
            }
            // Compares by content, so any four-byte array of 0xFF counts as unset, even a newly
            // built one. That value cannot be injected. The replacement must not be null, because
            // ByteArrayEquals reads its Length.
            if (StartValueReplacement.ByteArrayEquals(Default))
            {
                return this.m_OriginalAccessor.GetData(calculationContext, FHSComponents.Crc1);
            }
            // Returns the same array instance the test assigned, so a caller that mutates the
            // result also changes the stored replacement.
            return StartValueReplacement;
        }

        /// <summary>
        /// Follows the same pattern as GetCrc1: a non-sentinel replacement wins, otherwise the
        /// wrapped accessor answers for the same component.
        /// </summary>
        public byte[] GetPassivationKind(IFhwsCalculationContext calculationContext)
        {
            if (calculationContext == null)
            {
                throw new ArgumentNullException("calculationContext");
            }
            if (PassivationKindReplacement.ByteArrayEquals(Default))
            {
                return this.m_OriginalAccessor.GetData(calculationContext, FHSComponents.PassivationKind);
            }
            return PassivationKindReplacement;
        }

        public byte[] GetInputStartAddress(IFhwsCalculationContext calculationContext)
        {
            if (calculationContext == null)
            {
                throw new ArgumentNullException("calculationContext");
            }
            if (InputStartAddressReplacement.ByteArrayEquals(Default))
            {
                return this.m_OriginalAccessor.GetData(calculationContext, FHSComponents.InputStartAddress);
            }
            return InputStartAddressReplacement;
        }

        public byte[] GetOutputStartAddress(IFhwsCalculationContext calculationContext)
        {
            if (calculationContext == null)
            {
                throw new ArgumentNullException("calculationContext");
            }
            if (OutputStartAddressReplacement.ByteArrayEquals(Default))
            {
                return this.m_OriginalAccessor.GetData(calculationContext, FHSComponents.OutputStartAddress);
            }
            return OutputStartAddressReplacement;
        }

        public byte[] GetSlotNumber(IFhwsCalculationContext calculationContext)
        {
            if (calculationContext == null)
            {
                throw new ArgumentNullException("calculationContext");
            }
            if (SlotNumberReplacement.ByteArrayEquals(Default))
            {
                return this.m_OriginalAccessor.GetData(calculationContext, FHSComponents.SlotNumber);
            }
            return SlotNumberReplacement;
        }

        public byte[] GetSubSlotNumber(IFhwsCalculationContext calculationContext)
        {
            if (calculationContext == null)
            {
                throw new ArgumentNullException("calculationContext");
            }
            if (SubSlotNumberReplacement.ByteArrayEquals(Default))
            {
                return this.m_OriginalAccessor.GetData(calculationContext, FHSComponents.SubSlotNumber);
            }
            return SubSlotNumberReplacement;
        }

        public byte[] GetIoStructureDescVersion(IFhwsCalculationContext calculationContext)
        {
            if (calculationContext == null)
            {
                throw new ArgumentNullException("calculationContext");
            }
            if (IoStructureDescVersionReplacement.ByteArrayEquals(Default))
            {
                return this.m_OriginalAccessor.GetData(calculationContext, FHSComponents.IoStructureDescVersion);
            }
            return IoStructureDescVersionReplacement;
        }

        /// <summary>
        /// The dictionary registers this getter before GetIoStructureDescVersion; the order has no
        /// effect on lookups.
        /// </summary>
        public byte[] GetIoStructureDescCrc(IFhwsCalculationContext calculationContext)
        {
            if (calculationContext == null)
            {
                throw new ArgumentNullException("calculationContext");
            }
            if (IoStructureDescCrcReplacement.ByteArrayEquals(Default))
            {
                return this.m_OriginalAccessor.GetData(calculationContext, FHSComponents.IoStructureDescCrc);
            }
            return IoStructureDescCrcReplacement;
        }

        /// <summary>
        /// Builds a new array on every read, so callers can never alter the sentinel. Since -1 is
        /// all one bits in two's complement, the array is four bytes of 0xFF on any byte order.
        /// </summary>
        private byte[] Default => BitConverter.GetBytes(-1);
    }
}
