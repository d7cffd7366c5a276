using System.Drawing;
using System.Runtime.Versioning;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Utilities.ROI;
using GALMEZA.Vision.DB.Interfaces;

namespace GALMEZA.Vision.Core.Managers;

/// <summary>
/// Manages region of interest (ROI) masks for image processing operations.
/// Handles mask application to images, offset handling, and boundary adaptation.
/// </summary>
/// <remarks>
/// This class is Windows-only due to its dependency on System.Drawing.
/// </remarks>
[SupportedOSPlatform("Windows")]
public class RoiMaskManager : IDisposable
{
    /// <summary>
    /// Indicates whether Emgu.CV rectangle boundaries are inclusive.
    /// By default, Emgu.CV boundaries are exclusive.
    /// </summary>
    public const bool AreBoundariesInclusive = false;
    
    private Image<Gray, byte>? _roiMask;
    private Image<Gray, byte>? _roiComplementMask;

    /// <summary>
    /// Gets or sets the rotation angle in degrees.
    /// </summary>
    /// <value>The rotation angle, defaults to 0.</value>
    public double Rotation { get; set; }
    
    /// <summary>
    /// Gets or sets the offset applied to the ROI position.
    /// </summary>
    /// <value>The offset point, defaults to <see cref="Point.Empty"/>.</value>
    public Point Offset { get; set; } 
    
    /// <summary>
    /// Gets the current ROI definition being used for mask calculations.
    /// </summary>
    /// <value>The ROI definition, or <c>null</c> if not set.</value>
    public IRoiDefinition? RoiDefinition { get; private set; }
    
