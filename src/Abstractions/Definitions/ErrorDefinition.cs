/*
 * Describes one error. The enum code and message key are fixed by the constructor, while the
 * backend and native codes, error type, log id and extra data are settable. Code is typed as Enum,
 * so the values of any enum can serve as codes. Clone makes a shallow copy, so the copy shares the
 * original's AdditionalData object.
 */
namespace Dordenor.Sdk.Abstractions.Definitions
{
    using System;

    using Dordenor.Sdk.Abstractions.Data;

    public class ErrorDefinition
    {
        public ErrorDefinition(Enum code, string messageKey)
        {
            this.Code = code;
            this.MessageKey = messageKey;
        }

        public Enum Code { get; }

        public string MessageKey { get; }

        public string BackendCode { get; set; }

        public string AndroidNativeCode { get; set; }

        public string IosNativeCode { get; set; }

        public ErrorType ErrorType { get; set; }

        public string LogId { get; set; }

        public object AdditionalData { get; set; }

        public ErrorDefinition Clone()
        {
            return (ErrorDefinition)this.MemberwiseClone();
        }
    }
}
