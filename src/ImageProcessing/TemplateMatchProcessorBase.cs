using System;
using System.Drawing;
using System.Linq;
using System.Runtime.Versioning;

using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.CV.Util;
using GALMEZA.Extensions;
using GALMEZA.Mathematics;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Core.Utilities;
using GALMEZA.Vision.Core.Utilities.ROI;
using GALMEZA.Vision.Models;
using GALMEZA.Vision.Models.ProcessResults;
using GALMEZA.Vision.Models.Shapes;

using Serilog;


namespace GALMEZA.Vision.Core.ImageProcessing
{
    /// <summary>
    /// Processor that applies a template matching algorithm to an image containing a list of ROIs.
    /// </summary>
    [SupportedOSPlatform("Windows")]
    public abstract class TemplateMatchProcessorBase<TTemplateMatchParameters> : RoiSeparableImageProcessorBase<TTemplateMatchParameters>
        where TTemplateMatchParameters : class, ITemplateMatchParameters, new()
    {
        #region Constants

        /// <summary> Count of decimals to be used for rounding charts and results of datagrids </summary>
        public const int DecimalsToRoundDetails = 5;

        public override int DecimalsToRoundObjectData => DecimalsToRoundDetails;

        public override ReferenceCropMode ReferenceCropMode => ReferenceCropMode.UseOffset;

        #endregion Constants

        #region Static Methods

        /// <summary>
        /// Gets the process result template match.
        /// </summary>
        /// <param name="processType">Type of the process.</param>
        /// <param name="source">The source.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="template">The template.</param>
        /// <param name="templateMatchObj"> The template match object.</param>
        /// <returns>
        /// ROI yield in matching template.
        /// </returns>
        public static ProcessRangeResult<double> GetTemplateMatch(ProcessType processType, Image<Bgr, byte> source,
            ITemplateMatchParameters parameters, Image<Bgr, byte> template, out VisionObject templateMatchObj)
        {
            // Percentage is given on a 0-100 scale and FindPatternMatch takes a fraction, so 80
            // becomes 0.8.
            var percentage = parameters.Percentage / 100.0;

            var result = source.Mat.FindPatternMatch(template.Mat, percentage, out var templateInfo,
                parameters.MatchType);

            // The range runs from the match threshold up to 100, so the result judges as passing
            // only when the yield reaches the threshold; the yield is rounded only in the details
            // text, not in Value.
            var outcome = new ProcessRangeResult<double>(processType, result.ToImage<Bgr, byte>(),
                templateInfo.Threshold, 100.0, templateInfo.YieldResult, null,
                $"Yield result: {Math.Round(templateInfo.YieldResult, DecimalsToRoundDetails)}%");

            // The match zone is always created with index 0 and the fixed name "Match_zone", so
            // callers that need to tell several matches apart must rename it afterwards.
            templateMatchObj = new VisionObject(0, "Match_zone", templateInfo);

            return outcome;
        }

        #endregion Static Methods

        #region Overridden Methods

        /// <summary>
        /// This only logs; for any result that is not a ProcessRangeResult&lt;double&gt; it returns
        /// without doing anything, and it never changes processResult.
        /// </summary>
        protected override void OnSeparableProcessesMerged(ref IProcessResult processResult, IProcessModel processModel,
            TTemplateMatchParameters parameters)
        {
            if (processResult is not ProcessRangeResult<double> templateMatchResult) return;

            Log.Debug("Best match: {Yield} % with threshold: {Threshold} %", templateMatchResult.Value,
                templateMatchResult.Min);
        }

        #endregion Overridden Methods
    }


}
