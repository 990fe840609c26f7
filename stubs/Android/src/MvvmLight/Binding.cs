// Stand-in for MVVM Light's Android-only pieces (GalaSoft.MvvmLight.Platform assembly): data binding
// between a view model's properties and view properties (SetBinding, Binding<TS,TT>, BindingMode,
// ConvertSourceToTarget) and ObservableAdapter<T>. The served MvvmLightLibsStd10 has none of them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Android.Views;
using Android.Widget;

namespace GalaSoft.MvvmLight.Helpers
{
	public enum BindingMode { Default = 0, OneTime = 1, OneWay = 2, TwoWay = 3 }

	public enum UpdateTriggerMode { LostFocus = 0, PropertyChanged = 1 }

	/// <summary>A live link from a source property to a target property.</summary>
	public abstract class Binding
	{
		public BindingMode Mode { get; protected set; }

		/// <summary>Stops listening; the target keeps its last value.</summary>
		public abstract void Detach();

		public abstract void ForceUpdateValueFromSourceToTarget();

		public abstract void ForceUpdateValueFromTargetToSource();
	}

	/// <summary>
	/// Follows the source path (e.g. ViewModel.User) through INotifyPropertyChanged on every object of
	/// the path, and writes each new value, through the converter, to the target property. TwoWay also
	/// writes a TextView's Text or a CompoundButton's Checked back to the source when the person changes it.
	/// </summary>
	public class Binding<TSource, TTarget> : Binding
	{
		private readonly object _sourceRoot;
		private readonly List<MemberInfo> _sourcePath;
		private readonly object _targetRoot;
		private readonly List<MemberInfo> _targetPath;
		private readonly List<(INotifyPropertyChanged Owner, PropertyChangedEventHandler Handler)> _subscriptions =
			new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();
		private Func<TSource, TTarget> _convert;
		private Action _detachTarget;
		private bool _updating;

		public Binding(object source, Expression<Func<TSource>> sourcePropertyExpression, object target, Expression<Func<TTarget>> targetPropertyExpression, BindingMode mode)
		{
			Mode = mode;
			(_sourceRoot, _sourcePath) = Split(sourcePropertyExpression.Body);
			if (targetPropertyExpression != null)
			{
				(_targetRoot, _targetPath) = Split(targetPropertyExpression.Body);
			}
			else
			{
				_targetRoot = target;
				_targetPath = new List<MemberInfo>();
			}
			Subscribe();
			ForceUpdateValueFromSourceToTarget();
			if (mode == BindingMode.TwoWay) AttachTarget();
		}

		/// <summary>The root object of a member chain (a constant or a closure field) and the members after it.</summary>
		private static (object Root, List<MemberInfo> Path) Split(Expression body)
		{
			var path = new List<MemberInfo>();
			var e = body;
			if (e is UnaryExpression u && u.NodeType == ExpressionType.Convert) e = u.Operand;
			while (e is MemberExpression m)
			{
				if (m.Expression is ConstantExpression c)
				{
					// A closure field (a captured local or `this`) is the root's value, not a step of the path;
					// a property of the object itself (`this.Property`) is a step from that object.
					if (m.Member is PropertyInfo)
					{
						path.Add(m.Member);
						path.Reverse();
						return (c.Value, path);
					}
					var root = ((FieldInfo)m.Member).GetValue(c.Value);
					path.Reverse();
					return (root, path);
				}
				path.Add(m.Member);
				e = m.Expression;
				if (e == null)
				{
					path.Reverse();
					return (null, path);
				}
			}
			if (e is ConstantExpression k)
			{
				path.Reverse();
				return (k.Value, path);
			}
			throw new ArgumentException("The binding expression must be a chain of properties: " + body);
		}

		private static object Read(object owner, MemberInfo member)
		{
			if (owner == null && !(member is PropertyInfo p0 && p0.GetMethod.IsStatic) && !(member is FieldInfo f0 && f0.IsStatic)) return null;
			return member is PropertyInfo p ? p.GetValue(owner) : ((FieldInfo)member).GetValue(owner);
		}

		private void Subscribe()
		{
			Unsubscribe();
			object owner = _sourceRoot;
			foreach (var member in _sourcePath)
			{
				if (owner is INotifyPropertyChanged npc)
				{
					var name = member.Name;
					PropertyChangedEventHandler handler = (s, e) =>
					{
						if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name)
						{
							Subscribe();
							ForceUpdateValueFromSourceToTarget();
						}
					};
					npc.PropertyChanged += handler;
					_subscriptions.Add((npc, handler));
				}
				owner = Read(owner, member);
				if (owner == null) break;
			}
		}

		private void Unsubscribe()
		{
			foreach (var s in _subscriptions) s.Owner.PropertyChanged -= s.Handler;
			_subscriptions.Clear();
		}

		/// <summary>The source's current value (default when a step of the path is null).</summary>
		public TSource Value
		{
			get
			{
				object owner = _sourceRoot;
				foreach (var member in _sourcePath)
				{
					owner = Read(owner, member);
					if (owner == null) return default(TSource);
				}
				return owner is TSource t ? t : default(TSource);
			}
		}

