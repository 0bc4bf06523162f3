using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    /// <summary>
    /// This class describes an ancestor that is the source of value supplying.
    /// </summary>
    public class ValueSupplySource : IValueSupplySource
    {
        #region Fields
        #region Private
        private string m_MemberName;
        private FailsafeLibraryPlusBlockParamType m_Algorithm;
        private IValueSupplyTarget m_Target;
        #endregion
        #endregion

        #region Properties
        #region Public

        /// <summary>
        /// Name of member that is the source of the propagated control
        /// </summary>
        public string MemberName
        {
            get { return m_MemberName; }
            set { m_MemberName = value; }
        }

        /// <summary>
        /// Algorithm associated with this source
        /// </summary>
        public FailsafeLibraryPlusBlockParamType Algorithm
        {
            get { return m_Algorithm; }
            set { m_Algorithm = value; }
        }

        /// <summary>
        /// Gets a value indicating whether [this source has the target] by evaluating if a target object is set.
        /// </summary>
        public bool HasTarget
        {
            // A null target means the source has none; the Target getter throws in that case, so
            // check HasTarget first.
            get { return m_Target != null; }
        }

        /// <summary>
        /// Gets / Sets the target of the back tracted algorithm.
        /// </summary>
        public IValueSupplyTarget Target
        {
            get 
            {
                if(!HasTarget)
                {
                    throw new InvalidOperationException("The value supply source: " + MemberName + " has no target. Please ask HasTarget!");
                }

                return m_Target;
            }
            // Assigning null is allowed and clears the target.
            set { m_Target = value; }
        }
        
        /// <summary>
        /// Gets/ Sets an algorithm attributes of this source
        /// </summary>
        public List<IAlgorithmAttribute> AlgorithmAttributes { get; set; }
        #endregion
        #endregion
    }
}
