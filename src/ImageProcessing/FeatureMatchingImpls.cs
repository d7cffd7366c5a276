using GALMEZA.Vision.Core.Models;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImageProcessing;


/// <inheritdoc cref="FeatureMatchProcessorBase{TFeatureMatchParameters}"/>
[SupportedOSPlatform("Windows")]
public class SIFTMatchProcessor : FeatureMatchProcessorBase<SIFTFeatureMatchParameters>
{
}

/// <inheritdoc cref="FeatureMatchProcessorBase{TFeatureMatchParameters}"/>
[SupportedOSPlatform("Windows")]
public class ORBMatchProcessor : FeatureMatchProcessorBase<ORBFeatureMatchParameters>
{
}

/// <inheritdoc cref="FeatureMatchProcessorBase{TFeatureMatchParameters}"/>
[SupportedOSPlatform("Windows")]
public class AKAZEMatchProcessor : FeatureMatchProcessorBase<AKAZEFeatureMatchParameters>
{
}

/// <inheritdoc cref="FeatureMatchProcessorBase{TFeatureMatchParameters}"/>
[SupportedOSPlatform("Windows")]
public class BriskMatchProcessor : FeatureMatchProcessorBase<BriskFeatureMatchParameters>
{
}
