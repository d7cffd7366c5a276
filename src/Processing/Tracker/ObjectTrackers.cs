namespace GALMEZA.Vision.Core.Processing.Tracker
{
    /// <summary>
    /// Object tracking algorithms that can be chosen. The order sets each member's numeric value,
    /// so new members should go at the end to keep stored selections valid.
    /// </summary>
    public enum ObjectTrackers
    {
        /// <summary>
        /// Based on Boosting (part of the MIL-Visual).
        /// As tracking goes on it adds new features to the training set to the Boosting classifier and updates at runtime. 
        /// Positive examples are those that contained the exact features of the object in the initial frame and 
        /// negative features are generally sides of that box drawn on the initial frame. With this classifier the appearance 
        /// changes fine, system has a good re-detection of object when it goes out of track.
        /// </summary>
        Boosting,
        /// <summary>
        /// MIL(Multiple Instance Learning). Tracking algorithm based on Boosting and is the best performing 
        /// off all tracker provided by OpenCV.
        /// </summary>
        MIL,
        /// <summary>
        /// KCF stands for Kernel Correlation Filters.
        /// This algorithm uses HOG descriptors (like direction features) in the bounding box to track the 
        /// object with better accuracy and speed than MIL, an instead of using Haar features (coefficients 
        /// regarding rectangular areas like in MIL). It is faster than BOOSTING and MIL, but not good if the 
        /// object gets occluded or goes out of track.
        /// </summary>
        KCF,
        /// <summary>
        /// TLD (Tracking Learning and Detection).
        /// This algorithm internally has a comparative tracker to track the object passed and a Detector
        /// that constantly gets corrections from the tracker. With respect to FPS Tracking and Detecting 
        /// is constantly happening internally, but the output shown is the tracking part. So it is very 
        /// prone to false positives. Not suitable if you camera is in constant motion.
        /// </summary>
        TLD,
        /// <summary>
        /// Works well when there is no Jerk in the motion.
        /// </summary>
        MedianFlow,
        /// <summary>
        /// White papers are not available but internal it has a deep neural network to train and then 
        /// tries to track object as it goes out of scene.
        /// </summary>
        GoTurn,
        /// <summary>
        /// MOSSE(Minimum Output Sum of Squared Error) tracker. MOSSE uses an adaptive correlation for 
        /// object tracking which produces stable correlation filters when initialized using a single frame. 
        /// MOSSE tracker is robust to variations in lighting, scale, pose, and nonrigid deformations. 
        /// It also detects occlusion based upon the peak-to-sidelobe ratio, which enables the tracker 
        /// to pause and resume where it left off when the object reappears.
        /// </summary>
        MOSSE,
        /// <summary>
        /// Discriminative Correlation Filter with Channel and Spatial Reliability.At a top level, 
        /// it is similar to KCF algorithm but the major difference being the spatial candidate region 
        /// that it aims to track gets adjusted as part of the algorithm instead of being a fixed rectangle.
        /// </summary>
        CSRT
    }
}
