// Stand-in for DXCore's editor bridge (DevExpress.DXCore.Wpf): converts between editor snapshots and source ranges.
using System;
using System.Collections.Generic;
using DevExpress.CodeRush.StructuralParser;
using Microsoft.VisualStudio.Text;

namespace DevExpress.DXCore.Wpf
{
    public static class SourceRangeConverter
    {
        // Snapshot lines and columns are 0-based, SourcePoint's are 1-based.
        public static SourcePoint GetSourcePoint(SnapshotPoint point)
        {
            ITextSnapshotLine line = point.GetContainingLine();
            return new SourcePoint(line.LineNumber + 1, point.Position - line.Start.Position + 1);
        }

        public static SourceRange GetSourceRange(SnapshotSpan span)
        {
            return GetSourceRange(span.Snapshot, span.Span);
        }

        public static SourceRange GetSourceRange(ITextSnapshot snapshot, SnapshotSpan span)
        {
            return GetSourceRange(snapshot, span.Span);
        }

        public static SourceRange GetSourceRange(ITextSnapshot snapshot, Span span)
        {
            return new SourceRange(
                GetSourcePoint(new SnapshotPoint(snapshot, span.Start)),
                GetSourcePoint(new SnapshotPoint(snapshot, span.End)));
        }

        public static SnapshotSpan GetSnapshotSpan(ITextSnapshot snapshot, SourceRange range)
        {
            int start = GetPosition(snapshot, range.Start);
            int end = Math.Max(start, GetPosition(snapshot, range.End));
            return new SnapshotSpan(snapshot, Span.FromBounds(start, end));
        }

        // Points outside the text are clamped to the nearest line and column.
        private static int GetPosition(ITextSnapshot snapshot, SourcePoint point)
        {
            int lineNumber = Math.Min(Math.Max(point.Line - 1, 0), snapshot.LineCount - 1);
            ITextSnapshotLine line = snapshot.GetLineFromLineNumber(lineNumber);
            int column = Math.Min(Math.Max(point.Offset - 1, 0), line.LengthIncludingLineBreak);
            return line.Start.Position + column;
        }
    }

    public static class SourceModelUtils
    {
        // Every element below root (root excluded) whose Range intersects the range.
        public static IList<LanguageElement> GetNodesAffectedByRange(LanguageElement root, SourceRange range)
        {
            List<LanguageElement> affected = new List<LanguageElement>();
            if (root != null)
            {
                Collect(root, range, affected);
            }
            return affected;
        }

        private static void Collect(LanguageElement parent, SourceRange range, List<LanguageElement> affected)
        {
            foreach (LanguageElement node in parent.Nodes)
            {
                if (node.Range.Start.CompareTo(range.End) <= 0 && range.Start.CompareTo(node.Range.End) <= 0)
                {
                    affected.Add(node);
                }
                Collect(node, range, affected);
            }
        }
    }
}
