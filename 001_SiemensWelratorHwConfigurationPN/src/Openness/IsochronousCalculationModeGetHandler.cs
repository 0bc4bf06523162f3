/*
 * Returns a fixed isochronous calculation mode, given at construction, translated into the integer
 * form used on the Openness side.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using System;
using Siemens.Automation.Basics.GenericLog;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Openness
{
    public class IsochronousCalculationModeGetHandler : IIsochronousCalculationModeGetHandler
    {
        private uint m_CalculationMode;

        public IsochronousCalculationModeGetHandler(uint calculationMode)
        {
            this.m_CalculationMode = calculationMode;
        }

        /// <summary>
        /// Maps a stored 0 to 1, 1 to 3 and 2 to 4; any other stored value yields 0.
        /// </summary>
        private Int32 ConvertBLIntToOpennessInt()
        {
            Int32 calculationMode = 0;
            switch (m_CalculationMode)
            {
                case 0:
                    calculationMode = 1;
                    break;
                case 1:
                    calculationMode = 3;
                    break;
                case 2:
                    calculationMode = 4;
                    break;
            }
            return calculationMode;
        }

        /// <summary>
        /// The adapter argument is ignored; the result depends only on the constructor value.
        /// </summary>
        public object GetHandlerTiToModeComboBox(PropertyAdapterBase adapter)
        {
            return ConvertBLIntToOpennessInt();
        }
    }
}
