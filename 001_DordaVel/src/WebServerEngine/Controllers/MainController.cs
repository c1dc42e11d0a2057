/*
 * Shared base for the API controllers; CreateResponse turns a status code and a string into an
 * action result.
 */
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace DordaVel.WebServerEngine.Controllers
{
    public class MainController : ApiController
    {
        public IHttpActionResult CreateResponse(HttpStatusCode StatusCode, string Message)
        {
            var response = Request.CreateResponse(StatusCode, Message);
            return ResponseMessage(response);
        }
    }
}
