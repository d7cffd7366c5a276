namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Does not actually do the part, but this is the result of visual judgement.
    /// </summary>
    public class JudgeResult
    {
        /// <summary>
        /// The result. This determines success or fail.
        /// </summary>
        public bool Result { get; }

        /// <summary>
        /// The result details. This gets logged and printed depending on result.
        /// </summary>
        public string Details { get; }

        /// <summary>
        /// Optional output value that may or may not be useful.
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// Constructor for JudgeResult
        /// </summary>
        /// <param name="result">The determined resut</param>
        /// <param name="details">The result details</param>
        /// <param name="value">Any optional values it wants to return</param>
        public JudgeResult(bool result, string details, object value)
        {
            // Result and Details are fixed once built, while Value stays settable so a caller can
            // attach output afterwards.
            Result = result;
            Details = details;
            // Value is an untyped object, so readers must cast it and allow for null.
            Value = value;
        }
    }
}
