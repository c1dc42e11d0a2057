/*
 * Connects this board to a SignalR hub, announces it with a registration request, and carries out
 * the commands the hub sends back. The constructor builds the single HubConnection and binds the
 * listen method. Connect or ConnectAsync then starts it and registers, and Disconnect stops it.
 * Incoming requests are filtered by target GUID and MebCode, dispatched to UiControl or
 * WindowsPowerControl, and answered with a SignalRResponse. When the connection closes without
 * Disconnect being called, the Closed event is passed on as DisconnectedEvent.
 */
using RenvoVan.Models.InteractiveBoard;
using DordaVel.Properties;
using DordaVel.Ui;
using DordaVel.WebServerEngine.Models;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Threading.Tasks;
using WPC;

namespace DordaVel.WebClientEngine
{
    public class SignalRCoreClient
    {
        /// <summary>
        /// Built once in the constructor and reused, so calling Connect again after Disconnect
        /// restarts the same connection.
        /// </summary>
        private HubConnection SignalRHubConnection;


        public SignalRCoreClient()
        {
            CreateClient();
            RegisterMethodes();
        }

        private void CreateClient()
        {
            // SignalRUrl is a format string: placeholder {0} takes ServerAddress and {1} takes
            // ServerPort. The URL is fixed here, so later changes to those settings only affect a
            // newly constructed client.
            var Url = string.Format(Settings.Default.SignalRUrl, Settings.Default.ServerAddress, Settings.Default.ServerPort);
            // Messages are serialized with Newtonsoft.Json, and the transport type also comes from
            // settings.
            SignalRHubConnection = new HubConnectionBuilder().WithUrl(Url, Settings.Default.SignalRHttpTransportType).AddNewtonsoftJsonProtocol().Build();
        }

        public bool Connected => SignalRHubConnection.State == HubConnectionState.Connected;

        public event EventHandler DisconnectedEvent;

        public void Connect()
        {
            // Does nothing while the connection is Connecting, Connected or Reconnecting.
            if (SignalRHubConnection.State == HubConnectionState.Disconnected)
            {
                // The Closed handler is attached before StartAsync, so a close that happens right
                // after the start is still reported.
                RegisterEvents();

                try
                {
                    // Wait blocks the caller until the start and the registration finish. Their
                    // exceptions arrive wrapped in an AggregateException.
                    SignalRHubConnection.StartAsync().Wait();
                    // Registration runs only after StartAsync has finished, because InvokeAsync
                    // needs a started connection.
                    ConnectionRegister().Wait();
                }
                catch (Exception ex)
                {
                    // Removing the handler first means a failed attempt raises no
                    // DisconnectedEvent. The caller learns of the failure only through the
                    // rethrown exception.
                    UnRegisterEvents();
                    throw ex;
                }
            }
        }

        public async Task ConnectAsync()
        {
            if (SignalRHubConnection.State == HubConnectionState.Disconnected)
            {
                RegisterEvents();

                try
                {
                    await SignalRHubConnection.StartAsync();
                    await ConnectionRegister();
                }
                catch (Exception ex)
                {
                    UnRegisterEvents();
                    try
                    {
                        // If the start succeeded but registration failed, the connection is
                        // stopped here. Errors from that stop are ignored so that the original
                        // exception is the one rethrown.
                        await Disconnect();
                    }
                    catch { }
                    throw ex;
                }
            }
        }

        public async Task Disconnect()
        {
            // Acts only on a Connected connection; in any other state the call returns at once.
            if (SignalRHubConnection.State == HubConnectionState.Connected)
            {
                // Removing the handler before stopping means a deliberate stop never raises
                // DisconnectedEvent.
                UnRegisterEvents();

                // Only with long polling is a ClientTerminating request sent before stopping. A
                // failed send is ignored so that StopAsync still runs.
                if (Settings.Default.SignalRHttpTransportType == Microsoft.AspNetCore.Http.Connections.HttpTransportType.LongPolling)
                    try
                    {
                        await SendTerminatingSignal();
                    }
                    catch { }

                try
                {
                    await SignalRHubConnection.StopAsync();
                }
                catch { }
            } 
        }

        /// <summary>
        /// Registration sends the current lock status as Parameters, together with MebCode and the
        /// private GUID as SenderId.
        /// </summary>
        private async Task ConnectionRegister()
        {
            var Request = new SignalRRequest
            {
                RequestId = Guid.NewGuid(),
                Request = RequestType.SignalRConnectionRegister,
                MebCode = Settings.Default.MebCode,
                SenderId = Settings.Default.GuidPrivate,
                Parameters = UiControl.GetLockStatus()
            };

            await SendRequestAsync(Request);
        }

        public async Task UpdateLockStatus(bool LockStatus)
        {
            // While not connected, the update is dropped and nothing is queued.
            if (Connected)
            {
                var Request = new SignalRRequest
                {
                    RequestId = Guid.NewGuid(),
                    Request = RequestType.LockStatusUpdate,
                    MebCode = Settings.Default.MebCode,
                    SenderId = Settings.Default.GuidPrivate,
                    Parameters = LockStatus
                };

                await SendRequestAsync(Request);
            }
        }

        public async Task SendTerminatingSignal()
        {
            var Request = new SignalRRequest
            {
                RequestId = Guid.NewGuid(),
                Request = RequestType.ClientTerminating,
                MebCode = Settings.Default.MebCode,
                SenderId = Settings.Default.GuidPrivate,
                Parameters = null
            };

            await SendRequestAsync(Request);
        }

