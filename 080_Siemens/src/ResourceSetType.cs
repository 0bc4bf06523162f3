/// <summary>
/// Project resource names used by one builder
/// </summary>
public enum ResourceSetType
{
    /// <summary>SingleResource</summary>
    SingleResource,
    /// <summary>SetOfResources</summary>
    SetOfResources,
    /// <summary>None</summary>
    None
}
