/*
 * HTTP endpoints, behind the private GUID, for the lock screen, the application and the Windows
 * session. The screen lock, unlock, exit and navigate actions go to UiControl and answer 200
 * whenever it does not throw. Lock and Logoff go to WindowsPowerControl, and a false result
 * becomes 500. Status returns the lock status directly. In each method except Status, exceptions
 * become an ExceptionResult.
 */
using DordaVel.Ui;
using DordaVel.WebServerEngine.Controllers.Attributes;
using System;
using System.Web.Http;
using System.Web.Http.Results;
using WPC;

namespace DordaVel.WebServerEngine.Controllers
{
    [CheckPrivateGuid]
    public class UserController : MainController
    {
        [HttpGet]
        public IHttpActionResult LockScreen()
        {
            try
            {
                UiControl.LockScreen();
                return Ok();
            }
            catch (Exception ex)
            {
                return new ExceptionResult(ex, this);
            }
        }

        [HttpGet]
        public IHttpActionResult UnlockScreen()
        {
            try
            {
                UiControl.UnlockScreen();
                return Ok();
            }
            catch (Exception ex)
            {
                return new ExceptionResult(ex, this);
            }
        }

        [HttpGet]
        public IHttpActionResult ExitApplication()
        {
            try
            {
                UiControl.ExitApplication();
                return Ok();
            }
            catch (Exception ex)
            {
                return new ExceptionResult(ex, this);
            }
        }


        [HttpGet]
        public IHttpActionResult NavigateWebPage(string parameter)
        {
            try
            {
                UiControl.NavigateWebPage(parameter);
                return Ok();
            }
            catch (Exception ex)
            {
                return new ExceptionResult(ex, this);
            }
        }

        [HttpGet]
        public IHttpActionResult Lock()
        {
            try
            {
                var Result = new WindowsPowerControl().Lock();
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
        public IHttpActionResult Logoff()
        {
            try
            {
                var Result = new WindowsPowerControl().LogOff();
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
        public IHttpActionResult Status()
        {
            // Not wrapped in try/catch, so an exception here is left to Web API's default error
            // handling.
            return Ok(UiControl.GetLockStatus());
        }
    }
}
