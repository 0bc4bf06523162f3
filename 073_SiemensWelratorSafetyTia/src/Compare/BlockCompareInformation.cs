/*
 * Exposes a pair of offline blocks as the left and right sides of one failsafe compare entry. The
 * constructor only stores the two core objects and the factory. Each read of LeftObject or
 * RightObject asks the factory to wrap its core object as a block. When the factory yields no
 * block, the read throws instead of returning null.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FailsafeCompareService;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.Compare
{
    /// <summary>
    /// Based on compare query which leads to function <see cref="IFailsafeCompareService.Compare(System.Collections.Generic.IList{ICompareInformation}, Interface.FailsafeCompareService.CompareController, bool, Automation.UserProjectManagement.BL.ICancelable)" />
    /// </summary>
    internal class BlockCompareInformation : CompareInformationBase
    {
        /// <summary>
        /// Kept as a raw core object and wrapped only when LeftObject is read.
        /// </summary>
        private readonly ICoreObject m_LeftCoreObject;

        /// <summary>
        /// Set once in the constructor and used by both side properties to turn a core object into
        /// a block.
        /// </summary>
        private IFailsafeObjectFactory ObjectFactory
        {
            get;
        }

        private readonly ICoreObject m_RightCoreObject;

        public override IFObject LeftObject
        {
            get
            {
                // A new wrapper is requested on every read, because the result is not cached; a
                // null out value means the core object could not be made into a block.
                ObjectFactory.TryCreate(m_LeftCoreObject, out IOfflineBlockBase fblock);
                if (fblock != null)
                {
                    return fblock;
                }

                // Callers get an exception rather than null, so the compare never receives a
                // missing side.
                throw new ArgumentException("No left block");
            }
        }
        public override IFObject RightObject
        {
            get
            {
                ObjectFactory.TryCreate(m_RightCoreObject, out IOfflineBlockBase fblock);
                if (fblock != null)
                {
                    return fblock;
                }

                throw new ArgumentException("No right block");
            }
        }

        /// <summary>
        /// Enclosed information for compare
        /// </summary>
        /// <param name="leftCoreObject">left object to compare (block)</param>
        /// <param name="rightCoreObject">right object to compare (block)</param>
        /// <param name="standardDetailstext">errortext for the compareservice</param>
        /// <param name="objectFactory"> The parent <see cref="IFailsafeObjectFactory"/>. </param>
        public BlockCompareInformation(ICoreObject leftCoreObject, ICoreObject rightCoreObject, MultiLanguageString standardDetailstext, IFailsafeObjectFactory objectFactory)
            : base(standardDetailstext)
        {
            // The base constructor has already rejected a null details text before these checks
            // run.
            if (leftCoreObject == null)
            {
                throw new ArgumentNullException(nameof(leftCoreObject));
            }

            if (rightCoreObject == null)
            {
                throw new ArgumentNullException(nameof(rightCoreObject));
            }

            if (objectFactory == null)
            {
                throw new ArgumentNullException(nameof(objectFactory));
            }

            // All three values are checked non-null above, so neither property can hit a null
            // field.
            ObjectFactory = objectFactory;
            m_LeftCoreObject = leftCoreObject;
            m_RightCoreObject = rightCoreObject;
        }
    }
}
