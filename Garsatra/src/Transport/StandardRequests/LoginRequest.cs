/*
 * Logs in by posting the mail, the password and a shared device description to the API's /login
 * endpoint. It uses one reusable form POST request and returns the server's standard answer.
 */
using Core.Common.Server;
using Core.Common.Transport;
using Garsatra.Server;

namespace Garsatra.Transport.StandardRequests
{
    public class LoginRequest
    {
        private readonly QueryXFormPostRequest request;

        public LoginRequest()
        {
            request = new QueryXFormPostRequest();
        }

        public ServerStandardAnswer Send(string mail, string password)
        {
          
            return request.SendQuery(ServerConstants.ApiDomain + "/login", new object[]
                     {
                        "mail", mail,
                        "pass", password,
                        "device_info", DeviceInfoObject.Instance 
                       });
        }
    }
}
