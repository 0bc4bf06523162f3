using System.Diagnostics;
#region Using directives

using Siemens.Welrator.Lang.BlockHandling.DOL.Online.Plus.BlockProvider;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;

#endregion Using directives

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01
{
    /// <summary>
    /// This class has the mapping for transforming from ES to AS 
    ///  for the transform Peer for our implementation class for the CyclicEvent.
    /// </summary>
    class CyclicEvent : Transformer<SWEventDefinition>
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public CyclicEvent()
        {
            Parent = new SWEventDefinition();
        }

        #endregion

        #region ITransformablePeerES overrides

        /// <summary>
        /// Transforming from ES to AS data model from the ES side
        /// </summary>
        /// <param name="esObject"> The es domain object </param>
        /// <param name="simpleWriter"> The simple writer </param>
        /// <param name="transformator"> The load context </param>
        /// <returns>
        /// <see cref="IDataAccessResult"/> with the status of the operation.
        /// DataAccessResult.Success if the operation was successful.
        /// DataAccessResult.Failed if the operation was needed to stop.
        /// Return DataAccessResult with error state - </see>
        /// </returns>
        /// <exception cref="DataAccessException">
        /// The DataAccessException (exception without StackTrace).  Contains the OMSErrorCode. </exception>
        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject,
                                                            IASObjectSimpleWriter simpleWriter,
                                                            ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull( esObject, nameof( esObject ) );
            Guard.ThrowIfArgumentIsNull( simpleWriter, nameof( simpleWriter ) );
            Guard.ThrowIfArgumentIsNull( transformator, nameof( transformator ) );

            // Throws unless the writer implements ICyclicEventWriter.
            var writer = Guard.ThrowIfArgumentIsNotOfType<ICyclicEventWriter>( simpleWriter,
                                                                                nameof( simpleWriter ) );

            // Both the cycle time and the phase shift are read in seconds, so the two config
            // values share one unit.
            double cycleTime = OBEventUtilities.GetCyclicTime(esObject, TimeUnit.Second);

            var res = writer.SetCycleTimeConfig( cycleTime );
            if ( res.Failed )
            {
                return res;
            }

            // Read only once the cycle time has been written without error; a failed cycle time
            // leaves the phase shift unset.
            double phaseShift = OBEventUtilities.GetPhaseShift(esObject, TimeUnit.Second);
            return writer.SetPhaseShiftConfig( phaseShift );

        }

        #endregion

    }
}
