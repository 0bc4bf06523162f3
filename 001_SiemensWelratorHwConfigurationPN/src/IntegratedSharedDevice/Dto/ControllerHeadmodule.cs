/*
 * Carries a controller headmodule's name, id, IO device connector id and EsObjectOnly flag as a
 * read-only data transfer object.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Dto
{
    internal sealed class ControllerHeadmodule : IControllerHeadmodule
    {
        #region Construction

        public ControllerHeadmodule(string name, string id, string iodeviceConnectorId, bool esObjectOnly)
        {
            // No argument is validated, so any of the strings may be null or empty and is stored
            // exactly as passed.
            this.Name = name;
            this.Id = id;
            this.IODeviceConnectorId = iodeviceConnectorId;
            this.EsObjectOnly = esObjectOnly;
        }
        #endregion
        #region Implementation of IControllerHeadmodule

        /// <inheritdoc />
        public string Name { get; }

        /// <inheritdoc />
        public string Id { get; }

        /// <inheritdoc />
        public string IODeviceConnectorId { get; }

        /// <inheritdoc />
        public bool EsObjectOnly { get; }
        #endregion
    }
}
