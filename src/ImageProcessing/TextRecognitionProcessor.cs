using System.Drawing;
using System.Runtime.Versioning;
using System.Text;
using System.Text.RegularExpressions;
using Emgu.CV;
using Emgu.CV.Structure;
using Emgu.CV.Util;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Models;
using GALMEZA.Vision.Models.ProcessResults;
using Serilog;
using OCR = Emgu.CV.OCR;

namespace GALMEZA.Vision.Core.ImageProcessing;

/// <summary>
/// Processor for applying text recognition imaging process.
/// </summary>
[SupportedOSPlatform("windows")]
public class TextRecognitionProcessor : RoiSeparableImageProcessorBase<TextRecognitionParameters>
{
    /// <summary>
    /// Gets a value indicating whether this instance is single ROI process.
    /// </summary>
    /// <value><c>true</c> if this instance is single ROI process; otherwise, <c>false</c>.</value>
    public override bool IsSingleRoiProcess => true;

    /// <inheritdoc/>
    public override bool IsObjectManagerRequired => false;

    /// <inheritdoc/>
    public override bool PreserveObjectIndexProperty => false;

    /// <inheritdoc/>
    public override ReferenceCropMode ReferenceCropMode => ReferenceCropMode.None;

    /// <inheritdoc/>
    protected override IProcessResult RunProcessPerRoi(RoiProcessingInput<Bgr, byte> roiInput, TextRecognitionParameters parameters, out VisionObjectSets visionObjectSets)
    {
        // Initialize container
        visionObjectSets = new VisionObjectSets();
        var sourceImage = roiInput.SourceModel.Image.Mat;

        // Local parameters
        bool useRegex = parameters.UseRegex, removeSpaces = parameters.RemoveSpaces;
        string expectedText = parameters.ExpectedText;
        ImageCharacterWhiteListType whiteListType = parameters.WhiteListType;
        string customWhileList = parameters.CustomWhileList;
        var whiteListData = new ImageCharWhiteListData(whiteListType, customWhileList);
        bool useBlobSegmentation = parameters.UseBlobSegmentation;
        ImageFlipType imageFlipType = parameters.ImageFlipType;

        // Preprocess image
        Mat textMat = sourceImage;
        if (imageFlipType != ImageFlipType.None)
        {
            textMat = GALMEZAImaging.ImageFlipByType(textMat, imageFlipType);
        }

        // Extract text from image using OCR
        string textFound = GetTextFromOCR(parameters, textMat, whiteListData, useBlobSegmentation, out OCRTechnique ocrTechnique)?.Trim();

        // Remove spaces if needed
        if (removeSpaces)
        {
            // Strips every whitespace character, including inner ones, before comparing with the
            // expected text.
            textFound = Regex.Replace(textFound, @"\s", "");
        }

        // Process result
        string message = ocrTechnique switch
        {
            OCRTechnique.BlobSegmentation => $"Text found (char per blob): \"{textFound}\".",
            _ => $"Text found: \"{textFound}\"."
        };
        // Comparison ignores case both for plain text and for regex matching.
        var processResult = new ProcessTextRecognitionResult(ProcessType, textMat.ToImage<Bgr, byte>(false), textFound, expectedText, useRegex, details: message);
        processResult.SetRegexCompareOptions(RegexOptions.IgnoreCase);
        processResult.SetCompareOptions(StringComparison.OrdinalIgnoreCase);
        return processResult;
    }

    private static string GetTextFromOCR(TextRecognitionParameters parameters, Mat source, ImageCharWhiteListData whiteListData, bool useBlobSegmentation, out OCRTechnique ocrTechnique)
    {
        // Default values required
        ocrTechnique = OCRTechnique.Direct;

        // Optional image rotation even before OCR technique is applied
        ImageRotationType imageRotationType = parameters.RotationType;
        if (imageRotationType != ImageRotationType.None)
        {
            // Rotation is applied here so both the direct and the per-blob paths read the same
            // rotated image.
            source = GALMEZAImaging.FullImageRotation(source, imageRotationType);
        }

        // If blob detection will not be used just apply OCR directly and return the result
        if (!useBlobSegmentation)
        {
            return ApplyDirectOCRNoBlobs(parameters, source, whiteListData);
        }

        // If segmentation succeed use the text found, otherwise attempt OCR directly as last resource
        bool textExtractedFromBlobs = GetTextFromOCRAndBlobs(parameters, source, whiteListData, out string textFound);
        // Falling back keeps ocrTechnique as Direct, so the result message reports which path
        // actually produced the text.
        if (!textExtractedFromBlobs)
        {
            Log.Information("Could not segment text using blob detection. Attempting direct OCR instead.");
            return ApplyDirectOCRNoBlobs(parameters, source, whiteListData);
        }

        ocrTechnique = OCRTechnique.BlobSegmentation;
        return textFound;
    }

