namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// Values follow declaration order from 0, so AcrossThenDown is the default; append new modes at
/// the end to keep the existing numbers.
/// </summary>
public enum BlobCountSweepMode : int
{
    /// <summary>
    /// Sweep from Left to Right then Top to Bottom
    /// </summary>
    AcrossThenDown,

    /// <summary>
    /// Sweep from Left to Right then Bottom to Top
    /// </summary>
    AcrossThenUp,

    /// <summary>
    /// Sweep from Top to Bottom then Left to Right
    /// </summary>
    DownThenAcross,

    /// <summary>
    /// Sweep from Bottom to Up then Left to Right
    /// </summary>
    UpThenAcross,

    /// <summary>
    /// Using a reference point, sweep from there outwards
    /// </summary>
    UseReferencePoint,
    
    /// <summary>
    /// Sorted by Area
    /// </summary>
    Area
}