        private void RegisterEvents()
        {
            // A connection that closed by itself still holds the handler; it is added only once.
            SignalRHubConnection.Closed -= SignalRHubConnection_ClosedAsync;
            SignalRHubConnection.Closed += SignalRHubConnection_ClosedAsync;
        }

        private void UnRegisterEvents()
        {
            SignalRHubConnection.Closed -= SignalRHubConnection_ClosedAsync;
        }

        /// <summary>
        /// Task.Run runs the DisconnectedEvent handlers on a thread-pool thread. The returned task
        /// completes after they return, and the event args are null.
        /// </summary>
        private async Task SignalRHubConnection_ClosedAsync(Exception arg)
        {
            await Task.Run(OnDisconnected);
        }

        private void OnDisconnected()
        {
            DisconnectedEvent?.Invoke(this, null);
        }



        /// <summary>
        /// Each hub call to the method named by SignalRListenMethode that carries a SignalRRequest
        /// is routed to CommandController.
        /// </summary>
        private void RegisterMethodes()
        {
            SignalRHubConnection.On<SignalRRequest>(Settings.Default.SignalRListenMethode, CommandController);
        }


        /// <summary>
        /// A request is handled only if TargetId equals this board's private GUID or the common
        /// GUID. Its MebCode must also equal this board's, or be long.MaxValue, which matches every
        /// board. A null request fails the target test and is ignored.
        /// </summary>
        private async void CommandController(SignalRRequest Request)
        {
            if ((Request?.TargetId == Settings.Default.GuidPrivate || Request?.TargetId == Settings.Default.GuidCommon)
                && (Request.MebCode == Settings.Default.MebCode || Request.MebCode == long.MaxValue)
                )
            {
                // RequestId is echoed back so the server can pair the reply with its request.
                var Response = new SignalRResponse();
                Response.SenderId = Settings.Default.GuidPrivate;
                Response.RequestId = Request.RequestId;

                try
                {
                    #region Request

                    switch (Request.Request)
                    {
                        case RequestType.GetLockStatus:
                            // GetLockStatus is the only case that fills Message on success.
                            Response.Message = UiControl.GetLockStatus().ToString();
                            break;
                        case RequestType.LockScreen:
                            UiControl.LockScreen();
                            break;
                        case RequestType.UnlockScreen:
                            UiControl.UnlockScreen();
                            break;
                        case RequestType.ExitApplication:
                            UiControl.ExitApplication();
                            break;
                        case RequestType.NavigateWebPage:
                            {
                                // A missing parameter becomes "" and is rejected below. A
                                // non-string parameter makes the cast throw, which is reported
                                // through the catch branch.
                                var Url = (string)(Request?.Parameters ?? "");

                                if (!string.IsNullOrEmpty(Url))
                                    UiControl.NavigateWebPage(Url);
                                else
                                    throw new Exception("NavigateWebPage parameter cannot be null");
                            }
                            break;
                        case RequestType.Lock:
                            new WindowsPowerControl().Lock();
                            break;
                        case RequestType.Logoff:
                            new WindowsPowerControl().LogOff();
                            break;
                        case RequestType.Shutdown:
                            new WindowsPowerControl().Shutdown();
                            break;
                        case RequestType.Restart:
                            new WindowsPowerControl().Restart();
                            break;
                        case RequestType.Hibernate:
                            {
                                var Powerclass = new WindowsPowerControl();
                                // When hibernate, or sleep below, is not supported, nothing
                                // happens and the request still counts as successful.
                                if (Powerclass.HibernateSupported)
                                {
                                    Powerclass.Hibernate();
                                }
                            }
                            break;
                        case RequestType.Sleep:
                            {
                                var Powerclass = new WindowsPowerControl();
                                if (Powerclass.SleepSupported)
                                {
                                    Powerclass.Sleep();
                                }
                            }
                            break;
                        case RequestType.LockPageRefreshEnabled:
                            // A null Parameters value throws NullReferenceException on unboxing,
                            // and the catch branch reports it as a failure.
                            UiControl.SetLockPageRefreshTimerEnabled((bool)Request?.Parameters);
                            break;
                        case RequestType.LockPageRefresh:
                            UiControl.RefreshLockPage();
                            break;
                        // Unknown request types do nothing and are treated as successful.
                        default:
                            break;
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    // Failures are answered whether the request targeted the private or the common
                    // GUID.
                    Response.RequestSuccessful = false;
                    Response.Message = ex.Message;

                    try
                    {
                        await ResponseMessageAsync(Response);
                    }
                    catch { }

                    return;
                }

                // Success is answered only for requests addressed to the private GUID; requests
                // sent to the common GUID get no reply when they succeed.
                if (Request.TargetId == Settings.Default.GuidPrivate)
                {
                    Response.RequestSuccessful = true;
                    // As in the error branch, a response the hub does not take is dropped; an
                    // exception leaving this async void handler would end the program.
                    try
                    {
                        await ResponseMessageAsync(Response);
                    }
                    catch { }
                }
            }
        }

        private async Task ResponseMessageAsync(SignalRResponse Response)
        {
            // The hub method name comes from SignalRResponseMethode; responses and requests use
            // separate methods.
            await SignalRHubConnection.InvokeAsync(Settings.Default.SignalRResponseMethode, Response);
        }

        private async Task SendRequestAsync(SignalRRequest Request)
        {
            // Requests go to the method named by SignalRServerRequestMethode. Exceptions pass to
            // the caller.
            await SignalRHubConnection.InvokeAsync(Settings.Default.SignalRServerRequestMethode, Request);
        }
    }
}
