// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.OCR;

/// <summary>
/// Tesseract engine mode (Tesseract's OEM numbers).
/// </summary>
public enum OcrEngineMode
{
    /// <summary>The legacy engine only; needs traineddata with the legacy model.</summary>
    TesseractOnly = 0,
    /// <summary>The LSTM network only.</summary>
    LstmOnly = 1,
    /// <summary>Legacy engine and LSTM combined; needs traineddata with the legacy model.</summary>
    TesseractLstmCombined = 2,
    /// <summary>Whatever the traineddata supports.</summary>
    Default = 3,
}
