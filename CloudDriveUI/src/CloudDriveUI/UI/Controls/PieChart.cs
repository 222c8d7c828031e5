/*
 * A lookless pie-chart control whose appearance comes from the default style keyed to its type.
 * The code only supplies the Slices property, which starts as the shared DefaultSlices array and
 * requests a re-render whenever it is replaced.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Generic;
using CloudDriveUI.UI.Controls;
using CloudDriveUI.UI.Model;

namespace CloudDriveUI.UI.Controls
{
    public sealed class PieChart : Control
    {
        /// <summary>
        /// Default Slices value for every PieChart that has none set; all such charts return this
        /// same static array instance. The third slice uses a constructor overload that takes two
        /// numbers and a second brush.
        /// </summary>
        public static readonly Model.PieSlice[] DefaultSlices = new[]
        {
            new Model.PieSlice(0.1, (Brush)new BrushConverter().ConvertFromString("#26406b"), "Slice 1 (10%)", "This is slice 1", null),
            new Model.PieSlice(0.6, (Brush)new BrushConverter().ConvertFromString("#467dc9"), "Slice 2 (60%)", "This is slice 2", null),
            new Model.PieSlice(0.95, 1.0, (Brush)new BrushConverter().ConvertFromString("#e2e2e2"), "Slice 3 (5%)", "This is slice 3", (Brush)new BrushConverter().ConvertFromString("#c5c5c5"))
        };

        public PieChart()
        {
            
        }

        public IEnumerable<object> Slices
        {
            get
            {
                return (IEnumerable<object>)this.GetValue(PieChart.SlicesProperty);
            }
            set
            {
                this.SetValue(PieChart.SlicesProperty, value);
            }
        }

        /// <summary>
        /// AffectsRender makes assigning a new Slices collection invalidate the chart's rendering;
        /// changes inside an existing collection are not tracked by this registration.
        /// </summary>
        public static readonly DependencyProperty SlicesProperty = DependencyProperty.Register("Slices", typeof(IEnumerable<object>), typeof(PieChart), new FrameworkPropertyMetadata(PieChart.DefaultSlices, FrameworkPropertyMetadataOptions.AffectsRender));

        static PieChart()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(PieChart), new FrameworkPropertyMetadata(typeof(PieChart)));
            // Not focusable, so keyboard Tab navigation skips the chart.
            Control.FocusableProperty.OverrideMetadata(typeof(PieChart), new FrameworkPropertyMetadata(false));
        }

    }
}
