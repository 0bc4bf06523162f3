using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FixOCon
{
   /// <summary>
   /// Class <c>FactoryFixOCon</c> extends the current decorator factory by overwrite the insert methods.
   /// </summary>
   internal class FactoryFixOCon : FactoryCurrent
   {
      #region public

      /// <summary>
      /// Class <c>FactoryFixOCon</c> constructor.
      /// </summary>
      public FactoryFixOCon()
         : base()
      {}

      /// <summary>
      /// Add a reference.
      /// </summary>
      /// <param name="netBase">The parent relevant decorator net base.</param>
      /// <param name="createReferenceExchangeToDecorate">A function, which will create a relevant exchange object threaten as current exchange data.</param>
      /// <returns>The <c>ReferenceBaseCurrent</c> containing all relevant data.</returns>
      public override ReferenceBaseCurrent GetNewReferenceBase(NetBaseCurrent netBase, Func<IExchangeReferenceCurrent> createReferenceExchangeToDecorate)
      {
         // Returns a plain base reference instead of an EOM-specific one, so references made by
         // this factory get no ident or UId-repair behaviour.
         return new ReferenceBaseCurrent(netBase, createReferenceExchangeToDecorate);
      }

      /// <summary>
      /// Add a part.
      /// </summary>
      /// <param name="netBase">The parent relevant decorator net base.</param>
      /// <param name="createPartExchangeToDecorate">A function, which will create a relevant exchange object threaten as current exchange data.</param>
      /// <returns>The <c>PartBaseCurrent</c> containing all relevant data.</returns>
      public override PartBaseCurrent GetNewPartBase(NetBaseCurrent netBase, Func<IExchangePartCurrent> createPartExchangeToDecorate)
      {
         return new PartBaseCurrent(netBase, createPartExchangeToDecorate);
      }

      /// <summary>
      /// Add a call part.
      /// </summary>
      /// <param name="netBase">The parent relevant decorator net base.</param>
      /// <param name="createCallPartExchangeToDecorate">A function, which will create a relevant exchange object threaten as current exchange data.</param>
      /// <returns>The <c>CallPartBaseCurrent</c> containing all relevant data.</returns>
      public override CallPartBaseCurrent GetNewCallPartBase(NetBaseCurrent netBase, Func<IExchangeCallPartCurrent> createCallPartExchangeToDecorate)
      {
         return new CallPartBaseCurrent(netBase, createCallPartExchangeToDecorate);
      }

      /// <summary>
      /// Add a instruction part.
      /// </summary>
      /// <param name="netBase">The parent relevant decorator net base.</param>
      /// <param name="createInstructionPartExchangeToDecorate">A function, which will create a relevant exchange object threaten as current exchange data.</param>
      /// <returns>The <c>InstructionPartBaseCurrent</c> containing all relevant data.</returns>
      public override InstructionPartBaseCurrent GetNewInstructionPartBase(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
      {
         return new InstructionPartBaseCurrent(netBase, createInstructionPartExchangeToDecorate);
      }

      /// <summary>
      /// Add a wire.
      /// </summary>
      /// <param name="netBase">The parent relevant decorator net base.</param>
      /// <param name="crateWireExchangeToDecorate">A function, which will create a relevant exchange object threaten as current exchange data.</param>
      /// <returns>The <c>WireFixOCon</c> containing all relevant data.</returns>
      public override WireBaseCurrent GetNewWireBase(NetBaseCurrent netBase, Func<IExchangeWireCurrent> crateWireExchangeToDecorate)
      {
         // Wires are the only type created as a derived class. NetFixOCon casts every wire to
         // WireFixOCon, so this override has to stay in sync with that cast.
         return new WireFixOCon(netBase, crateWireExchangeToDecorate);
      }

      #endregion public
   }
}
