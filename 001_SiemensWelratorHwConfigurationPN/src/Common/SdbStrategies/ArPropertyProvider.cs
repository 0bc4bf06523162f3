/*
 * Derives three AR startup parameters from one yes-or-no decision about advanced startup: the
 * startup mode, the AR properties word and the CMI activity timeout. The decision is recomputed on
 * each call, so every getter queries the DTO again, and the IRT service too when one is present.
 * Without an IRT service, the frame-class step is skipped.
 */
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies
{
    public class ArPropertyProvider
    {
        private const ushort s_LegacyCmiActivityTimeout = 600;

        private const ushort s_AdvancedCmiActivityTimeout = 200;

        private IArPropertyDto m_ArPropertyDto;

        private IArPropertyIrtService m_IrtService;

        public ArPropertyProvider(IArPropertyDto arPropertyDto)
        {
            if (arPropertyDto is null)
            {
                throw new ArgumentNullException("arPropertyDto");
            }

            m_ArPropertyDto = arPropertyDto;
        }

        public ArPropertyProvider(IArPropertyDto arPropertyDto, IArPropertyIrtService irtService)
        {
            if (arPropertyDto is null)
            {
                throw new ArgumentNullException("arPropertyDto");
            }

            if (irtService is null)
            {
                throw new ArgumentNullException("irtService");
            }

            m_ArPropertyDto = arPropertyDto;
            m_IrtService = irtService;
        }

        public int GetStartUpMode()
        {
            if (IsAdvancedStartUpSupported())
            {
                return 1;
            }

            return 0;
        }

        public uint GetArProperties()
        {
            if (IsAdvancedStartUpSupported())
            {
                return 1073741841u;
            }

            return 17u;
        }

        public ushort GetCmiActivityTimeout()
        {
            if (IsAdvancedStartUpSupported())
            {
                return 200;
            }

            return 600;
        }

        private bool IsAdvancedStartUpSupported()
        {
            // The order of checks matters: a redundancy level above S1, or CIR on both device and
            // controller, wins outright. Example: level S1, no CIR, frame class 3 and an inactive
            // sync domain give false, so GetArProperties returns 17 and the timeout is 600.
            if (m_ArPropertyDto.RedundancyLevel > RedundancyLevel.S1 || (m_ArPropertyDto.IsCirSupportedByIODevice && m_ArPropertyDto.IsCirSupportedByController))
            {
                return true;
            }

            // A null service gives a null frame class, which never equals 3, so the
            // controller-and-device check decides instead.
            long? num = m_IrtService?.GetPnIoFrameClass();
            if (num == 3)
            {
                return m_IrtService.IsAdvancedStartupModeActiveOnSyncDomain();
            }

            return m_ArPropertyDto.IsAdvancedStartupSupportedByControllerAndDevice;
        }
    }
}
