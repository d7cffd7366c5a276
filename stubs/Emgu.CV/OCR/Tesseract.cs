// A replacement for Emgu.CV built on OpenCvSharp.
using Emgu.Util;
using OpenCvSharp.Text;

namespace Emgu.CV.OCR;

/// <summary>
/// The Tesseract OCR engine (OpenCvSharp.Text.OCRTesseract). <see cref="Init"/>, <see cref="PageSegMode"/> and
/// <see cref="SetVariable"/> keep the settings; <see cref="GetUTF8Text"/> starts the engine with them and reads the
/// image given to <see cref="SetImage"/>.
/// </summary>
public class Tesseract : DisposableObject
{
    /// <summary>Where Debian's tesseract-ocr-* packages put the traineddata files.</summary>
    private const string SystemDataPath = "/usr/share/tesseract-ocr/5/tessdata";

    private string _dataPath;
    private string _language;
    private OcrEngineMode _mode;
    private string _whiteList = "";
    private OpenCvSharp.Mat _image;

    /// <summary>
    /// Creates the engine. OpenCvSharp sets no locale of its own, so <paramref name="enforceLocale"/> changes nothing.
    /// </summary>
    public Tesseract(bool enforceLocale)
    {
    }

    /// <summary>Gets or sets how Tesseract splits the image into text (whole page, one line, one character...).</summary>
    public PageSegMode PageSegMode { get; set; } = PageSegMode.Auto;

    /// <summary>
    /// Chooses the traineddata folder, the language (e.g. "eng") and the engine mode. The folder is
    /// <paramref name="dataPath"/> (Windows separators accepted) when it holds <c>language.traineddata</c>, else
    /// Debian's tessdata folder. The native code ends the whole process on a missing data file or on a legacy engine
    /// mode, which Debian's LSTM-only data lacks, so both are refused here with an exception.
    /// </summary>
    public void Init(string dataPath, string language, OcrEngineMode mode)
    {
        if (mode is OcrEngineMode.TesseractOnly or OcrEngineMode.TesseractLstmCombined)
            throw new NotSupportedException($"OCR engine mode {mode} needs the legacy Tesseract model, which the traineddata lacks.");
        string file = language + ".traineddata";
        _dataPath = new[] { dataPath.Replace('\\', Path.DirectorySeparatorChar), SystemDataPath }
            .FirstOrDefault(dir => File.Exists(Path.Combine(dir, file)))
            ?? throw new FileNotFoundException($"No {file} in '{dataPath}' nor in '{SystemDataPath}'.", file);
        _language = language;
        _mode = mode;
    }

    /// <summary>
    /// Sets a Tesseract variable; only "tessedit_char_whitelist" (the characters allowed, empty for all) can be set.
    /// </summary>
    public void SetVariable(string variableName, string value)
    {
        if (variableName != "tessedit_char_whitelist")
            throw new NotSupportedException($"Tesseract variable '{variableName}' cannot be set.");
        _whiteList = value;
    }

    /// <summary>Keeps a copy of the 8-bit gray or BGR image to read.</summary>
    public void SetImage(IInputArray image)
    {
        using var mat = image.GetInputArray().GetMat()!;
        _image?.Dispose();
        _image = mat.Clone();
    }

    /// <summary>Reads the text of the image.</summary>
    public string GetUTF8Text()
    {
        using var engine = OCRTesseract.Create(_dataPath, _language, _whiteList, (int)_mode, (int)PageSegMode);
        engine.Run(_image, out string text, out _, out _, out _, ComponentLevels.Word);
        return text;
    }

    /// <inheritdoc/>
    protected override void DisposeObject() => _image?.Dispose();
}
