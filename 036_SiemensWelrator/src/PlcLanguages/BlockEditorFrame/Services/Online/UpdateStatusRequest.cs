using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
    /// <summary>
    /// Provides an object which contains parameter values for status and value update for IEC-PL code.
    /// </summary>
    public class UpdateStatusRequest
    {
        /// <summary>
        /// Every factory goes through this check, so a request can only hold a combination that
        /// fits its mode.
        /// </summary>
        private UpdateStatusRequest(UpdateStatusRequestMode mode, int netId, int[] uIds)
        {
            ValidateParameters(mode, netId, uIds);

            this.Mode = mode;
            this.NetId = netId;
            this.UIds = uIds;
        }

        /// <summary>
        /// Get an update status request to update all code elements.
        /// </summary>
        public static UpdateStatusRequest AllElements()
        {
            // All mode requires NetId 0 and no UIds, as ValidateParameters enforces.
            return new UpdateStatusRequest(UpdateStatusRequestMode.All, 0, null);
        }
		
        /// <summary>
        /// Gets an update status request to update the specified code elements.
        /// </summary>
        /// <param name="netId">
		/// The NetId of the network containing the code elements.
		/// </param>
		/// <param name="uIds">
		/// One or more UIds of code elements.
		/// </param>
        public static UpdateStatusRequest SpecifiedElements(int netId, int[] uIds)
        {
            // Fails for a null or empty array; the array is stored as is, not copied.
            return new UpdateStatusRequest(UpdateStatusRequestMode.OnlySpecifiedElements, netId, uIds);
        }

        /// <summary>
		/// Gets an update status request to update the specified code elements.
		/// </summary>
		/// <param name="netId">
        /// The NetId of the network containing the code element.
        /// </param>
		/// <param name="uId">
		/// One UId of a code element to start the update from.
		/// </param>
        public static UpdateStatusRequest FromSpecifiedElement(int netId, int uId)
        {
            // Always exactly one UId, which matches the FromSpecifiedElement rule.
            return new UpdateStatusRequest(UpdateStatusRequestMode.FromSpecifiedElement, netId, new[] { uId });
        }

        public UpdateStatusRequestMode Mode { get; private set; }
		
        public int NetId { get; private set; }

        public int[] UIds { get; private set; }

        private static void ValidateParameters(UpdateStatusRequestMode mode, int netId, int[] uIds)
        {
            switch (mode)
            {
                // NetId is not checked in the specified-element modes; any value is accepted.
                case UpdateStatusRequestMode.OnlySpecifiedElements:
                    if (uIds == null || uIds.Length == 0)
                    {
                        throw new ArgumentException("If mode is UpdateStatusMode.OnlySpecifiedElements at least one UId has to be provided.", "uIds");
                    }

                    break;
                case UpdateStatusRequestMode.FromSpecifiedElement:
                    if (uIds == null || uIds.Length != 1)
                    {
                        throw new ArgumentException("If mode is UpdateStatusMode.FromSpecifiedElement exactly one UId must be provided.", "uIds");
                    }

                    break;
                case UpdateStatusRequestMode.All:
                    if (netId != 0)
                    {
                        throw new ArgumentException("If mode is UpdateStatusMode.All the provided NetId must be zero.", "netId");
                    }

                    // A null array and an empty array are both accepted for All mode.
                    if (uIds != null && uIds.Length > 0)
                    {
                        throw new ArgumentException("If mode is UpdateStatusMode.All no UIds must be provided.", "uIds");
                    }

                    break;
                // Catches the undefined mode and any unlisted value cast to the enum.
                default:
                    throw new ArgumentException("Mode must not be undefined.", "mode");
            }
        }
    }
}
