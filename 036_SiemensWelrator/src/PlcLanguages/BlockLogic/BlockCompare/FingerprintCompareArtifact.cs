/*
 * Wraps a FingerprintId as a CompareArtifact and reports FingerprintId as its artifact type.
 * Equality compares only the wrapped id with ==, and the hash code comes from the id as well.
 */
using System;
using Siemens.Welrator.PlcLanguages.Fingerprints;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;

public sealed class FingerprintCompareArtifact : CompareArtifact
{
    public override Type ArtifactType => typeof(FingerprintId);

    public FingerprintId Artifact { get; }

    public FingerprintCompareArtifact(FingerprintId artifact) => Artifact = artifact;

    public override bool Equals(CompareArtifact otherObj)
    {
        // Null or a wrapper of another artifact kind yields false.
        return otherObj is FingerprintCompareArtifact otherArtifact && Artifact == otherArtifact.Artifact;
    }

    public override bool Equals(object otherObj)
    {
        return otherObj is FingerprintCompareArtifact otherArtifact && Equals(otherArtifact);
    }

    public override int GetHashCode()
    {
        return Artifact.GetHashCode();
    }
}
