using GALMEZA.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime;

namespace GALMEZA.Vision.Core.Models
{
  /// <summary>
  /// Represent an edge processor that uses advanced processing algorithms.
  /// </summary>
  public class AdvancedEdgeProcessor
  {
    /// <summary>
    /// Gets the edge sensitivity value being used in the processing.
    /// </summary>
    public double EdgeSensitivity { get; }

    private readonly double _edgeThreshold;
    private readonly EdgeProcessData _edgeTravelData;
    private readonly List<DetectedEdge> _validEdges;
    private readonly List<DetectedEdge> _rejectedEdges;

    /// <summary>
    /// Gets the valid edges detected.
    /// </summary>
    public IReadOnlyList<DetectedEdge> ValidEdges => _validEdges;

    /// <summary>
    /// Gets the rejected edges detected.
    /// </summary>
    public IReadOnlyList<DetectedEdge> RejectedEdges => _rejectedEdges;

    /// <summary>
    /// Initializes a new <see cref="AdvancedEdgeProcessor"/>.
    /// </summary>
    /// <param name="diffVector">Intensity values.</param>
    /// <param name="edgeSensitivity">Edge sensitivity (%).</param>
    /// <param name="flatThreshold">Flat threshold value.</param>
    public AdvancedEdgeProcessor(double[] diffVector, double edgeSensitivity, double flatThreshold)
    {
      if (diffVector is null) { throw new ArgumentNullException(nameof(diffVector)); }
      if (diffVector.Length == 0) { throw new InvalidOperationException("Vector is empty."); }
      if (!RangeUtils.IsInRange(edgeSensitivity, 0.0, 100.0)) { throw new ArgumentOutOfRangeException(nameof(edgeSensitivity), edgeSensitivity, "Edge sensitivity (%) must be between 0 and 100."); }
      if (!RangeUtils.IsInRange(flatThreshold, 0.0, 255.0)) { throw new ArgumentOutOfRangeException(nameof(flatThreshold), flatThreshold, "Flat threshold must be between 0 and 255."); }
      _edgeTravelData = new(diffVector, flatThreshold);
      _validEdges = new();
      _rejectedEdges = new();
      EdgeSensitivity = edgeSensitivity;
      // The threshold is relative to the largest value in the vector. For example, 40 % of a
      // maximum of 200 gives 80.
      _edgeThreshold = edgeSensitivity * diffVector.Max() / 100.0;
    }

    /// <summary>
    /// Processes the edge data.
    /// </summary>
    public void ProcessEdges()
    {
      // Restore valid / rejected edges.
      _validEdges.Clear();
      _rejectedEdges.Clear();
      // Resetting the state lets the method be called repeatedly with the same results each time.
      _edgeTravelData.Restart();
      var edges = GetAllEdges();
      foreach (var edge in edges)
      {
        // Values below the relative threshold are rejected. Values equal to it are accepted.
        if (edge.Value < _edgeThreshold) { _rejectedEdges.Add(edge); }
        else { _validEdges.Add(edge); }
      }
    }

    private IEnumerable<DetectedEdge> GetAllEdges()
    {
      var result = new List<DetectedEdge>();
      // A curve still above the threshold at the last sample never reaches a flat sample, so it is
      // not reported.
      for (int i = 0; i < _edgeTravelData.Length; i++)
      {
        var partialResult = ProcessEdgeData(_edgeTravelData, i);
        if (partialResult.Found)
        {
          var edge = partialResult.Edge;
          if (edge is not null)
          {
            // Clearing the indices after each edge makes the next curve start from scratch. The
            // finishing sample is already flat, so the state matches.
            _edgeTravelData.Restart();
            result.Add(edge);
          }
        }
      }
      return result;
    }

    private enum EdgeProcessState
    {
      Flat,
      InCurve
    }

    private static EdgeProcessResult ProcessEdgeData(
      EdgeProcessData processingData,
      int index)
    {
      // The transition between the previous and the new state decides the action, so the state
      // must be read before it is updated.
      var prevState = processingData.State;
      processingData.SetNewState(index);
      var currState = processingData.State;
      switch (prevState)
      {
        case EdgeProcessState.Flat:
          // The first sample of a curve is both its start and its initial peak, so a one-sample
          // curve still yields an edge.
          if (currState == EdgeProcessState.InCurve) { processingData.SetPeakStart(index); }
          break;
        case EdgeProcessState.InCurve:
          if (currState == EdgeProcessState.InCurve) { processingData.UpdatePeak(index); }
          else { return EdgeProcessResult.GetValidEdgeResult(processingData.GenerateEdgeData(index)); }
          break;
      }
      return EdgeProcessResult.Unfinished;
    }

