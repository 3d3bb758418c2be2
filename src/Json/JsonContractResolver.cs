/*
 * Extends Json.NET's DefaultContractResolver with three hooks. ResolveContract asks each
 * registered custom contract function in turn and uses the first non-null result, falling back to
 * the base resolver. Object contracts built by the base pass through the registered interceptors
 * in list order, unless the type implements ICustomContractIgnored. String members marked with
 * RemoveHtmlTagsWhenIndexingAttribute get a ValueProviderDecorator that strips HTML as values are
 * read, while writes pass through unchanged.
 */
using System;
using System.Collections.Generic;
using Jalrelix.Helpers;
using Jalrelix.Helpers.Reflection;
using Newtonsoft.Json.Serialization;
using System.Reflection;
using Newtonsoft.Json;
using Jalrelix.Helpers.Text;

namespace Jalrelix.Json
{
    public class JsonContractResolver : DefaultContractResolver
    {
        public JsonContractResolver()
        {
            this.ObjectContractInterceptors = new List<IInterceptObjectContract>();
            this.CustomContractMethods = new List<Func<Type, JsonContract>>();
        }

        public IList<Func<Type, JsonContract>> CustomContractMethods { get; private set; }

        public override JsonContract ResolveContract(Type type)
        {
            // Order matters: a function earlier in the list that returns a contract hides every
            // later function and the base resolver for that type.
            foreach (var customCall in this.CustomContractMethods)
            {
                var contract = customCall.Invoke(type);
                if (contract.IsNotNull() == true)
                {
                    return contract;
                }
            }

            return base.ResolveContract(type);
        }

        /// <summary>
        /// Exposes the protected builder, with interceptors applied, to callers outside the class
        /// hierarchy.
        /// </summary>
        public JsonObjectContract CreateObjectContractPublic(Type type)
        {
            return this.CreateObjectContract(type);
        }

        protected override JsonObjectContract CreateObjectContract(Type objectType)
        {
            JsonObjectContract contract = base.CreateObjectContract(objectType);
            
            // Types marked with ICustomContractIgnored keep the base contract exactly as built,
            // with no interceptor run.
            if (typeof(ICustomContractIgnored).IsAssignableFrom(objectType) == true)
            {
                return contract;
            }

            foreach (var interceptor in this.ObjectContractInterceptors)
            {
                // Each interceptor gets whatever the previous one returned, so a replacement
                // contract from one is what all later ones see.
                contract = interceptor.ModifyContract(contract);
            }

            return contract;
        }

        public List<IInterceptObjectContract> ObjectContractInterceptors { get; private set; }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty result = base.CreateProperty(member, memberSerialization);

            // The attribute lookup passes true, so the attribute is also found when it is
            // inherited.
            if (member.GetMemberReturnType() == typeof(string) &&
                member.GetCustomAttributes(typeof(RemoveHtmlTagsWhenIndexingAttribute), true).Length > 0)
            {
                var decorator = new ValueProviderDecorator(result.ValueProvider);
                decorator.ReturningValue = x =>
                    {
                        // A null or non-string value read through this property comes out as null.
                        if (x.IsNull() || x.IsNot<string>())
                        {
                            return null;
                        }

                        return ((string)x).StripHtml();
                    };

                result.ValueProvider = decorator;
            }

            return result;
        }
    }

    /// <summary>
    /// Wraps another value provider: GetValue runs the wrapped result through ReturningValue when
    /// it is set, and SetValue forwards unchanged.
    /// </summary>
    public class ValueProviderDecorator : IValueProvider
    {
        private IValueProvider decorated;

        public ValueProviderDecorator(IValueProvider decorated)
        {
            this.decorated = decorated;
        }

        public void SetValue(object target, object value)
        {
            this.decorated.SetValue(target, value);
        }

        public object GetValue(object target)
        {
            var result = this.decorated.GetValue(target);

            if (this.ReturningValue.IsNotNull() == true)
            {
                result = this.ReturningValue.Invoke(result);
            }

            return result;
        }

        public Func<object, object> ReturningValue { get; set; }
    }
}
