// Stand-in for Xamarin.Forms written for this project: bindable objects and properties, bindings by path, converters.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

[assembly: InternalsVisibleTo("Xamarin.Forms.Platform.Android")]

namespace Xamarin.Forms
{
    /// <summary>
    /// Has no OneTime member, which the BindingMode of Xamarin.Forms has.
    /// </summary>
    public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public sealed class BindableProperty
    {
        public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate bool ValidateValueDelegate(BindableObject bindable, object value);
        public delegate object CoerceValueDelegate(BindableObject bindable, object value);

        public string PropertyName { get; }
        public Type ReturnType { get; }
        public object DefaultValue { get; }
        public BindingMode DefaultBindingMode { get; }
        internal BindingPropertyChangedDelegate Changed;
        internal CoerceValueDelegate Coerce;

        BindableProperty(string name, Type type, object def, BindingMode mode)
        {
            PropertyName = name; ReturnType = type; DefaultBindingMode = mode;
            DefaultValue = def ?? (type.IsValueType ? Activator.CreateInstance(type) : null);
        }

        /// <summary>
        /// Neither declaringType nor validateValue is used here, so a value that fails
        /// validateValue is still stored; Xamarin.Forms throws ArgumentException for such a value.
        /// </summary>
        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, CoerceValueDelegate coerceValue = null)
            => new BindableProperty(propertyName, returnType, defaultValue, defaultBindingMode)
            { Changed = propertyChanged, Coerce = coerceValue };

