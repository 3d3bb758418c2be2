/*
 * Lets a predicate and an action act as an object-contract interceptor. ModifyContract asks the
 * predicate about the contract's underlying type and, only when it answers true, runs the action
 * on that contract. The same contract instance is returned either way, so a chain of interceptors
 * keeps working on one object.
 */
using Jalrelix.Helpers;
using Newtonsoft.Json.Serialization;
using System;

namespace Jalrelix.Json
{
    public class DelegateContractInterceptor : IInterceptObjectContract
    {
        public DelegateContractInterceptor(Func<Type, bool> shouldIntercept, Action<JsonObjectContract> interceptAction)
        {
            // Both delegates are checked with ValidateNotNullArgument before being stored;
            // ModifyContract later invokes them without further checks.
            shouldIntercept.ValidateNotNullArgument("shouldIntercept");
            interceptAction.ValidateNotNullArgument("interceptAction");

            this.ShouldIntercept = shouldIntercept;
            this.InterceptAction = interceptAction;
        }

        public Func<Type, bool> ShouldIntercept { get; private set; }

        public Action<JsonObjectContract> InterceptAction { get; private set; }

        public JsonObjectContract ModifyContract(JsonObjectContract contract)
        {
            if (this.ShouldIntercept.Invoke(contract.UnderlyingType) == true)
            {
                this.InterceptAction.Invoke(contract);
            }

            return contract;
        }
    }
}
