/*
 * A WPF control that turns a model slice's fractions of a full turn into a filled pie wedge, drawn
 * in a 100 by 100 box and exposed through SliceVisual. Setting CurrentSlice or PreviousSlice
 * reruns UpdateSlice. That method uses the slice's explicit start and end if both are set.
 * Otherwise it chains from the previous slice's end, or starts at zero when there is no previous
 * slice. It writes the computed end back into the model, so each slice must be updated before the
 * one that follows it.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using CloudDriveUI.UI.Model;

namespace CloudDriveUI.UI.Controls
{
    public sealed class PieSlice : Control
    {
        public static readonly DependencyProperty CurrentSliceProperty;

        public static readonly DependencyProperty PreviousSliceProperty;
        public static readonly DependencyProperty SliceVisualProperty;

        public PieSlice()
        {
        }

        public Model.PieSlice CurrentSlice
        {
            get
            {
                return (Model.PieSlice)GetValue(CurrentSliceProperty);
            }

            set
            {
                SetValue(CurrentSliceProperty, value);
            }
        }

        /// <summary>
        /// Rebuilds the wedge when the model changes. Any exception, such as CurrentSlice still
        /// being null when only PreviousSlice was set, is logged as a warning and not rethrown.
        /// </summary>
        private static void CurrentSlice_Changed(DependencyObject s, DependencyPropertyChangedEventArgs e)
        {
            PieSlice i = (PieSlice)s;
            {

                try
                {
                    {
                        i.UpdateSlice();
                    }
                }
                catch (Exception ex)
                {
                    Trace.TraceWarning("Error updating pie slices: " + ex.Message);
                }
            }

        }

        public Model.PieSlice PreviousSlice
        {
            get
            {
                return (Model.PieSlice)GetValue(PreviousSliceProperty);
            }

            set
            {
                SetValue(PreviousSliceProperty, value);
            }
        }

        private static void PreviousSlice_Changed(DependencyObject s, DependencyPropertyChangedEventArgs e)
        {
            PieSlice i = (PieSlice)s;
            {

                try
                {
                    {
                        i.UpdateSlice();
                    }
                }
                catch (Exception ex)
                {
                    Trace.TraceWarning("Error updating pie slices: " + ex.Message);
                }
            }

        }

        public FrameworkElement SliceVisual
        {
            get
            {
                return (FrameworkElement)GetValue(SliceVisualProperty);
            }

            set
            {
                SetValue(SliceVisualProperty, value);
            }
        }

        /// <summary>
        /// Maps a fraction of a turn to a point on the circle centred at (50,50) with radius 50.
        /// Subtracting 0.25 puts zero at the top. For example, 0 gives (50,0) and 0.25 gives
        /// (100,50); with y pointing down, rising values move clockwise.
        /// </summary>
        private Point PointOnCircle(double Value)
        {
            Value = Value - 0.25; // 90 degrees
            double x = 50 + 50 * Math.Cos(Value * 2 * Math.PI);
            double y = 50 + 50 * Math.Sin(Value * 2 * Math.PI);
            return new Point(x, y);
        }

        /// <summary>
        /// AffectsRender plus change callbacks make either slice property trigger a rebuild. The
        /// default style key lets a theme template display the control, which never takes focus.
        /// </summary>
        static PieSlice()
        {
            CurrentSliceProperty = DependencyProperty.Register("CurrentSlice", typeof(Model.PieSlice), typeof(PieSlice), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, CurrentSlice_Changed));
            PreviousSliceProperty = DependencyProperty.Register("PreviousSlice", typeof(Model.PieSlice), typeof(PieSlice), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, PreviousSlice_Changed));
            SliceVisualProperty = DependencyProperty.Register("SliceVisual", typeof(FrameworkElement), typeof(PieSlice), new PropertyMetadata(null));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PieSlice), new FrameworkPropertyMetadata(typeof(PieSlice)));
            FocusableProperty.OverrideMetadata(typeof(PieSlice), new FrameworkPropertyMetadata(false));
        }

        private void UpdateSlice()
        {
            double startAngle = 0;
            double endAngle = 0;

            if (CurrentSlice.StartValue != null && CurrentSlice.EndValue != null)
            {
                startAngle = CurrentSlice.StartValue.Value;
                endAngle = CurrentSlice.EndValue.Value;
            }
            else if (PreviousSlice != null)
            {
                // If the previous end or the current value is missing, both angles stay 0 and the
                // visual is cleared below.
                if (PreviousSlice.EndValue != null && CurrentSlice.Value != null)
                {
                    startAngle = PreviousSlice.EndValue.Value;
                    endAngle = startAngle + CurrentSlice.Value.Value;
                    // Stored so the next slice, given this one as PreviousSlice, starts where this
                    // one ends.
                    CurrentSlice.EndValue = endAngle;
                }
            }
            else
            {
                // With no previous slice, the wedge starts at zero, and Value is required here.
                endAngle = CurrentSlice.Value.Value;
                CurrentSlice.EndValue = endAngle;
            }

            // A full turn would make the start and end points coincide, so the arc would draw
            // nothing. Nudging the end just below 1 keeps a visible circle.
            if (endAngle == 1.0d)
                endAngle = 0.999999d;

            // An empty or unresolved slice produces no shape.
            if (startAngle == 0 && endAngle == 0)
            {
                SliceVisual = null;
            }
            else
            {
                var startPoint = PointOnCircle(startAngle);
                var endPoint = PointOnCircle(endAngle);

                var f = new PathFigure();

                {
                    f.StartPoint = new Point(50, 50);

                    f.Segments.Add(new LineSegment(new Point(startPoint.X, startPoint.Y), false));
                    // The large-arc flag is needed once the slice spans more than half the circle.
                    // For example, 0.1 to 0.7 spans 0.6, so the flag is set. Neither the line nor
                    // the arc is stroked.
                    f.Segments.Add(new ArcSegment(new Point(endPoint.X, endPoint.Y), new Size(50, 50), (endAngle - startAngle) * 360, endAngle - startAngle > 0.5, SweepDirection.Clockwise, false));
                    f.IsClosed = true;
                }

                var g = new PathGeometry();
                g.Figures.Add(f);

                SliceVisual = new Path
                {
                    Data = g,
                    Fill = CurrentSlice.Color,
                    ToolTip = CurrentSlice.ToolTip
                };
            }



        }
    }
}
