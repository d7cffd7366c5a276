/*
 * Holds the allowed and measured pitch count and distance ranges used for judging.
 */
using GALMEZA.Utilities;

namespace GALMEZA.Vision.Models.ProcessResults;

public record EdgePitchProcessedData(Range<int> CountRange, int ActualCount, Range<double> ValidDistanceRange, Range<double> ActualDistanceRange);
