// Stand-in for Xamarin.Forms (layouts): Layout, AbsoluteLayout, StackLayout, Grid, RelativeLayout, ScrollView, ContentView, Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
	public abstract class Layout : View
	{
		public static readonly BindableProperty PaddingProperty = BindableProperty.Of("Padding", new Thickness(), true);

		public Thickness Padding { get { return (Thickness)GetValue(PaddingProperty); } set { SetValue(PaddingProperty, value); } }
		/// <summary>
		/// IsClippedToBounds is only stored, and nothing in this stub clips children to the
		/// layout's bounds.
		/// </summary>
		public bool IsClippedToBounds { get; set; }

		internal abstract IEnumerable<View> Views { get; }

		public override IEnumerable<Element> LogicalChildren
		{
			get { return Views; }
		}

		internal override void OnChildMeasureInvalidated()
		{
			if (IsLaidOut)
			{
				ForceLayout();
			}
			InvalidateMeasure();
		}

		internal override void LayoutChildren(double width, double height)
		{
			var p = Padding;
			LayoutChildren(p.Left, p.Top, Math.Max(0, width - p.HorizontalThickness), Math.Max(0, height - p.VerticalThickness));
		}

		protected virtual void LayoutChildren(double x, double y, double width, double height)
		{
			foreach (var child in Views.ToList())
			{
				var r = ChildRect(child, width, height);
				child.Layout(new Rectangle(x + r.X, y + r.Y, r.Width, r.Height));
			}
		}

		internal virtual Rectangle ChildRect(View child, double width, double height)
		{
			return new Rectangle(0, 0, width, height);
		}

		internal override Size Measure(double widthConstraint, double heightConstraint)
		{
			var p = Padding;
			var s = MeasureChildren(widthConstraint - p.HorizontalThickness, heightConstraint - p.VerticalThickness);
			return new Size(s.Width + p.HorizontalThickness, s.Height + p.VerticalThickness);
		}

		internal virtual Size MeasureChildren(double widthConstraint, double heightConstraint)
		{
			return new Size();
		}

		internal static Size Desired(View child, double widthConstraint, double heightConstraint)
		{
			return child.GetSizeRequest(widthConstraint, heightConstraint).Request;
		}
	}

	public class ElementCollection<T> : IList<T> where T : View
	{
		readonly List<T> items = new List<T>();
		internal readonly Layout owner;

		internal ElementCollection(Layout aOwner)
		{
			owner = aOwner;
		}

		public T this[int index] { get { return items[index]; } set { RemoveAt(index); Insert(index, value); } }
		public int Count { get { return items.Count; } }
		public bool IsReadOnly { get { return false; } }

		public void Add(T item)
		{
			Insert(items.Count, item);
		}

		public void Insert(int index, T item)
		{
			items.Insert(index, item);
			owner.OnChildAdded(item);
			owner.OnChildMeasureInvalidated();
		}

		public bool Remove(T item)
		{
			if (!items.Remove(item))
			{
				return false;
			}
			owner.OnChildRemoved(item);
			owner.OnChildMeasureInvalidated();
			return true;
		}

		public void RemoveAt(int index)
		{
			Remove(items[index]);
		}

		public void Clear()
		{
			foreach (var item in items.ToList())
			{
				Remove(item);
			}
		}

		public bool Contains(T item) { return items.Contains(item); }
		public int IndexOf(T item) { return items.IndexOf(item); }
		public void CopyTo(T[] array, int arrayIndex) { items.CopyTo(array, arrayIndex); }
		public IEnumerator<T> GetEnumerator() { return items.ToList().GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class Layout<T> : Layout where T : View
	{
		readonly ElementCollection<T> children;

		public Layout()
		{
			children = CreateChildren();
		}

		internal virtual ElementCollection<T> CreateChildren()
		{
			return new ElementCollection<T>(this);
		}

		public virtual ElementCollection<T> Children { get { return children; } }

		internal override IEnumerable<View> Views { get { return children.Where(c => c.Parent == this); } }
	}

	public class AbsoluteLayout : Layout<View>
	{
		public const double AutoSize = -1;

		public static readonly BindableProperty LayoutBoundsProperty = BindableProperty.Of("LayoutBounds", new Rectangle(0, 0, AutoSize, AutoSize), true);
		public static readonly BindableProperty LayoutFlagsProperty = BindableProperty.Of("LayoutFlags", AbsoluteLayoutFlags.None, true);

		public static void SetLayoutBounds(BindableObject view, Rectangle bounds) { view.SetValue(LayoutBoundsProperty, bounds); }
		public static Rectangle GetLayoutBounds(BindableObject view) { return (Rectangle)view.GetValue(LayoutBoundsProperty); }
		public static void SetLayoutFlags(BindableObject view, AbsoluteLayoutFlags flags) { view.SetValue(LayoutFlagsProperty, flags); }
		public static AbsoluteLayoutFlags GetLayoutFlags(BindableObject view) { return (AbsoluteLayoutFlags)view.GetValue(LayoutFlagsProperty); }

		internal override ElementCollection<View> CreateChildren()
		{
			return new AbsoluteElementCollection(this);
		}

		public new AbsoluteElementCollection Children { get { return (AbsoluteElementCollection)base.Children; } }

		public class AbsoluteElementCollection : ElementCollection<View>
		{
			internal AbsoluteElementCollection(Layout aOwner) : base(aOwner)
			{
			}

			public void Add(View view, Rectangle bounds, AbsoluteLayoutFlags flags = AbsoluteLayoutFlags.None)
			{
				SetLayoutBounds(view, bounds);
				SetLayoutFlags(view, flags);
				Add(view);
			}
		}

		internal override Rectangle ChildRect(View child, double width, double height)
		{
			var b = GetLayoutBounds(child);
			var f = GetLayoutFlags(child);
			double w = b.Width, h = b.Height;
			Size desired = (w < 0 || h < 0) ? Desired(child, width, height) : new Size();
			w = (f & AbsoluteLayoutFlags.WidthProportional) != 0 ? b.Width * width : (w < 0 ? desired.Width : w);
			h = (f & AbsoluteLayoutFlags.HeightProportional) != 0 ? b.Height * height : (h < 0 ? desired.Height : h);
			double x = (f & AbsoluteLayoutFlags.XProportional) != 0 ? (width - w) * b.X : b.X;
			double y = (f & AbsoluteLayoutFlags.YProportional) != 0 ? (height - h) * b.Y : b.Y;
			return new Rectangle(x, y, w, h);
		}

		internal override Size MeasureChildren(double widthConstraint, double heightConstraint)
		{
			double w = 0, h = 0;
			foreach (var child in Views.Where(c => c.IsVisible))
			{
				var b = GetLayoutBounds(child);
				var f = GetLayoutFlags(child);
				var d = Desired(child, widthConstraint, heightConstraint);
				w = Math.Max(w, ((f & AbsoluteLayoutFlags.XProportional) != 0 ? 0 : b.X) + ((f & AbsoluteLayoutFlags.WidthProportional) != 0 || b.Width < 0 ? d.Width : b.Width));
				h = Math.Max(h, ((f & AbsoluteLayoutFlags.YProportional) != 0 ? 0 : b.Y) + ((f & AbsoluteLayoutFlags.HeightProportional) != 0 || b.Height < 0 ? d.Height : b.Height));
			}
			return new Size(w, h);
		}
	}

	public class StackLayout : Layout<View>
	{
		public static readonly BindableProperty OrientationProperty = BindableProperty.Of("Orientation", StackOrientation.Vertical, true);
		public static readonly BindableProperty SpacingProperty = BindableProperty.Of("Spacing", 6.0, true);

		public StackOrientation Orientation { get { return (StackOrientation)GetValue(OrientationProperty); } set { SetValue(OrientationProperty, value); } }
		public double Spacing { get { return (double)GetValue(SpacingProperty); } set { SetValue(SpacingProperty, value); } }

		protected override void LayoutChildren(double x, double y, double width, double height)
		{
			double pos = 0;
			bool vertical = Orientation == StackOrientation.Vertical;
			// The Expand part of LayoutOptions is ignored, so leftover length is never shared out;
			// Xamarin.Forms gives it to children whose options expand.
			foreach (var child in Views.Where(c => c.IsVisible).ToList())
			{
				var d = Desired(child, width, height);
				if (vertical)
				{
					double w = child.HorizontalOptions.Alignment == 3 ? width : Math.Min(d.Width, width);
					double cx = child.HorizontalOptions.Alignment == 1 ? (width - w) / 2 : child.HorizontalOptions.Alignment == 2 ? width - w : 0;
					child.Layout(new Rectangle(x + cx, y + pos, w, d.Height));
					pos += d.Height + Spacing;
				}
				else
				{
					double h = child.VerticalOptions.Alignment == 3 ? height : Math.Min(d.Height, height);
					double cy = child.VerticalOptions.Alignment == 1 ? (height - h) / 2 : child.VerticalOptions.Alignment == 2 ? height - h : 0;
					child.Layout(new Rectangle(x + pos, y + cy, d.Width, h));
					pos += d.Width + Spacing;
				}
			}
		}

		internal override Size MeasureChildren(double widthConstraint, double heightConstraint)
		{
			double along = 0, across = 0;
			int n = 0;
			bool vertical = Orientation == StackOrientation.Vertical;
			foreach (var child in Views.Where(c => c.IsVisible))
			{
				var d = Desired(child, widthConstraint, heightConstraint);
				along += vertical ? d.Height : d.Width;
				across = Math.Max(across, vertical ? d.Width : d.Height);
				n++;
			}
			along += Math.Max(0, n - 1) * Spacing;
			return vertical ? new Size(across, along) : new Size(along, across);
		}
	}

	public class RowDefinition
	{
		public GridLength Height { get; set; } = GridLength.Star;
	}

	public class ColumnDefinition
	{
		public GridLength Width { get; set; } = GridLength.Star;
	}

	public class Grid : Layout<View>
	{
		public static readonly BindableProperty RowProperty = BindableProperty.Of("Row", 0, true);
		public static readonly BindableProperty ColumnProperty = BindableProperty.Of("Column", 0, true);
		public static readonly BindableProperty ColumnSpanProperty = BindableProperty.Of("ColumnSpan", 1, true);

		public List<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();
		public List<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();
		public double RowSpacing { get; set; } = 6;
		public double ColumnSpacing { get; set; } = 6;

		public static void SetColumnSpan(BindableObject view, int span) { view.SetValue(ColumnSpanProperty, span); }
		public static void SetRow(BindableObject view, int row) { view.SetValue(RowProperty, row); }
		public static void SetColumn(BindableObject view, int column) { view.SetValue(ColumnProperty, column); }

		internal override ElementCollection<View> CreateChildren()
		{
			return new GridElementCollection(this);
		}

		public new GridElementCollection Children { get { return (GridElementCollection)base.Children; } }

		public class GridElementCollection : ElementCollection<View>
		{
			internal GridElementCollection(Layout aOwner) : base(aOwner)
			{
			}

			public void Add(View view, int left, int top)
			{
				SetColumn(view, left);
				SetRow(view, top);
				Add(view);
			}
		}

		/// <summary>
		/// ColumnDefinitions adds no columns and only the count of RowDefinitions affects rows;
		/// their GridLength sizes are never read, unlike Xamarin.Forms.
		/// </summary>
		int Columns { get { return Math.Max(1, Views.Select(c => (int)c.GetValue(ColumnProperty) + (int)c.GetValue(ColumnSpanProperty)).DefaultIfEmpty(1).Max()); } }
		int Rows { get { return Math.Max(RowDefinitions.Count, Views.Select(c => (int)c.GetValue(RowProperty) + 1).DefaultIfEmpty(1).Max()); } }

		double[] RowHeights(double columnWidth)
		{
			var heights = new double[Rows];
			foreach (var child in Views.Where(c => c.IsVisible))
			{
				int row = (int)child.GetValue(RowProperty);
				heights[row] = Math.Max(heights[row], Desired(child, columnWidth * (int)child.GetValue(ColumnSpanProperty), double.PositiveInfinity).Height);
			}
			return heights;
		}

		/// <summary>
		/// Columns split the width equally instead of being star-sized: a width of 300 with 3
		/// columns and spacing 6 gives (300 - 12) / 3 = 96 each. Each row is as tall as its tallest
		/// child.
		/// </summary>
		double ColumnWidth(double width)
		{
			return (width - (Columns - 1) * ColumnSpacing) / Columns;
		}

		protected override void LayoutChildren(double x, double y, double width, double height)
		{
			double cw = ColumnWidth(width);
			var heights = RowHeights(cw);
			foreach (var child in Views.ToList())
			{
				int row = (int)child.GetValue(RowProperty), column = (int)child.GetValue(ColumnProperty), span = (int)child.GetValue(ColumnSpanProperty);
				double top = y + heights.Take(row).Sum() + row * RowSpacing;
				child.Layout(new Rectangle(x + column * (cw + ColumnSpacing), top, cw * span + (span - 1) * ColumnSpacing, heights[row]));
			}
		}

		internal override Size MeasureChildren(double widthConstraint, double heightConstraint)
		{
			double cw = 0;
			foreach (var child in Views.Where(c => c.IsVisible))
			{
				cw = Math.Max(cw, Desired(child, widthConstraint, heightConstraint).Width / (int)child.GetValue(ColumnSpanProperty));
			}
			var heights = RowHeights(cw);
			return new Size(Columns * cw + (Columns - 1) * ColumnSpacing, heights.Sum() + (heights.Length - 1) * RowSpacing);
		}
	}

	public class Constraint
	{
		internal Func<RelativeLayout, double> compute;

		public static Constraint Constant(double size)
		{
			return new Constraint { compute = p => size };
		}

		public static Constraint RelativeToParent(Func<RelativeLayout, double> measure)
		{
			return new Constraint { compute = measure };
		}

		public static Constraint RelativeToView(View view, Func<RelativeLayout, View, double> measure)
		{
			return new Constraint { compute = p => measure(p, view) };
		}
	}

	public class RelativeLayout : Layout<View>
	{
		readonly Dictionary<View, Constraint[]> constraints = new Dictionary<View, Constraint[]>();

		internal override ElementCollection<View> CreateChildren()
		{
			return new RelativeElementCollection(this);
		}

		public new RelativeElementCollection Children { get { return (RelativeElementCollection)base.Children; } }

		public class RelativeElementCollection : ElementCollection<View>
		{
			internal RelativeElementCollection(Layout aOwner) : base(aOwner)
			{
			}

			public void Add(View view, Constraint xConstraint = null, Constraint yConstraint = null, Constraint widthConstraint = null, Constraint heightConstraint = null)
			{
				((RelativeLayout)owner).constraints[view] = new[] { xConstraint, yConstraint, widthConstraint, heightConstraint };
				base.Add(view);
			}
		}

		internal override Rectangle ChildRect(View child, double width, double height)
		{
			Constraint[] c;
			constraints.TryGetValue(child, out c);
			c = c ?? new Constraint[4];
			double w = c[2] != null ? c[2].compute(this) : -1, h = c[3] != null ? c[3].compute(this) : -1;
			if (w < 0 || h < 0)
			{
				var d = Desired(child, w < 0 ? width : w, h < 0 ? height : h);
				w = w < 0 ? d.Width : w;
				h = h < 0 ? d.Height : h;
			}
			return new Rectangle(c[0] != null ? c[0].compute(this) : 0, c[1] != null ? c[1].compute(this) : 0, w, h);
		}

		internal override Size MeasureChildren(double widthConstraint, double heightConstraint)
		{
			double w = 0, h = 0;
			foreach (var child in Views.Where(c => c.IsVisible))
			{
				var r = ChildRect(child, widthConstraint, heightConstraint);
				w = Math.Max(w, r.Right);
				h = Math.Max(h, r.Bottom);
			}
			return new Size(w, h);
		}
	}

	public class ContentView : Layout<View>
	{
		View content;

		public View Content
		{
			get { return content; }
			set
			{
				if (content != null)
				{
					base.Children.Remove(content);
				}
				content = value;
				if (value != null)
				{
					base.Children.Add(value);
				}
			}
		}

		internal override Size MeasureChildren(double widthConstraint, double heightConstraint)
		{
			return content == null ? new Size() : Desired(content, widthConstraint, heightConstraint);
		}
	}

	public class Frame : ContentView
	{
		public Frame()
		{
			Padding = 20;
		}

		public Color OutlineColor { get; set; }
		/// <summary>
		/// HasShadow defaults to false here; in Xamarin.Forms a Frame has a shadow by default.
		/// </summary>
		public bool HasShadow { get; set; }
	}

	public class ScrolledEventArgs : EventArgs
	{
		public double ScrollX { get; private set; }
		public double ScrollY { get; private set; }

		public ScrolledEventArgs(double x, double y)
		{
			ScrollX = x;
			ScrollY = y;
		}
	}

	public class ScrollView : ContentView
	{
		public ScrollOrientation Orientation { get; set; }
		public double ScrollX { get; private set; }
		public double ScrollY { get; private set; }
		public event EventHandler<ScrolledEventArgs> Scrolled;

		/// <summary>
		/// The animated argument is ignored and the returned task is already complete. Only ScrollX
		/// raises PropertyChanged, whereas Xamarin.Forms notifies ScrollY as well and can animate
		/// the scroll.
		/// </summary>
		public Task ScrollToAsync(double x, double y, bool animated)
		{
			if (x != ScrollX || y != ScrollY)
			{
				ScrollX = x;
				ScrollY = y;
				OnPropertyChanged("ScrollX");
				Scrolled?.Invoke(this, new ScrolledEventArgs(x, y));
			}
			return Task.CompletedTask;
		}

		/// <summary>
		/// The position argument is ignored: the element's offset, summed up its parent chain, is
		/// placed at the start of the viewport, unlike Xamarin.Forms, which honours Center, End and
		/// MakeVisible.
		/// </summary>
		public Task ScrollToAsync(Element element, ScrollToPosition position, bool animated)
		{
			var view = element as VisualElement;
			double x = 0, y = 0;
			for (var e = view; e != null && e != this; e = e.ParentView)
			{
				x += e.X;
				y += e.Y;
			}
			return Orientation == ScrollOrientation.Horizontal ? ScrollToAsync(x, ScrollY, animated) : ScrollToAsync(ScrollX, y, animated);
		}

		protected override void LayoutChildren(double x, double y, double width, double height)
		{
			if (Content != null)
			{
				var d = Desired(Content, Orientation == ScrollOrientation.Vertical ? width : double.PositiveInfinity, Orientation == ScrollOrientation.Horizontal ? height : double.PositiveInfinity);
				Content.Layout(new Rectangle(x, y, Orientation == ScrollOrientation.Vertical ? width : Math.Max(width, d.Width), Orientation == ScrollOrientation.Horizontal ? height : Math.Max(height, d.Height)));
			}
		}
	}
}
