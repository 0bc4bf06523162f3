namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01
{
    /// <summary>
    /// The FunctionalObjectWriter of the AS object model (version 1), as its users name it.
    /// </summary>
    public interface IFunctionalObjectWriter : IASObjectSimpleWriter
    {
        IDataAccessResult SetCalleeList(byte[] calleeList);

        IDataAccessResult SetCode(byte[] code);

        IDataAccessResult SetDebugInfo(byte[] debugInfo);

        IDataAccessResult SetIntRefData(System.Collections.Generic.Dictionary<uint, byte[]> intRefData);

        IDataAccessResult SetInterfaceSignature(byte[] interfaceSignature);

        /// <summary>Whether the block handles its errors itself: 1 or 0.</summary>
        IDataAccessResult SetLocalErrorHandling(int localErrorHandling);

        IDataAccessResult SetLongConstants(byte[] longConstants);

        IDataAccessResult SetLongConstantsEncrypted(byte[] longConstants);

        IDataAccessResult SetNetworkComments(System.Collections.Generic.Dictionary<uint, byte[]> networkComments);

        IDataAccessResult SetNetworkTitles(System.Collections.Generic.Dictionary<uint, byte[]> networkTitles);

        IDataAccessResult SetParameterModified(ulong parameterSignature);

        IDataAccessResult SetRegisterPassing(bool registerPassing);
    }
}
