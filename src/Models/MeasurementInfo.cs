/*
 * Measurement result types that report their values as rows of named columns. AngleInfo carries
 * one angle and reports it as a single column. AreaIncrementInfo extends a rectangle result with
 * an optional reference area and a validity flag, and rebuilds the rectangle's columns so that the
 * area comparison comes first. Both implement Clone by calling their own copy constructor, which
 * copies the added fields after the base copy.
 */
using Emgu.CV.Structure;
using GALMEZA.CommonModels.Columnizable;
using GALMEZA.Mathematics;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.DB.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Point = System.Drawing.Point;

namespace GALMEZA.Vision.Core.Models
{
    public class AngleInfo : ShapeInfoBase
    {
        public double Angle { get; protected set; }
        public AngleInfo(double angle) : base(0, 0, 0, null)
        {
            Angle = angle;
        }
        public AngleInfo(AngleInfo basedOn) : base(basedOn, true)
        {
            Angle = basedOn.Angle;
        }

        public override object Clone()
        {
            return new AngleInfo(this);
        }

        public override IEnumerable<RowColumnValue> GetColumnizableValues()
        {
            return new List<RowColumnValue>()
            {
                new RowColumnValue($"Angle º",this.Angle)
            };
        }
    }
    public class AreaIncrementInfo : RectangleInfo
    {
        private const string NoReferenceAreaColumnValue = "N/A";
        public double? ReferenceArea { get; protected set; }

        /// <summary>
        /// The value is computed on each read and not stored: Area minus ReferenceArea, so an area
        /// of 150 with a reference of 100 gives 50. Without a reference it is null.
        /// </summary>
        public double? AreaIncrement
        {
            get
            {
                double? refInfo = this.ReferenceArea;
                if (refInfo.HasValue)
                {
                    return this.Area - refInfo.Value;
                }

                return null;
            }
        }
        public bool IsValidIncrement { get; protected set; }

        public AreaIncrementInfo(RectangleInfo rectangleInfo, double? referenceArea, bool isValidIncrement) : base(rectangleInfo)
        {
            ReferenceArea = referenceArea;
            this.IsValidIncrement = isValidIncrement;
        }
        /// <summary>
        /// Builds a result with no reference area and IsValidIncrement false, so AreaIncrement is
        /// null and both area columns show N/A.
        /// </summary>
        public static AreaIncrementInfo GenerateInvalidAreaIncrementInfo(RectangleInfo rectangle)
        {
            return new AreaIncrementInfo(rectangle, null, false);
        }

        public AreaIncrementInfo(AreaIncrementInfo basedOn) : base(basedOn)
        {
            ReferenceArea = basedOn.ReferenceArea;
            this.IsValidIncrement = basedOn.IsValidIncrement;
        }

        /// <summary>
        /// Takes the base rectangle columns and pulls out the area column. It then rebuilds the
        /// list as Reference Area, Area, Area Increment and Is Valid Increment, followed by the
        /// remaining rectangle columns in their original order.
        /// </summary>
        public override IEnumerable<RowColumnValue> GetColumnizableValues()
        {
            List<RowColumnValue> rectColumnValues = base.GetColumnizableValues().ToList();
            RowColumnValue areaColumn = rectColumnValues.Find(s => s.ColumnName.Equals(AreaColumnName));
            // The reordering needs the base class to emit a column named AreaColumnName. Without
            // it there is no area to place, so the call fails.
            if (areaColumn == null)
            {
                throw new InvalidOperationException("Could not find a valid row column value with the name 'Area'.");
            }

            rectColumnValues.Remove(areaColumn);

            List<RowColumnValue> roiShapeInfoColumns = new List<RowColumnValue>();

            roiShapeInfoColumns.Add(new RowColumnValue("Reference Area", ReferenceArea?.ToString() ?? NoReferenceAreaColumnValue));
            roiShapeInfoColumns.Add(areaColumn);
            roiShapeInfoColumns.Add(new RowColumnValue("Area Increment", (this.AreaIncrement?.ToString() ?? NoReferenceAreaColumnValue)));
            roiShapeInfoColumns.Add(new RowColumnValue("Is Valid Increment", this.IsValidIncrement));
            roiShapeInfoColumns.AddRange(rectColumnValues);

            return roiShapeInfoColumns;
        }

        public override object Clone()
        {
            return new AreaIncrementInfo(this);
        }

    }
}
