using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>
    /// This class realizes the facade pattern for the FLD debug information.
    /// </summary>
    [SuppressMessage( "Style", "IDE0090:Use 'new(...)'", Justification = "To stay downport compatible." )]
    internal abstract class DebugUnitSupplierFacadeFLD : DebugUnitSupplierFacadeBase,
                                                        IDebugValueSupplierFLD
    {
        #region constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public DebugUnitSupplierFacadeFLD()
        {
        }
        #endregion constructors


        #region properties
        /// <summary>
        /// Gets or sets the attached <seealso cref="IDebugValueSupplierFLD"/>.
        /// </summary>
        protected IDebugValueSupplierFLD AttachedDebugValueSupplierFLD
        {
            get
            {
                // This is a view on the base supplier and not a separate field; it is null when
                // the attached supplier does not implement IDebugValueSupplierFLD.
                return AttachedDebugUnitSupplier as IDebugValueSupplierFLD;
            }
            set
            {
                // A value that is not an IDebugUnitSupplier clears the attached supplier, because
                // the cast gives null.
                AttachedDebugUnitSupplier = value as IDebugUnitSupplier;
            }
        }
        #endregion properties


        #region IDebugJobProcessor members
        /// <summary>
        /// This function appends a job to calculate an element.
        /// </summary>
        /// <param name="job">The job</param>
        /// <param name="meaning">The meaning of the unique id</param>
        /// <param name="uid">The unique id of the element</param>
        /// <param name="position">The wire position of the element</param>
        /// <param name="statusValue">Should contain the debug value of the status wire BIE, but only if this function
        /// returns <c>true</c></param>
        /// <returns>true if the job has been successfully appended</returns>
        public AppendJobResult AppendJob( IDebugJob job, UIdMeaning meaning, int uid, int position, out IDebugValue statusValue )
        {
            // The attach check comes before creation, so an unattached facade throws rather than
            // returning Error.
            CheckIsAttachedToCompileUnitThrowExceptionIfItIsNot();
            AppendJobResult result = AppendJobResult.Error;

            CheckAttachedDebugUnitSupplierExists();
            if ( AttachedDebugValueSupplierFLD != null )
            {
                IDebugValueFLD statusValueFLD;
                result = AttachedDebugValueSupplierFLD.AppendJob( job, meaning, uid, position, out statusValueFLD );
                // The FLD status value is passed back as a plain IDebugValue for callers of the
                // non-FLD overload.
                statusValue = statusValueFLD as IDebugValue;
            }
            else
            {
                // The out value must be set on every path; with no supplier it is null and the
                // result is Error.
                statusValue = null;
            }
            return result;
        }

        /// <summary>
        /// Appends a job to calculate an element.
        /// </summary>
        /// <param name="job">The job</param>
        /// <param name="meaning">The meaning of the unique id</param>
        /// <param name="uid">The unique id of the element</param>
        /// <param name="position">The wire position of the element</param>
        /// <param name="statusValue">Should contain the debug value of the status wire BIE, but only if this function
        /// returns <c>true</c></param>
        /// <returns>true if the job has been successfully appended</returns>
        public AppendJobResult AppendJob( IDebugJob job, UIdMeaning meaning, int uid, int position, out IDebugValueFLD statusValue )
        {
            CheckIsAttachedToCompileUnitThrowExceptionIfItIsNot();
            AppendJobResult result = AppendJobResult.Error;

            CheckAttachedDebugUnitSupplierExists();
            if ( AttachedDebugValueSupplierFLD != null )
            {
                result = AttachedDebugValueSupplierFLD.AppendJob( job, meaning, uid, position, out statusValue );
            }
            else
            {
                statusValue = null;
            }
            return result;
        }
        #endregion IDebugJobProcessor members


        #region IServiceProvider member
        /// <summary>
        /// Provides a service of the requested type.
        /// </summary>
        /// <param name="serviceType">Type of the service to be provided.</param>
        /// <returns>Service instance or null.</returns>
        public override object GetService(Type serviceType)
        {
            object result = base.GetService(serviceType);

            if (result == null)
            {

                if ( serviceType == typeof( IDebugValueSupplierFLD ) )
                {
					CheckAttachedDebugUnitSupplierExists();
                    // The facade is returned rather than the inner supplier, so AppendJob keeps
                    // its attach check and its null fallback.
                    result = this;
                }
            }
            return result;
        }
        #endregion IServiceProvider member
    }
}
