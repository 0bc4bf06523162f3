/*
 * Holds a wire's connection to a reference, identified only by the reference UId.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11.Connection
{
    class ConnectionToReferenceDataV11 : IBaseConnectionV11
    {
        #region Properties
        public int ReferenceUId
        {
            get;
            set;
        }
        #endregion
    }
}
