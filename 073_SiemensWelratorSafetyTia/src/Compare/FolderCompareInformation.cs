/*
 * Describes one compare entry made of two failsafe program folders. The left folder comes straight
 * from a stored core object. The right folder is found again on every read by looking up a stored
 * object id in the context of a stored root object, so it reflects whatever that context holds at
 * the time. Both sides go through the factory, and a side that yields no program folder throws
 * instead of returning null.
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
    internal class FolderCompareInformation : CompareInformationBase
    {
        private readonly ICoreObject m_LeftCoreObject;
        /// <summary>
        /// Stored untyped and cast to ObjectId only inside RightObject. The constructor therefore
        /// accepts any non-null value, and a wrong type surfaces only when the right side is read.
        /// </summary>
        private readonly object m_RightObjectId;
        /// <summary>
        /// Its Context supplies the lookup that turns m_RightObjectId into the current right core
        /// object.
        /// </summary>
        private readonly ICoreObject m_RightRoot;

        private IFailsafeObjectFactory ObjectFactory
        {
            get;
        }

        public override IFObject LeftObject
        {
            get
            {
                // The out value stays null when the left core object cannot be wrapped as a
                // program folder, which leads to the exception below.
                ObjectFactory.TryCreate(m_LeftCoreObject, out IProgramFolder fprogramFolder);
                if (fprogramFolder != null)
                {
                    return fprogramFolder;
                }

                throw new ArgumentException("No left program folder");
            }
        }

        public override IFObject RightObject
        {
            get
            {
                ICoreObject curRightCoreObject = null;
                if (m_RightRoot != null)
                {
                    // The lookup is repeated on each read, so the right side is never cached.
                    // Whatever instance the context returns is handed to the factory unchanged.
                    curRightCoreObject = m_RightRoot.Context.LookupInstance((ObjectId)m_RightObjectId);
                }

                // If the lookup gave back no usable object, no folder comes out and the read fails
                // with the exception below.
                ObjectFactory.TryCreate(curRightCoreObject, out IProgramFolder fprogramFolder);
                if (fprogramFolder != null)
                {
                    return fprogramFolder;
                }

                throw new ArgumentException("No right program folder");
            }
        }

        /// <summary>
        /// Enclosed information for compare
        /// </summary>
        /// <param name="leftCoreObject">left object to compare (folder)</param>
        /// <param name="rightObjectId">For the right object, only the <see cref="ObjectId"/> ist relevant, if right side is online</param>
        /// <param name="rightRoot">Container parent of the right object</param>
        /// <param name="standardDetailstext">errortext for the compareservice</param>
        /// <param name="objectFactory"> The parent <see cref="IFailsafeObjectFactory"/>. </param>
        public FolderCompareInformation(ICoreObject leftCoreObject, object rightObjectId, ICoreObject rightRoot, MultiLanguageString standardDetailstext, IFailsafeObjectFactory objectFactory)
            : base(standardDetailstext)
        {
            if (leftCoreObject == null)
            {
                throw new ArgumentNullException(nameof(leftCoreObject));
            }

            // The right side is checked through its id and root rather than through an object,
            // because it is only resolved later.
            if (rightObjectId == null)
            {
                throw new ArgumentNullException(nameof(rightObjectId));
            }

            if (rightRoot == null)
            {
                throw new ArgumentNullException(nameof(rightRoot));
            }

            if (objectFactory == null)
            {
                throw new ArgumentNullException(nameof(objectFactory));
            }

            ObjectFactory = objectFactory;
            m_LeftCoreObject = leftCoreObject;
            m_RightObjectId = rightObjectId;
            m_RightRoot = rightRoot;
        }
    }
}
