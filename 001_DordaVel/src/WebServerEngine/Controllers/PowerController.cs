/*
 * HTTP endpoints, behind the private GUID, that shut down, restart, hibernate or put the machine
 * to sleep through WindowsPowerControl. Each method maps the outcome onto HTTP: 200 when the call
 * returns true, and 500 with no body when it returns false. An exception becomes an
 * ExceptionResult. Hibernate and Sleep first check support and answer 405 with a message when it
 * is missing, whereas the SignalR path silently does nothing in that case.
 */
using DordaVel.WebServerEngine.Controllers.Attributes;
using System;
using System.Net;
using System.Web.Http;
using System.Web.Http.Results;
using WPC;

namespace DordaVel.WebServerEngine.Controllers
{
    [CheckPrivateGuid]
    public class PowerController : MainController
    {
        [HttpGet]
        public IHttpActionResult Shutdown()
        {
            try
            {
                var Result = new WindowsPowerControl().Shutdown();

                // A false result gives no detail; only the status code tells the caller it failed.
                if (Result)
                    return Ok();
                else
                    return InternalServerError();
            }
            catch (Exception ex)
            {
                // ExceptionResult turns the caught exception into a 500 response.
                return new ExceptionResult(ex, this);
            }
        }

        [HttpGet]
        public IHttpActionResult Restart()
        {
            try
            {
                var Result = new WindowsPowerControl().Restart();

                if (Result)
                    return Ok();
                else
                    return InternalServerError();
            }
            catch (Exception ex)
            {
                return new ExceptionResult(ex, this);
            }
        }


        [HttpGet]
        public IHttpActionResult Hibernate()
        {
            try
            {
                var Powerclass = new WindowsPowerControl();

                if (Powerclass.HibernateSupported)
                {
                    var Result = Powerclass.Hibernate();

                    if (Result)
                        return Ok();
                    else
                        return InternalServerError();
                }
                else
                    return CreateResponse(HttpStatusCode.MethodNotAllowed, "Hibernate is not supported");
            }
            catch (Exception ex)
            {
                return new ExceptionResult(ex, this);
            }
        }

        [HttpGet]
        public IHttpActionResult Sleep()
        {
            try
            {
                var Powerclass = new WindowsPowerControl();

                if (Powerclass.SleepSupported)
                {
                    var Result = Powerclass.Sleep();

                    if (Result)
                        return Ok();
                    else
                        return InternalServerError();
                }
                else
                    return CreateResponse(HttpStatusCode.MethodNotAllowed, "Sleep is not supported");
            }
            catch (Exception ex)
            {
                return new ExceptionResult(ex, this);
            }
        }
    }
}
