using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Models;

namespace GALMEZA.Vision.Models.ProcessResults;

/// <summary>
/// Represents the result of a string comparison process for a vision engine.
/// This class encapsulates the result of a string comparison process, whether it is
/// matching a text or applying a regex. Accepts a <see cref="ProcessType"/>, an image, and
/// the evaluated text.
/// </summary>
/// <remarks>
/// Use the <see cref="UseRegex"/> flag to determine how are the values compared:
///
/// <para>
/// If <see cref="UseRegex"/> is:
/// <code>
/// True - the regular expression is applied
/// False - the values are compared using <see cref="string.Equals(string, string, StringComparison)"/>
/// </code>
/// </para>
/// </remarks>
public class ProcessStringResult : ProcessComparableResultBase<string>
{
    public override JudgementType JudgeType => JudgementType.String;

    /// <summary>
    /// Decides whether Expected is used as a regular expression or as a literal to compare against.
    /// </summary>
    public bool UseRegex { get; private set; }

    public RegexOptions RegexOptions { get; private set; }
    public StringComparison StringCompareOptions { get; private set; }

    public ProcessStringResult(
        ProcessType processType,
        Image<Bgr, byte>? image,
        string value,
        string expectedValue,
        bool useRegex,
        IEnumerable<VisionObject>? objects = null,
        string? details = null) : base(processType, image, value, expectedValue?.Replace("\r\n", string.Empty), objects, details)
    {
        UseRegex = useRegex;
        RegexOptions = RegexOptions.None;
        // Defaults are no regex options and an exact, case-sensitive ordinal comparison.
        StringCompareOptions = StringComparison.Ordinal;
    }

    public void SetRegexCompareOptions(RegexOptions options)
    {
        RegexOptions = options;
    }

    public void SetCompareOptions(StringComparison options)
    {
        StringCompareOptions = options;
    }

    public override bool Judge()
    {
        // A null or empty value or expectation always fails, even when a regex would match an
        // empty string.
        if (string.IsNullOrEmpty(Value) || string.IsNullOrEmpty(Expected))
            return false;

        return base.Judge();
    }

    public override bool CompareValues(string value, string expectedValue)
    {
        // The parameters are not used; the comparison always reads the Value and Expected
        // properties.
        if (UseRegex)
            return Regex.IsMatch(Value, Expected, RegexOptions);

        return string.Equals(Value, Expected, StringCompareOptions);
    }

    /// <summary>
    /// A context of StringComparison or RegexOptions changes the stored options permanently, so
    /// later judgements without a context use them too.
    /// </summary>
    public override bool Judge(object context)
    {
        if (context is StringComparison strCompOpts)
            SetCompareOptions(strCompOpts);

        if (context is RegexOptions regexOptions)
            SetRegexCompareOptions(regexOptions);

        return Judge();
    }

    public override VisionJudgeResult DetailedJudge()
    {
        bool isJudgeSuccess = Judge();
        // When a regex is used, "found" means the pattern matches somewhere in Value, not that the
        // whole text matches.
        string details = isJudgeSuccess
            ? $"Expected text \"{Expected}\" is found correctly in \"{Value}\"."
            : $"Expected text \"{Expected}\" is missing in the text \"{Value}\".";

        return new VisionJudgeResult(isJudgeSuccess, details, Value);
    }

    public override VisionJudgeResult DetailedJudge(object context)
    {
        if (context is StringComparison strCompOpts)
            SetCompareOptions(strCompOpts);

        if (context is RegexOptions regexOptions)
            SetRegexCompareOptions(regexOptions);

        return DetailedJudge();
    }

    public override void SetValue(string newValue)
    {
        // A null, empty or whitespace-only value is rejected here; the constructor does not apply
        // this check.
        if (string.IsNullOrWhiteSpace(newValue))
            throw new ArgumentException("'newValue' cannot be null or whitespace.", nameof(newValue));

        base.SetValue(newValue);
    }
}
