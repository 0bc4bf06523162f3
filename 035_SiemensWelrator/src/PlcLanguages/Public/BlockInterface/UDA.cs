using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    ///<summary>
    /// This structure describes a user defined attribute (UDA).
    ///</summary>
    [PublicUse]
    public struct UDA
    {
        ///<summary>
        /// Name of the udr
        ///</summary>
        public string Name { get; set; }

        ///<summary>
        /// Display name of the udr
        ///</summary>
        public MultiLanguageString DisplayName { get; set; }

        ///<summary>
        /// Udr type (what the value may look like).
        ///</summary>
        public UdaType Type { get; set; }

        ///<summary>
        /// Default value of uda
        ///</summary>
        public string DefaultValue { get; set; }

        ///<summary>
        /// Is the udr system defined?
        ///</summary>
        public bool SystemDefined { get; set; }

        ///<summary>
        /// Is this udr not shown to the customer?
        ///</summary>
        public bool Hidden { get; set; }

        ///<summary>
        /// Can this udr be modified in an instance DB?
        ///</summary>
        public bool ChangeableInIDB { get; set; }

        ///<summary>
        /// Can this udr be modified in a multiinstance?
        ///</summary>
        public bool ChangeableInMultiinstance { get; set; }
    }
}
