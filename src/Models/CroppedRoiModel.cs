using Emgu.CV;
using Emgu.CV.Structure;

using GALMEZA.Vision.Core.Managers;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.DB.Interfaces;

using System.Drawing;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.Models {
    [SupportedOSPlatform("Windows")]
    public class CroppedRoiModel<TColor, TDepth> : ICroppedRoiModel<TColor, TDepth> where TColor : struct, IColor where TDepth : new() {
        public Image<TColor, TDepth> Image { get; }
        public Bitmap Bitmap { get; }
        public RoiMaskManager AppliedMask { get; }

        public CroppedRoiModel(Bitmap source, RoiMaskManager applyableMask) {
            Bitmap = source;
            AppliedMask = applyableMask;
        }
        public CroppedRoiModel(Image<TColor, TDepth> source, RoiMaskManager applyableMask) {
            Image = source;
            AppliedMask = applyableMask;
        }

        /// <summary>
        /// Creates a <see cref="CroppedRoiModel{TColor,TDepth}"/> for a given <see cref="Bitmap"/>.
        /// The mask in respect to the <paramref name="source"/> is defined by the <paramref name="roi"/> <see cref="IRoiDefinition"/> provided.    
        /// </summary>
        /// <param name="source"></param>
        /// <param name="roi"></param>
        public CroppedRoiModel(Bitmap source, IRoiDefinition roi, Size originalImageSize, Point? offset = null) {
            // The mask is built from roi against the full image size. The optional offset is
            // passed through to RoiMaskManager to place the crop.
            Bitmap = source;
            AppliedMask = new RoiMaskManager(roi, originalImageSize, offset);
        }

        /// <summary>
        /// Creates a <see cref="CroppedRoiModel{TColor,TDepth}"/> for a given <see cref="Image{TColor,TDepth}"/>.
        /// The mask in respect to the <paramref name="source"/> is defined by the <paramref name="roi"/> <see cref="IRoiDefinition"/> provided.    
        /// </summary>
        public CroppedRoiModel(Image<TColor, TDepth> source, IRoiDefinition roi, Size originalImageSize, Point? offset = null) {
            Image = source;
            AppliedMask = new RoiMaskManager(roi, originalImageSize, offset);
        }
    }
}
