/*
 * The look shared by the map markers: normal and hover brushes, content text and the stroke.
 */
using System.Windows.Media;

namespace HostShare.Map.Markers {
	public interface IAppearance {
		Brush Foreground { get; set; }
		Brush Background { get; set; }
		Brush HoverForeground { get; set; }
		Brush HoverBackground { get; set; }
		Brush Stroke { get; set; }
		string ContentText { get; set; }
		double StrokeThickness { get; set; }
		PenLineJoin StrokeLineJoin { get; set; }
		PenLineCap StrokeStartLineCap { get; set; }
		PenLineCap StrokeEndLineCap { get; set; }
	}
}
