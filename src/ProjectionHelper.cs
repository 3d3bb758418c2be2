/*
 * Maps between a projection selector and a search request and back. Before the search,
 * ApplySelector lets each projection processor rewrite the selector, then collects the innermost
 * member accesses, checks their types and adds their field names to the request's Fields. After
 * the search, GetMappedResult copies totals, facets and timing, and maps each hit. For a hit it
 * picks the projection matching the hit's types, lets processors rewrite it with hit data,
 * replaces member accesses for fetched fields with constants from the document, then compiles and
 * runs the result. Conventions, projections and language are set once and shared by both phases.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Newtonsoft.Json;
using Jalrelix.Api;
using Jalrelix.Api.Facets;
using Jalrelix.Helpers;
using Jalrelix.Helpers.Linq;
using Jalrelix.Helpers.Reflection;
using Jalrelix.Helpers.Text;
using System.IO;
using Newtonsoft.Json.Linq;

namespace Jalrelix
{
    public class ProjectionHelper
    {
        IClientConventions conventions;
        /// <summary>
        /// Projections are keyed by type and matched against a hit by the type's FullName.
        /// </summary>
        IDictionary<Type, Expression> projections;
        Language language;

        public ProjectionHelper(IClientConventions conventions, IDictionary<Type, Expression> projections, Language language)
        {
            this.conventions = conventions;
            this.projections = projections;
            this.language = language;

            // The list is public and mutable; processors run in list order in both phases.
            ProjectionProcessors = new List<IProjectionProcessor>
                                   {
                                        new HighlightProjectionProcessor(), 
                                   };
        }
        
        public List<IProjectionProcessor> ProjectionProcessors { get; private set; }

        public virtual SearchResult<TResult> GetMappedResult<TResult>(SearchRequestBody requestBody, SearchResults<Newtonsoft.Json.Linq.JObject> jsonResult)
        {
            var result = new SearchResult<TResult>();
            result.Hits = new HitCollection<TResult>();

            result.Hits.Total = jsonResult.TotalMatching;
            
            // Facets stay unset when the response has none.
            if (jsonResult.Facets.IsNotNull())
            {
                result.Facets = new FacetResults();
                foreach (var facet in jsonResult.Facets)
                {
                    result.Facets.Add(facet);
                }
            }
            
            result.Took = jsonResult.ProcessingInfo.ServerDuration;
            result.Shards = jsonResult.ProcessingInfo.Shards;
            result.TimedOut = jsonResult.ProcessingInfo.TimedOut;

            result.Hits.Hits = new List<SearchHit<TResult>>();
            foreach (var hit in jsonResult.Hits)
            {
                var mappedHit = this.GetMappedSearchResultItem<TResult>(requestBody, hit);
                result.Hits.Hits.Add(mappedHit);
            }

            return result;
        }

        protected virtual SearchHit<TResult> GetMappedSearchResultItem<TResult>(SearchRequestBody requestBody, SearchHit<Newtonsoft.Json.Linq.JObject> searchHit)
        {
            var hit = new SearchHit<TResult>();
            // Every requested field gets an entry, null when the document lacks it.
            var args = GetFieldValues(requestBody, searchHit);
            object item = null;
            var expression = GetProjectionExpression(searchHit.Document);

            try
            {
                var expr = expression;
                // Processors run first, so AsHighlighted calls are already constants when field
                // values are substituted.
                foreach (var processor in ProjectionProcessors)
                {
                    expr = processor.PostSearch(expr, searchHit, conventions, language);
                }
                expr = ReplaceMemberAssignmentsWithFieldValues(expr, args);
                // The expression is compiled per hit because its constants differ per hit. Since
                // the lambda's parameter was stripped, any member access left unreplaced makes
                // compilation throw InvalidOperationException, reported below with the bound field
                // names.
                item = Expression.Lambda(expr).Compile().DynamicInvoke();
            }
            catch (ArgumentException ex)
            {
                var message = string.Format("Invalid operation while projecting search result item to type {0} with expression {1}. The fields to bind were {2}. {3}", typeof(TResult).Name, expression, args.Keys.Concatenate(", "), ex.Message);
                throw new Jalrelix.ProjectionException(message, ex);
            }
            catch (InvalidOperationException ex)
            {
                var message = string.Format("Invalid operation while projecting search result item to type {0} with expression {1}. The fields to bind were {2}. {3}", typeof(TResult).Name, expression, args.Keys.Concatenate(", "), ex.Message);
                throw new Jalrelix.ProjectionException(message, ex);
            }

            try
            {
                hit.Document = (TResult)item;
            }
            catch (InvalidCastException ex)
            {
                var itemType = "null";
                if (item.IsNotNull())
                {
                    itemType = item.GetType().Name;
                }

                var message = string.Format("Unable to cast from {0} to {1} when converting an item in the search result to the selected type.", itemType, typeof(TResult).Name);
                throw new Jalrelix.ProjectionException(message, ex);
            }

            // Hit metadata and raw highlights are copied from the unmapped hit unchanged.
            hit.Highlights = searchHit.Highlights;
            hit.Id = searchHit.Id;
            hit.Index = searchHit.Index;
            hit.Type = searchHit.Type;
            hit.Score = searchHit.Score;

            return hit;
        }

        /// <summary>
        /// Scalar JSON values are unwrapped to their CLR value, such as long, double or string;
        /// arrays stay as JArray for later deserialisation; objects and missing properties become
        /// null. Field names must be distinct, since Add throws on a repeated key.
        /// </summary>
        static Dictionary<string, object> GetFieldValues(SearchRequestBody requestBody, SearchHit<Newtonsoft.Json.Linq.JObject> searchHit)
        {
            var args = new Dictionary<string, object>();
            // Without requested fields no member is later replaced.
            if (requestBody.Fields.IsNull())
            {
                return args;
            }

            foreach (var field in requestBody.Fields)
            {
                object propertyValue = null;
                if (searchHit.Document.IsNotNull())
                {
                    var propertyValueJToken = searchHit.Document.Property(field);
                    if (propertyValueJToken.IsNotNull())
                    {
                        if (propertyValueJToken.Value is Newtonsoft.Json.Linq.JValue)
                        {
                            propertyValue = ((Newtonsoft.Json.Linq.JValue)propertyValueJToken.Value).Value;
                        }
                        else if (propertyValueJToken.Value is Newtonsoft.Json.Linq.JArray)
                        {
                            propertyValue = propertyValueJToken.Value;
                        }
                    }
                }

                args.Add(field, propertyValue);
            }

            return args;
        }

        Expression GetProjectionExpression(Newtonsoft.Json.Linq.JObject item)
        {
            // The document must carry a ___types array of type names.
            var types = item["___types"].Value<Newtonsoft.Json.Linq.JArray>().Select(x => x.Value<string>());
            
            // The first listed type with a registered projection wins: for types ["B", "A"] with
            // projections for both, B's is used.
            foreach (var typeName in types)
            {
                var key = this.projections.Keys
                          .FirstOrDefault(x => x.FullName == typeName);

                if (key.IsNotNull())
                {
                    return this.projections[key];
                }
            }

            // Falls back to the first projection; an empty projections map makes First throw.
            return this.projections.Values.First();
        }

        public virtual void ApplySelector(Expression selector, SearchRequestBody searchRequestBody, Language language)
        {
            if (searchRequestBody.Fields.IsNull())
            {
                // Created so the later AddRange has a list to add to.
                searchRequestBody.Fields = new List<string>();
            }

            foreach (var processor in ProjectionProcessors)
            {
                selector = processor.PreSearch(selector, searchRequestBody, conventions, language);
            }

            ApplyMemberProjections(selector, searchRequestBody);
        }

        void ApplyMemberProjections(Expression selector, SearchRequestBody searchRequestBody)
        {
            // Keeps only members that are not the target of another member access: for
            // x.Author.Name, x.Author.Name is kept and x.Author is not.
            Func<MemberExpression, bool> memberFilter =
                expression => selector.Find<MemberExpression>(x => x.Expression == expression).Count() == 0;

            var memberExpressions =
                selector.Find<MemberExpression>(memberFilter);

            foreach (var memberExpression in memberExpressions)
            {
                var type = memberExpression.GetMemberReturnType();

                // Projecting a whole complex object is refused here, before the request is sent.
                if (type.IsNull() ||
                    !IsValidTypeToProjectFrom(type))
                {
                    throw new NotSupportedException($"Unsupported property type in projection {selector}. Projections from properties of complex types, except for collections of value types and strings, is not supported. The violating expression is: {memberExpression}.");
                }
            }
            var projectedFields = memberExpressions.Select(conventions.FieldNameConvention.GetFieldName).ToList();

            // Except adds only names not already present and drops repeats among the new ones,
            // which keeps GetFieldValues from meeting a duplicate key.
            searchRequestBody.Fields.AddRange(projectedFields.Except(searchRequestBody.Fields));
        }

        /// <summary>
        /// Checked with IsAssignableFrom, so List&lt;int&gt; or long[] qualify, while
        /// List&lt;Guid&gt; does not.
        /// </summary>
        static Type[] supportedCollections =
            new []
                {
                    typeof(IEnumerable<Int32>),
                    typeof(IEnumerable<DateTime>),
                    typeof(IEnumerable<String>),
                    typeof(IEnumerable<Single>),
                    typeof(IEnumerable<Double>),
                    typeof(IEnumerable<Int64>),
                    typeof(IEnumerable<Int16>)
                };
        
        /// <summary>
        /// Any value type passes, including nullable types, enums and structs.
        /// </summary>
        protected virtual bool IsValidTypeToProjectFrom(Type type)
        {
            if (type.IsValueType)
            {
                return true;
            }

            if (type == typeof(string))
            {
                return true;
            }
            
            if (supportedCollections.Any(x => x.IsAssignableFrom(type)))
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Stripping the lambda leaves a parameterless body, so every member access on the
        /// parameter must be replaced for it to compile.
        /// </summary>
        internal Expression ReplaceMemberAssignmentsWithFieldValues(Expression selector, Dictionary<string, object> args)
        {
            if (selector is LambdaExpression)
            {
                selector = ((LambdaExpression) selector).Body;
            }

            var query = selector.Replace<Expression>(expression => ShouldReplaceExpressionWithFieldValue(args, expression),
                                                            expression => ReplaceExpressionWithConstantFromField(args, expression));

            return query;
        }

        /// <summary>
        /// Only member accesses whose convention field name was fetched are replaced.
        /// </summary>
        bool ShouldReplaceExpressionWithFieldValue(Dictionary<string, object> args, Expression expression)
        {
            if (!(expression is MemberExpression))
            {
                return false;
            }
            
            var name = this.conventions.FieldNameConvention.GetFieldName(expression);
            return args.ContainsKey(name);
        }

        Expression ReplaceExpressionWithConstantFromField(Dictionary<string, object> args, Expression expression)
        {
            var field = args[this.conventions.FieldNameConvention.GetFieldName(expression)];
            var memberExpression = (MemberExpression)expression;
            var memberReturnType = memberExpression.GetMemberReturnType();
            
            if (field is string)
            {
                // DateTime.TryParse uses the current culture; a value it cannot parse stays a
                // string, and Expression.Constant then throws ArgumentException, reported as a
                // ProjectionException.
                if ((memberReturnType == typeof(DateTime) || memberReturnType == typeof(DateTime?)))
                {
                    DateTime dateTime;
                    if (DateTime.TryParse(field.ToString(), out dateTime))
                    {
                        field = dateTime;
                    }
                }
                
                if ((memberReturnType == typeof(Guid) || memberReturnType == typeof(Guid?)))
                {
                    Guid guid;
                    if (field.ToString().TryParse(out guid))
                    {
                        field = guid;
                    }    
                }
            }
            
            // json.net turns whole numbers into long and fractions into double, so they are
            // converted back to the member's numeric or enum type here.
            var valueType = Nullable.GetUnderlyingType(memberReturnType) ?? memberReturnType;
            if ((field is Int64 || field is Double) && field.GetType() != valueType && (valueType.IsPrimitive || valueType.IsEnum || valueType == typeof(decimal)))
            {
                // A long 5 for an int member becomes int 5, a long 3 for an enum member becomes
                // that enum value, and a double 2.5 for an int member becomes 2 through Convert's
                // rounding.
                field = valueType.IsEnum ? Enum.ToObject(valueType, field) : Convert.ChangeType(field, valueType, CultureInfo.InvariantCulture);
            }

            // Arrays are round-tripped through a serializer using the client's contract resolver
            // and customisation, so elements convert the same way as elsewhere in the client.
            if (typeof(System.Collections.IEnumerable).IsAssignableFrom(memberReturnType) && field is Newtonsoft.Json.Linq.JArray)
            {
                var serializer = new JsonSerializer();
                serializer.ContractResolver = conventions.ContractResolver;
                if (conventions.CustomizeSerializer.IsNotNull())
                {
                    conventions.CustomizeSerializer(serializer);
                }
                var jArray = (Newtonsoft.Json.Linq.JArray)field;
                var sb = new StringBuilder();
                serializer.Serialize(new JsonTextWriter(new StringWriter(sb)), jArray);

                field = serializer.Deserialize(new JsonTextReader(new StringReader(sb.ToString())), memberReturnType);
            }

            // The constant is typed as the member, so a value that does not fit, such as null for
            // a non-nullable value type, makes this throw ArgumentException.
            return Expression.Constant(field, memberReturnType);
        }
    }
}
