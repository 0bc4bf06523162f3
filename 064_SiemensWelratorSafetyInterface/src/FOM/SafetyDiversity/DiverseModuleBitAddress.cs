namespace Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity
{
    // Special note:
    // Any class that is used as a /KEY/ in a dictionary MUST be immutable.
    // Also record-types cannot be used as dictionary keys because they do feature a indicator save the value is
    // /modified/. Without this contract, the /HashCode/ would change and our /Find()/ method would result in BAD BEHAVIOR (crash)
    public class DiverseModuleBitAddress
    {
        /// <summary>
        /// Both values are set only here and can't change later, as the note above requires for a
        /// key.
        /// </summary>
        public DiverseModuleBitAddress(uint bitAddress, bool isInput)
        {
            IsInput = isInput;
            BitAddress = bitAddress;
        }

        public uint BitAddress { get; }

        public bool IsInput { get; }

        public override int GetHashCode()
        {
            const int prime = 96181;
            // Equal objects hash alike because both fields go in. Since XOR mixes them, input bit
            // 0 and output bit 1 both give 1 * 96181, so they still share a bucket and Equals
            // tells them apart.
            return (IsInput.GetHashCode() ^ BitAddress.GetHashCode()) * prime;
        }

        public override bool Equals(object obj)
        {
            var param = obj as DiverseModuleBitAddress;
            // Gives false for null or for any other type, and never throws.
            return param != null && IsInput.Equals(param.IsInput) && BitAddress.Equals(param.BitAddress);
        }
    }
}
