/*
 * Base for transformers that run as a chain: EStoAS first runs the Parent transformer, if one is
 * set, and stops with the parent's result if that failed. It then runs this transformer's own
 * TransformEStoAS. By default Parent is unset and TransformEStoAS succeeds without writing
 * anything, so derived classes override TransformEStoAS to add their own step.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform
{
    /// <summary>
    /// Base class for transformers based on other transformes
    /// </summary>
    /// <typeparam name="TParentTransformer">Type pointer to the nested transformer</typeparam>
    internal class Transformer<TParentTransformer>
        : ITransformer
        where TParentTransformer : ITransformer
    {
        /// <summary>
        /// Set after construction; while unset, only this transformer's own step runs.
        /// </summary>
        internal TParentTransformer Parent { get; set; }

        public Transformer()
        {
            Parent = default;
        }


        /// <summary>
        /// Parent steps run before the own step, so output from ancestors comes first. A failure in
        /// any ancestor skips every later step.
        /// </summary>
        public virtual IDataAccessResult EStoAS(
            Automation.ObjectFrame.ICoreObject esObject,
            IASObjectSimpleWriter writer,
            ILoadContextWithoutOms transformator)
        {
            IDataAccessResult result;
            if (Parent != null)
            {
                result = Parent.EStoAS(esObject, writer, transformator);
                if (result.Failed)
                {
                    return result;
                }
            }
            result = TransformEStoAS(esObject, writer, transformator);
            return result;
        }

        /// <summary>
        /// This method implements the behavoir of the transformer itself.
        /// </summary>
        internal virtual IDataAccessResult TransformEStoAS(
            Automation.ObjectFrame.ICoreObject esObject,
            IASObjectSimpleWriter writer,
            ILoadContextWithoutOms transformator)
        {
            // The default step writes nothing and succeeds.
            return DataAccessResult.Success();
        }

    }
}
