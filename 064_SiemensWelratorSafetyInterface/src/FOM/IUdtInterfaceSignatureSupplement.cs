namespace Siemens.Welrator.Safety.Interface.FOM
{
    public interface IUdtInterfaceSignatureSupplement
    {
        /// <summary>The user data type the signature is over.</summary>
        IUdt Object { get; }

        /// <summary>The interface signature as the user sees it (0x and eight hex digits).</summary>
        string InterfaceSignatureUserFormatted { get; }
    }
}
