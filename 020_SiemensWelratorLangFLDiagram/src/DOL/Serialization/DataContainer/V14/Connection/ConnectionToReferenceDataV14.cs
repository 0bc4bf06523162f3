/*
 * Describes a wire's connection to a reference element, identified by the reference's UId.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14.Connection
{
    internal class ConnectionToReferenceDataV14 : IBaseConnectionV14, IIntegerUIdElementV14
    {
        public int ReferenceUId { get; set; }

        /// <summary>
        /// The int widens to int?, so through this interface the UId is never null; left unset it
        /// reads as 0.
        /// </summary>
        int? IIntegerUIdElementV14.UId
        {
            get
            {
                return ReferenceUId;
            }
        }
    }
}
