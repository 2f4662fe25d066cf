/// <summary>
/// An enum with one member, None, whose value is 0.
/// </summary>
public enum CancelMovieAction
{
    None
}
