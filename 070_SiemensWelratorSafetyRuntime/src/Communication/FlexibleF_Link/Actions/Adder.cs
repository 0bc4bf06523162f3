/*
 * Attaches a UDT to an F-communication, makes sure the communication has a cover schema, and then
 * runs DoCreationOfIdb; it also creates new communications. Add links the UDT first, reuses an
 * existing schema or generates a new one, links the communication to that schema, and only then
 * calls DoCreationOfIdb. All state changes go through the shared communication model that the base
 * class holds.
 */
using System;
using JetBrains.Annotations;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Runtime.Communication.FlexibleF_Link.F_Cover;
using Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.Factories;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Runtime.Communication.FlexibleF_Link.Actions
{
  [UsedImplicitly]
  internal class Adder : ActionBase, IAdder
  {
    public Adder(ICoverGeneratorFactory coverGeneratorFactory, IBlockGenerationService blockGenerationService, ICompileBlockNumbersFinder blockNumbersFinder, IFCommunicationModel fCommunicationModel) : base(coverGeneratorFactory, blockGenerationService, blockNumbersFinder, fCommunicationModel)
    {
    }

    public void Add(IFCommunication fCommunication, IUdt udt)
    {
      if (fCommunication == null)
        throw new ArgumentNullException(nameof (fCommunication));
      if (udt == null)
        throw new ArgumentNullException(nameof (udt));
      // The UDT link is made before the schema lookup, so it stays in place even if a later step
      // throws.
      this.AddUdtLink(fCommunication, udt);
      FBlockExtensions.ICommunicationCoverSchema cCSchema;
      // When no schema is found, a new one is generated, and the user interface is generated along
      // with it.
      if (!this.TryFindCommunicationCoverSchema(fCommunication, out cCSchema))
      {
        using (IFlexibleF_LinkCoverGenerator coverGenerator = this.CoverGeneratorFactory.CreateCommunicationCoverGenerator(fCommunication, false))
        {
          cCSchema = coverGenerator.CreateCoverSchema();
          coverGenerator.GenerateUserInterface();
        }
      }
      // The link is made whether the schema was found or newly created.
      this.FCommunicationModel.AddLinkToCommunicationCoverSchema(fCommunication, cCSchema);
      this.DoCreationOfIdb(cCSchema, fCommunication);
    }

    public IFCommunication Create(IFCpu fCpu, string communicationName, int timeout, Guid communicationGuid, Direction direction)
    {
      if (fCpu == null)
        throw new ArgumentNullException(nameof (fCpu));
      // Only fCpu is checked for null here; the other arguments go to the model unchecked.
      return this.FCommunicationModel.Create(fCpu, communicationName, timeout, communicationGuid, direction, true);
    }

    private void AddUdtLink(IFCommunication fCommunication, IUdt udt)
    {
      this.FCommunicationModel.AddLinkToUdt(fCommunication, udt);
    }
  }
}
