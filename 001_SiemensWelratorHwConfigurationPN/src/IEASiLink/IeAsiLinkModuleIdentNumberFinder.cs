/*
 * Maps AS-i address and profile data to a PROFINET module ident number through four lookup
 * methods, plus a helper that derives an I/O direction from two profile values. Each Find method
 * writes its result through a ref parameter and assigns it only when a case matches. An unmatched
 * I/O type or profile value therefore leaves the caller's value unchanged, so callers should set a
 * fallback first. The class holds no state, so its methods can be called in any order.
 * GetIoTypeOfSlave can supply the I/O type that FindModuleIdentNumberForAnalog switches on.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IEASiLink
{
    #region Usings
    using System.Runtime.CompilerServices;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.CommonServices.Logging;
    using Siemens.Automation.DomainServices.Interfaces;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.Utilities;
    using Siemens.Welrator.HwConfiguration.AdditionalModules.Core;
    using Siemens.Welrator.HwConfiguration.BusinessLogic;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Settings;
    using Siemens.Welrator.HwConfiguration.Basics.MetaHelpers;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
    using Siemens.Welrator.HwConfiguration.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.ComponentModel;
    using Siemens.Welrator.HwConfiguration.Basics.Types;
    using Siemens.Welrator.HwConfiguration.Basics.Exceptions;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies.SubslotDataCreator;
    #endregion Usings

    class IeAsiLinkModuleIdentNumberFinder
    {
        /// <summary>
        /// Picks one of three fixed numbers by direction alone. Transparent or any other value
        /// falls through the switch without assigning anything.
        /// </summary>
        public void FindModuleIdentNumberForDigitalAddressSubmodule(int submoduleIoType, ref uint moduleIdentNumber)
        {
            switch (submoduleIoType)
            {
                case (int)IoType.Input:
                    moduleIdentNumber = 33619969; // Hex2010001
                    break;
                case (int)IoType.Output:
                    moduleIdentNumber = 33685505; // Hex2020001
                    break;
                case (int)IoType.InputOutput:
                    moduleIdentNumber = 33751041; // Hex2030001
                    break;
            }
        }


        /// <summary>
        /// A Transparent ioType is matched by exact equality, so a value that combines Transparent
        /// with other flags takes the non-transparent branch. Only profile values 2, 4 and 8 are
        /// mapped.
        /// </summary>
        public void FindModuleIdentNumberForDigitalWithAnalogOrTransparent(int ioType, int asiProfileTI, int asiProfileAI, ref uint moduleIdentNumber)
        {
            if (ioType == (int)IoType.Transparent)
            {
                switch (asiProfileTI)
                {
                    case 2:
                        moduleIdentNumber = 37814274; // Group 2: Hex2410002
                        break;
                    case 4:
                        moduleIdentNumber = 37879810; // Group 4: Hex2420002
                        break;
                    case 8:
                        moduleIdentNumber = 37945346; // Group 8: Hex2430002
                        break;
                }
            }
            else
            {
                // Both switches in this branch use the same mapping, and the asiProfileAI switch
                // runs second. When both profiles are 2, 4 or 8, the AI value decides; for
                // example, TI 2 with AI 8 yields 35848194.
                switch (asiProfileTI)
                {
                    case 2:
                        moduleIdentNumber = 35717122; // Group 2: Hex2210002
                        break;
                    case 4:
                        moduleIdentNumber = 35782658; // Group 4: Hex2220002
                        break;
                    case 8:
                        moduleIdentNumber = 35848194; // Group 8: Hex2230002
                        break;
                }

                // An AI value outside 2, 4 and 8 keeps whatever the TI switch assigned, so TI 4
                // with AI 0 keeps 35782658.
                switch (asiProfileAI)
                {
                    case 2:
                        moduleIdentNumber = 35717122; // Group 2: Hex2210002
                        break;
                    case 4:
                        moduleIdentNumber = 35782658; // Group 4: Hex2220002
                        break;
                    case 8:
                        moduleIdentNumber = 35848194; // Group 8: Hex2230002
                        break;
                }
            }
        }

        /// <summary>
        /// Input looks only at asiProfileAI and Output only at asiProfileAO. Profile values other
        /// than 1, 2, 4 and 8 leave moduleIdentNumber unchanged.
        /// </summary>
        public void FindModuleIdentNumberForAnalog(int ioTypeOfSlave, int asiProfileAI, int asiProfileAO, ref uint moduleIdentNumber)
        {
            switch (ioTypeOfSlave)
            {
                case (int)IoType.Input:
                    if (asiProfileAI == 1)
                    {
                        moduleIdentNumber = 34406401; // Group 1: Hex20D0001
                    }
                    else if (asiProfileAI == 2)
                    {
                        moduleIdentNumber = 33816577; // Group 2: Hex2040001
                    }
                    else if (asiProfileAI == 4)
                    {
                        moduleIdentNumber = 34013185; // Group 4: Hex2070001
                    }
                    else if (asiProfileAI == 8)
                    {
                        moduleIdentNumber = 34209793; // Group 8: Hex20A0001
                    }
                    break;
                case (int)IoType.Output:
                    if (asiProfileAO == 1)
                    {
                        moduleIdentNumber = 34471937; // Group 1: Hex20E0001
                    }
                    else if (asiProfileAO == 2)
                    {
                        moduleIdentNumber = 33882113; // Group 2: Hex2050001
                    }
                    else if (asiProfileAO == 4)
                    {
                        moduleIdentNumber = 34078721; // Group 4: Hex2080001
                    }
                    else if (asiProfileAO == 8)
                    {
                        moduleIdentNumber = 34275329; // Group 8: Hex20B0001
                    }
                    break;
                case (int)IoType.InputOutput:
                    // The 1 and 1 pair is tested first because it takes the number also used for
                    // digital input/output. Every other input/output pair is chosen by
                    // asiProfileAI alone, so asiProfileAO has no effect; for example, AI 4 with AO
                    // 2 gives 34144257.
                    if (asiProfileAI == 1 && asiProfileAO == 1)
                    {
                        moduleIdentNumber = 33751041; // Group 1: Hex2030001->For this case also correct
                    }
                    else if (asiProfileAI == 1)
                    {
                        moduleIdentNumber = 34537473; // Group 1: Hex20F0001
                    }
                    else if (asiProfileAI == 2)
                    {
                        moduleIdentNumber = 33947649; // Group 2: Hex2060001
                    }
                    else if (asiProfileAI == 4)
                    {
                        moduleIdentNumber = 34144257; // Group 4: Hex2090001
                    }
                    else if (asiProfileAI == 8)
                    {
                        moduleIdentNumber = 34340865; // Group 8: Hex20C0001
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the same numbers as FindModuleIdentNumberForAnalog for the same group values,
        /// with TI in place of AI and TO in place of AO.
        /// </summary>
        public void FindModuleIdentNumberForTransparentAddressSubmodule(int ioType, int asiProfileTI, int asiProfileTO,ref uint moduleIdentNumber)
        {
            switch (ioType)
            {
                case (int)IoType.Input:
                    if (asiProfileTI == 1)
                    {
                        moduleIdentNumber =34406401; // Group 1: Hex20D0001
                    }
                    else if (asiProfileTI == 2)
                    {
                        moduleIdentNumber = 33816577; // Group 2: Hex2040001
                    }
                    else if (asiProfileTI == 4)
                    {
                        moduleIdentNumber = 34013185; // Group 4: Hex2070001
                    }
                    else if (asiProfileTI == 8)
                    {
                        moduleIdentNumber = 34209793; // Group 8: Hex20A0001
                    }
                    break;
                case (int)IoType.Output:
                    if (asiProfileTO == 1)
                    {
                        moduleIdentNumber = 34471937; // Group 1: Hex20E0001
                    }
                    else if (asiProfileTO == 2)
                    {
                        moduleIdentNumber = 33882113; // Group 2: Hex2050001
                    }
                    else if (asiProfileTO == 4)
                    {
                        moduleIdentNumber = 34078721; // Group 4: Hex2080001
                    }
                    else if (asiProfileTO == 8)
                    {
                        moduleIdentNumber = 34275329; // Group 8: Hex20B0001
                    }
                    break;
                case (int)IoType.InputOutput:
                     // Unlike the analog method, input/output is keyed on asiProfileTO, there is
                     // no separate 1 and 1 case, and asiProfileTI is ignored here.
                     if (asiProfileTO == 1)
                    {
                        moduleIdentNumber = 34537473; // Group 1: Hex20F0001
                    }
                        else if (asiProfileTO == 2)
                    {
                        moduleIdentNumber = 33947649; // Group 2: Hex2060001
                    }
                    else if (asiProfileTO == 4)
                    {
                        moduleIdentNumber = 34144257; // Group 4: Hex2090001
                    }
                    else if (asiProfileTO == 8)
                    {
                    moduleIdentNumber = 34340865; // Group 8: Hex20C0001
                    }
                    break;

            }
        }

        /// <summary>
        /// Builds a flag value from the two profiles: a positive AI adds Input and a positive AO
        /// adds Output, so both together yield Input | Output. With neither profile positive the
        /// result is 0.
        /// </summary>
        public int GetIoTypeOfSlave(int asiProfileAI,  int asiProfileAO)
        {
            int result = 0;
            if (asiProfileAI > 0)
            {
                result |= (int)IoType.Input;
            }
            if (asiProfileAO > 0)
            {
                result |= (int)IoType.Output;
            }
            return result;
        }
    }
}
