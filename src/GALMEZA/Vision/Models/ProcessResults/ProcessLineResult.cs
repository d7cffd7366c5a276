/*
 * Holds a detected line segment and judges it as found when its length is greater than zero.
 * DetailedJudge writes each end point as {X,Y} in the details and in the result value.
 */
using System.Collections.Generic;
using System.Drawing;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Models;

namespace GALMEZA.Vision.Models.ProcessResults;

public class ProcessLineResult : ProcessSingleResult<LineSegment2D>
{
    public override JudgementType JudgeType => JudgementType.Line;

    public ProcessLineResult(
        ProcessType processType,
        Image<Bgr, byte> image,
        LineSegment2D value,
        IEnumerable<VisionObject>? objects = null,
        string? details = null)
        : base(processType, image, value, objects, details)
    {
    }

    protected override bool IsValid(LineSegment2D value) => value.Length > 0;

    public override VisionJudgeResult DetailedJudge()
    {
        // A zero-length segment, such as a default LineSegment2D with both points at the origin,
        // fails and gets fixed text with N/A as the value.
        if (!Judge())
            return new VisionJudgeResult(false, "No line found.", "N/A");

        // Example: P1 (3,4) and P2 (10,4) give the value string {3,4},{10,4}.
        return new VisionJudgeResult(
            true,
            $"Line found. P1:{GetPointToString(Value.P1)}, P2:{GetPointToString(Value.P2)}",
            GetLineToString(Value)
        );
    }

    private static string GetLineToString(LineSegment2D line) 
        => $"{GetPointToString(line.P1)},{GetPointToString(line.P2)}";

    private static string GetPointToString(Point point) => $"{{{point.X},{point.Y}}}";
}
