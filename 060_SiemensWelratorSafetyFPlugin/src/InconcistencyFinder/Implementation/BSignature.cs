namespace Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Implementation
{
    /// <summary>
    /// A B-signature found in a block: the local constant that holds it, the variable and block it
    /// belongs to, its value and, where the observed sum differs from it, the offset.
    /// </summary>
    public class BSignature
    {
        /// <summary>Name of the local constant.</summary>
        public string Name { get; set; }

        public string VariableName { get; set; }

        /// <summary>The last two underscore-separated parts of the constant name.</summary>
        public string Index { get; set; }

        public string BlockName { get; set; }

        public string InstanceName { get; set; }

        public int Value { get; set; }

        /// <summary>Observed sum minus <see cref="Value"/>.</summary>
        public long GlobalOffset { get; set; }

        public bool IsGlobal { get; set; }

        public bool NoBI { get; set; }

        /// <summary>The variable of the compared data that the signature's variable was matched with.</summary>
        public Variable ContraPart { get; set; }
    }
}
