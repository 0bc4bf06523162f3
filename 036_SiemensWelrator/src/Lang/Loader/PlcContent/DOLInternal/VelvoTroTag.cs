using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal
{
    /// <summary>
    /// The velvo tro tag, as its users build and read it.
    /// </summary>
    public class VelvoTroTag
    {
        public string Name { get; set; }

        /// <summary>The tag table the tag stands in.</summary>
        public VelvoTroTagTable TagTable { get; set; }

        /// <summary>The area of the tag.</summary>
        public WelratorAddressRange Area { get; set; }

        /// <summary>The local identifier of the tag's address.</summary>
        public uint Lid { get; set; }

        /// <summary>The name of the tag's user data type (null for any other type).</summary>
        public string UserDefinedTypeName { get; set; }
    }
}
