/*
 * Computes how far an annulus ROI's arc, or a rotated box, can reach while staying inside a limits
 * box. The annulus helpers find the arc's extreme coordinate on one side, or clamp an angle resize
 * by stepping one degree at a time and testing each candidate's enclosing box against the limits.
 * The rotation helpers do the same for rectangles: they grow the rotation delta from zero until
 * the rotated enclosing box no longer fits. The GetRotationData overloads turn an angle
 * difference, a pair of angles or two points around a center into a direction and a delta of at
 * most 180 degrees.
 */
using GALMEZA.CommonModels.Geometry;
using GALMEZA.Extensions;
using GALMEZA.Mathematics;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;

namespace GALMEZA.Vision.Core.Utilities.ROI;

public static class ArcUtilities
{
    /// <summary>
    /// Returns the coordinate of the given side of the arc's extent. It throws on a null annulus or
    /// on null or empty points, so the Min/Max in GetLimit always has data.
    /// </summary>
    public static double GetAnnulusLimit(IAnnulusRoi arcDefinition, IEnumerable<PointD> absPoints, Limit selectedLimit)
    {
        if (arcDefinition is null)
        {
            throw new ArgumentNullException(nameof(arcDefinition), "Could not get arc boundary, arc point angle definition is null.");
        }
        if (absPoints is null || !absPoints.Any())
        {
            throw new ArgumentException("Could not get arc boundary, absolute points are empty.");
        }

        double angle;
        Axis axis;
        bool isMinBoundary;

        // Each side maps to the angle where the full circle would touch it, plus an axis and
        // whether the side is the smaller value. Top counts as minimum Y, so Y grows downward, and
        // Bottom is maximum Y at 270.
        switch (selectedLimit)
        {
            case Limit.Top:
                angle = 90;
                axis = Axis.Y;
                isMinBoundary = true;
                break;
            case Limit.Left:
                angle = 180;
                axis = Axis.X;
                isMinBoundary = true;
                break;
            case Limit.Right:
                angle = 0;
                axis = Axis.X;
                isMinBoundary = false;
                break;
            case Limit.Bottom:
                angle = 270;
                axis = Axis.Y;
                isMinBoundary = false;
                break;
            default:
                throw new ArgumentException($"Limit \"{selectedLimit}\" is not valid.", nameof(selectedLimit));
        }

        return GetLimit(arcDefinition, absPoints, angle, axis, isMinBoundary);
    }

    private static double GetLimit(IAnnulusRoi arcDefinition, IEnumerable<PointD> definitionPoins, double theta, Axis selectedAxis, bool isMinBoundary)
    {
        // If theta lies within the arc's start-end range, the outer circle reaches that side, so
        // the result is center ± OuterRadius. Example: Top, center Y 50, radius 20 gives 30.
        // Otherwise the extreme comes from the supplied points, taking the Min or Max of their X
        // or Y.
        return GeometryUtilities.IsArcInRange(theta, arcDefinition.ThetaStart, arcDefinition.ThetaEnd) ?
            (selectedAxis == Axis.X ? (arcDefinition.Center.X).When(isMinBoundary, value => value - arcDefinition.OuterRadius, value => value + arcDefinition.OuterRadius) :
            (arcDefinition.Center.Y).When(isMinBoundary, value => value - arcDefinition.OuterRadius, value => value + arcDefinition.OuterRadius)) :
            (definitionPoins.When(selectedAxis == Axis.X, points => points.Select(p => p.X), points => points.Select(p => p.Y))).When(isMinBoundary, values => values.Min(), values => values.Max());
    }

    /// <summary>
    /// Returns the angle the selected arc end may move to, as close to NewAngle as the limits
    /// allow, or the current angle when they are equal.
    /// </summary>
    public static double GetValidArc(IAnnulusRoi annulus, AnnulusAngleResizeModel resizeModel, IBox limits, double boxMargin = 0)
    {
        RotationOrientation rotOrientation = RotationOrientation.CounterClockwise;
        var targetAngle = GeometryUtilities.GetFormattedAngleTo360(resizeModel.NewAngle);
        var startAngle = GeometryUtilities.GetFormattedAngleTo360(annulus.GetAngle(resizeModel.SelectedAngle));
        if (targetAngle == startAngle)
        {
            return startAngle;
        }

        (RotationOrientation orientation, int delta) = GetRotationData(startAngle, targetAngle, rotOrientation);
        // The full target is tried first, so the stepping loop runs only when the requested arc
        // does not fit.
        if (IsValidArc(annulus, resizeModel, limits, boxMargin))
        {
            return targetAngle;
        }
        double validAngle = startAngle;

        // stepsBackward is set when the short way round is clockwise. Example: start 10, target
        // 350 gives an end-start of 340, which is over 180, so the loop steps down through 9, 8
        // and so on.
        var stepsBackward = orientation != rotOrientation;
        for (int i = 0; i < delta; i++)
        {
            // validAngle is the last angle accepted, and the test looks one degree further. At the
            // first failing test the loop breaks, leaving validAngle at the furthest angle that
            // fit.
            validAngle = startAngle + (stepsBackward ? -i : +i);
            AnnulusAngleResizeModel validResizeModel = new AnnulusAngleResizeModel(resizeModel.SelectedAngle,
                                                                                   validAngle + (stepsBackward ? -1 : +1));
            if (IsValidArc(annulus, validResizeModel, limits, boxMargin) == false)
            {
                break;
            }
        }
        // Stepping backward can go below zero, so the result is passed through
        // GetFormattedAngleTo360 again.
        return GeometryUtilities.GetFormattedAngleTo360(validAngle);
    }

