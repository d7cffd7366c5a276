namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// OCR recognition language to load; OCRA and MCR are special character sets rather than spoken
    /// languages.
    /// </summary>
    public enum OcrLanguage
    {
        English,
        Spanish,
        OCRA,
        /// <summary>
        /// Special language specific for OCR on watermeter odometer digits.
        /// </summary>
        MCR
    }
}