    private record EdgeProcessResult(bool Found, DetectedEdge? Edge)
    {
      public static readonly EdgeProcessResult Unfinished = new(Found: false, null);
      public static EdgeProcessResult GetValidEdgeResult(DetectedEdge edge) => new(Found: true, edge);
    }

    private record EdgeProcessData
    {
      public const int EdgeDataPrecisionDigits = 3;

      private readonly double[] _diffVector;

      public int Length => _diffVector.Length;

      public double FlatThreshold { get; }

      public EdgeProcessState State { get; private set; }
      public int? CurveStartIndex { get; private set; }
      public int? PeakIndex { get; private set; }

      public EdgeProcessData(
          double[] diffVector,
          double flatThreshold)
      {
        // Arguments check.
        if (diffVector is null) { throw new ArgumentNullException(nameof(diffVector)); }
        // Initialization
        _diffVector = diffVector;
        FlatThreshold = flatThreshold;
        this.Restart();
      }

      public double GetPixelValue(int index) => _diffVector[index];

      public void SetNewState(int index)
      {
        State = GetEdgeState(GetPixelValue(index), FlatThreshold);
      }

      private static EdgeProcessState GetEdgeState(double value, double flatThreshold)
      {
        // A value exactly equal to the threshold counts as part of a curve.
        if (value < flatThreshold) { return EdgeProcessState.Flat; }
        else { return EdgeProcessState.InCurve; }
      }


      public void SetPeakStart(int index)
      {
        CurveStartIndex = index;
        PeakIndex = index;
      }

      public void UpdatePeak(int index)
      {
        if (PeakIndex is null) { throw new InvalidOperationException("Peak update is requested but current index is null."); }
        if (CurveStartIndex is null) { throw new InvalidOperationException("Curve start index must be set to update the peak value."); }
        // Guards against updating a peak with an index that lies before the current curve.
        if (CurveStartIndex > index) { throw new InvalidOperationException($"Index should be greater than the curve start index. Start index: {CurveStartIndex}. Update index: {index}."); }
        double current = GetPixelValue(index);
        var peakIndex = PeakIndex.Value;
        // A strict comparison keeps the first of several equal maxima as the peak.
        if (current > GetPixelValue(peakIndex))
        {
          PeakIndex = index;
        }
      }

      public DetectedEdge GenerateEdgeData(int curveFinishIndex)
      {
        // Arguments checks.
        if (PeakIndex is not int peakIndex) { throw new InvalidOperationException("Peak index is null."); }
        if (CurveStartIndex is not int curveStartIndex) { throw new InvalidOperationException("Curve start index is null."); }
        if (CurveStartIndex > curveFinishIndex) { throw new InvalidOperationException($"Curve length < 0. Start index: {CurveStartIndex}, finish index: {curveFinishIndex}."); }

        // Constants
        int lowerIndex = 0;
        int upperIndex = Length - 1;

        // Get the peak value.
        double peak = GetPixelValue(peakIndex);

        // Get the previous value.
        int previousIndex = peakIndex - 1;
        // At the vector ends the missing neighbour is replaced by the peak itself, so the fit uses
        // only the one real neighbour.
        double previous = RangeUtils.IsInRange(previousIndex, lowerIndex, upperIndex) ? GetPixelValue(previousIndex) : peak;

        // Get the next value.
        int nextIndex = peakIndex + 1;
        double next = RangeUtils.IsInRange(nextIndex, lowerIndex, upperIndex) ? GetPixelValue(nextIndex) : peak;

        // Interpolate the peak index.
        double position = Math.Round(InterpolatePeakPosition(peakIndex, previous, peak, next), EdgeDataPrecisionDigits);

        // Round the peak value.
        peak = Math.Round(peak, EdgeDataPrecisionDigits);

        // Calculate the curve length.
        double length = curveFinishIndex - curveStartIndex;

        // Return the detected edge.
        return new DetectedEdge(position, peak, length);
      }

      public void Restart()
      {
        CurveStartIndex = null;
        PeakIndex = null;
        State = EdgeProcessState.Flat;
      }
    }

    private static double InterpolatePeakPosition(
      int discretePosition,
      double previousValue,
      double value,
      double nextValue)
      => discretePosition + 0.5 + GetDeltaPosition(previousValue, value, nextValue);

    private static double GetDeltaPosition(
      double previousValue,
      double value,
      double nextValue) => 0.5 * (previousValue - nextValue) / (nextValue - 2.0 * value + previousValue);
  }
}
