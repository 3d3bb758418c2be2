/*
 * Handles AsHighlighted markers inside projection selectors in two phases. Before the search,
 * PreSearch finds each AsHighlighted call, resolves the field it wraps through the field name
 * convention, and adds a highlight request with that call's options to the request body. It then
 * returns the selector with those calls swapped for empty string constants. After the search,
 * PostSearch is run per hit on the projection expression and swaps each call for a constant
 * holding that hit's highlight fragments for the field, joined into one string. Both phases
 * resolve field names and options the same way, so a call's request and its result line up.
 */
using System;
using System.Linq.Expressions;
using Jalrelix.Api;
using Jalrelix.Helpers;
using Jalrelix.Helpers.Linq;
using Jalrelix.Helpers.Text;

namespace Jalrelix
{
    public class HighlightProjectionProcessor : IProjectionProcessor
    {
        public Expression PreSearch(Expression selector, SearchRequestBody searchRequestBody,
                                    IClientConventions clientConventions, Language language)
        {
            ApplyHighlightProjections(selector, searchRequestBody, clientConventions, language);
            // Swapping the calls out means the member wrapped by AsHighlighted is not collected as
            // a returned field by the later member scan, unless it is also used elsewhere in the
            // selector.
            return selector.Replace<MethodCallExpression>(IsAsHighlightedCall, x => Expression.Constant(""));
        }
        
        public Expression PostSearch(Expression executable, Api.SearchHit<Newtonsoft.Json.Linq.JObject> searchHit, IClientConventions clientConventions, Language language)
        {
            return executable.Replace<MethodCallExpression>(IsAsHighlightedCall, x => ReplaceAsHighlightedCall(searchHit.Highlights, x, clientConventions, language));
        }

        void ApplyHighlightProjections(Expression selector, SearchRequestBody searchRequestBody, IClientConventions conventions, Language language)
        {
            var asHighlightedInvocations = selector.Find<MethodCallExpression>(IsAsHighlightedCall);

            foreach (var invocation in asHighlightedInvocations) 
            {
                var fieldName = GetFieldNameForAsHighlightedTarget(invocation, conventions, language);
                var fieldHighlightRequest = new FieldHighlightRequest(fieldName);

                HighlightSpec highlightOptions;
                // A second argument is the HighlightSpec passed to the two-argument overload.
                if (invocation.Arguments.Count > 1)
                {
                    // The spec expression is compiled as a parameterless lambda and run at
                    // query-build time, so it must not refer to the selector's own parameter.
                    highlightOptions = (HighlightSpec)Expression.Lambda(invocation.Arguments[1]).Compile().DynamicInvoke();
                }
                else
                {
                    highlightOptions = new HighlightSpec();
                }
                
                fieldHighlightRequest.NumberOfFragments = highlightOptions.NumberOfFragments;
                fieldHighlightRequest.FragmentSize = highlightOptions.FragmentSize;

                // Null or empty tags are not added, so the request's tag lists stay empty.
                if (highlightOptions.PreTag.IsNotNullOrEmpty())
                {
                    fieldHighlightRequest.PreTags.Add(highlightOptions.PreTag);
                }
                
                if (highlightOptions.PostTag.IsNotNullOrEmpty())
                {
                    fieldHighlightRequest.PostTags.Add(highlightOptions.PostTag);
                }

                // Each call adds its own entry, so a field highlighted twice in one selector gets
                // two entries.
                searchRequestBody.Highlight.Fields.Add(fieldHighlightRequest);
            }
        }

        string GetFieldNameForAsHighlightedTarget(MethodCallExpression x, IClientConventions conventions, Language language)
        {
            // For an extension method call, the first argument is the string expression the method
            // was called on.
            return conventions.FieldNameConvention.GetFieldNameForSearch(x.Arguments[0], language);
        }

        static bool IsAsHighlightedCall(MethodCallExpression x)
        {
            // Both the name and the declaring class must match, so same-named methods on other
            // types are left alone.
            return x.Method.Name == "AsHighlighted" && x.Method.ReflectedType == typeof(ProjectionExtensions);
        }

        Expression ReplaceAsHighlightedCall(Api.Highlights highlights, MethodCallExpression methodCall, IClientConventions conventions, Language language)
        {
            var fieldName = GetFieldNameForAsHighlightedTarget(methodCall, conventions, language);
            var highlightedFieldValue = highlights[fieldName];
            
            // A hit without highlights for this field projects an empty string, not null.
            if (highlightedFieldValue.IsNull())
            {
                return Expression.Constant(string.Empty);
            }

            HighlightSpec highlightSpec;
            if (methodCall.Arguments.Count > 1)
            {
                // The spec is rebuilt for each hit so its Concatenation function can join that
                // hit's fragments.
                highlightSpec = (HighlightSpec)Expression.Lambda(methodCall.Arguments[1]).Compile().DynamicInvoke();
            }
            else
            {
                highlightSpec = new HighlightSpec();
            }
            
            // With the default spec, fragments "a <em>b</em>" and "c" become "a <em>b</em> c".
            var concatenatedFragments = highlightSpec.Concatenation(highlightedFieldValue);

            return Expression.Constant(concatenatedFragments);
        }
    }
}