    /// <summary>
    /// Gets the equivalent rectangle derived from the ROI definition with offset and rotation applied.
    /// </summary>
    /// <value>The boundary rectangle accounting for rotation, or empty if ROI is not set.</value>
    public Rectangle EquivalentRectangle { get; private set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="RoiMaskManager"/> class with default settings.
    /// </summary>
    public RoiMaskManager() => SetRoiDefaultData();

    /// <summary>
    /// Initializes a new instance of the <see cref="RoiMaskManager"/> class with the specified ROI parameters.
    /// </summary>
    /// <param name="roiDefinition">ROI definition specifying the boundaries of the mask.</param>
    /// <param name="limits">Size of reference image from ROI is defined.</param>
    /// <param name="offset">Shift of roiRepresentation from origin. Optional.</param>
    /// <param name="rotation">Rotation of roiRepresentation from zero. Optional.</param>
    public RoiMaskManager(IRoiDefinition roiDefinition, Size limits, Point? offset = null, double? rotation = null)
        => SetNewRoiDefinition(roiDefinition, limits, offset, rotation);

    /// <summary>
    /// Applies the ROI mask to the image.
    /// </summary>
    /// <param name="copyableContent">Image to which ROI must be applied.
    /// Filtered image is stored here.</param>
    /// <param name="backgroundImage">Image which will be source for regions which are not in ROI.
    /// Can be Null.</param>
    /// <typeparam name="TColor">Color type for the image.</typeparam>
    /// <typeparam name="TDepth">Type for pixel elements in the image.</typeparam>
    /// <exception cref="InvalidOperationException">Thrown if mask is not defined.</exception>
    /// <exception cref="ArgumentNullException">Thrown if any argument is null.</exception>
    /// <exception cref="ArgumentException">Thrown if bitmap and mask are not the same size.</exception>
    /// <exception cref="Exception">Thrown on other errors.</exception>
    public void ApplyMask<TColor, TDepth>(ref Image<TColor, TDepth>? copyableContent, 
        Image<TColor, TDepth>? backgroundImage = null)
        where TColor : struct, IColor where TDepth : new()
    {
        // Throws before copyableContent is touched, so the caller's reference stays unchanged.
        if (!IsMaskApplicable())
        {
            throw new InvalidOperationException("Cannot apply operation. Mask is not defined.");
        }
        
        using var filteredImage = ApplyMaskToImage(copyableContent, _roiMask!);
        
        if (backgroundImage == null)
        {
            // filteredImage is disposed at the end of this method, so the caller must receive a
            // copy.
            copyableContent = filteredImage.Copy();
        }
        else
        {
            // When no complement is cached, one is computed here from the current mask.
            using var filteredBackground = ApplyMaskToImage(backgroundImage, 
                _roiComplementMask ?? GALMEZAImaging.BitwiseNOT(_roiMask!.Mat).ToImage<Gray, byte>());
            // With a 0/255 mask the two filtered images never overlap. Adding them takes ROI
            // pixels from the content and all other pixels from the background.
            copyableContent = AddImages(filteredImage, filteredBackground);
        }
    }

    /// <summary>
    /// Sets ROI definition with given parameters. By default, the mask and ROI is cached as well
    /// as the equivalent ROI rectangular boundaries. 
    /// </summary>
    /// <param name="roiDefinition">ROI definition what will be set.</param>
    /// <param name="limits">Size of the roiRepresentation.</param>
    /// <param name="offset">Shift of roiRepresentation from origin. Optional.</param>
    /// <param name="rotation">Rotation of roiRepresentation from zero. Optional.</param>
    public void SetNewRoiDefinition(IRoiDefinition? roiDefinition, Size limits, Point? offset = null, double? rotation = null)
    {
        // These are stored before the null check. For a null definition, SetRoiDefaultData resets
        // Offset, while Rotation keeps the given value or 0.
        RoiDefinition = roiDefinition;
        Offset = offset ?? Point.Empty;
        Rotation = rotation ?? 0;

        if (roiDefinition == null)
        {
            SetRoiDefaultData();
            return;
        }
        
        // EquivalentRectangle pre-calculated here can be accessed by other tools in real time
        // so precomputing it is better to avoid repeated calculations
        // It is very fast, so maybe no optimization is needed at all.
        EquivalentRectangle = GetEquivalentRectangle(roiDefinition, limits, Offset, Rotation);
        // The mask is built from the local definition at the size of EquivalentRectangle, so
        // ApplyMask only accepts images of exactly that size.
        _roiMask = RoiMaskUtilities.GetImageMask(roiDefinition.ToLocalDefinition(), EquivalentRectangle.Size);
        // The complement is computed once here so ApplyMask does not invert the mask on every
        // call.
        _roiComplementMask = _roiMask == null ? null : GALMEZAImaging.BitwiseNOT(_roiMask.Mat).ToImage<Gray, byte>();
    }

    private void SetRoiDefaultData()
    {
        Offset = Point.Empty;
        EquivalentRectangle = Rectangle.Empty;
        _roiMask = null;
        _roiComplementMask = null;
    }
    
    /// <summary>
    /// Determines whether a valid mask is set and ready for application.
    /// </summary>
    /// <returns><c>true</c> if a mask is available; otherwise <c>false</c> (i.e., the RoiDefinition is not set).</returns>
    public bool IsMaskApplicable() => _roiMask != null;

    // Gets rectangle defined by RoiDefinition, with offset (plus) and rotation applied.
    private static Rectangle GetEquivalentRectangle(IRoiDefinition roiDefinition, Size limits, Point? offset = null, double? rotation = null)
        => GetAdaptedRectangle(roiDefinition, limits, AreBoundariesInclusive, offset, rotation);

    
    // Makes left-top boundaries excluded or right-bottom included because
    // Rectangles from ROI definitions have included left-top boundaries
    // and excluded right-bottom boundaries.
    private static Rectangle GetAdaptedRectangle(
        IRoiDefinition? roiDefinition,
        Size limits, bool isBoundaryInclusive,
        Point? offsetParam = null, double? rotationParam = null)
    {
        if (roiDefinition == null) return Rectangle.Empty;

        Point offset = offsetParam ?? Point.Empty;
        double rotation = rotationParam ?? 0;
        
        // Records whether the definition supports rotation, so the later revert touches exactly
        // what was changed.
        bool isRotatableUsed = false;
        IRotatableRoi? rotableRoiDefinition = null;

        // If rotable ROI is used and rotation is reasonable, add additional rotation.
        // Default rotation in RotatableRoi is 0, so if it's not used, skip this block.
        // Save the test result in isRotatableUsed variable to revert rotation as well.
        if (roiDefinition is IRotatableRoi)
        {
            isRotatableUsed = true;
            rotableRoiDefinition = roiDefinition as IRotatableRoi;
        }
        
        // The offset rotation is added to the definition itself only when its magnitude exceeds
        // RoiMaskUtilities.MinAllowedRotation and the definition is an IRotatableRoi; any other
        // definition is used unrotated.
        bool rotationApplied = isRotatableUsed && IsRotationPossible(rotation);
        if (rotationApplied)
        {
            rotableRoiDefinition!.Rotation += rotation;
        }
        
        // The definition is shared with the caller, so the added rotation must be undone in
        // finally, even when ToIntegerEnclosingRectangle throws, or every later call would start
        // from a drifted angle.
        try
        {
            var enclosingRectangle = roiDefinition.ToIntegerEnclosingRectangle();
            // The offset is applied after the rotated bounds are computed, so it shifts the
            // rectangle without changing its size.
            enclosingRectangle.Offset(offset);
            
            // By the definition of Emgu.CV.CvInvoke.Crop, the bottom right boundaries of the rectangle are excluded.
            // Also, we want included left-top boundaries. See documentation for more details.
            // But because our ROI definitions have left-top boundaries included, we need to adjust for that.
            if (isBoundaryInclusive)
            {
                enclosingRectangle = GetRightBottomBoundariesIncludedRect(enclosingRectangle, limits);
            }
            else
            {
                enclosingRectangle = GetTopLeftBoundariesExcludedRect(enclosingRectangle);
            }

            return enclosingRectangle;
        }
        finally
        {
            if (rotationApplied)
            {
                // Revert rotation
                rotableRoiDefinition!.Rotation -= rotation;
            }
        }
    }

    private static bool IsRotationPossible(double rotation) => Math.Abs(rotation) > RoiMaskUtilities.MinAllowedRotation;
    
    /// <summary>
    /// Shrinks from the left and top by one pixel, e.g. {X=10, Y=20, W=50, H=30} becomes {X=11,
    /// Y=21, W=49, H=29}.
    /// </summary>
    private static Rectangle GetTopLeftBoundariesExcludedRect(Rectangle basedOn)
    {
        var adaptedRectangle = new Rectangle(basedOn.Location, basedOn.Size);
        // A side of width or height 1 (or less) is left unchanged, so the result never collapses
        // to zero size.
        if (adaptedRectangle.Width > 1)
        {
            adaptedRectangle.X += 1;
            adaptedRectangle.Width -= 1;
        }

        if (adaptedRectangle.Height > 1)
        {
            adaptedRectangle.Y += 1;
            adaptedRectangle.Height -= 1;
        }

        return adaptedRectangle;
    }

    /// <summary>
    /// Grows the size by one pixel only while the limit is larger, e.g. width 50 with limit 640
    /// gives 51, but width 640 with limit 640 stays 640. The location is never changed.
    /// </summary>
    private static Rectangle GetRightBottomBoundariesIncludedRect(Rectangle basedOn, Size limits)
    {
        var adaptedRectangle = new Rectangle(basedOn.Location, basedOn.Size);
        int adaptedWidth = limits.Width > adaptedRectangle.Width ? adaptedRectangle.Width + 1 : adaptedRectangle.Width;
        int adaptedHeight = limits.Height > adaptedRectangle.Height ? adaptedRectangle.Height + 1 : adaptedRectangle.Height;
        adaptedRectangle.Size = new Size(adaptedWidth, adaptedHeight);

        return adaptedRectangle;
    }

    /// <summary>
    /// Releases all resources used by this instance.
    /// </summary>
    public void Dispose()
    {
        // SuppressFinalize follows the standard dispose pattern.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Releases the unmanaged resources used by this instance and optionally releases the managed resources.
    /// </summary>
    /// <param name="disposing">
    /// <c>true</c> to release both managed and unmanaged resources;
    /// <c>false</c> to release only unmanaged resources.
    /// </param>
    protected virtual void Dispose(bool disposing)
    {
        // Dispose managed state (managed objects).
        _roiMask?.Dispose();
        // Both masks are released together, because the complement is derived from the mask.
        _roiComplementMask?.Dispose(); // Null check included by default for disposable objects.
    }
    
    private static Image<TColor, TDepth> AddImages<TColor, TDepth>(Image<TColor, TDepth> image1, Image<TColor, TDepth> image2)
        where TColor : struct, IColor where TDepth : new()
    {
        if (image1 == null) throw new ArgumentNullException(nameof(image1));
        if (image2 == null) throw new ArgumentNullException(nameof(image2));

        if (image1.Width != image2.Width || image1.Height != image2.Height)
        {
            throw new ArgumentException(
                $"Images do not have the same size. Image 1 size: {image1.Width}x{image1.Height}, Image 2 size: {image2.Width}x{image2.Height}");
        }

        // Width comes from image1 and height from image2. This is valid only because of the size
        // check above.
        var resultImage = new Image<TColor, TDepth>(image1.Width, image2.Height);

        CvInvoke.Add(image1, image2, resultImage);
        return resultImage;
    }

    /// <summary>
    /// Applies a mask to an image by copying only the masked regions.
    /// </summary>
    /// <typeparam name="TColor">Color type for the image.</typeparam>
    /// <typeparam name="TDepth">Type for pixel elements in the image.</typeparam>
    /// <param name="source">The source image to apply the mask to.</param>
    /// <param name="mask">The grayscale mask image.</param>
    /// <returns>A new image containing only the masked regions.</returns>
    /// <exception cref="ArgumentNullException">Thrown if source or mask is null.</exception>
    /// <exception cref="ArgumentException">Thrown if source and mask sizes do not match.</exception>
    /// <exception cref="Exception">Thrown on AccessViolationException or other errors.</exception>
    private static Image<TColor, TDepth> ApplyMaskToImage<TColor, TDepth>(Image<TColor, TDepth>? source, Image<Gray, byte> mask)
        where TColor : struct, IColor where TDepth : new()
    {
        if (source == null) throw new ArgumentNullException(nameof(source));
        if (mask == null) throw new ArgumentNullException(nameof(mask));

        // Size compares width and height only. A channel or depth mismatch is not caught here.
        if (source.Size != mask.Size)
        {
                throw new ArgumentException(
                    $"Size of the bitmaps must be the same. Bitmap size: {source.Width}x{source.Height}, Mask size: {mask.Width}x{mask.Height}.");
        }

        try
        {
            Mat sourceMat = source.Mat;
            Mat maskMat = mask.Mat;
                
            // The target starts at zero, so pixels where the mask is zero stay black after the
            // masked copy.
            using Mat filteredImageMat = Mat.Zeros(sourceMat.Rows, sourceMat.Cols, sourceMat.Depth, sourceMat.NumberOfChannels);
            // CopyTo with a mask writes only where the mask is non-zero.
            sourceMat.CopyTo(filteredImageMat, maskMat);
                
            return filteredImageMat.ToImage<TColor, TDepth>();
        }
        catch (AccessViolationException e)
        {
            // AccessViolationException is wrapped separately so its message is prefixed
            // differently. The original is kept as the inner exception.
            throw new Exception("ApplyMaskToImage AccessViolationException Error " + e.Message, e);
        }
        catch (Exception e)
        {
            throw new Exception("ApplyMaskToImage Error " + e.Message, e);
        }
    }
}
