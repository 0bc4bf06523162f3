#region Using directives

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Model.Blocks;
using System.Diagnostics;

#endregion Using directives

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01
{
    /// <summary>
    /// This class has the mapping for transforming from ES to AS 
    ///  for the transform Peer for our implementation class for the CPUredundancyErrorOB.
    /// </summary>
    class CPUredundancyErrorOB : Transformer<OB>
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public CPUredundancyErrorOB()
        {
            Parent = new OB();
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

            // Throws unless the writer implements ICPUredundancyErrorOBWriter.
            var writer = Guard.ThrowIfArgumentIsNotOfType<ICPUredundancyErrorOBWriter>( simpleWriter, 
                                                                                 nameof( simpleWriter ) );

            // Links come from the OB model in Parent; a failed result is returned before any link
            // is written.
            (IDataAccessResult res, IEnumerable<OnlineRid> events) eventLinksResult = Parent.GetEventLinks( esObject, transformator );
            IDataAccessResult res = eventLinksResult.res;
            IEnumerable<OnlineRid> cpuRedundancyErrorEventLinks = eventLinksResult.events;

            if ( res.Failed )
            {
                return res;
            }

            // Each link is written as its raw uint value. An empty sequence returns success, and a
            // failure part-way leaves the earlier links written.
            foreach ( var link in cpuRedundancyErrorEventLinks )
            {
                res = writer.SetCPUredundancyError( (uint) link ); 
                if ( res.Failed )
                {
                    return res;
                }
            }

            return DataAccessResult.Success();
        }

        #endregion
    }
}
