/*
 * Holds four settings for watershed blob detection, sets defaults for them in the constructor, and
 * fills them by position from a process model's parameter value list.
 */
using System;
using System.Collections.Generic;
using GALMEZA.Extensions;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Models
{
    public class WatershedBlobDetectionSettings : IProcessParameters
    {
        #region Constructor
        /// <summary>
        /// These defaults stay in effect until LoadFromModel overwrites all four values.
        /// </summary>
        public WatershedBlobDetectionSettings()
        {
            KernelSize              = 3;
            Binarize                = true;
            InvertValues            = false;
            PreprocessIterations    = 1;
        }
        #endregion
        #region Property
        /// <summary>
        /// Set the kernel size
        /// </summary>
        public int KernelSize { get; set; }

        /// <summary>
        /// Binarize the image (true or false)
        /// </summary>
        public bool Binarize { get; set; }

        /// <summary>
        /// Invert the image if the defects are dark instead of bright (true or false)
        /// </summary>
        public bool InvertValues { get; set; }
        /// <summary>
        /// Set the preprocess iterations
        /// </summary>
        public int PreprocessIterations { get; set; }
        #endregion

        #region Public
        public void LoadFromModel(IProcessModel processModel)
        {
            // A null model is rejected before its parameter list is read.
            if (processModel == null)
            {
                throw new ArgumentNullException("processModel");
            }

            List<ProcessParamValue> processParamValues = processModel.ProcessParamValues;

            // A list with fewer than four values is rejected, and any entries after the fourth are
            // ignored.
            if (processParamValues.Count < 4)
            {
                throw new ArgumentException("Watershed blob detection parameter list must be greater than 5.", "processModel");
            }

            // Values are read by position, so the list must hold kernel size, binarize, invert and
            // iterations in this order; reordering it gives values to the wrong property.
            KernelSize           = processParamValues[0].Value.Parse<int>();
            Binarize             = processParamValues[1].Value.Parse<bool>();
            InvertValues         = processParamValues[2].Value.Parse<bool>();
            PreprocessIterations = processParamValues[3].Value.Parse<int>();
        }
        #endregion
    }
}
