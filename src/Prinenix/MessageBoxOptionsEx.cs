/*
 * Declares an empty internal sealed class with no members or behavior.
 */
namespace Prinenix
{
    internal sealed class MessageBoxOptionsEx
    {
    }
}
