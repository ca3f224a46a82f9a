/*
 * Shared response shape: validation failures, a code wrapped in its own object, a message and a
 * stack string.
 */
using System.Collections.Generic;

public class ResponseBase
{
    public IEnumerable<ValidationFailureResponse> ValidationErrors { get; set; }
    public ResponseCode ResponseCode { get; set; }
    public string ResponseMessage { get; set; }
    public string ResponseStack { get; set; }
}

public class ResponseCode
{
    public string Code { get; set; }
}