    private static string ApplyDirectOCRNoBlobs(TextRecognitionParameters parameters, Mat source, ImageCharWhiteListData whiteListData)
    {
        // SingleLine mode treats the whole region as one line of text, which suits a single
        // printed label.
        return GALMEZAImaging.OCR(source, whiteListData, parameters.EngineMode, parameters.Language, pageSegMode: OCR.PageSegMode.SingleLine).Trim();
    }

    private static bool GetTextFromOCRAndBlobs(TextRecognitionParameters parameters, Mat source, ImageCharWhiteListData whiteListData, out string textFound)
    {
        textFound = null;
        // One blob is expected per character of the expected text, so an empty expected text means
        // zero blobs must be found.
        int charsToFind = parameters.ExpectedText.Length;
        var stringBuilder = new StringBuilder();

        // Get blobs
        GALMEZAImaging.LocateBlobsCanny(source, out List<VisionObject> blobLocations, out _, Color.Red);

        // Check if number of blobs equals expected number of characters
        if (blobLocations.Count != charsToFind)
        {
            // A count mismatch is not an error: the caller falls back to direct OCR on the whole
            // image.
            Log.Information("Error segmenting text using blob detection. Found {Blobs} blobs, expected {ExpectedTextLength}.", blobLocations.Count, charsToFind);
            return false;
        }

        // Generate valid rectangles
        var rectangles = GetRectanglesFromBlobs(blobLocations, source.Size);

        // Loop over every rectangle
        for (int i = 0; i < rectangles.Count; i++)
        {
            // Crop text into single rectangle
            Rectangle rectangle = rectangles[i];
            Mat textCrop = GALMEZAImaging.CropMat(source, rectangle);

            // Get char from crop
            string charText = GALMEZAImaging.OCR(textCrop, whiteListData, parameters.EngineMode, parameters.Language, pageSegMode: OCR.PageSegMode.SingleChar).Trim();

            // Check if text could not be found or it's more than one character
            if (string.IsNullOrWhiteSpace(charText))
            {
                Log.Information("Error segmenting text using blob detection. Could not get any text from roi with index {Index}.", i);
                return false;
            }

            // More than one character means the blob merged glyphs, so the left-to-right order
            // could no longer be trusted.
            if (charText.Length > 1)
            {
                Log.Information("Error segmenting text using blob detection. Found multiple characters in roi with index {Index}.", i);
                return false;
            }

            stringBuilder.Append(charText);
        }

        // Compare text length
        textFound = stringBuilder.ToString();
        // Kept as a final guard: each crop already contributed exactly one character, so this
        // mismatch only fires if that rule changes.
        if (textFound.Length != charsToFind)
        {
            Log.Information("Error segmenting text using blob detection. Found {TextLength} characters, expected {ExpectedTextLength}.", textFound.Length, charsToFind);
            return false;
        }

        // Successful iteration
        return true;
    }

    private static List<Rectangle> GetRectanglesFromBlobs(List<VisionObject> blobLocations, Size globalSize)
    {
        // Fill inner blobs
        var rectangles = new List<Rectangle>();
        for (int i = 0; i < blobLocations.Count; i++)
        {
            // Extract rectangle
            if (blobLocations[i].ShapeInfo is not RectangleInfo rectangleInfo)
            {
                throw new InvalidOperationException($"Error segmenting text using blob detection. Could not get rectangle from roi with index {i}.");
            }

            // Generate a valid rectangle
            Rectangle validRectangle = GenerateValidBoundingRectangle(rectangleInfo, globalSize);
            rectangles.Add(validRectangle);
        }

        // Sort left to right and top to bottom
        rectangles = rectangles.OrderBy(rect => rect.X).ThenBy(rect => rect.Y).ToList();

        return rectangles;
    }

    private static Rectangle GenerateValidBoundingRectangle(RectangleInfo rectangleInfo, Size globalSize)
    {
        // Get bounding box
        var boundingRect = new Rectangle(rectangleInfo.TopLeft, rectangleInfo.Size);

        // Inflate rectangle to prepare for text extraction
        int inflateByX = (int)(boundingRect.Width * .10), inflateByY = (int)(boundingRect.Height * .10);
        boundingRect.Inflate(inflateByX, inflateByY);

        // Set coordinates into valid ranges
        boundingRect.X = Math.Max(0, boundingRect.X);
        boundingRect.Y = Math.Max(0, boundingRect.Y);
        boundingRect.Width = Math.Min(boundingRect.Width, globalSize.Width - boundingRect.X);
        boundingRect.Height = Math.Min(boundingRect.Height, globalSize.Height - boundingRect.Y);
        return boundingRect;
    }

    /// <summary>
    /// Wraps direct and blob character segmentation OCR techniques.
    /// </summary>
    public enum OCRTechnique
    {
        /// <summary>
        /// Applies OCR directly to the whole source image.
        /// </summary>
        Direct,

        /// <summary>
        /// Uses blob detection to extract each character independently and applies OCR on each one.
        /// </summary>
        BlobSegmentation
    }
}
