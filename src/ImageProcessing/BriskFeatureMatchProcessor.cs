/*
 * Runs the shared per-ROI feature-match flow with BriskFeatureMatchParameters, adding no members.
 */
using GALMEZA.Vision.Core.Models;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImageProcessing;

[SupportedOSPlatform("Windows")]
public class BriskFeatureMatchProcessor : FeatureMatchProcessorBase<BriskFeatureMatchParameters>
{
}