		private (object Owner, MemberInfo Member) TargetSlot()
		{
			object owner = _targetRoot;
			for (int i = 0; i < _targetPath.Count - 1; i++)
			{
				owner = Read(owner, _targetPath[i]);
				if (owner == null) return (null, null);
			}
			return (owner, _targetPath.LastOrDefault());
		}

		public override void ForceUpdateValueFromSourceToTarget()
		{
			if (_updating) return;
			var (owner, member) = TargetSlot();
			if (owner == null || member == null) return;
			var source = Value;
			object value = _convert != null ? (object)_convert(source) : source;
			var type = member is PropertyInfo p ? p.PropertyType : ((FieldInfo)member).FieldType;
			if (value != null && !type.IsInstanceOfType(value))
			{
				try
				{
					value = type == typeof(string) ? value.ToString() : Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type, System.Globalization.CultureInfo.CurrentCulture);
				}
				catch (InvalidCastException)
				{
					// No converter yet (SetBinding(...).ConvertSourceToTarget(...) sets it next and updates then).
					return;
				}
			}
			_updating = true;
			try
			{
				if (member is PropertyInfo pi) pi.SetValue(owner, value);
				else ((FieldInfo)member).SetValue(owner, value);
			}
			finally
			{
				_updating = false;
			}
		}

		public override void ForceUpdateValueFromTargetToSource()
		{
			if (_updating || _sourcePath.Count == 0) return;
			var (targetOwner, targetMember) = TargetSlot();
			if (targetOwner == null) return;
			var targetValue = (TTarget)Read(targetOwner, targetMember);
			object value = targetValue;
			object owner = _sourceRoot;
			for (int i = 0; i < _sourcePath.Count - 1; i++)
			{
				owner = Read(owner, _sourcePath[i]);
				if (owner == null) return;
			}
			_updating = true;
			try
			{
				if (_sourcePath.Last() is PropertyInfo p && p.CanWrite) p.SetValue(owner, value);
			}
			finally
			{
				_updating = false;
			}
		}

		private void AttachTarget()
		{
			var (owner, member) = TargetSlot();
			if (owner is TextView text && member?.Name == "Text")
			{
				EventHandler<Android.Text.TextChangedEventArgs> h = (s, e) => ForceUpdateValueFromTargetToSource();
				text.TextChanged += h;
				_detachTarget = () => text.TextChanged -= h;
			}
			else if (owner is CompoundButton check && member?.Name == "Checked")
			{
				EventHandler<CompoundButton.CheckedChangeEventArgs> h = (s, e) => ForceUpdateValueFromTargetToSource();
				check.CheckedChange += h;
				_detachTarget = () => check.CheckedChange -= h;
			}
		}

		public Binding<TSource, TTarget> ConvertSourceToTarget(Func<TSource, TTarget> convert)
		{
			_convert = convert;
			ForceUpdateValueFromSourceToTarget();
			return this;
		}

		public override void Detach()
		{
			Unsubscribe();
			_detachTarget?.Invoke();
			_detachTarget = null;
		}
	}

	public static class Extensions
	{
		/// <summary>Binds the source path to the target's property (source and target given as expressions on captured objects).</summary>
		public static Binding<TSource, TTarget> SetBinding<TSource, TTarget>(this object source, Expression<Func<TSource>> sourcePropertyExpression,
			object target, Expression<Func<TTarget>> targetPropertyExpression = null, BindingMode mode = BindingMode.Default)
		{
			return new Binding<TSource, TTarget>(source, sourcePropertyExpression, target, targetPropertyExpression, mode);
		}

		/// <summary>Binds the source path to a property of the same object.</summary>
		public static Binding<TSource, TTarget> SetBinding<TSource, TTarget>(this object source, Expression<Func<TSource>> sourcePropertyExpression,
			Expression<Func<TTarget>> targetPropertyExpression, BindingMode mode = BindingMode.Default)
		{
			return new Binding<TSource, TTarget>(source, sourcePropertyExpression, source, targetPropertyExpression, mode);
		}
	}

	/// <summary>An adapter over a list; an observable list's changes refresh the views showing it.</summary>
	public class ObservableAdapter<T> : BaseAdapter<T>
	{
		private IList<T> _list;
		private INotifyCollectionChanged _notifier;

		public IList<T> DataSource
		{
			get { return _list; }
			set
			{
				if (_notifier != null) _notifier.CollectionChanged -= OnCollectionChanged;
				_list = value;
				_notifier = value as INotifyCollectionChanged;
				if (_notifier != null) _notifier.CollectionChanged += OnCollectionChanged;
				NotifyDataSetChanged();
			}
		}

		public Func<int, T, View, View> GetTemplateDelegate { get; set; }

		private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) { NotifyDataSetChanged(); }

		public override int Count { get { return _list == null ? 0 : _list.Count; } }

		public override T this[int position] { get { return _list == null ? default(T) : _list[position]; } }

		public override long GetItemId(int position) { return position; }

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			return GetTemplateDelegate == null ? convertView : GetTemplateDelegate(position, _list[position], convertView);
		}
	}
}

namespace GalaSoft.MvvmLight.Platform
{
	/// <summary>Placeholder of the namespace the app imports (in MVVM Light it holds the Android platform helpers).</summary>
	public static class NamespaceMarker
	{
	}
}
