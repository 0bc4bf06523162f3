/*
 * Builds a loadable provider from a loadable content description by running the configured
 * transformers over one fresh builder. The description-level transformer runs first. The block
 * transformer then runs once per block, in the description's enumeration order. All of them write
 * into the same builder and share the one context held here. The first failed result stops the run
 * and is returned with a null provider. The transformator disposes the context it was given, so
 * the caller hands over ownership of that context.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v02;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FwData;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation
{
  internal class LoadableTransformator : ILoadableTransformator, IDisposable
  {
    /// <summary>
    /// Shared by every transformer call in Transform, so state the context holds is seen by the
    /// description step and all block steps alike; it is disposed together with this instance.
    /// </summary>
    private readonly ILoadableTransformatorContext m_Context;
    private readonly ILoadableTransformatorConfigurationFacade m_ConfigurationFacade;
    private readonly ILoadableBuilderFactory m_LoadableBuilderFactory;

    internal LoadableTransformator(
      ILoadableTransformatorContext context,
      ILoadableTransformatorConfigurationFacade configurationFacade,
      ILoadableBuilderFactory loadableBuilderFactory)
    {
      // All three dependencies are mandatory; a null argument fails construction at once rather
      // than on the first Transform call.
      this.m_Context = context != null ? context : throw new ArgumentNullException(nameof (context));
      this.m_ConfigurationFacade = configurationFacade != null ? configurationFacade : throw new ArgumentNullException(nameof (configurationFacade));
      this.m_LoadableBuilderFactory = loadableBuilderFactory != null ? loadableBuilderFactory : throw new ArgumentNullException(nameof (loadableBuilderFactory));
    }

    protected virtual void Dispose(bool disposing)
    {
      if (!disposing)
        return;
      // The null-conditional call only matters for subclasses, since the constructor never stores
      // a null context.
      this.m_Context?.Dispose();
    }

    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize((object) this);
    }

    public (IDataAccessResult, ILoadableProvider) Transform(
      ILoadableContentDescription description)
    {
      if (description == null)
        throw new ArgumentNullException(nameof (description));
      // A new builder is created per call, so results from earlier Transform calls never leak into
      // this one.
      ILoadableBuilder loadableBuilder = this.m_LoadableBuilderFactory.CreateBuilder();
      // The description-level data goes into the builder before any block is added; a failure here
      // means no block is transformed at all.
      IDataAccessResult result = this.m_ConfigurationFacade.DescriptionTransformer.Transform(description, loadableBuilder, this.m_Context);
      if (result.Failed)
        return (result, (ILoadableProvider) null);
      foreach (IIECPLObject block in description.Blocks)
      {
        // Blocks are processed one by one and the loop returns on the first failure, so the
        // builder is discarded partially filled and later blocks are never visited.
        result = this.m_ConfigurationFacade.IecplObjectTransformer.Transform(block, loadableBuilder, this.m_Context);
        if (result.Failed)
          return (result, (ILoadableProvider) null);
      }
      // The builder itself is handed back as the provider, and a fresh success result is returned
      // instead of the last block result.
      return (DataAccessResult.Success(), (ILoadableProvider) loadableBuilder);
    }
  }
}
