/*
 * Applies user resizes to an annulus region and changes the passed annulus in place, returning
 * whether the edited value actually changed. An angle change can be clamped to a limits box
 * through ArcUtilities and is then passed to ReadjustWithMinimum with MinAngle. A radius change
 * has to keep a gap of more than MinRadiusDifference between the inner and outer radius. Growth of
 * the outer radius is handed to CircleResizeUtilities, so it is also held inside the limits box.
 */
using GALMEZA.CommonModels.Geometry;
using GALMEZA.Extensions;
using GALMEZA.Mathematics;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;

namespace GALMEZA.Vision.Core.Utilities.ROI
{
    public static class AnnulusResizeUtilities
    {
        public const double MinAngle = 5; //5 degree
        public const double MinRadiusDifference = 10;

        public static bool ResizeAngle(IAnnulusRoi centerCoord, AnnulusAngleResizeModel resizeModel, IBox limits = null, double margin = 0)
        {
            var oldAngle = centerCoord.GetAngle(resizeModel.SelectedAngle);
            var validNewAngle = limits == null ? resizeModel.NewAngle : ArcUtilities.GetValidArc(centerCoord, resizeModel, limits, margin);
            centerCoord.SetAngle(validNewAngle, resizeModel.SelectedAngle);
            centerCoord.ReadjustWithMinimum(MinAngle, resizeModel.SelectedAngle);
            // The old and new angles are compared after both the set and the readjust, so a
            // request that is pulled back to the old angle returns false.
            return centerCoord.GetAngle(resizeModel.SelectedAngle) != oldAngle;
        }

        /// <summary>
        /// The delta value is handed on as the target radius itself and is not added to the current
        /// radius; zero is refused at once. A Radius value other than Inner or Outer returns false.
        /// itemDefinition and limits are used only for the outer radius.
        /// </summary>
        public static bool ResizeRadius(IAnnulusRoi centerCoord, IBox itemDefinition, double delta, Radius whichRadius, IBox limits)
        {
            if (delta == 0)
                return false;
            if (whichRadius == Radius.Inner)
                return ExtendInnerRadius(centerCoord, delta);
            return whichRadius == Radius.Outer && ExtendOuterRadius(centerCoord, itemDefinition, delta, limits);
        }

        private static bool ExtendOuterRadius(IAnnulusRoi centerCoord, IBox itemDefinition, double newRadius, IBox limits)
        {
            // The outer radius must stay more than MinRadiusDifference above the inner one: with
            // an inner radius of 40, any value up to and including 50 is refused.
            if (newRadius <= centerCoord.InnerRadius + MinRadiusDifference)
                return false;
            return CircleResizeUtilities.ResizeCircleRadius(centerCoord, itemDefinition, limits, newRadius);
        }

        private static bool ExtendInnerRadius(IAnnulusRoi centerCoord, double newRadius)
        {
            // With an outer radius of 100, an inner radius is accepted only from 10 up to but not
            // including 90.
            if (newRadius >= centerCoord.OuterRadius - MinRadiusDifference)
                return false;
            if (newRadius < MinRadiusDifference)
                return false;
            centerCoord.InnerRadius = newRadius;
            return true;
        }
    }
}
