/*
 * Fills a loadable's header data from a content description. Transform checks the MDD TIS
 * attributes, writes PLC info (target endianness and the AS model number and text from the HWCN
 * facade), then ES info (host endianness and project compatibility version), and finally the
 * header type. Any failure in the first two steps returns Failure before later steps run. It
 * accepts every non-null description, and CreateHwcnMethodFacade is the only virtual point where a
 * derived class can change behaviour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers
{
    internal class HeaderLoadableTransformer : ILoadableTransformer<ILoadableContentDescription>
    {
        /// <summary>
        /// Accepts every non-null description, so inside a wrapper this transformer always runs.
        /// </summary>
        public bool IsResponsible(ILoadableContentDescription description)
        {
            if (description == null)
                throw new ArgumentNullException("description");
            return true;
        }

        public IDataAccessResult Transform(ILoadableContentDescription description, ILoadableBuilder builder, ILoadableTransformatorContext context)
        {
            if (description == null)
                throw new ArgumentNullException("description");
            if (builder == null)
                throw new ArgumentNullException("builder");
            if (context == null)
                throw new ArgumentNullException("context");
            Siemens.Welrator.PlcLanguages.BlockLogic.IMDDServiceTis tisAttributes = description.PlcInfo.MDD.TisAttributes;
            // Missing TIS attributes fail the transform before the builder is touched.
            if (tisAttributes == null)
                return DataAccessResult.Failure();
            if (!TransformPlcInfo(description, builder, context, tisAttributes))
                return DataAccessResult.Failure();
            // Runs only after PLC info succeeded; a null FeatureSetProvider makes it throw with
            // PLC info already set.
            TransformEsInfo(description, builder);
            // Each unit is cast to ISwUnit, so a unit of another type throws InvalidCastException
            // here.
            List<string> unitNames = description.Units.Select(x => ((Siemens.Welrator.Lang.ProgUnit.DOLExternal.ISwUnit)x).Name).ToList<string>();
            // Example: units named U1 and U2 give a SwContainers header with [U1, U2]; no units
            // give a Patch header with a null list.
            if (unitNames.Count > 0)
            {
                builder.SetHeader(LoadableType.SwContainers, unitNames);
                return DataAccessResult.Success();
            }
            builder.SetHeader(LoadableType.Patch, null);
            return DataAccessResult.Success();
        }

        /// <summary>
        /// Endianness here comes from the machine running this code, unlike PLC info, which takes
        /// it from the target's MDD flag.
        /// </summary>
        private static void TransformEsInfo(ILoadableContentDescription description, ILoadableBuilder builder)
        {
            Endianness endianness = BitConverter.IsLittleEndian ? Endianness.LittleEndian : Endianness.BigEndian;
            builder.SetEsInfo(endianness, GetCompatibilityVersionForDownload(description.PlcInfo.FeatureSetProvider));
        }

        /// <summary>
        /// Returns false without touching the builder when the facade has no AS model description
        /// for the target; otherwise it passes the description's number and text to SetPlcInfo.
        /// </summary>
        private bool TransformPlcInfo(ILoadableContentDescription description, ILoadableBuilder builder, ILoadableTransformatorContext context, Siemens.Welrator.PlcLanguages.BlockLogic.IMDDServiceTis mddTisAttributes)
        {
            Endianness endianness = mddTisAttributes.LittleEndian ? Endianness.LittleEndian : Endianness.BigEndian;
            Siemens.Welrator.PlcLanguages.BlockLogic.IHwcnMethodFacade facade = CreateHwcnMethodFacade(context);
            (uint, string)? nullable = facade.GetASModelDescription(description.Target);
            if (!nullable.HasValue)
                return false;
            builder.SetPlcInfo(endianness, nullable.Value.Item1, nullable.Value.Item2);
            return true;
        }

        /// <summary>
        /// Reads the project version from the project compatibility feature set; a null provider
        /// throws ArgumentNullException.
        /// </summary>
        private static Version GetCompatibilityVersionForDownload(Siemens.Welrator.PlcLanguages.BlockLogic.IFeatureSetProvider featureSetProvider)
        {
            if (featureSetProvider == null)
                throw new ArgumentNullException("featureSetProvider");
            Siemens.Welrator.PlcLanguages.BlockLogic.IProjectCompatibilityFeatureSet featureSet = featureSetProvider.GetFeatureSet<Siemens.Welrator.PlcLanguages.BlockLogic.IProjectCompatibilityFeatureSet>();
            return featureSet.ProjectVersion();
        }

        /// <summary>
        /// Virtual, so a derived class can return another facade; by default one is created from
        /// the context's WorkingContext.
        /// </summary>
        internal virtual Siemens.Welrator.PlcLanguages.BlockLogic.IHwcnMethodFacade CreateHwcnMethodFacade(ILoadableTransformatorContext context) => Siemens.Welrator.PlcLanguages.BlockLogic.HwcnMethodFacade.Create(context.WorkingContext);
    }
}
