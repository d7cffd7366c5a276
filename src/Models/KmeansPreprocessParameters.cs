/*
 * Holds k-means clustering settings for a preprocessing step: the cluster count, the maximum
 * number of iterations and a convergence epsilon. The static catalog gives defaults of 2, 10000
 * and 0.01 with their ranges at positions 0 to 2, and LoadParameters reads a stored value list by
 * those positions. Attempts is not stored; it is computed from the cluster count each time it is
 * read.
 */
using System;

using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Vision.DB;
using GALMEZA.Extensions;

using System.Collections.Generic;


namespace GALMEZA.Vision.Core.Models;

public class KmeansPreprocessParameters : VisionPreprocessParameters
{
    public const int CentroidsDefaultValue = 2;
    public const int MaxIterationsDefaultValue = 10000;
    public const double EpsilonDefaultValue = 0.01;

    public const int CentroidsMinValue = 2;
    public const int CentroidsMaxValue = 10;
    public const int MaxIterationsMinValue = 100;
    public const int MaxIterationsMaxValue = 1_000_000;
    public const double EpsilonMinValue = 1e-3;
    public const double EpsilonMaxValue = 1_000;

    public const int CentroidsPosition = 0;
    public const int MaxIterationsPosition = 1;
    public const int EpsilonPosition = 2;

    public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic =
        [
        new ParameterBase(
            "numberOfClusters",
            DataType.Int32,
            defaultValue: CentroidsDefaultValue,
            minValue: CentroidsMinValue,
            maxValue: CentroidsMaxValue,
            position: CentroidsPosition),
        new ParameterBase(
            "maxIterations",
            DataType.Int32,
            defaultValue: MaxIterationsDefaultValue,
            minValue: MaxIterationsMinValue,
            maxValue: MaxIterationsMaxValue,
            position: MaxIterationsPosition),
        new ParameterBase(
            "epsilon",
            DataType.Double,
            defaultValue: EpsilonDefaultValue,
            minValue: EpsilonMinValue,
            maxValue: EpsilonMaxValue,
            position: EpsilonPosition)
        ];

    public int Centroids { get; protected set; }
    public int MaxIterations { get; protected set; }
    public double Epsilon { get; protected set; }

    /// <summary>
    /// Twice the cluster count, with a floor of 2: Centroids 2 gives 4, Centroids 10 gives 20, and
    /// 0 or 1 gives 2.
    /// </summary>
    public int Attempts => Math.Max(2, 2 * Centroids);


    public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

    public KmeansPreprocessParameters() : base()
    {
        Centroids = CentroidsDefaultValue;
        MaxIterations = MaxIterationsDefaultValue;
        Epsilon = EpsilonDefaultValue;
    }

    /// <summary>
    /// Assigns the three values as given; this constructor checks none of the catalog ranges.
    /// </summary>
    public KmeansPreprocessParameters(
        int centroids,
        int maxIterations,
        double epsilon) : base()
    {
        Centroids = centroids;
        MaxIterations = maxIterations;
        Epsilon = epsilon;
    }

    /// <summary>
    /// Indices 0, 1 and 2 hold the cluster count, the iteration limit and epsilon, parsed as int,
    /// int and double. Attempts follows any new Centroids value automatically.
    /// </summary>
    protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
    {
        Centroids = paramList[CentroidsPosition].Value.Parse<int>();
        MaxIterations = paramList[MaxIterationsPosition].Value.Parse<int>();
        Epsilon = paramList[EpsilonPosition].Value.Parse<double>();
    }
}
