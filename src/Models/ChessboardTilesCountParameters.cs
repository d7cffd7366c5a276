/*
 * Holds the expected row count, the expected column count and a circle radius for a chessboard
 * tile-counting step. The catalog lists these three integer settings with their defaults, bounds
 * and positions. The constructors set them from the defaults, from explicit values or from another
 * instance. LoadParameters refills them from a stored list indexed by the same position constants.
 */
using System.Collections.Generic;

using static GALMEZA.CommonModels.DataType;
using static GALMEZA.CommonModels.ParityType;
using static GALMEZA.Extensions.ParsingExtensions;

using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Models;

public class ChessboardTilesCountParameters : VisionProcessParameters
{
    public const int ExpectedRowsDefaultValue = 4;
    public const int ExpectedColumnsDefaultValue = 4;
    public const int CircleRadiusDefaultValue = 2;
    
    public const int ExpectedRowsPosition = 0;
    public const int ExpectedColumnsPosition = 1;
    public const int CircleRadiusPosition = 2;

    public int ExpectedRows { get; protected set; }
    public int ExpectedColumns { get; protected set; }
    public int CircleRadius { get; protected set; }
    
    /// <summary>
    /// For rows and columns, the default of 4 is also passed in the slot that takes 1 for
    /// circleRadius, so the smallest grid the catalog describes is 4 by 4. byte.MaxValue caps all
    /// three settings at 255.
    /// </summary>
    public static readonly List<ParameterBase> ParameterCatalogStatic = new()
    {
        new ("rowsExpected", DataType.Int32, ExpectedRowsDefaultValue, ExpectedRowsDefaultValue, byte.MaxValue, position: ExpectedRowsPosition),
        new ("colsExpected", DataType.Int32, ExpectedColumnsDefaultValue, ExpectedColumnsDefaultValue, byte.MaxValue, position: ExpectedColumnsPosition),
        new ("circleRadius", DataType.Int32, CircleRadiusDefaultValue, 1, byte.MaxValue, position: CircleRadiusPosition),
    };
    
    public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

    public ChessboardTilesCountParameters()
    {
        ExpectedRows = ExpectedRowsDefaultValue;
        ExpectedColumns = ExpectedColumnsDefaultValue;
        CircleRadius = CircleRadiusDefaultValue;
    }

    public ChessboardTilesCountParameters(int expectedRows, int expectedColumns, int circleRadius)
    {
        ExpectedRows = expectedRows;
        ExpectedColumns = expectedColumns;
        CircleRadius = circleRadius;
    }
    
    /// <summary>
    /// A null source throws ArgumentNullException before any property is read.
    /// </summary>
    public ChessboardTilesCountParameters(ChessboardTilesCountParameters basedOn)
    {
        System.ArgumentNullException.ThrowIfNull(basedOn);
        
        ExpectedRows = basedOn.ExpectedRows;
        ExpectedColumns = basedOn.ExpectedColumns;
        CircleRadius = basedOn.CircleRadius;
    }

    /// <summary>
    /// A null paramList is rejected up front. Otherwise entries 0, 1 and 2 are parsed as integers
    /// into rows, columns and radius, matching the catalog positions.
    /// </summary>
    protected override void LoadParameters(IList<ProcessParamValue> paramList)
    {
        System.ArgumentNullException.ThrowIfNull(paramList);

        ExpectedRows = paramList[ExpectedRowsPosition].Value.Parse<int>();
        ExpectedColumns = paramList[ExpectedColumnsPosition].Value.Parse<int>();
        CircleRadius = paramList[CircleRadiusPosition].Value.Parse<int>();
    }
    
    public override object Clone() => new ChessboardTilesCountParameters(this);
}
