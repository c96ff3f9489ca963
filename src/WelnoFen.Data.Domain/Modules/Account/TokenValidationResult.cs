/*
 * Represents the outcome of checking a token: either a valid result holding a payload, or an
 * invalid one holding the exception that explains the failure.
 */
namespace WelnoFen.Data.Domain.Modules.Account 
{
    public sealed record TokenValidationResult 
    {
        private readonly TokenPayload? payload;
        private readonly bool isValid;
        private readonly Exception? exception;
        public TokenPayload? Payload => payload;
        public bool IsValid => isValid;
        public Exception? Exception => exception;

        /// <summary>
        /// Both constructors are private, so callers must use Valid or Invalid, and IsValid is
        /// decided by which factory they call.
        /// </summary>
        private TokenValidationResult(TokenPayload payload) 
        {
            this.payload = payload;
            isValid = true;
        }
        
        private TokenValidationResult(Exception exception) 
        {
            isValid = false;
            this.exception = exception;
        }

        public static TokenValidationResult Invalid(Exception exception) => 
            new TokenValidationResult(exception);

        public static TokenValidationResult Valid(TokenPayload payload) => 
            new TokenValidationResult(payload);
    }
}
