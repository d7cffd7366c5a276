/*
 * Holds the parameters for a blob detection step as a plain mutable object with public setters:
 * optional Canny edge detection with its thresholds and kernel size, an optional minimum-area
 * rectangle, outline drawing style, a blob count cap and an expected range.
 */
using System;
using System.Drawing;
using System.Text.Json.Serialization;
using Emgu.CV.CvEnum;
using GALMEZA.CommonModels.Models;

namespace GALMEZA.Vision.Core.Models
{
    public class BlobDetectionSettings
    {
        public bool   ApplyCanny              { get; set; }
        public bool   GetMinAreaRectangle     { get; set; }
        public int    LineThickness           { get; set; }
        public Color  LineColor               { get; set; }
        public int    KernelSize              { get; set; }
        public int    CannyLowerThreshold     { get; set; }
        public int    CannyUpperThreshold     { get; set; }
        public int    MaxBlobsAllowed         { get; set; }
        /// <summary>
        /// Both range bounds are unsigned, so they cannot hold negative values.
        /// </summary>
        public UInt32 ExpectedMin             { get; set; }
        public UInt32 ExpectedMax             { get; set; }
        public BlobDetectionSettings()
        {
            ApplyCanny = false;
            GetMinAreaRectangle = false;
            MaxBlobsAllowed = 50;
            LineThickness = 2;
            LineColor = Color.Red;
            KernelSize = 3;
            // The default lower Canny threshold (50) stays below the upper one (100).
            CannyLowerThreshold = 50;
            CannyUpperThreshold = 100;
            // Both range bounds start at zero.
            ExpectedMin = 0;
            ExpectedMax = 0;
        }
    }
}
