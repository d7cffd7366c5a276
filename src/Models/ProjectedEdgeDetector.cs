using GALMEZA.Mathematics;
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
  public class ProjectedEdgeDetector
  {
    /// <summary>
    /// Gets the edge sensitivity value being used in the processing.
    /// </summary>
    public double EdgeSensitivity { get; }

    /// <summary>
    /// Gets the value an edge peak must reach to be valid.
    /// </summary>
    public double EdgeThreshold { get; }

    private readonly int[] _signs;
    private readonly EdgeScanSense _sense;
    private readonly EdgeTransitionDirections _direction;
    private readonly int _maxEdgesAllowed;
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
    /// Initializes a new <see cref="ProjectedEdgeDetector"/>.
    /// </summary>
    /// <param name="diffVector">Intensity values.</param>
    /// <param name="signs">Derivative sign per value: +1 dark to light, -1 light to dark (in the scan sense).</param>
    /// <param name="edgeSensitivity">Edge sensitivity (%).</param>
    /// <param name="flatThreshold">Flat threshold value.</param>
    /// <param name="projection">The axis the profile runs along.</param>
    /// <param name="sense">The scan sense; the first edges in it are kept when there are too many.</param>
    /// <param name="direction">The transition directions to keep.</param>
    /// <param name="maxEdgesAllowed">Maximum number of valid edges.</param>
    /// <param name="secondAxisPosition">Position of the edges on the other axis.</param>
    public ProjectedEdgeDetector(double[] diffVector, int[] signs, double edgeSensitivity, double flatThreshold, ImageProjection projection,
      EdgeScanSense sense, EdgeTransitionDirections direction, int maxEdgesAllowed, double secondAxisPosition)
    {
      if (diffVector is null) { throw new ArgumentNullException(nameof(diffVector)); }
      if (diffVector.Length == 0) { throw new InvalidOperationException("Vector is empty."); }
      if (!GeometryUtilities.IsInRange(edgeSensitivity, 0.0, 100.0)) { throw new ArgumentOutOfRangeException(nameof(edgeSensitivity), edgeSensitivity, "Edge sensitivity (%) must be between 0 and 100."); }
      if (!GeometryUtilities.IsInRange(flatThreshold, 0.0, 255.0)) { throw new ArgumentOutOfRangeException(nameof(flatThreshold), flatThreshold, "Flat threshold must be between 0 and 255."); }
      _edgeTravelData = new(diffVector, flatThreshold, projection, secondAxisPosition);
      _signs = signs ?? throw new ArgumentNullException(nameof(signs));
      _sense = sense;
      _direction = direction;
      _maxEdgesAllowed = maxEdgesAllowed;
      _validEdges = new();
      _rejectedEdges = new();
      EdgeSensitivity = edgeSensitivity;
      // The threshold is relative to the largest value in the vector. For example, 40 % of a
      // maximum of 200 gives 80.
      EdgeThreshold = edgeSensitivity * diffVector.Max() / 100.0;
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
        if (edge.Value < EdgeThreshold) { _rejectedEdges.Add(edge); }
        else { _validEdges.Add(edge); }
      }
      // Edges are found in profile order; the first ones in the scan sense are kept.
      if (_sense == EdgeScanSense.Backward) { _validEdges.Reverse(); }
      if (_validEdges.Count > _maxEdgesAllowed)
      {
        _rejectedEdges.AddRange(_validEdges.Skip(_maxEdgesAllowed));
        _validEdges.RemoveRange(_maxEdgesAllowed, _validEdges.Count - _maxEdgesAllowed);
      }
    }

    private bool HasWantedTransition(int peakIndex)
    {
      var transition = Math.Sign(_signs[peakIndex]) switch
      {
        > 0 => EdgeTransitionDirections.DarkToLight,
        < 0 => EdgeTransitionDirections.LightToDark,
        _ => (EdgeTransitionDirections)0
      };
      return (_direction & transition) != 0;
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
            bool wanted = HasWantedTransition(_edgeTravelData.PeakIndex!.Value);
            // Clearing the indices after each edge makes the next curve start from scratch. The
            // finishing sample is already flat, so the state matches.
            _edgeTravelData.Restart();
            if (wanted) { result.Add(edge); }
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

      public ImageProjection Projection { get; }

      public double SecondAxisPosition { get; }

      public EdgeProcessState State { get; private set; }
      public int? CurveStartIndex { get; private set; }
      public int? PeakIndex { get; private set; }

      public EdgeProcessData(
          double[] diffVector,
          double flatThreshold,
          ImageProjection projection,
          double secondAxisPosition)
      {
        // Arguments check.
        if (diffVector is null) { throw new ArgumentNullException(nameof(diffVector)); }
        // Initialization
        _diffVector = diffVector;
        FlatThreshold = flatThreshold;
        Projection = projection;
        SecondAxisPosition = secondAxisPosition;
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
        double previous = GeometryUtilities.IsInRange(previousIndex, lowerIndex, upperIndex) ? GetPixelValue(previousIndex) : peak;

        // Get the next value.
        int nextIndex = peakIndex + 1;
        double next = GeometryUtilities.IsInRange(nextIndex, lowerIndex, upperIndex) ? GetPixelValue(nextIndex) : peak;

        // Interpolate the peak index.
        double position = Math.Round(InterpolatePeakPosition(peakIndex, previous, peak, next), EdgeDataPrecisionDigits);

        // Round the peak value.
        peak = Math.Round(peak, EdgeDataPrecisionDigits);

        // Calculate the curve length.
        double length = curveFinishIndex - curveStartIndex;

        // Return the detected edge.
        return new DetectedEdge(position, peak, length, Projection, SecondAxisPosition);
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
      double nextValue)
    {
      // Three equal values have no curvature and the peak stays at the sample.
      double curvature = nextValue - 2.0 * value + previousValue;
      return curvature == 0.0 ? 0.0 : 0.5 * (previousValue - nextValue) / curvature;
    }
  }
}
