/*
 * Configures the Web API that WebServer hosts: attribute routes, one conventional route, and JSON
 * as the only formatter.
 */
using Owin;
using System.Web.Http;

namespace DordaVel.WebServerEngine.Core
{
    public class WebServerStartupConfig
    {
        public void Configuration(IAppBuilder appBuilder)
        {
            var Config = new HttpConfiguration();

            Config.MapHttpAttributeRoutes();
            // For example, api/Power/Sleep/{guid} selects PowerController.Sleep and sets the guid
            // route value that the GUID filters check.
            Config.Routes.MapHttpRoute(
                    name: "DefaultApi",
                    routeTemplate: "api/{controller}/{action}/{guid}/{parameter}",
                    defaults: new { guid = string.Empty, parameter = RouteParameter.Optional }
                );

            //Xml API Değiştir
            Config.Formatters.Remove(Config.Formatters.XmlFormatter);
            //Json Default
            Config.Formatters.Add(Config.Formatters.JsonFormatter);

            appBuilder.UseWebApi(Config);
        }
    }
}
