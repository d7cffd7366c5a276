/*
 * Immutable pair of a selected Theta and a new angle value, both fixed at construction.
 */
using GALMEZA.Vision.Core.Interfaces;


namespace GALMEZA.Vision.Core.Models {
    public class AnnulusAngleResizeModel {
        public double NewAngle { get; }
        public Theta SelectedAngle { get; }
        public AnnulusAngleResizeModel(Theta selectedAngle, double angle) {
            NewAngle = angle;
            SelectedAngle = selectedAngle;
        }
    }
}
