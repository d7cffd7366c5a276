using Emgu.CV;
using Emgu.CV.Structure;

namespace GALMEZA.Vision.Models.ProcessResults;

/// <summary>
/// Base of results that pass when the found value compares right with an expected one.
/// </summary>
public abstract class ProcessComparableResultBase<T> : ProcessResultBase
{
    /// <summary>The value found by the inspection.</summary>
    public T Value { get; private set; }

    /// <summary>The value the inspection expects.</summary>
    public T Expected { get; }

    /// <summary>
    /// Creates the result with the found and the expected value.
    /// </summary>
    protected ProcessComparableResultBase(ProcessType processType, Image<Bgr, byte> image, T value, T expected,
        IEnumerable<VisionObject> objects = null, string details = null)
        : base(processType, image, objects, details)
    {
        Value = value;
        Expected = expected;
    }

    /// <summary>True when the value matches the expected one; equality unless overridden.</summary>
    public virtual bool CompareValues(T value, T expectedValue)
    {
        return EqualityComparer<T>.Default.Equals(value, expectedValue);
    }

    /// <summary>Compares the current value with the expected one.</summary>
    public override bool Judge()
    {
        return CompareValues(Value, Expected);
    }

    /// <summary>Replaces the found value.</summary>
    public virtual void SetValue(T newValue)
    {
        Value = newValue;
    }
}
