/*
 * Two values for the teaching schedule: AllDay or TwiceaDay.
 */
namespace RenvoVan.Models.InteractiveBoard
{
    public enum EducationType
    {
        AllDay,
        TwiceaDay
    }

}
