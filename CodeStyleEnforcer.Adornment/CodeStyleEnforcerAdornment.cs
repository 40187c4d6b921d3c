using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

using log4net;

using DevExpress.CodeRush.Core;
using DevExpress.CodeRush.StructuralParser;
using DevExpress.DXCore.Wpf;

using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;

using Jalmera.Galritix.CodeStyleEnforcer.Common.Settings;

namespace Jalmera.Galritix.CodeStyleEnforcer.Adornment
{
    /// <summary>
    /// CodeStyleEnforcerAdornment draws a curved red underline beneath each code rule violation in the editor window
    /// </summary>
    public class CodeStyleEnforcerAdornment
    {  
        #region Constructor

        /// <summary>
        /// Creates the underline brush and attaches an event handler to the layout changed event that
        /// adds the underlines for the rule violations to the TextView via the adornment layer
        /// </summary>
        /// <param name="view">The <see cref="IWpfTextView"/> to which the adornment will be attached</param>
        /// <param name="codeStyleEnforcerEngine">Enforces code style rules on the codeBase</param>
        public CodeStyleEnforcerAdornment(IWpfTextView view, global::CodeStyleEnforcerAdornment.Core.CodeStyleEnforcerEngine codeStyleEnforcerEngine)
        {
            m_CodeStyleEnforcerEngine = codeStyleEnforcerEngine;
            
            m_View = view;

            // The name has to match the Name given on the exported AdornmentLayerDefinition in the
            // factory.
            m_Layer = view.GetAdornmentLayer("CodeStyleEnforcerAdornment");

            //Listen to any event when text is formatted on screen
            m_View.LayoutChanged += OnLayoutChanged;

            // The brush is frozen once and then shared by every underline path in this view; a
            // frozen brush cannot be changed afterwards.
            var brush = new SolidColorBrush(Colors.Red);
            brush.Opacity = 0.5;
            brush.Freeze();

            m_Brush = brush;            
        }

        #endregion Constructor

        #region Event Handlers

        /// <summary>
        /// Event handler attached to layout changed event
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void OnLayoutChanged(object sender, TextViewLayoutChangedEventArgs e)
        {
            // All violation lookups go through DXCore, so nothing can be drawn while it is not
            // loaded; this check runs on every layout change.
            if (!CodeRush.IsLoaded)
            {
                m_Log.Error("DXCore is not loaded!");
                return;
            }

            foreach (var snapshotSpan in e.NewOrReformattedSpans)
            {                
                // Each span that was formatted again is mapped to a DXCore range, and only the
                // nodes that overlap it are asked for violations.
                SourceRange sourceRange = SourceRangeConverter.GetSourceRange(snapshotSpan);
                
                LanguageElement activeSourceFile = CodeRush.Source.ActiveSourceFile;
                                
                IList<LanguageElement> nodesAffectedByRange = SourceModelUtils.GetNodesAffectedByRange(activeSourceFile, sourceRange);

                foreach (LanguageElement languageElement in nodesAffectedByRange)
                {
                    IEnumerable<Jalmera.Galritix.CodeStyleEnforcer.Common.ICodeRuleViolation> violations = m_CodeStyleEnforcerEngine.GetRuleViolations(languageElement);

                    foreach (Jalmera.Galritix.CodeStyleEnforcer.Common.ICodeRuleViolation violation in violations)
                    {
                        SourceRange range = violation.Range;
                        // A negative result means the start comes before the end. A zero-width or
                        // reversed range is skipped, and the violations after it are still drawn.
                        int delta = SourcePoint.CompareTo(range.Start.Line, range.Start.Offset, range.End.Line, range.End.Offset);

                        if (delta >= 0)
                        {
                            continue;
                        }

                        SnapshotSpan span = SourceRangeConverter.GetSnapshotSpan(m_View.TextSnapshot, violation.Range);

                        AddAdorner(span);
                    }
                }
            }
        }

        #endregion Event Handlers

        #region Adorn

        /// <summary>
        /// Adds an adorner to the text view. The adorner is a curved line drawn beneath
        /// the given span and moves along with the text.
        /// </summary>
        /// <param name="snapshotSpan">The SnapshotSpan to adorn</param>
        private void AddAdorner(SnapshotSpan snapshotSpan)
        {
            // The geometry is null when the span is not on a formatted line, and then no underline
            // is added.
            Geometry geometry = m_View.TextViewLines.GetMarkerGeometry(snapshotSpan);

            if (geometry != null)
            {                                
                PathGeometry lineGeometry = CalculateBezierGeometry(geometry);

                var path = new Path();

                path.Stroke = m_Brush;
                path.StrokeThickness = 3;
                path.Data = lineGeometry;

                //Add the path to the adornment layer and make it relative to the text
                m_Layer.AddAdornment(AdornmentPositioningBehavior.TextRelative, new SnapshotSpan?(snapshotSpan), null, path, null);
            }
        }

        const int LesserSpaceBelowBaseline = -1;
        const int SpaceAboveBaseline = -3;
        const double ExtraSpaceToUnderline = 2.5;

        /// <summary>
        /// One quadratic-looking cubic curve is drawn from the bottom-left of the span's bounds to
        /// just past its bottom-right. Both control points sit at the midpoint, 3 units above the
        /// bottom. For bounds from x 10 to 50 with bottom 20, the curve starts at (10,20), bends
        /// toward (30,17) and ends at (52.5,19).
        /// </summary>
        static PathGeometry CalculateBezierGeometry(Geometry geometry)
        {
            var bezier = new BezierSegment();
            bezier.Point1 = new Point(geometry.Bounds.Left + geometry.Bounds.Width / 2, geometry.Bounds.Bottom + SpaceAboveBaseline);
            bezier.Point2 = bezier.Point1;
            bezier.Point3 = new Point(geometry.Bounds.Right + ExtraSpaceToUnderline, geometry.Bounds.Bottom + LesserSpaceBelowBaseline);

            var figure = new PathFigure();
            figure.StartPoint = new Point(geometry.Bounds.Left, geometry.Bounds.Bottom);
            figure.Segments.Add(bezier);

            var bezierGeometry = new PathGeometry();
            bezierGeometry.Figures.Add(figure);

            return bezierGeometry;
        }

        #endregion Adorn

        #region Private properties

        private IAdornmentLayer m_Layer;

        private IWpfTextView m_View;

        private Brush m_Brush;

        #endregion Private properties

        #region Private fields

        private readonly global::CodeStyleEnforcerAdornment.Core.CodeStyleEnforcerEngine m_CodeStyleEnforcerEngine;

        private static readonly ILog m_Log = LogManager.GetLogger(typeof(CodeStyleEnforcerAdornment));

        #endregion Private fields
    }
}
