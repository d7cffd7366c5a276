/*
 * Container that exposes a box for validating drags and moves by vertical, then horizontal,
 * deltas.
 */
namespace GALMEZA.Vision.Core.Interfaces;

public interface IDraggableBoxContainer
{
    IBox GetDraggableValidationBox();
    void Drag(double deltaVertical, double deltaHorizontal, bool applyOnChildren);
}
