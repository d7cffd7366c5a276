using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Managers;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Core.Utilities;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.DB.Interfaces;
using Serilog;
using System;
using System.IO;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImagePreprocessing;

/// <summary>
/// Base class for all available preprocessors. Has basic methods and properties needed for preprocessing.
/// Needs to be implemented for each type of preprocessor. Utilizes <see cref="IVisionPreprocessParameters"/> as parameters.
/// Preprocessor result is saved in ResultMat property.
/// </summary>
/// <typeparam name="TPreprocessParameters">Represents object that contains all preprocess work logic for one preprocessing.
/// This object <see cref="IVisionPreprocessParameters"/> must be used as container for parameters.</typeparam>
[SupportedOSPlatform("Windows")]
public abstract class ImagePreprocessor<TPreprocessParameters> : IImagePreprocessor
    where TPreprocessParameters : IVisionPreprocessParameters, new()
{
    /// <summary>
    /// Empty constructor
    /// </summary>
    protected ImagePreprocessor()
    {
    }

    /// <summary>
    /// Type of preprocess that this class provides
    /// </summary>
    public PreprocessType PreprocessType { get; private set; }

    /// <summary>
    /// Parameters defined for this preprocess operator. These parameters are loaded from DbModel via method LoadFromModel.
    /// </summary>
    public TPreprocessParameters Parameters { get; private set; }

    /// <summary>
    /// Source Mat
    /// </summary>
    public Mat Source { get; private set; }
    
    /// <summary>
    /// RoiDefinition
    /// </summary>
    public IRoiDefinition Roi { get; private set; }

    /// <summary>
    /// Result Mat after current preprocess operation.
    /// </summary>
    public Mat ResultMat { get; private set; }
    
    /// <summary>
    /// Preprocessor service container.
    /// </summary>
    public IImagePreprocessorServiceContainer ImagePreprocessorServiceContainer { get; set; }

    /// <summary>
    /// Initializes <see cref="ImagePreprocessor{TPreprocessParameters}"/> class with input mat and preprocess parameters model.
    /// No matter if clone is made or source input parameter is used directly,
    /// source mat image needs to be disposed of where it was initially created
    /// </summary>
    /// <param name="source">Source image. Input custom disposable mat.</param>
    /// <param name="preprocessModel">Preprocessing operation parameters from database.</param>
    /// <param name="preprocessorServiceContainer">Container with necessary services</param>
    /// <param name="roi">Region of interest</param>
    public void Initialize(Mat source, IPreprocessModel preprocessModel, IImagePreprocessorServiceContainer preprocessorServiceContainer, IRoiDefinition roi = null)
    {
        if (source == null)
        {
            throw new ArgumentNullException(nameof(source));
        }
        if (preprocessModel == null)
        {
            throw new ArgumentNullException(nameof(preprocessModel));
        }
        // Parameters are rebuilt on every Initialize, so repeated initialization never carries
        // values over from an earlier model.
        PreprocessType = preprocessModel.PreprocessType;
        Parameters = new TPreprocessParameters();
        Parameters.LoadFromModel(preprocessModel);
        ImagePreprocessorServiceContainer = preprocessorServiceContainer;
        // The source is stored by reference. The caller that created it keeps ownership and must
        // dispose it.
        Source = source;
        Roi = roi;
    }

    /// <summary>
    /// Implementation of actual preprocessing.
    /// Result image is in <see cref="ResultMat"/> property.
    /// Source mat image is in <see cref="Source"/> property.
    /// </summary>
    /// <param name="source">Source image mat.</param>
    /// <param name="parameters">Preprocess operation parameters.</param>
    /// <param name="roi">RoiDefinition</param>
    protected abstract Mat PreprocessImage(Mat source, TPreprocessParameters parameters, IRoiDefinition roi = null);

    /// <summary>
    /// This method calls actual implementation of preprocessing <see cref="PreprocessImage"/> on <see cref="Source"/> and puts result image in <see cref="ResultMat"/>.
    /// </summary>
    public void PreprocessImage()
    {
        // Each call replaces ResultMat. The previous result Mat is not disposed here.
        ResultMat = PreprocessImage(Source, Parameters, Roi);
    }

    /// <summary>
    /// Gets Id of ROI from definition
    /// </summary>
    /// <param name="roi">RoiDefinition</param>
    /// <returns>Roi id</returns>
    protected int GetRoiId(IRoiDefinition roi)
    {
        // A missing ROI maps to id 0, which is the bucket whole-image statistics are reported
        // under.
        return(roi?.Id ?? 0);
    }

    /// <summary>
    /// Creates second image mat from bitmap file on drive. Image depends on requesting
    /// mat number of channels (1-gray; 3-BGR). Without ROI the image is loaded as BGR color image.
    /// </summary>
    /// <param name="secondBitmapPath">Full path to the 2nd image on drive</param>
    /// <param name="channelNumber">Target number of channels the mat needs to have</param>
    /// <param name="roi">RoiDefinition</param>
    /// <returns>Mat</returns>
    /// <exception cref="ArgumentNullException">Path is null or empty</exception>
    /// <exception cref="InvalidOperationException">File does not exist. Not an image file</exception>
    protected static Mat GetSecondImage(string secondBitmapPath, int channelNumber, IRoiDefinition roi = null)
    {
        if (string.IsNullOrEmpty(secondBitmapPath))
        {
            throw new ArgumentNullException(nameof(secondBitmapPath), "Second image path is empty.");
        }
        if (!File.Exists(secondBitmapPath))
        {
            throw new InvalidOperationException($"File with path '{secondBitmapPath}' does not exist");
        }
        if (!ImageUtilities.IsImageFilepath(secondBitmapPath))
        {
            throw new InvalidOperationException("File is not a valid image.");
        }

        // Without an ROI the file is loaded full-frame, as grey for a 1-channel source, else as colour.
        if (roi is null) return new Mat(secondBitmapPath, channelNumber == 1 ? ImreadModes.Grayscale : ImreadModes.Color);

        // Grayscale secondary: load as single-channel, then take the ROI-only copy. The manager
        // owns the loaded image and releases it with itself.
        if (channelNumber == 1)
        {
            using var roiManager = new ImageRoiManager<Gray, byte>(
                new Image<Gray, byte>(secondBitmapPath), roi, generateCopy: false);
            return roiManager.GetRoiOnlyCopy().Mat;
        }

        // Color secondary: BGR 3-channel load, then take the ROI-only copy.
        if (channelNumber != 3)
        {
            // Only 1 or 3 channels are valid here.
            throw new InvalidOperationException($"Bitwise matrix mat does not have a valid number of channels: Channels: {channelNumber}.");
        }
        {
            using var roiManager = new ImageRoiManager<Bgr, byte>(new Image<Bgr, byte>(secondBitmapPath), roi, generateCopy: false);
            return roiManager.GetRoiOnlyCopy().Mat;
        }
    }

    /// <summary>
    /// Generates single color mat with constant RGB values.
    /// For Gray / Bgr 3-channel mats, the result is then ROI-cropped when an ROI is given.
    /// Other channel counts are not supported.
    /// </summary>
    /// <param name="source">Source image mat to set color for (size and channels reference).</param>
    /// <param name="red">Red value</param>
    /// <param name="green">Green value</param>
    /// <param name="blue">Blue value</param>
    /// <param name="roi">Optional ROI used to crop the synthesized secondary mat - omit for full-frame</param>
    /// <returns>Single color mat.</returns>
    public static Mat GenerateImageUsingConstantValues(Mat source, byte red, byte green, byte blue, IRoiDefinition roi = null)
    {
        // Build the constant-colour secondary mat first (full-frame).
        var constantMat = GenerateImageUsingConstantValues(source, red, green, blue);

        int channels = source.NumberOfChannels;
        return channels switch
        {
            1 => CropImageUsingRoiIfNeeded<Gray, byte>(constantMat, roi),
            3 => CropImageUsingRoiIfNeeded<Bgr, byte>(constantMat, roi),
            _ => throw new InvalidOperationException($"Bitwise matrix mat does not have a valid number of channels: Channels: {channels}.")
        };
    }

    /// <summary>
    /// When the ROI is null the call is a no-op; otherwise returns the
    /// <see cref="ImageRoiManager{TColor,TDepth}.GetRoiOnlyCopy"/> of the source.
    /// </summary>
    private static Mat CropImageUsingRoiIfNeeded<TColor, TDepth>(Mat source, IRoiDefinition roi = null)
        where TColor : struct, IColor
        where TDepth : new()
    {
        // The input mat itself is returned, so ownership stays with the caller. With an ROI the
        // source is used up by the crop, and it and the manager's image are released here.
        if (roi is null) return source;
        using var roiManager = new ImageRoiManager<TColor, TDepth>(source.ToImage<TColor, TDepth>(tryShareData: false), roi, generateCopy: false);
        source.Dispose();
        return roiManager.GetRoiOnlyCopy().Mat;
    }

    /// <summary>
    /// Full-frame constant-colour mat builder (no ROI knowledge). Channel layout: 1 = single Gray; 3 = Bgr (BGR order).
    /// </summary>
    private static Mat GenerateImageUsingConstantValues(Mat source, byte red, byte green, byte blue)
    {
        // The result matches the source's size, depth and channel count, which binary operations
        // with the source require.
        var constantMat = new Mat(source.Size, source.Depth, source.NumberOfChannels);
        int channels = source.NumberOfChannels;
        switch (channels)
        {
            case 1:
                // Gray is the rounded mean of the three values. For example, (10+20+31)/3 = 20.33,
                // which rounds to 20.
                var averageGray = (byte)Math.Clamp(Math.Round((red + green + blue) / 3.0), 0, 255);
                Log.Error("Bitwise gray value is {Average}.", averageGray);
                constantMat.SetTo(new MCvScalar(averageGray));
                return constantMat;
            case 3:
                // BGR order.
                constantMat.SetTo(new MCvScalar(blue, green, red));
                return constantMat;
            default:
                throw new InvalidOperationException($"Bitwise matrix mat does not have a valid number of channels: Channels: {channels}.");
        }
    }
}
