/*
 * Enum offering two choices, FromTo and To, with no behavior attached.
 */
namespace DentedPixel.LTEditor
{
    public enum LeanTweenBetween
    {
        FromTo,
        To
    }
}
