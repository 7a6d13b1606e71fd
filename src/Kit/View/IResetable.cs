/*
 * Declares XReset, for things that can restore their own state.
 */
namespace Kit.View
{
    public interface IResetable
    {
        void XReset();
    }
}
