/*
 * Keeps one process-wide Tesseract OCR engine. It is created lazily under a lock and first
 * initialized with English, LSTM-only mode and the OcrData folder beside the application base
 * directory. Initialize re-inits that same shared engine with a language, mode, character
 * whitelist and page segmentation mode. Because every caller shares the engine, those settings
 * stay in effect for all later users until the next Initialize. The whitelist is chosen by type:
 * whole set, digits only, or a caller-supplied string.
 */
using Emgu.CV.OCR;
using GALMEZA.Vision.Core.Models;

namespace GALMEZA.Vision.Core.ImageProcessing;

public sealed class TesseractSingleton
{
    #region _singleton
    private static readonly object _padlock = new object();
    private static TesseractSingleton? _instance = null;

    public static TesseractSingleton Instance
    {
        get
        {
            // Fast path returns without locking once the instance exists.
            if (_instance is not null) return _instance;
            lock (_padlock)
            {
                // Re-checking inside the lock stops a second construction when two threads pass
                // the first check together.
                _instance ??= new TesseractSingleton();
            }
            return _instance;
        }
    }
    #endregion

    #region _tess
    private const string _numericWhiteList = "0123456789";

    /// <summary>
    /// TESSDATA
    /// </summary>
    public string TrainingData { get; private set; }

    public Tesseract Tesseract { get; set; }

    private TesseractSingleton()
    {
        Tesseract = new Tesseract(true);
        //ocr data path
        TrainingData = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OcrData");

        Tesseract.Init(TrainingData,
                       "eng",
                       OcrEngineMode.LstmOnly);
    }

    public void Initialize(string langStr, OcrEngineMode mode, ImageCharWhiteListData whileListData, PageSegMode pageSegMode = PageSegMode.SingleLine)
    {
        // Re-init always reuses the same data folder, so the requested language's data must be
        // present there.
        Tesseract.Init(TrainingData, langStr, mode);
        SetWhiteList(Tesseract, whileListData);
        Tesseract.PageSegMode = pageSegMode;
    }

    public static void SetWhiteList(Tesseract tesseract, ImageCharWhiteListData whileListData)
    {
        string CharWhiteList = GetWhiteListSet(whileListData);
        tesseract.SetVariable("tessedit_char_whitelist", CharWhiteList);
    }

    private static string GetWhiteListSet(ImageCharWhiteListData whileListData)
    {
        // Deconstructs the whitelist data into its type and its optional custom character string.
        var (paramType, paramWhiteList) = whileListData;
        // For example, DigitsOnly yields "0123456789". Custom with a null string throws
        // ArgumentNullException, and an undefined enum value throws InvalidOperationException.
        return paramType switch
        {
            ImageCharacterWhiteListType.WholeSet => "",
            ImageCharacterWhiteListType.DigitsOnly => _numericWhiteList,
            ImageCharacterWhiteListType.Custom => paramWhiteList ?? throw new ArgumentNullException(nameof(paramWhiteList)),
            _ => throw new InvalidOperationException("Could not initialize Tesseract. Invalid white list type."),
        };
    }
    #endregion

}
