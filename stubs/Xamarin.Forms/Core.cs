// Stand-in for Xamarin.Forms (core): bindable objects, the element tree and visual elements with request/bounds layout.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Xamarin.Forms
{
	public class BindableProperty
	{
		public string PropertyName { get; private set; }
		public Type ReturnType { get; private set; }
		public object DefaultValue { get; private set; }
		internal Action<BindableObject, object, object> changed;
		internal bool affectsMeasure;

		/// <summary>
		/// Unlike Xamarin.Forms, which keeps the binding mode and runs property callbacks, both
		/// Create overloads here drop declaringType, defaultBindingMode and callbacks.
		/// </summary>
		public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null, BindingMode defaultBindingMode = BindingMode.OneWay)
		{
			return new BindableProperty { PropertyName = propertyName, ReturnType = returnType, DefaultValue = defaultValue };
		}

		public static BindableProperty Create<TDeclarer, TPropertyType>(Expression<Func<TDeclarer, TPropertyType>> getter, TPropertyType defaultValue, BindingMode defaultBindingMode = BindingMode.OneWay, params object[] callbacks)
		{
			return new BindableProperty { PropertyName = ((MemberExpression)getter.Body).Member.Name, ReturnType = typeof(TPropertyType), DefaultValue = defaultValue };
		}

		internal static BindableProperty Of<T>(string name, T defaultValue, bool affectsMeasure = false, Action<BindableObject, object, object> changed = null)
		{
			return new BindableProperty { PropertyName = name, ReturnType = typeof(T), DefaultValue = defaultValue, affectsMeasure = affectsMeasure, changed = changed };
		}
	}

	public class BindableObject : INotifyPropertyChanged
	{
		readonly Dictionary<BindableProperty, object> values = new Dictionary<BindableProperty, object>();

		public event PropertyChangedEventHandler PropertyChanged;

		public object GetValue(BindableProperty property)
		{
			object value;
			return values.TryGetValue(property, out value) ? value : property.DefaultValue;
		}

		/// <summary>
		/// Unlike Xamarin.Forms, which throws ArgumentException for a value that does not fit the
		/// property's type, this stub stores any value without checking ReturnType.
		/// </summary>
		public void SetValue(BindableProperty property, object value)
		{
			object old = GetValue(property);
			if (Equals(old, value))
			{
				return;
			}
			values[property] = value;
			if (property.changed != null)
			{
				property.changed(this, old, value);
			}
			OnPropertyChanged(property.PropertyName);
			if (property.affectsMeasure)
			{
				(this as VisualElement)?.InvalidateMeasure();
			}
		}

		protected virtual void OnPropertyChanged(string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}

	public class Element : BindableObject
	{
		Element parent;

		public Element Parent
		{
			get { return parent; }
			set
			{
				if (parent == value)
				{
					return;
				}
				parent = value;
				OnPropertyChanged("Parent");
			}
		}

		public VisualElement ParentView
		{
			get
			{
				Element p = Parent;
				while (p != null && !(p is VisualElement))
				{
					p = p.Parent;
				}
				return p as VisualElement;
			}
		}

		public virtual IEnumerable<Element> LogicalChildren
		{
			get { yield break; }
		}

		public event EventHandler<ElementEventArgs> ChildAdded;
		public event EventHandler<ElementEventArgs> ChildRemoved;

		protected internal void OnChildAdded(Element child)
		{
			child.Parent = this;
			// Each ancestor's own ChildAdded fires too, with this element as sender; in
			// Xamarin.Forms only this element raises ChildAdded, and ancestors raise
			// DescendantAdded instead.
			for (Element e = this; e != null; e = e.Parent)
			{
				e.ChildAdded?.Invoke(this, new ElementEventArgs(child));
			}
		}

		protected internal void OnChildRemoved(Element child)
		{
			if (child.Parent == this)
			{
				child.Parent = null;
			}
			// As with adding, ancestors raise ChildRemoved here rather than DescendantRemoved.
			for (Element e = this; e != null; e = e.Parent)
			{
				e.ChildRemoved?.Invoke(this, new ElementEventArgs(child));
			}
		}
	}

	public class ElementEventArgs : EventArgs
	{
		public Element Element { get; private set; }

		public ElementEventArgs(Element element)
		{
			Element = element;
		}
	}

	public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
	{
		public TElement OldElement { get; private set; }
		public TElement NewElement { get; private set; }

		public ElementChangedEventArgs(TElement oldElement, TElement newElement)
		{
			OldElement = oldElement;
			NewElement = newElement;
		}
	}

	public interface IAnimatable
	{
	}

	public class VisualElement : Element, IAnimatable
	{
		public static readonly BindableProperty WidthRequestProperty = BindableProperty.Of("WidthRequest", -1.0, true);
		public static readonly BindableProperty HeightRequestProperty = BindableProperty.Of("HeightRequest", -1.0, true);
		public static readonly BindableProperty IsVisibleProperty = BindableProperty.Of("IsVisible", true, true);
		public static readonly BindableProperty IsEnabledProperty = BindableProperty.Of("IsEnabled", true);
		public static readonly BindableProperty OpacityProperty = BindableProperty.Of("Opacity", 1.0);
		public static readonly BindableProperty ScaleProperty = BindableProperty.Of("Scale", 1.0);
		public static readonly BindableProperty RotationProperty = BindableProperty.Of("Rotation", 0.0);
		public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Of("BackgroundColor", Color.Default);

		Rectangle bounds;
		bool laidOut;
		internal bool needsLayout;

		public double WidthRequest { get { return (double)GetValue(WidthRequestProperty); } set { SetValue(WidthRequestProperty, value); } }
		public double HeightRequest { get { return (double)GetValue(HeightRequestProperty); } set { SetValue(HeightRequestProperty, value); } }
		public bool IsVisible { get { return (bool)GetValue(IsVisibleProperty); } set { SetValue(IsVisibleProperty, value); } }
		public bool IsEnabled { get { return (bool)GetValue(IsEnabledProperty); } set { SetValue(IsEnabledProperty, value); } }
		public double Opacity { get { return (double)GetValue(OpacityProperty); } set { SetValue(OpacityProperty, value); } }
		public double Scale { get { return (double)GetValue(ScaleProperty); } set { SetValue(ScaleProperty, value); } }
		public double Rotation { get { return (double)GetValue(RotationProperty); } set { SetValue(RotationProperty, value); } }
		public Color BackgroundColor { get { return (Color)GetValue(BackgroundColorProperty); } set { SetValue(BackgroundColorProperty, value); } }
		public bool InputTransparent { get; set; }

		public Rectangle Bounds { get { return bounds; } }
		public double X { get { return bounds.X; } }
		public double Y { get { return bounds.Y; } }
		public double Width { get { return bounds.Width; } }
		public double Height { get { return bounds.Height; } }

		public event EventHandler SizeChanged;

		public void Layout(Rectangle aBounds)
		{
			Rectangle old = bounds;
			bounds = aBounds;
			if (old.X != aBounds.X) OnPropertyChanged("X");
			if (old.Y != aBounds.Y) OnPropertyChanged("Y");
			if (old.Width != aBounds.Width) OnPropertyChanged("Width");
			if (old.Height != aBounds.Height) OnPropertyChanged("Height");
			bool sizeChanged = old.Width != aBounds.Width || old.Height != aBounds.Height;
			if (sizeChanged || !laidOut || needsLayout)
			{
				laidOut = true;
				needsLayout = false;
				LayoutChildren(aBounds.Width, aBounds.Height);
			}
			if (sizeChanged)
			{
				SizeChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		internal bool IsLaidOut { get { return laidOut; } }

		internal virtual void LayoutChildren(double width, double height)
		{
		}

		public SizeRequest GetSizeRequest(double widthConstraint, double heightConstraint)
		{
			Size natural = (WidthRequest >= 0 && HeightRequest >= 0) ? new Size() : Measure(WidthRequest >= 0 ? WidthRequest : widthConstraint, HeightRequest >= 0 ? HeightRequest : heightConstraint);
			return new SizeRequest(new Size(WidthRequest >= 0 ? WidthRequest : natural.Width, HeightRequest >= 0 ? HeightRequest : natural.Height));
		}

		internal virtual Size Measure(double widthConstraint, double heightConstraint)
		{
			return new Size();
		}

		public void InvalidateMeasure()
		{
			needsLayout = true;
			var layout = Parent as VisualElement;
			if (layout != null)
			{
				layout.OnChildMeasureInvalidated();
			}
			else if (laidOut)
			{
				Layout(bounds);
			}
		}

		internal virtual void OnChildMeasureInvalidated()
		{
			InvalidateMeasure();
		}

		public void ForceLayout()
		{
			needsLayout = true;
			if (laidOut)
			{
				Layout(bounds);
			}
		}
	}

	public class View : VisualElement
	{
		public static readonly BindableProperty MarginProperty = BindableProperty.Of("Margin", new Thickness(), true);

		readonly ObservableCollection<IGestureRecognizer> gestureRecognizers = new ObservableCollection<IGestureRecognizer>();

		public IList<IGestureRecognizer> GestureRecognizers { get { return gestureRecognizers; } }
		public LayoutOptions HorizontalOptions { get; set; } = LayoutOptions.Fill;
		public LayoutOptions VerticalOptions { get; set; } = LayoutOptions.Fill;
		public Thickness Margin { get { return (Thickness)GetValue(MarginProperty); } set { SetValue(MarginProperty, value); } }
	}

	public interface IGestureRecognizer
	{
	}

	public class TapGestureRecognizer : Element, IGestureRecognizer
	{
		public int NumberOfTapsRequired { get; set; } = 1;
		public event EventHandler Tapped;

		public void SendTapped(View sender)
		{
			Tapped?.Invoke(sender, EventArgs.Empty);
		}
	}
}
