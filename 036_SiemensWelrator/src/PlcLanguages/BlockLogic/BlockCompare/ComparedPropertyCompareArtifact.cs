/*
 * Wraps a ComparedProperty as a CompareArtifact and reports ComparedProperty as its artifact type.
 * Two wrappers are equal when their wrapped properties compare equal with ==, and hashing uses
 * only the wrapped property.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;

public sealed class ComparedPropertyCompareArtifact : CompareArtifact
{
    public override Type ArtifactType => typeof(ComparedProperty);

    public ComparedProperty Artifact { get; }

    public ComparedPropertyCompareArtifact(ComparedProperty artifact) => Artifact = artifact;

    public override bool Equals(CompareArtifact otherObject)
    {
        // Null or any other artifact kind is unequal, so artifacts of different types never match.
        if (!(otherObject is ComparedPropertyCompareArtifact otherArtifact))
            return false;
        return Artifact == otherArtifact.Artifact;
    }

    /// <summary>
    /// Delegates to the typed overload, so both Equals paths give the same answer.
    /// </summary>
    public override bool Equals(object otherObj)
    {
        return otherObj is ComparedPropertyCompareArtifact otherArtifact && Equals(otherArtifact);
    }

    public override int GetHashCode()
    {
        return Artifact.GetHashCode();
    }
}
