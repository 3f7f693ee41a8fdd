/*
 * Declares an empty FailReason enum and FadeType: In, Out, Auto.
 */
namespace HeistGame
{
    public enum FailReason { }

    public enum FadeType { In, Out, Auto }
}
