/// <summary>
/// An enum with one member, StartToEndCycled, whose value is 0.
/// </summary>
public enum ChangeType
{
    StartToEndCycled
}
