/*
 * Carries a command id and its arguments, as CommandArgs does, plus the CommandMode that says how
 * the command is dispatched and a flag for whether it is passed between instances. The type is
 * marked for Utah serialization.
 */
using System.Diagnostics.CodeAnalysis;

using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;

namespace Siemens.Welrator.Hmi.Utah.Framework;

[UtahSerializable]
public class CommandArgsForSmartStart : CommandArgs
{
    protected CommandMode mode;

    protected bool isPassedBetweenInstances;

    #pragma warning disable CA1863 // Use 'CompositeFormat'
    /// <summary>
    /// The three-argument constructor below chains here with isPassedBetweenInstances set to true.
    /// </summary>
    public CommandArgsForSmartStart(CommandMode mode, bool isPassedBetweenInstances, string id, object[] args)
        : base(id, args)
    {
        this.isPassedBetweenInstances = isPassedBetweenInstances;
        this.mode = mode;
    }

    /// <summary>
    /// Constructor for new Command.
    /// </summary>
    [SuppressMessage("Globalization", "CA1863:\"CompositeFormat\" zwischenspeichern, um die Leistung der Zeichenfolgenformatierung zu verbessern")]
    public CommandArgsForSmartStart(CommandMode mode, string id, object[] args)
        : this(mode, true, id, args)
    {
    }

    public CommandMode CommandMode => mode;

    public bool IsPassedBetweenInstances => isPassedBetweenInstances;
}
