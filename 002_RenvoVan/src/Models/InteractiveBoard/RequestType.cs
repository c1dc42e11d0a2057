/*
 * Command codes for interactive boards, with explicit numbers so inserting or reordering members
 * leaves existing codes unchanged; Result reports OK or Error for a command.
 */
namespace RenvoVan.Models.InteractiveBoard
{
    public enum RequestType
    {
        General = 0,
        LockScreen = 1,
        UnlockScreen = 2,
        ExitApplication = 3,
        NavigateWebPage = 4,
        Lock = 5,
        Logoff = 6,
        LockStatusUpdate = 7,
        Shutdown = 8,
        Restart = 9,
        Hibernate = 10,
        Sleep = 11,
        SignalRConnectionRegister = 12,
        LockPageRefreshEnabled = 13,
        LockPageRefresh = 14,
        ClientTerminating = 15,
        GetLockStatus = 16
    }

    public enum Result
    {
        OK,
        Error
    }
}
