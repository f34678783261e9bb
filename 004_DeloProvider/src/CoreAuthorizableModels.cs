/*
 * JSON shapes for the login exchange: LoginRequest sends credentials and an items map,
 * BaseResponse holds the Code and Message pair, and LoginResponse adds redirect data.
 */
using System.Collections.Generic;

namespace DeloProvider
{
    public sealed class LoginRequest
    {
        internal LoginRequest(string user, string pass, string appId)
        {
            this.user = user;
            this.password = pass;
            // Items starts with one "app" entry holding the given application id.
            this.items = new Dictionary<string, string>() { { "app", appId } };
        }
        public string user { get; }
        public string password { get; }
        public Dictionary<string, string> items { get; }
    }

    public class BaseResponse
    {
        public string Code { get; set; }

        public string Message { get; set; }
    }

    public sealed class LoginResponse : BaseResponse
    {
        public bool NeedRedirect { get; set; }
        public string Url { get; set; }
    }

}
