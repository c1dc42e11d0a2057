/*
 * Endpoints behind the common GUID: one hands out the private GUID that the other controllers
 * require, and one reports health.
 */
using DordaVel.Ui;
using DordaVel.WebServerEngine.Controllers.Attributes;
using System.Web.Http;

namespace DordaVel.WebServerEngine.Controllers
{
    [CheckCommonGuid]
    public class DefaultController : MainController
    {
        public IHttpActionResult GetPrivateGuid()
        {
            return Ok(UiControl.GuidPrivate);
        }

        [HttpGet]
        public IHttpActionResult HealthCheck()
        {
            return Ok("Server is running");
        }
    }
}
