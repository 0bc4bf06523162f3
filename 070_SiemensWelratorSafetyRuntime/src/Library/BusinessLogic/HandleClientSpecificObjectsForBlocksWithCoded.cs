namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
  #region Using directives ----------------------------------------------------

  using Automation.ObjectFrame;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Interface.FOM;
  using Interface.FOM.FBlockExtensions;
  using Interfaces;
  using IClassifier = global::Siemens.Welrator.Safety.Interfaces.IClassifier;

  #endregion

  /// <summary>
  /// Handles block release and creation of safety blocks with coded blocks
  /// </summary>
  internal class HandleClientSpecificObjectsForBlocksWithCoded :
    HandleClientSpecificObjectsBase
  {
    #region Construction and Destruction ----------------------------------------

    /// <summary>
    /// Constructor of the class HandleClientSpecificObjectsForBlocksWithCoded.
    /// </summary>
    public HandleClientSpecificObjectsForBlocksWithCoded(
      IFailsafeObjectFactory failsafeObjectFactory,
      IClassifier classifier,
      IPlainCodedLinkLogic plainCodedLinkLogic) :
      base(failsafeObjectFactory, classifier, plainCodedLinkLogic)
    {
    }

    #endregion

    #region Protected Methods ---------------------------------------------------

    /// <summary>
    /// Returns the additional objects in release of a type object
    /// </summary>
    protected override IEnumerable<ICoreObject>
      GetAdditionalObjectsForReleaseInternal(ICoreObject instanceCoreObject)
    {
      var plainBlock = GetFomObjectPlainBlock(instanceCoreObject);
      // Marks the plain block's library connection as having a coded counterpart before that
      // counterpart is collected.
      plainBlock.GetFBlock<IFCodeBlock>().TypeLibraryConnection.IsTypeLibElementWithCoded = true;
      return GetAdditionalObjectsForRelease(plainBlock);
    }

    /// <summary>
    /// Called after the creation of version content
    /// </summary>
    protected override void AfterCreateVersionContentInternal(IFPlainBlock plainBlock)
    {
      PlainCodedLinkLogic.RemovePlainToCodedAlwaysCopyLink(plainBlock);
    }

    /// <summary>
    /// Called after the creation of an instance
    /// </summary>
    protected override void AfterCreateInstanceInternal(
      ICoreObject instanceCoreObject,
      IEnumerable<ICoreObject> additionalCoreObjects)
    {
      var plainBlock = GetFomObjectPlainBlock(instanceCoreObject);
      // SingleOrDefault returns null for an empty sequence, which is rejected below, and throws
      // for more than one element, so exactly one coded block is required.
      var codedBlockCoreObject = additionalCoreObjects.SingleOrDefault();
      if (codedBlockCoreObject == null)
      {
        throw new InvalidOperationException("There is no coded block");
      }
      PlainCodedLinkLogic.ChangePlainToCodedLinkToAlwaysCopy(
        plainBlock.FBlock, FailsafeObjectFactory.Create<IFBlock>(codedBlockCoreObject));
    }

    /// <summary>
    /// Relinks the given type object with the given object of release.
    /// </summary>
    protected override void RelinkTypeObjectWithAdditionalObjectsInternal(
      ICoreObject instanceCoreObject,
      IEnumerable<ICoreObject> additionalCoreObjects)
    {
      var plainBlock = GetFomObjectPlainBlock(instanceCoreObject);
      // Exactly one coded block is required here too, as after instance creation.
      var codedBlockCoreObject = additionalCoreObjects.SingleOrDefault();
      if (codedBlockCoreObject == null)
      {
        throw new InvalidOperationException("There is no coded block");
      }
      // Adds the always-copy link that AfterCreateVersionContentInternal removes from the version
      // content.
      PlainCodedLinkLogic.AddPlainToCodedAlwaysCopyLink(
        plainBlock.FBlock, FailsafeObjectFactory.Create<IFBlock>(codedBlockCoreObject));
    }

    #endregion

    #region Private Methods -----------------------------------------------------

    /// <summary>
    /// Returns the additional objects for release of a type object
    /// or type version
    /// </summary>
    private IEnumerable<ICoreObject> GetAdditionalObjectsForRelease(
      IFPlainBlock plainBlock)
    {
      // Because this method is an iterator, this check runs only when the caller enumerates the
      // result, so the release flag set by the caller is already true even if it throws here.
      if (!plainBlock.HasCodedBlock)
      {
        throw new InvalidOperationException("Plain blocks must have a coded block.");
      }

      // Yields a single object, the coded block's core object, matching the single-element rule of
      // the instance handlers.
      yield return plainBlock.CodedBlock.FBlock.ExtractEncapsulatedCoreObject();
    }

    #endregion
  }
}
