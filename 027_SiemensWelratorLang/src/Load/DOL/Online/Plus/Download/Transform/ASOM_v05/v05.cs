/*
 * Version-5 translators from the ES model into the ASOM format. Each one derives from its
 * version-4 counterpart, and most only set Parent in the constructor to a newly created
 * translator, which links them into chains such as ASObjectES to ASObjectSimple to null. Block is
 * the exception: it keeps the version-4 transformation and then adds a low-latency flag. The flag
 * is written only when the base step succeeded, the MDD edit attributes report a nonzero
 * low-latency working memory, and the object carries general block source data.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Loader.PlcContent;
using Siemens.Welrator.Lang.Loader.PlcContent.Providers;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.NamedValueTypes;
using Siemens.Welrator.Lang.OOC;
using Siemens.Welrator.Lang.Online.Internal;
using Siemens.Welrator.Lang.Library.SystemLibrary.Internal;
using Siemens.Welrator.Lang.Library.SystemLibrary.TIA.Internal;
using Siemens.Welrator.Lang.ProgUnit;
using Siemens.Welrator.Lang.SwTarget;
using Siemens.Welrator.Lang.Symbols.Internal;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.TypeInfo;

/// <summary>
/// Beschreibt die Methoden für die Transformation aus dem Es-Modell ins ASoM-Format.
/// </summary>
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05
{
    /// <summary>
    /// Translator for ACC communication OBs
    /// </summary>
    internal class ACCcommunicationOB : ASOM_v04.ACCcommunicationOB
    {
        public ACCcommunicationOB()
        {
            // Every instance builds its own OB parent translator, so no two translators share a
            // parent object.
            Parent = new OB();
        }
    }

    /// <summary>
    /// Translator for ES objects
    /// </summary>
    internal class ASObjectES : ASOM_v04.ASObjectES
    {
        public ASObjectES()
        {
            this.Parent = new ASObjectSimple();
        }
    }

    /// <summary>
    /// Translator for simple objects
    /// </summary>
    internal class ASObjectSimple : ASOM_v04.ASObjectSimple
    {
        public ASObjectSimple()
        {
            // A null Parent ends the chain that ASObjectES starts.
            this.Parent = null;
        }
    }

    /// <summary>
    /// Quellelement: AS-Objekt (ASObject) {DataBlock : ASObjectES {Structure : ASObjectSimple  {Data }}}
    /// Zielelement: ES-Objekt (IESObject){DataInterface  {SWObject : CoreObject{IECPL : IObject }}}
    /// </summary>
    internal class Block : ASOM_v04.Block
    {
        #region Konstruktoren

        public Block()
        {
            this.Parent = new DataInterface();
        }

        #endregion

        /// <summary>
        /// Transforms the block and sets the low latency flag
        /// </summary>
        /// <param name="esObject">The ES object</param>
        /// <param name="transformator">The transformator</param>
        /// <param name="simpleWriter">The simple writer</param>
        /// <returns>no error or a error code</returns>
        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject,
            IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(esObject, "esObject");
            Guard.ThrowIfArgumentIsNull(simpleWriter, "simpleWriter");
            Guard.ThrowIfArgumentIsNull(transformator, "transformator");
            // The writer is cast to the version-5 IBlockWriter before the base transformation
            // runs, because only that interface offers SetLowLatency.
            var blockWriter = Guard.ThrowIfArgumentIsNotOfType<Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v05.IBlockWriter>(simpleWriter, "simpleWriter");
            var result = base.TransformEStoAS(esObject, simpleWriter, transformator);
            // A failure from the version-4 transformation is returned unchanged, and no
            // low-latency flag is written.
            if (result.Failed)
            {
                return result;
            }

            // A zero low-latency working memory skips the flag entirely, so not even false is
            // written.
            if (((IMDDPlusServiceEdit)transformator.MddService.EditAttributes).IecplLowLatencyWorkingMemory == 0)
            {
                return DataAccessResult.Success();
            }

            // The as-cast gives null when the attribute set is missing, and such blocks succeed
            // without a flag.
            var generalBlockSourceData = esObject.GetAttributeSet(typeof(IGeneralBlockSourceData), false) as IGeneralBlockSourceData;
            if (generalBlockSourceData == null)
            {
                return DataAccessResult.Success();
            }

            // The flag is true only when ResourceHandling includes Highspeed, and the writer's
            // result becomes the method's result.
            return blockWriter.SetLowLatency(
                generalBlockSourceData.ResourceHandling.HasFlag(ResourceType.Highspeed));
        }
    }

    internal class ConstantsGlobal : ASOM_v04.ConstantsGlobal
    {
        public ConstantsGlobal()
        {
            // Global constants are parented by an SWObject translator.
            this.Parent = new SWObject();
        }
    }
}
