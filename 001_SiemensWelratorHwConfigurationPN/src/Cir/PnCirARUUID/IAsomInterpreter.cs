namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir.PnCirARUUID
{
    /// <summary>
    /// this interface converts the supplied asom hex string into byte array. 
    /// It also seperates and returns the configId bytes on demand.
    /// It can also return the 12 least bytes as a discriminator if higher than 0
    /// </summary>
    internal interface IAsomInterpreter
    {
        /// <summary>
        /// return the whole byte array of the asom hex string
        /// </summary>
        byte[] GetBytes();

        /// <summary>
        /// return the 12 least byte in array from the byte array
        /// </summary>
        /// <returns>Byte[] of config Id as hex string </returns>
        byte[] GetConfigIdBytes();

        /// <summary>
        ///  returns a hexadecimal string constructed from a 12 byte binary value
        /// which is basically the discriminator of the configuration
        /// the return value may be empty although the binary may contain values
        /// due to policy which sets the configutation discriminator empty
        /// if the value is 00 00 00 00 00 00 00 00 00 00 00 00
        /// </summary>
        byte[] GetDiscriminatorBytes();
    }
}
