/*
 * Connection view of a source element. It lists inputs, outputs and in-outs of type TConn, plus a
 * map from each connection to the functional element it targets.
 */
using System.Collections.Generic;


namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal interface ISourceElementConnections<TConn>
    {
        /// <summary>
        /// Returns the same interface type, so an implementation can hand back itself or a separate
        /// connection object.
        /// </summary>
        ISourceElementConnections<TConn> Connections { get; }
        IEnumerable<TConn> Inputs { get; }
        IEnumerable<TConn> Outputs { get; }
        IEnumerable<TConn> InOuts { get; }
        bool HasPotentialRoutableOutput { get; }
        IDictionary<TConn, IFunctionalElement> ParameterTargets { get; }
    }
}
