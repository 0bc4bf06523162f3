using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.FailSafe;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Rallalia.FClassifier.InternalClassifier;
using IInternalClassifier = global::Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier.IInternalClassifier;

namespace Siemens.Welrator.Safety.Rallalia.FClassifier.DomainProperties
{
   /// <summary>
   /// <see cref="IDomainProperty{T}"/> which gets true
   /// if a failsafe object (which can be a FOB or a F-UDT) is defined with high Knowhow protection level.
   /// </summary>
   internal class KnowHowProtectionLevelDomainProperty
      : DomainPropertyBase<ICoreObject>
   {
       public IFailsafeObjectFactory FailsafeObjectFactory { get; }
       private readonly IInternalClassifier m_InternalClassifier;

      /// <summary>
      /// Initializes a new instance of the <see cref="KnowHowProtectionLevelDomainProperty"/> class.
      /// </summary>
      public KnowHowProtectionLevelDomainProperty(IInternalClassifier internalClassifier, IFailsafeObjectFactory failsafeObjectFactory)
      {
         if (internalClassifier == null) 
             throw new ArgumentNullException(nameof(internalClassifier));
          if (failsafeObjectFactory == null)
              throw new ArgumentNullException(nameof(failsafeObjectFactory));
          m_InternalClassifier = internalClassifier;
          FailsafeObjectFactory = failsafeObjectFactory;
      }

      #region Implementation of IDomainProperty<in ICoreObject, bool>

      /// <summary>
      /// Check if the property matches the element given as parameter.
      /// </summary>
      /// <param name="subject">Element to check.</param>
      /// <returns>True in case it matches the property, false in other case.</returns>
      public override ClassifierResult HasProperty(ICoreObject subject)
      {
          // Membership is left entirely to the internal classifier, so this property covers
          // exactly the objects that classifier accepts.
          return m_InternalClassifier.IsInDomain(subject);
      }

      /// <summary>
      /// Gets the value of the property for the given ICommonObject.
      /// </summary>
      /// <param name="subject">The ICommonObject for which to get the property value.</param>
      /// <returns>The know-how protection level.
      /// </returns>
      /// <exception cref="ArgumentNullException">Is thrown when the <see cref="subject"/> is null.</exception>
      protected override object GetValueCore(ICoreObject subject)
      {
          if (subject == null)
              throw new ArgumentNullException(nameof(subject));

          ICommonBlockBase fBlockObj;
          // A subject the factory cannot map to a block falls back to level 1 instead of throwing.
          if (!FailsafeObjectFactory.TryCreate(subject, out fBlockObj))
              return 1;

          // Level 2 marks a plus block and level 1 everything else, so a valid non-plus block and
          // an unmappable subject give the same value.
          return fBlockObj.IsPlusBlock ? 2 : 1;
      }

      #endregion
   }
}
