/*
 * Web API action filter that lets a request reach its action only when the guid route value parses
 * to the configured common GUID. A missing, empty, malformed or different value gets 403
 * Forbidden.
 */
using DordaVel.Properties;
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;

namespace DordaVel.WebServerEngine.Controllers.Attributes
{
    public class CheckCommonGuidAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuting(HttpActionContext actionContext)
        {
            try
            {
                var GuidOfRequest = (string)actionContext.ControllerContext.RouteData.Values["guid"];
                if (!string.IsNullOrEmpty(GuidOfRequest))
                {
                    // Guid.Parse throws on a malformed value such as "abc", and the catch below
                    // turns that into Forbidden as well.
                    if (Guid.Parse(GuidOfRequest) == Settings.Default.GuidCommon)
                    {
                        base.OnActionExecuting(actionContext);
                    }
                    else
                    {
                        // Setting Response short-circuits the pipeline, so the action never runs.
                        actionContext.Response = new HttpResponseMessage(HttpStatusCode.Forbidden);
                    }
                }
                else
                {
                    actionContext.Response = new HttpResponseMessage(HttpStatusCode.Forbidden);
                }
            }
            catch
            {
                actionContext.Response = new HttpResponseMessage(HttpStatusCode.Forbidden);
            }
        }
    }
}
