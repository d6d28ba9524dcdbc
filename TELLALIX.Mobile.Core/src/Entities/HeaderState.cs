/*
 * Lists log header states; Empty is 0, the default value.
 */
namespace TELLALIX.Mobile.Core.Entities
{
    public enum HeaderState
    {
        Empty,

        NotSigned
    }
}
