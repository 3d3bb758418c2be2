/*
 * Adapts a getter and a setter delegate to Json.NET's IValueProvider, so the serializer reads and
 * writes a member by calling the delegates. The non-generic class passes targets and values
 * straight through. The generic class casts the target to T and the value to TProperty before
 * calling its typed delegates.
 */
using Newtonsoft.Json.Serialization;
using System;
using Jalrelix.Helpers;

namespace Jalrelix
{
    public class DelegateValueProvider : IValueProvider
    {
        private Func<object, object> getter;
        private Action<object, object> setter;

        public DelegateValueProvider(Func<object, object> getter, Action<object, object> setter)
        {
            this.getter = getter;
            this.setter = setter;
        }

        public void SetValue(object target, object value)
        {
            this.setter.Invoke(target, value);
        }

        public object GetValue(object target)
        {
            return this.getter.Invoke(target);
        }
    }

    public class DelegateValueProvider<T, TProperty> : IValueProvider
    {
        private Func<T, TProperty> getter;
        private Action<T, TProperty> setter;

        public DelegateValueProvider(Func<T, TProperty> getter, Action<T, TProperty> setter)
        {
            this.getter = getter;
            this.setter = setter;
        }

        public void SetValue(object target, object value)
        {
            // A null value becomes default(TProperty), so clearing an int property stores 0
            // instead of failing the unboxing cast below.
            TProperty castValue = default(TProperty);
            if (value.IsNotNull() == true)
            {
                // The value must be a TProperty or a boxed one; a boxed long given for an int
                // property fails this cast with InvalidCastException.
                castValue = (TProperty)value;
            }

            this.setter.Invoke((T)target, castValue);
        }

        public object GetValue(object target)
        {
            return this.getter.Invoke((T)target);
        }
    }
}
