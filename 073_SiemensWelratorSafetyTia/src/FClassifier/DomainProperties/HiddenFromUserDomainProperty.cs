using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Interface.FOM.Internal;

namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    /// <summary>
    /// Determines whether a given subject is hidden from user.
    /// <remarks>
    /// This property is needed for identification of F-blocks that are only visible
    /// as AlwaysCopyLinkedCodedBlocks and therefore they are not detected by 
    /// <see cref="FIntDomainProperty"/>.
    /// </remarks>
    /// </summary>
    internal class HiddenFromUserDomainProperty : DomainPropertyBase<ICoreObject>
    {
        private IFailsafeCoreObjectFactory m_FailsafeCoreObjectFactory;

        public HiddenFromUserDomainProperty(IFailsafeCoreObjectFactory failsafeCoreObjectFactory)
        {
            m_FailsafeCoreObjectFactory = failsafeCoreObjectFactory;
        }

        #region HasProperty
        /// <inheritdoc/>
        public override ClassifierResult HasProperty(ICoreObject subject)
        {
            // A null subject is outside the domain.
            if (subject == null)
            { return ClassifierResult.IsNotInDomain; }

            if (!HiddenFromUser(subject))
            { return ClassifierResult.IsNotInDomain; }

            return ClassifierResult.IsInDomain;
        }
        #endregion

        #region #F3x0x_Example

        /// <summary>
        /// Determines whether the specified subject is hidden from user.
        ///<example>
        ///<para>
        ///     Means, whether the subject is originated as AlwaysCopyLinkedCodedBlock and therefore should not be visible.
        ///</para>
        ///</example>
        /// </summary>
        /// <param name="subject"></param>
        protected override Object GetValueCore(ICoreObject subject)
        {
            return HiddenFromUser(subject);
        }
        private Boolean HiddenFromUser(ICoreObject subject)
        {   
                // Only objects that carry block info are checked; the failsafe view of that block
                // info then decides the hidden flag.
                return ModelUtilities.HasBlockInfo(subject) && m_FailsafeCoreObjectFactory.Create<IFailsafeBlockInfo>(ModelUtilities.GetBlockInfo(subject)).IsHiddenFromUser;            
        }

        #endregion
    }
}
