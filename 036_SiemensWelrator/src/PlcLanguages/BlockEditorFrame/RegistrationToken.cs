using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame;

/// <summary>
/// Type that acts as a unique token for a registration in <see cref="BlockEditorFrameApplication"/>.
/// Assuming the same object is never passed to "Unregister" twice, it's indistinguishable from any other object like
/// a <see cref="Guid"/> or plain <see cref="object"/>.
/// Having a separate type is arguably just better documentation in the end.
/// </summary>
[System.Diagnostics.DebuggerDisplay("RegistrationToken ({m_Guid})")]
public sealed class RegistrationToken : IEquatable<RegistrationToken>
{
    /// <summary>
    /// Each instance draws a fresh Guid that never changes, so Guid equality matches only the same
    /// registration.
    /// </summary>
    private readonly Guid m_Guid = Guid.NewGuid();

    /// <inheritdoc />
    public bool Equals(RegistrationToken other)
    {
        if (other == null)
        {
            return false;
        }

        return other.m_Guid == m_Guid;
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        return m_Guid.GetHashCode();
    }

    /// <inheritdoc />
    public override bool Equals(object obj)
    {
        // Objects of any other type become null through 'as' and therefore compare unequal.
        return this.Equals(obj as RegistrationToken);
    }

}