        // shorthand for the stand-in's own properties
        internal static BindableProperty Of<TOwner, T>(string name, object def = null, BindingMode mode = BindingMode.OneWay,
            Action<TOwner> changed = null, Func<TOwner, object, object> coerce = null) where TOwner : BindableObject
            => Create(name, typeof(T), typeof(TOwner), def, mode, null,
                changed == null ? null : (BindingPropertyChangedDelegate)((b, o, n) => changed((TOwner)b)),
                coerce == null ? null : (CoerceValueDelegate)((b, v) => coerce((TOwner)b, v)));
    }

    public abstract class BindableObject : INotifyPropertyChanged
    {
        sealed class Slot { public object Value; public bool IsSet; public BindingExpression Expr; }
        readonly Dictionary<BindableProperty, Slot> _slots = new Dictionary<BindableProperty, Slot>();
        object _context;
        bool _contextIsSet;

        public event PropertyChangedEventHandler PropertyChanged;

        public object BindingContext
        {
            get => _context;
            set { _contextIsSet = true; ChangeContext(value); }
        }

        internal void InheritContext(object context) { if (!_contextIsSet) ChangeContext(context); }

        void ChangeContext(object context)
        {
            if (ReferenceEquals(context, _context)) return;
            _context = context;
            foreach (var e in _slots.Values.Select(s => s.Expr).Where(e => e != null).ToList()) e.Apply();
            foreach (var kid in LogicalKids.ToList()) kid?.InheritContext(_context);
        }

        /// <summary>The objects that inherit this one's BindingContext (and that the screen walks).</summary>
        internal virtual IEnumerable<BindableObject> LogicalKids => Enumerable.Empty<BindableObject>();

        /// <summary>Makes child part of this tree: parent (for elements) and inherited BindingContext.</summary>
        internal void Adopt(BindableObject child)
        {
            if (child == null) return;
            if (child is Element e && this is Element me) e.Parent = me;
            child.InheritContext(_context);
        }

        Slot SlotOf(BindableProperty p)
        {
            if (!_slots.TryGetValue(p, out var s)) _slots[p] = s = new Slot();
            return s;
        }

        public object GetValue(BindableProperty property)
            => _slots.TryGetValue(property, out var s) && s.IsSet ? s.Value : property.DefaultValue;

        public void SetValue(BindableProperty property, object value) => SetValueCore(property, value, clearOneWay: true);

        internal void SetValueCore(BindableProperty p, object value, bool clearOneWay = false, bool fromBinding = false, bool raiseOnEqual = false)
        {
            var s = SlotOf(p);
            if (clearOneWay && s.Expr != null && s.Expr.Mode == BindingMode.OneWay)
            {
                s.Expr.Detach();
                s.Expr = null;
            }
            if (!Values.TryConvert(ref value, p.ReturnType))
            {
                if (fromBinding) return;
                throw new ArgumentException($"Value is an invalid value for {p.PropertyName}", nameof(value));
            }
            if (p.Coerce != null) value = p.Coerce(this, value);
            var old = GetValue(p);
            s.Value = value;
            s.IsSet = true;
            if (Equals(old, value) && !raiseOnEqual) return;
            p.Changed?.Invoke(this, old, value);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(p.PropertyName));
            if (!fromBinding) s.Expr?.ToSource();
        }

        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            if (binding == null) throw new ArgumentNullException(nameof(binding));
            var s = SlotOf(targetProperty);
            s.Expr?.Detach();
            s.Expr = new BindingExpression(this, targetProperty, (Binding)binding);
            s.Expr.Apply();
        }
    }

    public static class BindableObjectExtensions
    {
        public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path)
            => self.SetBinding(targetProperty, new Binding(path));
    }

    public abstract class BindingBase
    {
        public BindingMode Mode { get; set; }
    }

    public sealed class Binding : BindingBase
    {
        /// <summary>
        /// converterParameter is dropped, so converters always get a null parameter in ToTarget and
        /// ToSource; Xamarin.Forms keeps it as ConverterParameter and passes it to the converter.
        /// </summary>
        public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null,
            object converterParameter = null)
        {
            Path = path; Mode = mode; Converter = converter;
        }
        public string Path { get; set; }
        public IValueConverter Converter { get; set; }
    }

    /// <summary>One applied binding: source (the target's BindingContext) ⇄ target property.</summary>
    sealed class BindingExpression
    {
        readonly BindableObject _target;
        readonly BindableProperty _property;
        readonly Binding _binding;
        object _source;
        INotifyPropertyChanged _hooked;

        public BindingExpression(BindableObject target, BindableProperty property, Binding binding)
        {
            _target = target; _property = property; _binding = binding;
        }

        public BindingMode Mode => _binding.Mode == BindingMode.Default ? _property.DefaultBindingMode : _binding.Mode;
        /// <summary>
        /// The whole Path is looked up as a single property name. Dotted paths, indexers and "."
        /// (the context itself) work in Xamarin.Forms, but here they find no property, so the
        /// target gets the property's default value.
        /// </summary>
        string Last => _binding.Path;

        public void Apply()
        {
            Detach();
            _source = _target.BindingContext;
            if (_source is INotifyPropertyChanged npc)
            {
                _hooked = npc;
                npc.PropertyChanged += OnSourceChanged;
            }
            if (Mode == BindingMode.OneWayToSource) ToSource(); else ToTarget();
        }

        public void Detach()
        {
            if (_hooked != null) _hooked.PropertyChanged -= OnSourceChanged;
            _hooked = null;
        }

        void OnSourceChanged(object sender, PropertyChangedEventArgs e)
        {
            if ((string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == Last)
                && (Mode == BindingMode.OneWay || Mode == BindingMode.TwoWay)) ToTarget();
        }

        void ToTarget()
        {
            bool ok = false;
            object v = _source == null ? null : Read(_source, Last, out ok);
            if (ok && _binding.Converter != null)
                v = _binding.Converter.Convert(v, _property.ReturnType, null, CultureInfo.CurrentUICulture);
            _target.SetValueCore(_property, ok ? v : _property.DefaultValue, fromBinding: true);
        }

        public void ToSource()
        {
            if (Mode != BindingMode.TwoWay && Mode != BindingMode.OneWayToSource) return;
            var owner = _source;
            var pi = owner == null ? null : Property(owner.GetType(), Last);
            if (pi?.GetSetMethod() == null) return;
            object v = _target.GetValue(_property);
            if (_binding.Converter != null)
                v = _binding.Converter.ConvertBack(v, pi.PropertyType, null, CultureInfo.CurrentUICulture);
            if (!Values.TryConvert(ref v, pi.PropertyType)) return;
            try { pi.SetValue(owner, v); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        static object Read(object o, string name, out bool ok)
        {
            var pi = Property(o.GetType(), name);
            ok = pi?.GetGetMethod() != null;
            if (!ok) return null;
            try { return pi.GetValue(o); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        static readonly Dictionary<(Type, string), PropertyInfo> Cache = new Dictionary<(Type, string), PropertyInfo>();

        static PropertyInfo Property(Type type, string name)
        {
            lock (Cache)
            {
                if (Cache.TryGetValue((type, name), out var found)) return found;
                PropertyInfo pi = null;
                for (var t = type; t != null && pi == null; t = t.BaseType)
                    pi = t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0);
                return Cache[(type, name)] = pi;
            }
        }
    }

    static class Values
    {
        /// <summary>Converts a value to a property's type the way bindings do (implicit operators, IConvertible, ToString).</summary>
        public static bool TryConvert(ref object value, Type type)
        {
            var t = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null) return !type.IsValueType || t != type;
            if (t.IsInstanceOfType(value)) return true;
            var vt = value.GetType();
            var op = t.GetMethods(BindingFlags.Public | BindingFlags.Static).Concat(vt.GetMethods(BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(m => m.Name == "op_Implicit" && t.IsAssignableFrom(m.ReturnType)
                    && m.GetParameters()[0].ParameterType.IsAssignableFrom(vt));
            if (op != null) { value = op.Invoke(null, new[] { value }); return true; }
            if (t == typeof(string)) { value = value.ToString(); return true; }
            try
            {
                if (t.IsEnum) { value = value is string s ? Enum.Parse(t, s) : Enum.ToObject(t, value); return true; }
                if (value is IConvertible && (t.IsPrimitive || t == typeof(decimal)))
                {
                    value = System.Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
                    return true;
                }
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException) { }
            return false;
        }
    }
}
