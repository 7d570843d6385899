// LpServer, stand-in for the partner's servers: a request answered with an error answer of this error-type.
using System;

namespace LpServer
{
    public class ApiError : Exception
    {
        public readonly string Code;

        public ApiError(string code, string message) : base(code + ": " + message)
        {
            Code = code;
        }
    }
}
