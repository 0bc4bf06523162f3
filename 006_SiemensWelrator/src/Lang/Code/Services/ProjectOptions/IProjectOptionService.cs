/*
 * Typed project option access in which each value is keyed by an option plus a context object.
 */
namespace Siemens.Welrator.Lang.Code.Services.ProjectOptions;

public interface IProjectOptionService
{
    T GetValue<T>(ProjectOption<T> option, object context);

    void SetValue<T>(ProjectOption<T> option, object context, T value);

    bool TryGetValue<T>(ProjectOption<T> option, object context, out T value);

    void Remove<T>(ProjectOption<T> option, object context);
}