    public static bool IsValidArc(IAnnulusRoi annulus, AnnulusAngleResizeModel resizeModel, IBox limits, double margin)
    {
        IBox enclosingBox = BoxUtilities.GetAnnulusEnclosingBoxCopy(annulus, resizeModel, margin);
        return new BoundingBox(limits).Contains(enclosingBox, true);
    }

    public static bool IsValidRotationDeltaRange(IBox rectangle, IBox limits, int rotationStartInDegrees, int deltaInDegrees, RotationOrientation orientation,
                                                 RotationOrientation positiveDirection)
    {
        // A zero delta means no movement, so only the starting rotation itself is checked.
        deltaInDegrees = (int)GeometryUtilities.GetFormattedAngleTo360(deltaInDegrees);
        rotationStartInDegrees = (int)GeometryUtilities.GetFormattedAngleTo360(rotationStartInDegrees);
        if (deltaInDegrees == 0)
        {
            return IsValidRotation(rectangle, limits, rotationStartInDegrees);
        }
        return deltaInDegrees <= GetValidRotationDelta(rectangle, limits, rotationStartInDegrees, deltaInDegrees, orientation, positiveDirection);
    }

    public static int GetValidRotationDelta(IBox rectangle, IBox limits, int rotationStartInDegrees, int deltaInDegrees, RotationOrientation orientation,
                                            RotationOrientation positiveDirection)
    {
        deltaInDegrees = (int)GeometryUtilities.GetFormattedAngleTo360(deltaInDegrees);
        rotationStartInDegrees = (int)GeometryUtilities.GetFormattedAngleTo360(rotationStartInDegrees);
        if (deltaInDegrees == 0)
        {
            return 0;
        }

        // Only rotations up to 180 degrees are tried. Each one is checked at start ± i, signed by
        // whether the orientation matches positiveDirection, and the sum is passed on without
        // wrapping.
        var maxDelta = deltaInDegrees > 180 ? 180 : deltaInDegrees; // force angle to be in boundaries
        for (int i = 0; i <= maxDelta; i++)
        {
            var validDelta = (orientation == positiveDirection) ? i : -i;
            if (!IsValidRotation(rectangle, limits, rotationStartInDegrees + validDelta))
            {
                // Returns the last delta that still fit. If the starting rotation already fails at
                // i = 0, the result is 0.
                return i <= 0 ? 0 : (i - 1);
            }
        }
        return deltaInDegrees;
    }

    public static bool IsValidRotation(IBox rectangle, IBox limits, int rotationInDegrees)
    {
        IBox enclosingBox = BoxUtilities.GetEnclosingBoxCopy(rectangle, rotationInDegrees);
        return new BoundingBox(limits).Contains(enclosingBox, true);
    }

    public static double GetValidRotationDelta(IRotatableBox item, IBox limits, RotationOrientation intentedOrientation, int rotationDelta,
        RotationOrientation PositiveDirection = RotationOrientation.Clockwise)
    {
        var validDeltaAngle = GetValidRotationDelta(item, limits, (int)item.Rotation, rotationDelta, intentedOrientation, PositiveDirection);
        // The magnitude from the integer overload is signed here: it is negative when the intended
        // orientation is opposite to PositiveDirection.
        validDeltaAngle = (intentedOrientation != PositiveDirection) ? -validDeltaAngle : validDeltaAngle;
        return validDeltaAngle;
    }

    private static (RotationOrientation orientation, int delta) GetRotationData(double thetaStart, double thetaEnd, RotationOrientation positiveDirection)
    {
        // Moves the end past the start so the difference is the forward sweep. Example: start 300,
        // end 20 gives end 380 and a sweep of 80.
        while (thetaEnd < thetaStart)
        {
            thetaEnd += 360;
        }
        return GetRotationData(thetaEnd - thetaStart, positiveDirection);
    }

    public static (RotationOrientation orientation, int delta) GetRotationData(double rotationDelta, RotationOrientation positiveDirection)
    {
        // A sweep over 180 is shorter the other way. Example: 270 becomes the opposite orientation
        // with a delta of 90. Exactly 180 keeps positiveDirection, and fractions are truncated.
        if (rotationDelta > 180)
        {
            return (GeometryUtilities.GetOppositeOrientation(positiveDirection), (int)Math.Abs(360 - rotationDelta));
        }
        else
        {
            return (positiveDirection, (int)rotationDelta);
        }
    }

    public static (RotationOrientation orientation, int Delta) GetRotationData(PointD currentPos, PointD lastPos, PointD center,
                                                                               RotationOrientation PositiveDirection = RotationOrientation.Clockwise)
    {
        // The angle at center between the two points is taken in degrees, formatted, truncated to
        // whole degrees and then split into a direction and a delta.
        return GetRotationData((int)GeometryUtilities.GetFormattedAngleTo360(GeometryUtilities.GetAngle(currentPos, lastPos, center, resultInDegrees: true)), PositiveDirection);
    }
}
