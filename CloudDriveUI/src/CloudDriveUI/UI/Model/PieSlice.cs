using System;
using System.Windows;
using System.Windows.Media;

namespace CloudDriveUI.UI.Model
{
    /// <summary>
    /// Pie slice.
    /// </summary>
    public sealed class PieSlice
    {

        private double? _StartValue;
        /// <summary>
        /// Start value between 0.0 and 1.0.
        /// </summary>
        public double? StartValue
        {
            get { return _StartValue; }
            set { _StartValue = value; }
        }

        private double? _EndValue;
        /// <summary>
        /// End value between 0.0 and 1.0.
        /// </summary>
        public double? EndValue
        {
            get { return _EndValue; }
            set { _EndValue = value; }
        }

        private double? _Value;
        /// <summary>
        /// Value of the slice between 0.0 and 1.0.
        /// </summary>
        public double? Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        private Brush _Color;
        /// <summary>
        /// Fill color of the pie slice.
        /// </summary>
        public Brush Color
        {
            get { return _Color; }
            set { _Color = value; }
        }

        private Brush _LegendStroke;
        /// <summary>
        /// Legend color (stroke)
        /// </summary>
        public Brush LegendStroke
        {
            get { return _LegendStroke; }
            set { _LegendStroke = value; }
        }

        private string _Text;
        /// <summary>
        /// Text.
        /// </summary>
        public string Text
        {
            get { return _Text; }
            set { _Text = value; }
        }

        private string _ToolTip;
        /// <summary>
        /// Tooltip.
        /// </summary>
        public string ToolTip
        {
            get { return _ToolTip; }
            set { _ToolTip = value; }
        }

        /// <summary>
        /// Piece of pie.
        /// </summary>
        public PieSlice()
        {
            this.Color = Brushes.Red;
            this.LegendStroke = Brushes.Transparent;
        }
        /// <summary>
        /// Piece of pie.
        /// </summary>
        /// <param name="Value">Value</param>
        /// <param name="Color">Color</param>
        /// <param name="Text">Text</param>
        /// <param name="ToolTip">Tooltip</param>
        /// <param name="LegendStroke">Legend color (stroke)</param>
        public PieSlice(double Value, Brush Color, string Text, string ToolTip = null, Brush LegendStroke = null)
        {
            this.Color = Brushes.Red;
            this.LegendStroke = Brushes.Transparent;

            // Value is capped just below 1.0, so 1.0 or 1.5 are stored as 0.999999. There is no
            // lower bound; negative input is kept as given.
            this.Value = Math.Min(Value, 0.999999);
            this.Color = Color;
            this.Text = Text;
            this.ToolTip = ToolTip;

            // A null LegendStroke keeps the transparent default set above instead of overwriting
            // it.
            if (LegendStroke != null)
                this.LegendStroke = LegendStroke;
        }
        /// <summary>
        /// Piece of pie.
        /// </summary>
        /// <param name="StartValue">Start value</param>
        /// <param name="EndValue">End value</param>
        /// <param name="Color">Color</param>
        /// <param name="Text">Text</param>
        /// <param name="ToolTip">Tooltip</param>
        /// <param name="LegendStroke">Legend color (stroke)</param>
        public PieSlice(double StartValue, double EndValue, Brush Color, string Text, string ToolTip = null, Brush LegendStroke = null)
        {
            this.Color = Brushes.Red;
            this.LegendStroke = Brushes.Transparent;

            // Unlike Value, StartValue and EndValue are stored without clamping.
            this.StartValue = StartValue;
            this.EndValue = EndValue;

            this.Color = Color;
            this.Text = Text;
            this.ToolTip = ToolTip;

            if (LegendStroke != null)
                this.LegendStroke = LegendStroke;
        }
        private bool NullableEquals(ref double? first, ref double? second)
        {
            bool result;

            // Two nulls count as equal and a null never equals a value. Because the comparison
            // uses !=, NaN never equals NaN, so a slice holding NaN is not equal even to itself.
            if (first.HasValue != second.HasValue)
                result = false;

            else if (first.HasValue && first.Value != second.Value)
                result = false;

            else
                result = true;

            return result;
        }
        /// <summary>
        /// Compare 2 pie slices.
        /// </summary>
        /// <param name="obj">Other pie slice.</param>
        /// <returns>true if both pie slices are equivalent, otherwise false.</returns>
        public override bool Equals(object obj)
        {
            PieSlice other = obj as PieSlice;

            if (other == null)
                return false;

            else if (this.NullableEquals(ref this._Value, ref other._Value))
            {
                if (this.NullableEquals(ref this._StartValue, ref other._StartValue))
                {
                    if (this.NullableEquals(ref this._EndValue, ref other._EndValue))
                    {
                        // Null Text and ToolTip compare as empty strings, so a null and an empty
                        // text are treated as equal. The comparison is ordinal and case-sensitive.
                        if (this._Color.Equals(other._Color) && this._LegendStroke.Equals(other._LegendStroke) && string.CompareOrdinal(this._Text ?? string.Empty, other._Text ?? string.Empty) == 0 && string.CompareOrdinal(this._ToolTip ?? string.Empty, other._ToolTip ?? string.Empty) == 0)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Hash code.
        /// </summary>
        /// <returns>Hash code.</returns>
        public override int GetHashCode()
        {
            // The hash sums the three numbers with null as 0, so slices equal under Equals always
            // hash alike. Different slices can collide: Value 0.5 and a slice with StartValue 0.25
            // and EndValue 0.25 both sum to 0.5.
            return (this.Value.GetValueOrDefault() + this.StartValue.GetValueOrDefault() + this.EndValue.GetValueOrDefault()).GetHashCode();
        }
    }
}
