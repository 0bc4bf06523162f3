using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;

namespace Siemens.Welrator.Lang.BlockLogic.Openness
{
   /// <summary>
   /// The service provides a browsable entry point for value inspection services within the EOM-BLMO.
   /// I.e. there is no single type, but rather a collection of DLC extension points to the EOM.
   /// </summary>
   /// <remarks>
   /// ValueService browsable:
   ///   There is a ValueService browsable child per block.
   ///   Children
   ///      SnapshotProvider: block name, snapshot values, snapshot date and structure modified date.
   ///   Commands
   ///      CreateSnapshot
   ///      LoadSnapshotAsActual
   ///      LoadStartAsActual
   /// </remarks>
   internal class ValueService : ServiceBase
   {
      /// <summary>
      /// self reference to the associated block object.
      /// </summary>
      private readonly ICoreObject m_Block;
      

      /// <summary>
      /// Initializes a new instance of the <see cref="ValueService"/> class.
      /// </summary>
      public ValueService(IBrowsable parent, ICoreObject block, IWorkingContext workingContext)
         : base(parent, workingContext)
      {
         // A null block is rejected because OnGetService hands it out as the ICoreObject of this
         // service.
         m_Block = block ?? throw new ArgumentNullException(nameof(block));
      }

      /// <summary>
      /// Gets the parent relation name.
      /// </summary>
      protected override string ParentRelationName => "Parent";

      /// <summary>
      /// Gets the DLC id which is able to resolve this browsable.
      /// </summary>
      public override string ResolverDlcId
      {
         get
         {
            return "Siemens.Welrator.Lang.BlockLogic.Openness.ValueServiceLoader";
         }
      }

      /// <summary>
      /// Gets the browsable type name.
      /// </summary>
      public override string TypeName
      {
         get
         {
            return typeof(ValueService).FullName;
         }
      }

      protected override object OnGetService(Type serviceType)
      {
         // Exposes the block so command handling can map a ValueService command object back to its
         // block.
         if (serviceType == typeof(ICoreObject))
         {
            return m_Block;
         }

         return base.OnGetService(serviceType);
      }
   }
   
}
