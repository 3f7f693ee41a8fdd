/*
 * Declares two enums with no members, Tag and HitBy.
 */
namespace DestroyItReady
{
    public enum Tag { }

    public enum HitBy { }
}
