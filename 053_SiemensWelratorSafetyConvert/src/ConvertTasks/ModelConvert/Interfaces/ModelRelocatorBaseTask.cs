/*
 * Base for model conversion tasks that describe their work as transform descriptors. Run sends the
 * object-type descriptors to the context's object-type transformer, then sends the local and the
 * foreign expando descriptors to the expando transformer, all for the context's CPU. It finally
 * calls an overridable hook. Each descriptor getter returns an empty sequence unless overridden.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Private;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces;

internal abstract class ModelRelocatorBaseTask: BaseConvertTask<ModelConvertContext>
{
    protected virtual IEnumerable<IExpandoTransformDesc<IExpandoAttributeTransformDesc>> GetLocalExpandoTransformDescriptions()
    {
        return Enumerable.Empty<IExpandoTransformDesc<IExpandoAttributeTransformDesc>>();
    }

    protected virtual IEnumerable<IExpandoTransformDesc<IExpandoAttributeRelocateTransformDesc>> GetForeignExpandoTransformDescriptions()
    {
        return Enumerable.Empty<IExpandoTransformDesc<IExpandoAttributeRelocateTransformDesc>>();
    }

    protected virtual IEnumerable<IObjectTypeTransformDesc> GetObjectTypeTransformDescriptions()
    {
        return Enumerable.Empty<IObjectTypeTransformDesc>();
    }

    public override void Run()
    {
        HandleObjectTypeTransformations();
        HandleExpandoTransformations();
        HandleExtentedTransformations();
    }

    /// <summary>
    /// This hook is empty by default, and an override runs after all descriptor transformations
    /// have been applied.
    /// </summary>
    protected virtual void HandleExtentedTransformations()
    {

    }

    private void HandleExpandoTransformations()
    {
        Context.ExpandoTransformer.TransformLocalExpando(Context.Cpu, GetLocalExpandoTransformDescriptions());
        Context.ExpandoTransformer.TransformForeignExpando(Context.Cpu, GetForeignExpandoTransformDescriptions());
    }

    private void HandleObjectTypeTransformations()
    {
        Context.ObjectTypeTransformer.Transform(Context.Cpu, GetObjectTypeTransformDescriptions());
    }
}
