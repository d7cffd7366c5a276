namespace GALMEZA.Vision.DB.Services;

/// <summary>
/// Change state of a tracked database element since it was loaded.
/// </summary>
public enum ElementState
{
    Unchanged,
    Added,
    Modified,
    Deleted
}
