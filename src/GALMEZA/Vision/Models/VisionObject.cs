using GALMEZA.Vision.Core.Interfaces;
using System;
using System.Drawing;
using GALMEZA.CommonModels.Columnizable;
using GALMEZA.Vision.Core.Models;

namespace GALMEZA.Vision.Models
{
    /// <summary>
    /// A Model that holds the Vision Object's name and Blob Info.
    /// </summary>
    public class VisionObject : ICloneable
    {
        /// <summary>
        /// Blob default settings.
        /// </summary>
        public IShapeInfo ShapeInfo { get; set; }

        /// <summary>
        /// The name of the vision object instance.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The position of the object in its result; results order and re-number their objects by it.
        /// </summary>
        public int Index { get; private set; }

        /// <summary>
        /// Creates a vision object with its index, name and shape data.
        /// </summary>
        public VisionObject(int index, string name, IShapeInfo shapeInfo)
        {
            Index = index;
            Name = name;
            ShapeInfo = shapeInfo;
        }

        /// <summary>
        /// Replaces the index, for example when a result re-numbers its objects in order.
        /// </summary>
        public void SetIndex(int index)
        {
            Index = index;
        }

        /// <summary>
        /// Appends a suffix to the name after a separator, so "Blob_1" with "reference" becomes
        /// "Blob_1_reference".
        /// </summary>
        public void AppendToName(string suffix, char separator = '_')
        {
            Name = $"{Name}{separator}{suffix}";
        }

        /// <summary>
        /// Moves the shape by the offset, unless the shape says it must not be moved.
        /// </summary>
        public void AddOffset(Point offset)
        {
            if (ShapeInfo.NeedsOffsetUpdate)
                ShapeInfo.AddOffset(offset);
        }

        /// <summary>
        /// A copy with its own copy of the shape, so moving the copy leaves this object unchanged.
        /// </summary>
        public object Clone()
        {
            return new VisionObject(Index, Name, ShapeInfo.Clone() as IShapeInfo);
        }

        /// <summary>
        /// One table row for this object: the shape's values, titled by the name and keyed by the index.
        /// </summary>
        public RowColumnValueSet GetColumnizableValues()
        {
            return RowColumnValueSet.GetIndexableSet(Index, Name, ShapeInfo.GetColumnizableValues());
        }
    }
}
