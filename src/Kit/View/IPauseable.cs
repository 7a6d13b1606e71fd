/*
 * Declares a Pause and Resume pair for things that halt and continue.
 */
namespace Kit.View
{
    public interface IPauseable
    {
        void Pause();

        void Resume();
    }
}
