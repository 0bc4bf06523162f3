using System.Diagnostics;
using System.Collections.Generic;
#region Using directives

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Utilities;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Model.Blocks;

#endregion Using directives


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01
{
    /// <summary>
    /// This class has the mapping for transforming from ES to AS 
    ///  for our implementation class for the ACCcommunicationOB
    /// </summary>
    class ACCcommunicationOB : Transformer<OB>
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public ACCcommunicationOB()
        {
            Parent = new OB();
        }

        #endregion
       
        #region Transformer<OB> overrides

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
        internal override IDataAccessResult TransformEStoAS( ICoreObject esObject,
                                                             IASObjectSimpleWriter simpleWriter,
                                                             ILoadContextWithoutOms transformator )
        {
            Guard.ThrowIfArgumentIsNull( esObject, nameof( esObject ) );
            Guard.ThrowIfArgumentIsNull( simpleWriter, nameof( simpleWriter ) );
            Guard.ThrowIfArgumentIsNull( transformator, nameof( transformator ) );

            // Throws unless the writer implements IACCcommunicationOBWriter.
            var writer = Guard.ThrowIfArgumentIsNotOfType<IACCcommunicationOBWriter>( simpleWriter, nameof( simpleWriter ) );

            // The event links are resolved through the OB model in Parent, so Parent must be set
            // before this runs.
            (IDataAccessResult res, IEnumerable<OnlineRid> events) eventLinksResult = Parent.GetEventLinks( esObject, transformator );
            IDataAccessResult res = eventLinksResult.res;
            IEnumerable<OnlineRid> normalGlobalInputEventConfigLinks = eventLinksResult.events;

            // A failed lookup returns before any link is written, so the event configuration is
            // never partly written from a failed result.
            if ( res.Failed )
            {
                return res;
            }

            // One write per link; an empty sequence writes nothing and still returns success. A
            // failure part-way leaves the earlier links written.
            foreach ( var link in normalGlobalInputEventConfigLinks )
            {
                // The setter takes the raw uint value of the online RID.
                res = writer.SetACCcommunicationEventConfig( (uint) link );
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
