/*
 * Collects the b-signature violations found for one engineering block and resolves them by running
 * their actions in the order they were added. RecreateBSignature repeatedly deletes and
 * regenerates a persisted b-signature, writes its value into the mapping's data member and feeds
 * it to the prepare tasks. It stops when the signature is valid in the coded identification
 * context or the retry limit is reached. Whether the block takes part in coded identification is
 * asked once, in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.FPlugin.Library.Hooks;
using Siemens.Welrator.Safety.FPlugin.Library.IdentifierMapping;
using Siemens.Welrator.Safety.FPlugin.Library.Supplement;
using Siemens.Welrator.Safety.FPlugin.Library.Violations.CodedIdentification;

namespace Siemens.Welrator.Safety.FPlugin.Library.Violations.BSignature
{
   internal class BSignatureViolationResolver : IBSignatureViolationResolver
   {
      #region Const

      /// <summary>
      /// Upper bound on recalculation passes; after the tenth pass the loop ends even if the
      /// signature is still invalid, without raising an error.
      /// </summary>
      private const int RetryCount = 10;

      #endregion Const

      #region field(s)

      private readonly List<IBSignatureViolation> m_BSignatureViolations;

      private readonly IFailsafeBSignatureFactory m_BSignatureFactory;

      #endregion

      #region .ctor

      public BSignatureViolationResolver(ILibraryPrepareTasks libraryPrepareTasks,
         IFailsafeBSignatureFactory bSignatureFactory,
         IEngineeringBlock block)
      {
         if (bSignatureFactory == null) throw new ArgumentNullException( "bSignatureFactory" );

         if (libraryPrepareTasks == null) throw new ArgumentNullException( "libraryPrepareTasks" );

         if (block == null) throw new ArgumentNullException( "block" );

         LibraryPrepareTasks = libraryPrepareTasks;
         m_BSignatureFactory = bSignatureFactory;
         // Stored once, so later changes to coded identification do not change this value.
         IsBlockInvolvedInCodedIdentification = libraryPrepareTasks.IsBlockInvolvidInCodedIdentification( block );
         m_BSignatureViolations = new List<IBSignatureViolation>();
         Block = block;
      }

      #endregion

      #region IBSignatureViolationResolver

      public ILibraryPrepareTasks LibraryPrepareTasks { get; }

      public bool IsBlockInvolvedInCodedIdentification { get; }

      public IEngineeringBlock Block { get; }

      public void ResolveViolations()
      {
         // An exception thrown by one action stops the remaining ones from running.
         m_BSignatureViolations.ForEach(t => t.ResolveViolation());
      }

      public void AddViolation(IBSignatureViolation violation)
      {
         m_BSignatureViolations.Add(violation);
      }

      public bool HasViolations => m_BSignatureViolations.Any();

      public string ViolationMessage
      {
         get
         {
            // With two violations the first line reads "There are 2 conflicts between
            // bsignatures." and each violation text follows on its own line.
            var message =
               new StringBuilder($"There are {m_BSignatureViolations.Count} conflicts between bsignatures.{Environment.NewLine}");

            m_BSignatureViolations.ForEach(t => message.AppendLine(t.Violation));
            return message.ToString();
         }
      }

      public void RecreateBSignature(IPersistedBSignature persistedBSignature, ILibraryIdentifierMapping mapping)
      {
         //recalculate is necessary
         var count = 0;
         var bSignatureCache = m_BSignatureFactory.GetFailsafeBSignatureCacheFactory();
         // The do-while body runs at least once, so the signature is regenerated even when the one
         // passed in is already valid.
         do
         {
            count++;
            // The data member holds 0 while the old signature is deleted and regenerated, and
            // receives the new value only afterwards.
            mapping.BSignatureDataMember.SetValue( 0 );

            persistedBSignature.Delete();
            bSignatureCache.CleanCache();

            persistedBSignature = (IPersistedBSignature) mapping.GetOrCreateBSignature();
            mapping.BSignatureDataMember.SetValue( persistedBSignature.BSignatureValue );

            // The repository value is updated and validated only when updating the coded
            // identification content returns true.
            if (LibraryPrepareTasks.UpdateCodedIdentificationContent( Block, persistedBSignature ))
               LibraryPrepareTasks.UpdateRepositorySignatureValueAndValidate( persistedBSignature );
         }
         while (!IsValid( persistedBSignature ) && count < RetryCount);
      }

      #endregion IBSignatureViolationResolver

      #region Private

      /// <summary>
      /// Discards the list of invalid violations and uses only the verdict.
      /// </summary>
      private bool IsValid(IBSignature bSignature)
      {
         return LibraryPrepareTasks.IsValidInContextOfCodedIdentification( Block,
            bSignature,
            out _ );
      }

      #endregion Private
   }
}
