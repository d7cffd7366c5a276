/*
 * Template-match parameters: the match type and an editable percentage.
 */
using GALMEZA.Vision.Core.Models;

namespace GALMEZA.Vision.Core.Interfaces;

public interface ITemplateMatchParameters : IVisionProcessParameters
{
    TemplateMatchNormedType MatchType { get; }
    double Percentage { get; set; }
}
