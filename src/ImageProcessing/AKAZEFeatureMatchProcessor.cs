/*
 * An AKAZE-parameterised feature matcher whose behaviour comes entirely from the shared
 * feature-match base class.
 */
using Emgu.CV;
using Emgu.CV.Features2D;
using GALMEZA.Vision.Core.Models;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImageProcessing
{
	[SupportedOSPlatform("Windows")]
	public class AKAZEFeatureMatchProcessor : FeatureMatchProcessorBase<AKAZEFeatureMatchParameters>
	{
	}
}
