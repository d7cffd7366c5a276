/*
 * Four OCR modes; TesseractOnly is value 0, so an unset OcrMode is not Default.
 */
namespace GALMEZA.Vision.Core.Models
{
    public enum OcrMode
    {
        TesseractOnly,
        LstmOnly,
        TesseractLstmCombined,
        Default
    }
}
