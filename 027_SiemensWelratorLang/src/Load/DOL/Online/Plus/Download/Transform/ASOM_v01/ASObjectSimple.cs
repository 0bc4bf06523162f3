#region Using directives

using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Utilities;

#endregion Using directives

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01
{
    /// <summary>
    /// This class has the mapping for transforming from ES to AS 
    /// for our implementation class for the  ASObjectSimple
    /// </summary>
    class ASObjectSimple : Transformer<ASObjectSimple>
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public ASObjectSimple()
        {
            // Parent is left null, so nothing in this transformer may rely on Parent.
            Parent = null;
        }

        #endregion

        #region Transformer<ASObjectSimple> overrides

        /// <summary>
        /// Transforming from ES to AS data model from the ES side
        /// </summary>
        /// <param name="esObject"> The es domain object </param>
        /// <param name="writer"> The simple writer </param>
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
                                                             IASObjectSimpleWriter writer,
                                                             ILoadContextWithoutOms transformator )
        {
            Guard.ThrowIfArgumentIsNull( esObject, nameof( esObject ) );
            Guard.ThrowIfArgumentIsNull( writer, nameof( writer ) );
            Guard.ThrowIfArgumentIsNull( transformator, nameof( transformator ) );

            (string name, var lastModified) = GetNameAndLastModified( esObject );

            // A failed SetName, SetLastModified or SetLoadMemorySize stops the transform.
            var res = writer.SetName( name );
            if ( res.Failed )
            {
                return res;
            }

            res = writer.SetLastModified( lastModified );
            if ( res.Failed )
            {
                return res;
            }

            // Load memory is always set to 0 for these objects.
            return writer.SetLoadMemorySize( 0 );
        }

        private static (string name, DateTime lastModified) GetNameAndLastModified( ICoreObject esObject )
        {
            string name;
            DateTime lastModified;

            // Event data objects take their name from EventNameService and their time from the
            // event attribute set instead of the object name and timestamps.
            if ( esObject.GetObjectType().IsTypeOf( typeof( OrganizationBlockEventData ) ) )
            {
                name = EventNameService.GetEventName( esObject );

                var attributes = esObject.GetAttributeSet<IOrganizationBlockEventDataAttributes>();
                lastModified = attributes.LastModified;
            }
            else
            {
                name = esObject.GetName();
                // Passing false to GetAttributeSet lets it return null. The is-check then falls
                // back to new DateTime(), which is DateTime.MinValue.
                var timestamps = (ITimestampData) esObject.GetAttributeSet( typeof( ITimestampData ), false );
                lastModified = (timestamps is ITimestampData) ? timestamps.LoadRelevantModified : new DateTime();
            }

            return (name, lastModified);
        }

        #endregion
    }
}
