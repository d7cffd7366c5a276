/*
 * Turns a process method's type into the display name and the description text shown for it, both
 * taken from the project's resource strings. Both extension methods read only the Type property
 * and keep no state, so they can be called in any order. Each maps the same twenty-five
 * ProcessType members through its own switch. A new member must therefore be added to both
 * switches, or it gets the fixed fallback text.
 */
using GALMEZA.Vision.DB;
using GALMEZA.Vision.Models;

namespace GALMEZA.Vision.Core.Extensions
{
    /// <summary>
    /// Holding these as extension methods lets callers write processMethod.GetName() as if it were
    /// an instance member of ProcessMethod.
    /// </summary>
    public static class ProcessMethodExtensions
    {
        /// <summary>
        /// A null processMethod still reaches this body, because extension methods accept null, and
        /// reading Type then throws NullReferenceException rather than returning the fallback.
        /// </summary>
        public static string GetName(this ProcessMethod processMethod)
        {
            // Every matched case returns a resource property rather than a literal. The discard
            // arm catches any enum value without a case, such as an integer cast to ProcessType,
            // and returns a fixed English literal instead of throwing.
            return processMethod.Type switch
            {
                ProcessType.TemplateMatch => Properties.Resource.ProcessNameTemplateMatch,
                ProcessType.LineCount => Properties.Resource.ProcessNameLineCount,
                ProcessType.BlobCount => Properties.Resource.ProcessNameBlobCount,
                ProcessType.BlobColor => Properties.Resource.ProcessNameBlobColor,
                ProcessType.BlobInfo => Properties.Resource.ProcessNameBlobInfo,
                ProcessType.BlobIntensity => Properties.Resource.ProcessNameBlobIntensity,
                ProcessType.ChessboardTiles => Properties.Resource.ProcessNameChessboardTiles,
                ProcessType.TextRecognition => Properties.Resource.ProcessNameTextRecognition,
                ProcessType.GetPointerAngle => Properties.Resource.ProcessNameGetPointerAngle,
                ProcessType.GetCenterLine => Properties.Resource.ProcessNameGetCenterLine,
                ProcessType.TemplateMatchAngled => Properties.Resource.ProcessNameTemplateMatchAngled,
                ProcessType.WatershedBlobCount => Properties.Resource.ProcessNameWatershedBlobCount,
                ProcessType.BriskFeatureMatch => Properties.Resource.ProcessNameBriskFeatureMatch,
                ProcessType.ORBFeatureMatch => Properties.Resource.ProcessNameORBFeatureMatch,
                ProcessType.SIFTFeatureMatch => Properties.Resource.ProcessNameSIFTFeatureMatch,
                ProcessType.AKAZEFeatureMatch => Properties.Resource.ProcessNameAKAZEFeatureMatch,
                ProcessType.BrightnessRejection => Properties.Resource.ProcessNameBrightnessRejection,
                ProcessType.ColorRejection => Properties.Resource.ProcessNameColorRejection,
                ProcessType.EdgeAngle => Properties.Resource.ProcessNameEdgeAngle,
                ProcessType.EdgeCount => Properties.Resource.ProcessNameEdgeCount,
                ProcessType.EdgePosition => Properties.Resource.ProcessNameEdgePosition,
                ProcessType.EdgeWidth => Properties.Resource.ProcessNameEdgeWidth,
                ProcessType.EdgeWidthCenterDistance => Properties.Resource.ProcessNameEdgeWidthCenterDistance,
                ProcessType.RectangleDistortion => Properties.Resource.ProcessNameRectangleDistortion,
                ProcessType.VerticalDisparity => Properties.Resource.ProcessNameVerticalDisparity,
                _ => "Unknown. Add enum case in ProcessMethodExtensions.cs",
            };
        }

        /// <summary>
        /// Has the same null behaviour and the same case list as GetName. If a type is added only
        /// to GetName, it gets a real name but the fallback text as its description.
        /// </summary>
        public static string GetDescription(this ProcessMethod processMethod)
        {
            // The cases follow GetName's order one for one, with each resource property's
            // ProcessName prefix swapped for ProcessDesc. Comparing the two switches line by line
            // shows any member missing from one.
            return processMethod.Type switch
            {
                ProcessType.TemplateMatch => Properties.Resource.ProcessDescTemplateMatch,
                ProcessType.LineCount => Properties.Resource.ProcessDescLineCount,
                ProcessType.BlobCount => Properties.Resource.ProcessDescBlobCount,
                ProcessType.BlobColor => Properties.Resource.ProcessDescBlobColor,
                ProcessType.BlobInfo => Properties.Resource.ProcessDescBlobInfo,
                ProcessType.BlobIntensity => Properties.Resource.ProcessDescBlobIntensity,
                ProcessType.ChessboardTiles => Properties.Resource.ProcessDescChessboardTiles,
                ProcessType.TextRecognition => Properties.Resource.ProcessDescTextRecognition,
                ProcessType.GetPointerAngle => Properties.Resource.ProcessDescGetPointerAngle,
                ProcessType.GetCenterLine => Properties.Resource.ProcessDescGetCenterLine,
                ProcessType.TemplateMatchAngled => Properties.Resource.ProcessDescTemplateMatchAngled,
                ProcessType.WatershedBlobCount => Properties.Resource.ProcessDescWatershedBlobCount,
                ProcessType.BriskFeatureMatch => Properties.Resource.ProcessDescBriskFeatureMatch,
                ProcessType.ORBFeatureMatch => Properties.Resource.ProcessDescORBFeatureMatch,
                ProcessType.SIFTFeatureMatch => Properties.Resource.ProcessDescSIFTFeatureMatch,
                ProcessType.AKAZEFeatureMatch => Properties.Resource.ProcessDescAKAZEFeatureMatch,
                ProcessType.BrightnessRejection => Properties.Resource.ProcessDescBrightnessRejection,
                ProcessType.ColorRejection => Properties.Resource.ProcessDescColorRejection,
                ProcessType.EdgeAngle => Properties.Resource.ProcessDescEdgeAngle,
                ProcessType.EdgeCount => Properties.Resource.ProcessDescEdgeCount,
                ProcessType.EdgePosition => Properties.Resource.ProcessDescEdgePosition,
                ProcessType.EdgeWidth => Properties.Resource.ProcessDescEdgeWidth,
                ProcessType.EdgeWidthCenterDistance => Properties.Resource.ProcessDescEdgeWidthCenterDistance,
                ProcessType.RectangleDistortion => Properties.Resource.ProcessDescRectangleDistortion,
                ProcessType.VerticalDisparity => Properties.Resource.ProcessDescVerticalDisparity,
                _ => "Unknown. Add enum case in ProcessMethodExtensions.cs",
            };
        }
    }
}
