using GALMEZA.Mathematics;
using System;

namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Offsets that widen each HSV bound when a mask is built: lower offsets are subtracted and
    /// upper offsets are added.
    /// </summary>
    public class HSVtolerance
    {
        /// <summary>
        /// The double value (to be subtracted) to apply on the hue lower bound whilst generating a HSV mask.
        /// </summary>
        public double HueLowerOffset { get; set; }


        /// <summary>
        /// The double value (to be added) to apply on the hue upper bound whilst generating a HSV mask.
        /// </summary>
        public double HueUpperOffset { get; set; }


        /// <summary>
        /// The double value (to be subtracted) to apply on the saturation lower bound whilst generating a HSV mask. 
        /// </summary>
        public double SaturationLowerOffset { get; set; }


        /// <summary>
        /// The double value (to be added) to apply on the saturation upper bound whilst generating a HSV mask. 
        /// </summary>
        public double SaturationUpperOffset { get; set; }


        /// <summary>
        /// The double value (to be subtracted) to apply on the value lower bound whilst generating a HSV mask.
        /// </summary>
        public double ValueLowerOffset { get; set; }


        /// <summary>
        /// The double value (to be added) to apply on the value upper bound whilst generating a HSV mask.
        /// </summary>
        public double ValueUpperOffset { get; set; }


        public HSVtolerance(double hueLowerOffset, double hueUpperOffset, double saturationLowerOffset, double saturationUpperOffset, double valueLowerOffset, double valueUpperOffset)
        {
            HueLowerOffset = hueLowerOffset;
            HueUpperOffset = hueUpperOffset;
            SaturationLowerOffset = saturationLowerOffset;
            SaturationUpperOffset = saturationUpperOffset;
            ValueLowerOffset = valueLowerOffset;
            ValueUpperOffset = valueUpperOffset;
        }


        /// <summary>
        /// Rounds every offset in place to the given number of decimals.
        /// </summary>
        public void ApplyRound(int decimals)
        {
            HueLowerOffset = Math.Round(HueLowerOffset, decimals);
            HueUpperOffset = Math.Round(HueUpperOffset, decimals);
            SaturationLowerOffset = Math.Round(SaturationLowerOffset, decimals);
            SaturationUpperOffset = Math.Round(SaturationUpperOffset, decimals);
            ValueLowerOffset = Math.Round(ValueLowerOffset, decimals);
            ValueUpperOffset = Math.Round(ValueUpperOffset, decimals);
        }
    }



    /// <summary>
    /// Holds one colour either on a percentage scale (saturation and value 0–100) or on a
    /// computable scale (saturation 0–1, value 0–255), as fixed by IsPercentage; hue is in degrees
    /// on both scales.
    /// </summary>
    public class HSV : ICloneable
    {
        public const int DefaultRoundingDecimals = 3;

        public double Hue { get; private set; }
        public double Saturation { get; private set; }
        public double Value { get; private set; }
        public bool IsPercentage { get; }

        public const double SaturationMaxValue = 1.00;
        public const double ColorValueMaxValue = 255.00;


        public HSV(double hue, double saturation, double value, bool satAndValPercentages)
        {
            // Hue is passed through GetFormattedAngleTo360 before ValidateHSV runs, so the 0–360
            // check applies to the formatted angle rather than the raw argument.
            Hue = GALMEZA.Mathematics.GeometryUtilities.GetFormattedAngleTo360(hue);
            Saturation = saturation;
            Value = value;
            IsPercentage = satAndValPercentages;

            // Validation runs after every property is assigned, so an out-of-range argument throws
            // InvalidOperationException from the constructor and no instance is returned.
            ValidateHSV(satAndValPercentages);
        }



        private void ValidateHSV(bool isPercentage)
        {

            if (Hue < 0 || Hue > 360)
            {
                throw new InvalidOperationException("Hue must be between 0 and 360 degrees.");
            }

            // The bounds depend on the scale: saturation 0–1 and value 0–255 when not a
            // percentage, both 0–100 when a percentage; each bound is inclusive.
            if (!isPercentage)
            {
                if ((Saturation < 0) || (Saturation > SaturationMaxValue))
                {
                    throw new InvalidOperationException($"Saturation must be between 0 and {SaturationMaxValue}.");
                }
            }

            if (!isPercentage)
            {
                if ((Value < 0) || (Value > ColorValueMaxValue))
                {
                    throw new InvalidOperationException($"Color value must be between 0 and {ColorValueMaxValue}.");
                }
            }

            if (isPercentage)
            {
                if ((Saturation < 0) || (Saturation > 100))
                {
                    throw new InvalidOperationException("Saturation (%) must be between 0 and 100.");
                }
            }

            if (isPercentage)
            {
                if ((Value < 0) || (Value > 100.00))
                {
                    throw new InvalidOperationException("Color value (%) must be between 0 and 100.");
                }
            }
        }



        public HSV ToPercentageHSV()
        {
            if (IsPercentage)
            {
                // Already on the percentage scale, so a copy is returned and the caller never
                // shares this instance.
                return (HSV)this.Clone();
            }
            else
            {
                var hueValue = Hue;
                var percSaturation = ToPercentageSaturation(Saturation);
                var percValue = ToPercentageValue(Value);
                // Building a new HSV re-runs validation on the converted numbers; for example
                // saturation 0.5 and value 127.5 become 50 and 50.
                return new HSV(hueValue, percSaturation, percValue, true);
            }
        }



        public HSV ToComputableHSV()
        {
            if (!IsPercentage)
            {
                return (HSV)this.Clone();
            }
            else
            {
                var hueValue = Hue;
                var computableSaturation = ToComputableSaturation(Saturation);
                var computableValue = ToComputableValue(Value);
                return new HSV(hueValue, computableSaturation, computableValue, false);
            }
        }



        /// <summary>
        /// Maps 0–100 onto 0–SaturationMaxValue, so 50 becomes 0.5.
        /// </summary>
        public static double ToComputableSaturation(double saturation) // 1.00 -> 100%
        {
            return saturation * SaturationMaxValue / 100.00;
        }


        /// <summary>
        /// Inverse of ToComputableSaturation, so 0.25 becomes 25.
        /// </summary>
        public static double ToPercentageSaturation(double saturation) // 100 -> 100% 
        {
            return saturation * 100 / SaturationMaxValue;
        }

        /// <summary>
        /// Translates to computable color value, in RGB terms [0 - 255]
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static double ToComputableValue(double value)
        {
            // For example 50 becomes 127.5 and 100 becomes 255.
            return value * ColorValueMaxValue / 100.00;
        }


        /// <summary>
        /// Translates to percentage color value, in HSV terms [0 - 100]
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static double ToPercentageValue(double value)
        {
            // For example 127.5 becomes 50 and 255 becomes 100.
            return value * 100 / ColorValueMaxValue;
        }

        /// <summary>
        /// Rounding changes the stored values in place and skips validation, because a value
        /// already inside an inclusive range stays inside it after rounding.
        /// </summary>
        public void ApplyRound(int roundDecimals = HSV.DefaultRoundingDecimals)
        {
            this.Hue = Math.Round(this.Hue, roundDecimals);
            this.Saturation = Math.Round(this.Saturation, roundDecimals);
            this.Value = Math.Round(this.Value, roundDecimals);
        }


        /// <summary>
        /// Goes through the constructor, so the copy is validated again and its hue is formatted
        /// again.
        /// </summary>
        public object Clone()
        {
            return new HSV(Hue, Saturation, Value, IsPercentage);
        }
    }
}
