/*
 * Copies a UDT's stored "FailsafeCompliant" expando value onto the IsFailsafeCompliant flag of its
 * failsafe object. Convert searches two expando attribute sets in a fixed order and takes the
 * first one that holds that name. It then parses that set's value as a boolean and writes it to
 * the IFObject that the injected factory creates for the UDT.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.Library.TypeLib;
using SafetyObjectFactory = Siemens.Welrator.Safety.Interface.FailsafeObjectFactory;

namespace Siemens.Welrator.Safety.Tia.Library.MasterCopy
{
    internal class FUdtConverter : IFUdtConverter
    {
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        /// <summary>
        /// The factory is required because every successful conversion creates the failsafe view
        /// through it, so a null factory fails here instead of on first use.
        /// </summary>
        public FUdtConverter(IFailsafeObjectFactory failsafeObjectFactory)
        {
            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException(nameof(failsafeObjectFactory));
            }

            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        public void Convert(ICoreObject udtCoreObject)
        {
            SetFailsafeCompliantAttribute(udtCoreObject);
        }

        private static bool GetFCompliantValue(IGenericAttributeSet expando)
        {
            // bool.Parse accepts only "True" or "False" in any letter case, so any other stored
            // text throws FormatException.
            return bool.Parse(expando.GetAttribute("FailsafeCompliant").ToString());
        }

        private static bool HasFailsafeCompliantAttribute(IGenericAttributeSet expando)
        {
            return expando.Names
                .Cast<string>()
                .Contains("FailsafeCompliant");
        }

        private static bool TryGetValidExpando(ICoreObject udt, out IGenericAttributeSet expando)
        {
            var expandoTypes = new List<Type> { typeof(ICoreExpandoAttributes), typeof(IExpandoInformationData) };
            // Core expando attributes are searched before the expando information data. Select is
            // lazy, so the second set is not fetched when the first already holds the name. OfType
            // drops sets that come back null or are not generic attribute sets.
            expando = expandoTypes.Select(t => udt.GetAttributeSet(t)).OfType<IGenericAttributeSet>().FirstOrDefault(t => HasFailsafeCompliantAttribute(t));
            return expando != null;
        }

        private void SetFailsafeCompliantAttribute(ICoreObject udt)
        {
            // With no matching set the object is left untouched, so any existing compliance flag
            // is kept.
            if (TryGetValidExpando(udt, out var expando))
            {
                m_FailsafeObjectFactory.Create<IFObject>(udt).IsFailsafeCompliant = GetFCompliantValue(expando);
            }
        }
    }
}
