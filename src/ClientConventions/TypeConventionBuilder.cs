using System;
using System.Collections.Generic;
using Jalrelix.Json;
using Newtonsoft.Json.Serialization;

namespace Jalrelix.ClientConventions
{
    /// <summary>
    /// Collects modifications of one type's JSON contract. The resolver then gives that type a
    /// contract built through its interceptors with every modification applied.
    /// </summary>
    public class TypeConventionBuilder
    {
        private readonly List<Action<JsonObjectContract>> modifications = new List<Action<JsonObjectContract>>();
        private JsonObjectContract contract;

        public TypeConventionBuilder(JsonContractResolver contractResolver, Type type)
        {
            contractResolver.CustomContractMethods.Add(resolvedType =>
            {
                if (resolvedType != type || modifications.Count == 0)
                {
                    return null;
                }

                if (contract == null)
                {
                    var newContract = contractResolver.CreateObjectContractPublic(type);
                    modifications.ForEach(modification => modification(newContract));
                    contract = newContract;
                }

                return contract;
            });
        }

        /// <summary>
        /// Adding a modification rebuilds the contract the next time it is resolved.
        /// </summary>
        public TypeConventionBuilder ModifyContract(Action<JsonObjectContract> modification)
        {
            modifications.Add(modification);
            contract = null;
            return this;
        }
    }
}
