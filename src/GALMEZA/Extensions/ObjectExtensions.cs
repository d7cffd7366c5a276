namespace GALMEZA.Extensions;

/// <summary>
/// Extensions that apply to any value.
/// </summary>
public static class ObjectExtensions
{
    /// <summary>
    /// Applies <paramref name="whenTrue"/> to the source when the condition holds, otherwise <paramref name="whenFalse"/>.
    /// </summary>
    public static TResult When<T, TResult>(this T source, bool condition, Func<T, TResult> whenTrue, Func<T, TResult> whenFalse)
    {
        return condition ? whenTrue(source) : whenFalse(source);
    }
}
