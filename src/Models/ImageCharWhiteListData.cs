namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// The characters OCR may return: a predefined white list type, or the custom list when the type
/// asks for one.
/// </summary>
/// <param name="Type">The predefined white list type.</param>
/// <param name="CustomWhiteList">The characters allowed by a custom white list.</param>
public record ImageCharWhiteListData(ImageCharacterWhiteListType Type, string CustomWhiteList);
