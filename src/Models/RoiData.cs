/*
 * Describes the regions of interest applied to an image: a rotation, an offset, how data outside
 * the regions is treated, and the region definitions split into reference and non-reference sets.
 * The constructors enforce that RoiOnly has at most one non-reference definition. Clone goes
 * through the copy constructor, so that rule is checked again on every copy.
 */
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Extensions;
using GALMEZA.Vision.DB.Interfaces;
using System.Drawing;
using System.Linq;

namespace GALMEZA.Vision.Core.Models
{
    public class RoiData : System.ICloneable
    {
        public double Rotation { get; set; }
        public Point Offset { get; set; }
        public DataOutsideRoiCondition MaskAplication { get; set; }

        public System.Collections.Generic.IEnumerable<IRoiDefinition> Definitions { get; set; }
        public System.Collections.Generic.IEnumerable<IRoiDefinition> ReferenceRois { get; set; }

        /// <summary>
        /// Empty defaults: zero rotation, an origin offset, no definitions and FullSize.
        /// </summary>
        public RoiData()
        {
            Rotation = 0d;
            Offset = new Point();
            Definitions = new System.Collections.Generic.List<IRoiDefinition>();
            ReferenceRois = new System.Collections.Generic.List<IRoiDefinition>();
            MaskAplication = DataOutsideRoiCondition.FullSize;
        }

        public RoiData(System.Collections.Generic.IEnumerable<IRoiDefinition> roiEnumerable, DataOutsideRoiCondition roiMaskType, Point? offset = null, double? rotation = null)
        {
            if(roiEnumerable == null)
            {
                throw new System.ArgumentNullException(nameof(roiEnumerable));
            }

            // The input is enumerated once by each filter, and each definition lands in the
            // reference or non-reference list according to its flag.
            ReferenceRois = roiEnumerable.Where(d => d.IsReferenceRoi == true).ToList();
            Definitions = roiEnumerable.Where(d => d.IsReferenceRoi == false).ToList();

            // Only non-reference definitions are checked, so any number of reference regions is
            // allowed with RoiOnly.
            ValidateConditions(Definitions, roiMaskType);

            MaskAplication = roiMaskType;
            
            // A missing offset or rotation falls back to the origin and zero, matching the default
            // constructor.
            Offset = offset ?? new Point();
            
            Rotation = rotation ?? 0d;
        }
        public RoiData(RoiData basedOn)
        {
            if (basedOn == null)
            {
                throw new System.ArgumentNullException(nameof(basedOn));
            }

            // The public setters let Definitions and MaskAplication change after construction, so
            // the source is validated again here. A source later set to RoiOnly with two
            // definitions makes this copy, and therefore Clone, throw.
            ValidateConditions(basedOn.Definitions, basedOn.MaskAplication);
            Offset = basedOn.Offset;
            Rotation = basedOn.Rotation;
            MaskAplication = basedOn.MaskAplication;
            Definitions = basedOn.Definitions.GetCopy();
            ReferenceRois = basedOn.ReferenceRois.GetCopy();
        }

        private static void ValidateConditions(System.Collections.Generic.IEnumerable<IRoiDefinition> definitions, DataOutsideRoiCondition filterType)
        {
            // RoiOnly needs a single region to crop to; zero or one definition passes, two or
            // more throw.
            if(definitions.Count() > 1 && filterType == DataOutsideRoiCondition.RoiOnly)
            {
                throw new System.InvalidOperationException("Cannot apply cropped roi application if there is more than one roi definitions.");
            }
        }

        public object Clone()
        {
            return new RoiData(this);
        }
    }
}
