/*
 * Draws a translucent red curved underline under each code-rule violation in an editor view. On
 * each layout change, every new or reformatted span is converted to a DXCore source range. The
 * nodes it touches in DXCore's active source file are looked up, and the shared
 * CodeStyleEnforcerEngine is asked for their violations. Each violation with a non-empty range
 * becomes a snapshot span, and its marker geometry becomes one Bezier stroke on the view's
 * adornment layer.
 */
using DevExpress.CodeRush.Core;
using DevExpress.CodeRush.StructuralParser;
using DevExpress.DXCore.Wpf;
using Jalmera.Galritix.CodeStyleEnforcer.Extensions.Core;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using System;
using System.Windows.Media;

namespace Jalmera.Galritix.CodeStyleEnforcer.Extensions.Adornments
{
    class ViolationAdornment
    {
        private static readonly log4net.ILog m_Log = log4net.LogManager.GetLogger(typeof(ViolationAdornment));

        /// <summary>
        /// WPF y grows downward, so the negative offsets below lift points above the bottom of the
        /// marker bounds: 3 units for the curve's control points and 1 unit for its end.
        /// </summary>
        const int SpaceAboveBaseline = -3; // Max size of a descender.
        const double ExtraSpaceToUnderline = 2.5; // Extend the end of the path to join with adornment.
        const int LesserSpaceBelowBaseline = -1;

        public ViolationAdornment(IWpfTextView view, CodeStyleEnforcerEngine codeStyleEnforcerEngine)
        {
            m_CodeStyleEnforcerEngine = codeStyleEnforcerEngine;
            m_View = view;
            // The name must match the Name on the AdornmentLayerDefinition exported by
            // ViolationAdornmentFactory.
            m_Layer = view.GetAdornmentLayer("Code Style Enforcer Violation Adornment");

            // The factory keeps no reference to this object; this handler on the view is what
            // keeps it reachable.
            m_View.LayoutChanged += OnLayoutChanged;

            var brush = new SolidColorBrush(Colors.Red);
            brush.Opacity = 0.5;
            // Freezing makes the brush immutable, so the one instance can be shared by every path
            // drawn in this view.
            brush.Freeze();
            m_Brush = brush;
        }

        private void OnLayoutChanged(object sender, TextViewLayoutChangedEventArgs e)
        {
            if (!DevExpress.CodeRush.Core.CodeRush.IsLoaded)
            {
                // OnLayoutChanged is sometimes called at Visual Studio start up before the Init method of CodeRushBootstrapAddInPackage. 
                m_Log.Error("DXCore is not loaded!");
                return;
            }

            //https://msdn.microsoft.com/en-us/library/microsoft.visualstudio.text.editor.itextviewlinecollection.markergeometry.aspx
            foreach (var newSpan in e.NewOrReformattedSpans)
            {
                var sourceRange = SourceRangeConverter.GetSourceRange(newSpan);
                var sourceFile = CodeRush.Source.ActiveSourceFile;
                var languageElements = SourceModelUtils.GetNodesAffectedByRange(sourceFile, sourceRange);

                foreach (LanguageElement languageElement in languageElements)
                {
                    var codeRuleViolations = m_CodeStyleEnforcerEngine.GetRuleViolations(languageElement);

                    foreach (var codeRuleViolation in codeRuleViolations)
                    {
                        var displaySourceRange = codeRuleViolation.Range; 
                        // A range whose start is not before its end is skipped; the other
                        // violations are still drawn.
                        if (SourcePoint.CompareTo(displaySourceRange.Start.Line, displaySourceRange.Start.Offset, displaySourceRange.End.Line, displaySourceRange.End.Offset) >= 0)
                        {
                            continue;
                        }

                        SnapshotSpan displayRuleSnapshotSpan = SourceRangeConverter.GetSnapshotSpan(m_View.TextSnapshot, codeRuleViolation.Range);
                        AddAdorner(displayRuleSnapshotSpan);
                    }
                }
            }
        }

        private void AddAdorner(SnapshotSpan snapshotSpan)
        {
            // Null means there is no marker geometry for the span in the current formatting, and
            // nothing is drawn.
            Geometry g = m_View.TextViewLines.GetMarkerGeometry(snapshotSpan);
            
            if (g != null)
            {
                var pg = CalculateBezierGeometry(g);

                var drawing = new System.Windows.Shapes.Path();
                drawing.Stroke = m_Brush;
                drawing.StrokeThickness = 3;
                drawing.Data = pg;

                // TextRelative ties the path to the span, so the editor moves it with the text and
                // drops it when those lines are reformatted. That is why OnLayoutChanged redraws
                // for every new or reformatted span.
                m_Layer.AddAdornment(AdornmentPositioningBehavior.TextRelative, snapshotSpan, null, drawing, null);
            }
        }

        /// <summary>
        /// Builds one cubic Bezier from the bottom-left corner of the marker bounds to just past
        /// the bottom-right, with both control points at the horizontal middle. For bounds with
        /// Left 10, Width 40 and Bottom 20, the figure starts at (10, 20), both control points are
        /// (30, 17) and the end is (52.5, 19), so the stroke bows upward toward the middle.
        /// </summary>
        private static PathGeometry CalculateBezierGeometry(Geometry geometry)
        {
            var seg = new BezierSegment();
            seg.Point1 = new System.Windows.Point(geometry.Bounds.Left + geometry.Bounds.Width / 2, geometry.Bounds.Bottom + SpaceAboveBaseline);
            seg.Point2 = seg.Point1;
            seg.Point3 = new System.Windows.Point(geometry.Bounds.Right + ExtraSpaceToUnderline, geometry.Bounds.Bottom + LesserSpaceBelowBaseline);
            
            var fig = new PathFigure();
            fig.StartPoint = new System.Windows.Point(geometry.Bounds.Left, geometry.Bounds.Bottom);
            fig.Segments.Add(seg);

            var pg = new PathGeometry();
            pg.Figures.Add(fig);
            return pg;
        }

        private IAdornmentLayer m_Layer;
        private IWpfTextView m_View;
        private System.Windows.Media.Brush m_Brush;

        private CodeStyleEnforcerEngine m_CodeStyleEnforcerEngine;
    }
}
